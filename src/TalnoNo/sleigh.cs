/*
 * Drives a player-steered flying sleigh that glides between tiles, auto-fires a machine gun at
 * zombies around the cursor tile and hosts a SantaBombManager. Update turns the hull toward the
 * cursor and runs the gun on a timer. It then decides whether the cursor lies within the firing
 * radius, advances tracers and interpolates position during a move started by a left click. The
 * gun hits living zombies taken from the 3x3 tiles around the cursor and sends visual tracers from
 * the sleigh. Inside the radius it fires faster and at several targets. TracerMgr recycles a fixed
 * pool of 32 Tracer segments.
 */
using System;
using System.Collections.Generic;
using SFML.Graphics;
using SFML.Window;
using Tao.OpenGl;
using System.Drawing;
using Color = SFML.Graphics.Color;

namespace TalnoNo {
	/// <summary>
	/// Santa's Sledge (hacked together with my helicopter asset) that will fire mounted machine gun and drop bombs  
	/// </summary>
	class Sleigh {
		/// <summary>
		/// Bounds passed to Helpers.RandInt for how many zombies one burst hits while the cursor is
		/// inside the firing radius.
		/// </summary>
		const int TARGETS_MAX = 7;
		const int TARGETS_MIN = 5;
		const int HELILENGTH = 96;
		const int HELIWIDTH = 48;
		const int ROTORSIZE = 128;
		/// <summary>
		/// Altitude the sleigh is created at; tracers and the muzzle effect start from it.
		/// </summary>
		const int FLIGHTALTITUDE = 1100;
		const int LANDALTITUDE = 15;

		public float positionX;
		public float positionY;
		public float positionZ;
		float angle;
		float rotorAngle;
		float moveSpeed = 20;

