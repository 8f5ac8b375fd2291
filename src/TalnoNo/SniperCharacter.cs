/*
 * Models a sniper stationed on a building. SetData stores the building's centre, height and
 * footprint and puts the sniper at the centre. MoveOrder records the current position and angle as
 * the origin and picks a target point 128 units out along the new angle, clamped to the footprint.
 * Update then blends position and facing from origin to target each frame until the transition
 * completes. Draw renders four figures spaced around the position, each with its own swaying
 * laser. SetData must run before MoveOrder because the clamp reads the building fields.
 */
using SFML.Graphics;

namespace TalnoNo
{
    class SniperCharacter
    {
        private enum SniperCharacterState
        {
            normal = 0,
            moving = 1
        }

        /// <summary>
        /// Current position, in the same units as the building centre; SetData sets it and Update
        /// overwrites it while moving.
        /// </summary>
        float posX, posY;
        /// <summary>
        /// Start and end points of the current move, captured by MoveOrder and read by Update's
        /// interpolation.
        /// </summary>
        float posOriginX, posOriginY;
        float posTargetX, posTargetY;

        /// <summary>
        /// Building data from SetData: width and length count tiles (scaled by TILESIZE in
        /// MoveOrder) and height is used as the drawing elevation.
        /// </summary>
        int bldCenterX, bldCenterY;
        int bldHeight;
        int bldWidth, bldLength;

        float angle;

        float angleOrigin;
        float angleTarget;

        /// <summary>
        /// Progress of the current move; MoveOrder resets it to 0 and the move ends once it reaches
        /// 1.
        /// </summary>
        float moveTransition;
        /// <summary>
        /// Duration handed to GetDelta, so it sets how fast moveTransition advances.
        /// </summary>
        float moveTime;

        SniperCharacterState sniperCharacterState;

        public SniperCharacter()
        {

        }

        public float PosX
        {
            get { return posX; }
        }

        public float PosY
        {
            get { return posY; }
        }

        public void SetData(int centerX, int centerY, int height, int width, int length)
        {
            bldCenterX = centerX;
            bldCenterY = centerY;
            bldHeight = height;
            posX = centerX;
            posY = centerY;
            bldWidth = width;
            bldLength = length;
        }

        /// <summary>
        /// Sets the facing at once, with no transition; a later MoveOrder starts its turn from this
        /// value.
        /// </summary>
        public void ForceAngle(float value)
        {
            angle = value;
        }

        public void MoveOrder(float newAngle, float movetime)
        {
            sniperCharacterState = SniperCharacterState.moving;
            moveTransition = 0f;
            moveTime = movetime;

            angleOrigin = angle;
            angleTarget = newAngle;

            posOriginX = posX;
            posOriginY = posY;
            // The target is measured from the building centre, not the current position, so
            // repeated orders don't accumulate drift.
            Vector2 target = new Vector2(bldCenterX, bldCenterY) + Helpers.GetAngledVector(128, newAngle);

            // Integer division runs before the multiply, so a width of 5 gives 5 / 2 = 2 tiles
            // either side of the centre.
            target.X = Helpers.Clamp(target.X, 
                bldCenterX - bldWidth / 2 * Constants.TILESIZE,
                bldCenterX + bldWidth / 2 * Constants.TILESIZE);

            target.Y = Helpers.Clamp(target.Y,
                bldCenterY - bldLength / 2 * Constants.TILESIZE,
                bldCenterY + bldLength / 2 * Constants.TILESIZE);

            posTargetX = target.X;
            posTargetY = target.Y;
        }

        /// <summary>
        /// Leaves the state as moving; the next Update adds its step to 0.99 and finishes the move
        /// once the clamped value reaches 1.
        /// </summary>
        public void SnapToFinalPosition()
        {
            moveTransition = 0.99f;
        }

        public void Update(float elapsedTime)
        {
            if (sniperCharacterState == SniperCharacterState.moving)
            {
                // The clamp caps progress, so the lerps below never overshoot the target.
                moveTransition = Helpers.Clamp(moveTransition + Helpers.GetDelta(elapsedTime, moveTime));

                posX = Helpers.Lerp(posOriginX, posTargetX, moveTransition);
                posY = Helpers.Lerp(posOriginY, posTargetY, moveTransition);

                // The angle is eased by the same progress value, so turning and moving finish
                // together.
                angle = Helpers.TurnToFaceAngle(angleOrigin, angleTarget, moveTransition);

                if (moveTransition >= 1f)
                {
                    // At this point the lerp has used a progress of 1, so the position equals the
                    // clamped target.
                    sniperCharacterState = SniperCharacterState.normal;
                }
            }
        }

        public void Draw()
        {
            // Spreads the four figures 10 units from the shared position.
            int mult = 10;
            for (int i = 0; i < 4; i++)
            {
                Point bPoint = Helpers.surrounding(i);

                bPoint.X *= mult;
                bPoint.Y *= mult;

                float drawPosX = posX + bPoint.X;
                float drawPosY = posY + bPoint.Y;

                Assets.screenManager.drawmanager.DrawPerson(Constants.PERSONWIDTH,
                    drawPosX, drawPosY, bldHeight,
                    Constants.PERSONHEIGHT, Constants.SNIPERCOLOR.R, Constants.SNIPERCOLOR.G, Constants.SNIPERCOLOR.B);

                // Each figure uses different pulse parameters, so the four lasers sway out of
                // step.
                float angleWobble = Helpers.Pulse(0.05f + i * 0.05f, 0.3f + i * 0.1f, i * 0.2f);
                // The laser sits 5 above the building height, just over the figures.
                Assets.screenManager.drawmanager.DrawPoly(drawPosX, drawPosY, 
                    bldHeight + 5, -256f, 0f, 512, 4,
                    angle + angleWobble, Sprites.sniper.laser, Cardinal.north, Constants.SNIPERCOLOR);
            }
        }
    }
}
