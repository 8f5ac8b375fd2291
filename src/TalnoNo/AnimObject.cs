/*
 * One blood splatter that plays seven sprite frames once, at a random angle, speed and size, then
 * deactivates itself so AnimManager can reuse it. Activate resets all per-run state, so the same
 * object can be restarted any number of times.
 */
using SFML.Graphics;

namespace TalnoNo
{
    class AnimObject
    {
        private float posX;
        private float posY;
        private float posZ;
        private bool isActive;
        private float angle;
        private SpriteData[] sprites;
        /// <summary>
        /// Seconds per frame, picked in Activate and passed to Helpers.GetDelta to advance
        /// frameTransition.
        /// </summary>
        private float frameTime;
        private int totalFrames = 7;
        private float frameTransition;
        private int curFrame;
        private Color color;
        private int spriteSize;

        public AnimObject()
        {
            sprites = new SpriteData[totalFrames];
            sprites[0] = Sprites.blood.frame00;
            sprites[1] = Sprites.blood.frame01;
            sprites[2] = Sprites.blood.frame02;
            sprites[3] = Sprites.blood.frame03;
            sprites[4] = Sprites.blood.frame04;
            sprites[5] = Sprites.blood.frame05;
            sprites[6] = Sprites.blood.frame06;

        }

        public bool IsActive
        {
            get
            {
                return isActive;
            }
        }

        public void Activate(float x, float y, float z, Color color1)
        {
            frameTransition = 0;
            curFrame = 0;
            color = color1;
            isActive = true;
            angle = Helpers.RandFloat(-6, 6);

            posX = x;
            posY = y;
            posZ = z;

            // Picks a random frame duration in the 0.03–0.08 range and a random square size in the
            // 48–80 range for each activation.
            frameTime = Helpers.RandFloat(0.03f, 0.08f);
            spriteSize = Helpers.RandInt(48, 80);
        }

        public void Update(float elapsedTime)
        {
            if (!isActive)
            {
                return;
            }

            //update anim
            frameTransition = Helpers.Clamp(frameTransition + Helpers.GetDelta(elapsedTime, frameTime));

            // Each time the transition reaches 1, the next frame starts from 0.
            if (frameTransition>= 1.0f)
	        {
                frameTransition = 0;
                curFrame++;

                // After frame 6 the object turns off and curFrame is 7. Draw returns before
                // indexing sprites with it, so the array is never read past its end.
                if (curFrame > totalFrames - 1)
                {
                    isActive = false;
                }
	        }
        }

        public void Draw()
        {
            if (!isActive)
            {
                return;
            }

            // Drawn as a square polygon of side spriteSize at the stored world position, with the
            // stored tint.
            Assets.screenManager.drawmanager.DrawPoly(posX, posY, posZ, 0, 0, spriteSize, spriteSize,
                angle, sprites[curFrame], Cardinal.north, color);
        }
    }
}
