/*
 * A purely visual falling missile that moves through three states: dormant, ready while an initial
 * delay counts down, and active while it descends. Activate sets the target and a random start
 * high above and to the side; Update advances the delay, then the fall, spin and smoke trail;
 * Draw3D renders it only while it falls. On reaching the ground it returns to dormant by itself.
 */
using System.Linq;
using SFML.Graphics;

namespace TalnoNo
{
	class DisplayBomb
	{
		//rotating the bomb by an angle
		float angle;
		float transition;

		float startX;
		float startY;
		float startZ;

		float endX;
		float endY;
		float endZ;

		private float posX;
		private float posY;
		private float posZ;

		private enum DisplayBombState
		{
			dormant,
			ready,
			active,
		}
		private DisplayBombState displayBombState;

		private float particleTimer = 0;

		private float delayTime;
		
		public DisplayBomb()
		{

		}

		/// <summary>
		/// Ready counts as active, so a bomb still waiting out its delay keeps its pool slot.
		/// </summary>
		public bool IsActive { get { return !(displayBombState == DisplayBombState.dormant); } }

		public void Reset()
		{
			displayBombState = DisplayBombState.dormant;
		}

		/// <summary>
		/// Targets are in tiles and are scaled by TILESIZE into world units. If RandInt(0, 16)
		/// returns 4 for target (10, 5), startX is (10 + 16 + 4) * TILESIZE.
		/// </summary>
		public void Activate(float targetX, float targetY, float initialDelay)
		{
			displayBombState = DisplayBombState.ready;
			delayTime = initialDelay;
			transition = 0.0f;
			endX = targetX * Constants.TILESIZE;
			endY = targetY * Constants.TILESIZE;
			endZ = 0;

			startX = (targetX + 16 + Helpers.RandInt(0, 16)) * Constants.TILESIZE;
			startY = (targetY + Helpers.RandInt(-16, 16)) * Constants.TILESIZE;
			startZ = 3000;

			angle = 0;
		}

		public void Update(float elapsedTime)
		{
			if (displayBombState == DisplayBombState.dormant) return;

			// While ready, only the delay runs, so the bomb neither moves nor draws. A delay of
			// zero or less turns active on the first update, and the fall begins on the next one.
			if( displayBombState == DisplayBombState.ready)
			{
				delayTime -= elapsedTime;

				if (delayTime <= 0)
				{
					displayBombState = DisplayBombState.active;
				}

				return;
			}
			transition = Helpers.Clamp(transition + Helpers.GetDelta(elapsedTime, Constants.GAME_DISPLAYBOMB_FALLTIME));

			posX = Helpers.Lerp(startX, endX, transition);
			posY = Helpers.Lerp(startY, endY, transition);
			posZ = Helpers.Lerp(startZ, endZ, transition);

			angle += 4 * elapsedTime;

			// Smoke is spawned each time this timer fills to 1, and the timer then restarts from
			// 0.
			particleTimer = Helpers.Clamp(particleTimer + Helpers.GetDelta(elapsedTime, 0.01f));
			if (particleTimer >= 1)
			{
				particleTimer = 0;
				Assets.screenManager.particlemanager.DoMissileSmoke(posX, posY, posZ);
			}

			// Going dormant here hides the bomb and frees its slot for reuse.
			if (transition >= 1)
			{
				//reached our target
				displayBombState = DisplayBombState.dormant;
			}
		}

		public void Draw3D()
		{
			//draw the bomb coming down from the sky
			if (displayBombState != DisplayBombState.active) return;

			Assets.screenManager.drawmanager.DrawPoly(
				posX, posY, posZ, 0, 0, 72, 72,
							angle, Sprites.bomb.missile, Cardinal.north, Color.White);
		}
	}
}
