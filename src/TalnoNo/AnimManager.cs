/*
 * Fixed pool of blood splatter animations. AddBloodAnim reuses the first inactive AnimObject,
 * while Update and Draw pass through the whole pool each frame; inactive entries return
 * immediately.
 */
using SFML.Graphics;

namespace TalnoNo
{
    public class AnimManager
    {
        private const int MAXOBJECTS = 128;
        private AnimObject[] animObjects;

        public AnimManager()
        {
            // All 256 objects are created up front, so activating a splatter never allocates.
            animObjects = new AnimObject[256];

            for (int i = 0; i < animObjects.Length; i++)
            {
                animObjects[i] = new AnimObject();
            }
        }

        public void AddBloodAnim(float x, float y, float z, Color color)
        {
            // Netbook mode skips blood entirely.
            if (Constants.optionsData.isNetbookMode)
            {
                return;
            }

            int freeIndex = FindFreeIndex();

            // When every slot is busy, the request is dropped rather than recycling a live
            // animation.
            if (freeIndex < 0)
            {
                return;
            }

            animObjects[freeIndex].Activate(x,y,z, color);
        }

        private int FindFreeIndex()
        {
            for (int i = 0; i < animObjects.Length; i++)
            {
                if (animObjects[i].IsActive == false)
                {
                    return i;
                }
            }

            return -1;
        }

        public void Update(float elapsedTime)
        {
            for(int i = 0; i < animObjects.Length; i++)
            {
                animObjects[i].Update(elapsedTime);
            }
        }

        public void Draw()
        {
            for (int i = 0; i < animObjects.Length; i++)
            {
                animObjects[i].Draw();
            }
        }
    }
}
