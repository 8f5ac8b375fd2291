/*
 * A fixed pool of 64 display bombs, all created up front and reused. AddDisplayBomb starts the
 * first slot that is not active; when every slot is busy, the request is silently dropped. Update
 * and Draw3D pass through every slot, and dormant bombs return at once.
 */
using SFML.Graphics;

namespace TalnoNo
{
	class DisplayBombManager
	{
		private const int MAXBOMBS = 64;

		private DisplayBomb[] displayBombs;
		
		public DisplayBombManager()
		{
			displayBombs = new DisplayBomb[MAXBOMBS];
			for (int i = 0; i < displayBombs.Length; i++)
			{
				displayBombs[i] = new DisplayBomb();
			}
		}

		public void Reset()
		{
			for (int i = 0; i < displayBombs.Length; i++)
			{
				displayBombs[i].Reset();
			}
		}

		public void AddDisplayBomb(int targetTileX, int targetTileY, float initialDelayTime)
		{
			// A result of -1 means no slot is free.
			int index = FindFreeIndex;
			if (index < 0) return;

			displayBombs[index].Activate(targetTileX, targetTileY, initialDelayTime);

		}

		private int FindFreeIndex
		{
			get
			{
				for (int i = 0; i < displayBombs.Length; i++)
				{
					if (!displayBombs[i].IsActive) return i;
				}

				return -1;
			}
		}

		public void Update(float elapsedTime)
		{
			for (int i = 0; i < displayBombs.Length; i++)
			{
				displayBombs[i].Update(elapsedTime);
			}
		}

		public void Draw3D()
		{
			for (int i = 0; i < displayBombs.Length; i++)
			{
				displayBombs[i].Draw3D();
			}
		}
	}
}