		float startPositionX, startPositionY;
		int targetTileX, targetTileY;
		/// <summary>
		/// Move progress from 0 (start) to 1 (target tile), driving the lerp in Update.
		/// </summary>
		float stateTransition;
		SleighState sleighState;
		/// <summary>
		/// Step scale for the current move, computed once in GotoTile from distance, moveSpeed and
		/// timescale.
		/// </summary>
		float finalSpeed;
		/// <summary>
		/// Cursor tile copied in each Update; the gun and FindClosestZombieTile aim here.
		/// </summary>
		int mgTileX, mgTileY;
		TracerMgr tracerMgr;
		/// <summary>
		/// Countdown between bursts, reduced by gameTime.
		/// </summary>
		float mgTimer;
		bool targetInCircle;
		/// <summary>
		/// Nine tiles in world pixels; decides targetInCircle and is drawn by DrawRadius.
		/// </summary>
		int FIRINGRADIUS = 9 * Constants.TILESIZE;
		SantaBombManager santabombManager;
		enum SleighState {
			idle,
			moving
		}
		public Sleigh() {
			positionZ = FLIGHTALTITUDE;
			tracerMgr = new TracerMgr();
			santabombManager = new SantaBombManager();
		}
		/// <summary>
		/// Snaps to a tile and stops any move in progress.
		/// </summary>
		public void SetPosition(int tilex, int tiley) {
			positionX = tilex * Constants.TILESIZE;
			positionY = tiley * Constants.TILESIZE;
			stateTransition = 0;
			sleighState = SleighState.idle;
		}
		void UpdateMGTargeting(float gameTime, CityScape world) {
			// While the countdown is positive nothing fires. The next burst is scheduled 0.02
			// ahead inside the radius or 0.3 outside.
			if (mgTimer > 0) {
				mgTimer -= gameTime;
				return;
			}
			mgTimer = targetInCircle ? 0.02f : 0.3f;
			// Outside the radius only one zombie is hit per burst.
			int amount = targetInCircle ? Helpers.RandInt(TARGETS_MIN, TARGETS_MAX) : 1;
			int[] closestZombies = FindClosestZombieIndex(mgTileX, mgTileY, world, amount);
			if (closestZombies == null) {
				return;
			}
			if (closestZombies.Length < 0) {
				return;
			}
			float px, py;
			px = py = 0;
			bool found = false;
			// Every listed living zombie is hit, plays a sound and adds to both kill counters. The
			// first one's position aims the muzzle flash and tracers.
			for (int i = 0; i < closestZombies.Length; ++i) {
				if (closestZombies[i] < 0) {
					continue;
				}
				if (world.gameworld.persons[closestZombies[i]].IsDead == true) {
					continue;
				}
				world.gameworld.persons[closestZombies[i]].HitByBullet(world.gameworld);
				Assets.screenManager.audiomanager.PlaySound("sniper");
				if (!found) {
					found = true;
					px = world.gameworld.persons[closestZombies[i]].Position.X;
					py = world.gameworld.persons[closestZombies[i]].Position.Y;
				}
				((ZombieZoo)world).killcount++;
				((ZombieZoo)world).killcount_MG++;			}
			// No living target means no muzzle flash or tracers.
			if (found ==  false) {
				return;
			}
			float angle = Helpers.GetVectorAngle(new Vector2(positionX, positionY), new Vector2(px, py));
			Assets.screenManager.particlemanager.DoSantaMuzzle(positionX + Helpers.RandFloat(-5f, 5f), positionY + Helpers.RandFloat(-5f, 5f), positionZ, angle);
			// Tracers land at ground height 0, each jittered up to one tile around the first
			// target.
			int tracerCount = targetInCircle ? Helpers.RandInt(2, 5) : 1;
			for (int i = 0; i < tracerCount; ++i) {
				tracerMgr.Fire(positionX, positionY, positionZ, px + Helpers.RandFloat(-1 * Constants.TILESIZE, Constants.TILESIZE), py + Helpers.RandFloat(-1 * Constants.TILESIZE, Constants.TILESIZE), 0);
			}
			
		}
		/// <summary>
		/// Collects living zombie indices tile by tile in the order FindClosestZombieTile returns,
		/// then keeps the first `amount`. With 3 found and amount 6 it returns 3. With none it
		/// returns an empty array, not null.
		/// </summary>
		int[] FindClosestZombieIndex(int focusX, int focusY, CityScape world, int amount) {
			List<int> closestZombies = new List<int>();
			Point[] closestTiles = FindClosestZombieTile(focusX, focusY, world);
			for (int j = 0; j < closestTiles.Length; ++j) {
				if (closestTiles[j].X < 0 || closestTiles[j].Y < 0) {
					continue;
				}
				// maxIndex is how many entries of characterIndex this tile holds.
				int maxIndex = world.gameworld.zombietile[closestTiles[j].X, closestTiles[j].Y].maxIndex;
				for (int i = 0; i < maxIndex; ++i) {
					int zIndex = world.gameworld.zombietile[closestTiles[j].X, closestTiles[j].Y].characterIndex[i];
					if (world.gameworld.persons[zIndex].IsDead == true) {
						continue;
					}
					closestZombies.Add(zIndex);
				}
			}
			int finalAmount = Math.Min(closestZombies.Count, amount);
			int[] closest = new int[finalAmount];
			for (int i = 0; i < finalAmount; ++i) {
				closest[i] = closestZombies[i];
			}
			return closest;
		}
		/// <summary>
		/// Scans the 3x3 block centered on mgTileX/mgTileY, column by column, skipping off-map
		/// tiles and tiles with no zombies. Matches fill slots from 0, and unused slots stay
		/// (-1,-1), which FindClosestZombieIndex skips; nine slots cover the whole block.
		/// </summary>
		Point[] FindClosestZombieTile(int focusX, int focusY, CityScape world) {
			Point[] closestTiles = new Point[9];
			for (int i = 0; i < closestTiles.Length; ++i) {
				closestTiles[i] = new Point(-1, -1);
			}
			int truecount = 0;
			for (int i = -1; i < 2; ++i) {
				if (mgTileX + i < 0 || mgTileX + i >= world.gameworld.Width) {
					continue;
				}
				for (int j = -1; j < 2; ++j) {
					if (mgTileY + j < 0 || mgTileY + j >= world.gameworld.Height) {
						continue;
					}
					if (world.gameworld.zombietile[mgTileX + i, mgTileY + j].maxIndex <= 0) {
						continue;
					}
					closestTiles[truecount].X = mgTileX + i;
					closestTiles[truecount].Y = mgTileY + j;
					truecount++;
				}
			}
			return closestTiles;
			
		}
		public void Update(float elapsedTime, float gameTime, InputManager inputManager, int tileX, int tileY, CityScape world) {
			// The rotor spins from elapsedTime, while movement, gun and tracers use gameTime.
			rotorAngle += elapsedTime * -6;
			if (inputManager.MouseLeftClick) {
				// A left click restarts the move from the current position, even mid-flight.
				GotoTile(tileX, tileY, gameTime, world.OwnerGeoscape.player1.TimeScale);
			}
			santabombManager.Update(gameTime, inputManager, tileX, tileY, world);
			int hx = (int)(positionX / Constants.TILESIZE);
			int hy = (int)(positionY / Constants.TILESIZE);
			// Heading is computed in tiles and adjusted only when off by more than 0.05, turning
			// by 0.06 per step.
			float targetAngle = Helpers.GetVectorAngle(new Vector2(hx, hy), new Vector2(tileX, tileY));
			float aDif = Helpers.GetAngleDifference(angle, targetAngle);
			if (Math.Abs(aDif) > 0.05f) {
				angle = Helpers.TurnToFaceAngle(angle, targetAngle, 0.06f);
			}
			mgTileX = tileX;
			mgTileY = tileY;
			// Targeting runs before targetInCircle is recomputed below, so each burst uses the
			// previous update's radius check.
			UpdateMGTargeting(gameTime, world);
			// Pixel distance from the sleigh to the cursor tile's origin, compared against
			// FIRINGRADIUS.
			float dist = Helpers.GetDistanceActual((int)positionX, (int)positionY, tileX * Constants.TILESIZE, tileY * Constants.TILESIZE);
			if (dist > FIRINGRADIUS) {
				targetInCircle = false;
			} else {
				targetInCircle = true;
			}
			tracerMgr.Update(gameTime);
			if (sleighState == SleighState.idle) {
				return;
			}
			// The sleigh goes idle once progress reaches 1; the position from the last lerp stays.
			if (stateTransition >= 1) {
				sleighState = SleighState.idle;
				return;
			}
			stateTransition += Helpers.GetDelta(gameTime, finalSpeed);
			positionX = Helpers.Lerp(startPositionX, targetTileX * Constants.TILESIZE, stateTransition);
			positionY = Helpers.Lerp(startPositionY, targetTileY * Constants.TILESIZE, stateTransition);
		}
		/// <summary>
		/// finalSpeed = dist * gameTime / moveSpeed / timescale. For example, 400 pixels at
		/// moveSpeed 20 and timescale 1 gives 20 * gameTime, and Update feeds that to
		/// Helpers.GetDelta.
		/// </summary>
		void GotoTile(int x, int y, float gameTime, float timescale) {
			sleighState = SleighState.moving;
			stateTransition = 0;
			startPositionX = positionX;
			startPositionY = positionY;
			targetTileX = x;
			targetTileY = y;
			float dist = Helpers.GetDistanceActual((int)startPositionX, (int)startPositionY, targetTileX * Constants.TILESIZE, targetTileY * Constants.TILESIZE);
			finalSpeed = dist * gameTime;
			finalSpeed /= moveSpeed;
			finalSpeed /= timescale;
		}
		public void Draw2D() {
			santabombManager.Draw2D();
			// Cursor ring three tiles wide, offset by half its size to center it on the mouse. It
			// is white inside the radius and translucent orange outside.
			float size = Helpers.GetScreenDistance( 3 * Constants.TILESIZE);
			Color col = new Color(255, 255, 255, 255);
			if (targetInCircle == false) {
				col = new Color(255, 64, 0, 96);
			}
			Assets.screenManager.drawmanager.Draw(Sprites.menu.hollowCircle40, new Vector2(Assets.screenManager.inputmanager.MousePos.X - size / 2, Assets.screenManager.inputmanager.MousePos.Y - size / 2), col, 0, new Vector2(0, 0), new Vector2(size, size), BlendMode.Add);
			DrawRadius();
		}
		void DrawRadius() {
			// Draws the firing radius as 48 dots (HELIWIDTH used as the count) spaced 6.28/48
			// radians apart. The ring slowly rotates with worldTimer.
			float radius = Helpers.GetScreenDistance( FIRINGRADIUS);
			int points = HELIWIDTH;
			float trueAngle = 6.28f / points;
			float scrollAngle = Constants.worldTimer * -0.1f;
			Vector2 centerPos = Helpers.GetCoordsFromWorld(positionX, positionY, true);
			Color col = targetInCircle == true ? Color.White : new Color(255, 96, 0);
			for (int i = 0; i < points; ++i) {
				Vector2 pos = Helpers.GetAngledVector(radius, scrollAngle);
				float rot = - scrollAngle + 3.14f;
					// Each dot gets a larger dark underlay, then an additive colored dot on top.
					Assets.screenManager.drawmanager.Draw(Sprites.radiusPoint, centerPos + pos, Helpers.fadeColor(new Color(0, 0, 0, 192), 1), rot, 1.6f );
					Assets.screenManager.drawmanager.Draw(Sprites.radiusPoint, centerPos + pos, Helpers.fadeColor(col, 1.0f), rot, 1.3f, BlendMode.Add);
				scrollAngle += trueAngle;
			}
		}

