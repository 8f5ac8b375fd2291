/*
 * Runs a timed bomb strike from a fixed pool of 64 bombs. The first right click, allowed only
 * while the world's bombCount is above zero, sets an anchor tile. While anchored, each update
 * recomputes a five-point line aimed from the anchor toward the cursor tile. A second right click
 * spends one bombCount and arms pooled bombs at those points, and a middle click cancels. Each
 * armed bomb advances a timer every update. At 1 it shows an explosion, detonates a 5x5 footprint,
 * adds a crater and credits kills to the world's counters.
 */
using SFML.Graphics;
using SFML.Window;
using Tao.OpenGl;
using System.Drawing;
using Color = SFML.Graphics.Color;

namespace TalnoNo {
	/// <summary>
	/// A cheeky little santa bomb!
	/// </summary>
	class SantaBomb {

		/// <summary>
		/// Marks a pooled bomb as armed; FindIndex hands out only slots where this is false.
		/// </summary>
		public bool active;
		int posX, posY;
		float maxTime;
		/// <summary>
		/// Progress toward detonation, reset to 0 on Activate; the bomb fires once it reaches 1,
		/// with maxTime fed into Helpers.GetDelta each step.
		/// </summary>
		float timer;
		public SantaBomb() {
		}
		public void Activate(int tileX, int tileY, float time, CityScape world) {
			// Off-map tiles leave the bomb inactive, so the slot stays free and the BuildingTiles
			// lookup in Update never sees an out-of-range tile.
			if (tileX < 0 || tileX >= world.gameworld.Width || tileY < 0 || tileY >= world.gameworld.Height) {
				return;
			}
			active = true;
			posX = tileX;
			posY = tileY;
			maxTime = time;
			timer = 0;
		}
		public void Update(float gameTime, CityScape world) {
			if (!active) {
				return;
			}
			timer += Helpers.GetDelta(gameTime, maxTime);
			if (timer < 1) {
				return;
			}
			// Cleared before the blast so it runs once and the slot returns to the pool.
			active = false;
			// Effect height is 5 on open ground, or building height plus 5 when the tile holds a
			// building (index >= 0), e.g. a height-20 building gives 25.
			int height = 5;
			int buildingIndex = world.gameworld.BuildingTiles[posX, posY];
			if (buildingIndex >= 0) {
				height = world.gameworld.Buildings[buildingIndex].Height + 5;
			}
			Assets.screenManager.particlemanager.DoBombExplosion(posX * Constants.TILESIZE, posY * Constants.TILESIZE, height);
			Assets.screenManager.audiomanager.PlaySound("explosion");
			// Detonate's returned kill count is added to both the total and the bomb-specific
			// counter below.
			int killcount = world.gameworld.Detonate(posX, posY, Helpers.Get5x5Footprint, 15);
			world.gameworld.decalmanager.AddCrater(posX, posY);
			((ZombieZoo)world).killcount += killcount;
			((ZombieZoo)world).killcount_Bomb += killcount;
		}
	}
	/// <summary>
	/// Santas Bombs are actually Santas presents.
	/// </summary>
	public class SantaBombManager {

		bool hasPlacedAnchor;
		int anchorX, anchorY;
		/// <summary>
		/// World-pixel positions of the strike line: slot 0 is the anchor, the rest lie along the
		/// aim angle.
		/// </summary>
		Point[] bombPoints;
		SantaBomb[] santaBombs;

		public SantaBombManager() {
			bombPoints = new Point[5];
			for (int i = 0; i < bombPoints.Length; ++i) {
				bombPoints[i] = new Point(-1, -1);
			}
			// At most 64 bombs can be armed at once; a strike requests five.
			santaBombs = new SantaBomb[64];
			for (int i = 0; i < santaBombs.Length; ++i) {
				santaBombs[i] = new SantaBomb();
			}
		}
		public void Update(float gameTime, InputManager inputManager, int tileX, int tileY, CityScape city) {
			for (int i = 0; i < santaBombs.Length; ++i) {
				santaBombs[i].Update(gameTime, city);
			}
			// Cancelling with the middle button does not spend a bomb.
			if (inputManager.MouseMiddleClick && hasPlacedAnchor == true) {
				hasPlacedAnchor = false;
				Assets.screenManager.audiomanager.PlaySound("minedelete");
			}
			if (hasPlacedAnchor == false) {
				if (inputManager.MouseRightClick) {
					if (((ZombieZoo)city).bombCount > 0) {
						hasPlacedAnchor = true;
						anchorX = tileX;
						anchorY = tileY;
						// Returns so the same right click that sets the anchor cannot also confirm
						// the strike.
						return;
					}
				}
			}
			if (hasPlacedAnchor == false) {
				return;
			}
			float angle = Helpers.GetVectorAngle(new Vector2(anchorX, anchorY), new Vector2(tileX, tileY));
			bombPoints[0].X = anchorX * Constants.TILESIZE;
			bombPoints[0].Y = anchorY * Constants.TILESIZE;
			for (int i = 1; i < bombPoints.Length; ++i) {
				// Point i sits i*4 tiles from the anchor, giving points at 4, 8, 12 and 16 tiles
				// out.
				Vector2 vect = Helpers.GetAngledVector(i * 4 * Constants.TILESIZE, angle);
				bombPoints[i].X = (int)(bombPoints[0].X + vect.X);
				bombPoints[i].Y = (int)(bombPoints[0].Y + vect.Y);
			}
			// Confirming drops the anchor and spends one bombCount for the whole line.
			if (inputManager.MouseRightClick) {
				hasPlacedAnchor = false;
				((ZombieZoo)city).bombCount--;
				Assets.screenManager.audiomanager.PlaySound("artyradio");
				for (int i = 0; i < bombPoints.Length; ++i) {
					int index = FindIndex();
					// With no free slot the remaining points are skipped; the bomb already spent
					// is not returned.
					if (index < 0) { return; }
					// Pixel coordinates are divided back into tiles; the time argument runs 0,
					// 0.2, 0.4, 0.6, 0.8 from the anchor outward.
					santaBombs[index].Activate(bombPoints[i].X / Constants.TILESIZE, bombPoints[i].Y / Constants.TILESIZE, i * 0.2f, city);
				}
			}
		}
		/// <summary>
		/// Returns the first inactive slot, or -1 when all 64 are armed.
		/// </summary>
		int FindIndex() {
			for(int i = 0; i < santaBombs.Length; i++) {
				if (santaBombs[i].active == true) { continue; }
				return i;
			}
			return -1;
		}
		public void Draw2D() {
			if (hasPlacedAnchor == false) {
				return;
			}
			Color col = new Color(255, 160, 0);
			for (int i = 0; i < bombPoints.Length; ++i) {
				Vector2 pos = Helpers.GetCoordsFromWorld(bombPoints[i].X, bombPoints[i].Y, true);
				// Each pending point gets an additive orange circle whose scale pulses around 1.4.
				Assets.screenManager.drawmanager.Draw(Sprites.menu.dottedCircle32, pos, col, 0, 1.4f + Helpers.Pulse(0.2f, 8), BlendMode.Add);
			}
		}

	}
}