		/// <summary>
		/// Vertical line from the sleigh down to ground level (z = 0).
		/// </summary>
		public void DrawLine() {
			Assets.screenManager.drawmanager.DrawLine(positionX, positionY, positionZ, positionX, positionY, 0, Constants.HELICOLOR, Constants.HELICOLOR);	
		}
		public void DrawTracers() {
			tracerMgr.Draw();
		}
		public void Draw3D() {
			Assets.screenManager.drawmanager.DrawPoly(positionX, positionY, positionZ, 20.16f, 0, HELILENGTH, HELIWIDTH, angle, Sprites.helicopter.hull, Cardinal.north, Color.White);
			// The rotor is drawn one unit above the hull so it renders over it.
			Assets.screenManager.drawmanager.DrawPoly(positionX, positionY, positionZ + 1, 0, 0, ROTORSIZE, ROTORSIZE, rotorAngle, Sprites.helicopter.rotor, Cardinal.north, Color.White);
		}
	}
	/// <summary>
	/// Fire drops the shot silently when all 32 tracers are busy; Update and Draw walk the whole
	/// pool, and inactive tracers return early.
	/// </summary>
	class TracerMgr {
		Tracer[] tracers;
		public TracerMgr() {
			tracers = new Tracer[32];
			for(int i = 0; i < tracers.Length; ++i) {
				tracers[i] = new Tracer();
			}
		}
		public void Fire(float startX, float startY, float startZ, float endX, float endY, float endZ) {
			int index = FindTracer();
			if (index < 0) {
				return;
			}
			tracers[index].Activate(startX, startY, startZ, endX, endY, endZ);
		}
		int FindTracer() {
			for (int i = 0; i < tracers.Length; ++i) {
				if (tracers[i].IsActive == true) {
					continue;
				}
				return i;
			}
			return -1;
		}
		public void Update(float gameTime) {
			for (int i = 0; i < tracers.Length; ++i) {
				tracers[i].Update(gameTime);
			}
		}
		public void Draw() {
			for (int i = 0; i < tracers.Length; ++i) {
				tracers[i].Draw();
			}
		}
	}
	class Tracer {
		bool active;
		float stateTransition;
		float startX, startY, startZ;
		float endX, endY, endZ;
		float positionX, positionY, positionZ;
		/// <summary>
		/// Fraction of the path the drawn segment spans, chosen between 0.1 and 0.3.
		/// </summary>
		float length;
		/// <summary>
		/// Random per-shot speed between 0.1 and 0.5, fed to Helpers.GetDelta each update.
		/// </summary>
		float speed;
		public Tracer() {
		}
		public bool IsActive {
			get { return active; }
		}
		public void Update(float gameTime) {
			if (active == false) {
				return;
			}
			// Deactivation happens on the first update after progress reaches 1, freeing the slot
			// for FindTracer.
			if (stateTransition >= 1) {
				active = false;
				return;
			}
			stateTransition += Helpers.GetDelta(gameTime, speed);
		}
		public void Activate(float x, float y, float z, float x2, float y2, float z2) {
			stateTransition = 0;
			active = true;
			startX = x;
			startY = y;
			startZ = z;
			endX = x2;
			endY = y2;
			endZ = z2;
			positionX = x;
			positionY = y;
			positionZ = z;
			length = Helpers.RandFloat(0.1f, 0.3f);
			speed = Helpers.RandFloat(0.1f, 0.5f);
		}
		public void Draw() {
			if (active == false) {
				return;
			}
			// The segment runs from progress stateTransition to stateTransition + length along the
			// start-to-end path, so it travels toward the target as progress grows.
			float x = Helpers.Lerp(startX, endX, stateTransition);
			float y = Helpers.Lerp(startY, endY, stateTransition);
			float z = Helpers.Lerp(startZ, endZ, stateTransition);
			float x2 = Helpers.Lerp(startX, endX, stateTransition + length);
			float y2 = Helpers.Lerp(startY, endY, stateTransition + length);
			float z2 = Helpers.Lerp(startZ, endZ, stateTransition + length);
			Assets.screenManager.drawmanager.DrawLine(x, y, z, x2, y2, z2, Color.White, Color.White);
		}
	}
}
