/*
 * Runs one placed beacon through a lifecycle on each Update: preIgnition plays a start sound,
 * igniting waits IGNITETIME, and active emits smoke every 0.1 and pulls zombies every 0.5 until
 * maxlifetime has passed. After that it falls back to dormant. Activate records the center and
 * precomputes the tiles in range, and Deactivate clears them. Attraction walks those tiles through
 * the world's per-tile zombie index and re-paths each living zombie not already bound for the
 * center. It raises the handler given at construction once per re-pathed zombie, and Draw3D
 * renders the device and a blinking glow while it is not dormant.
 */
using System;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
	///<summary>A device that calls nearby zombies to its location</summary>
	class NectarBomb
	{
		const int BOMBSIZE = 48;
		const float IGNITETIME = 1.0f;

		/// <summary>
		/// Left at its default, dormant, which is the enum's first member, so a new bomb does
		/// nothing until Activate.
		/// </summary>
		NectarBombState nectarbombState;

		///<summary>Looping audio file that plays while the device is active</summary>
		SFML.Audio.Sound nectarSound;

		// ==== Attributes
		///<summary>How long the device in active in seconds</summary>
		float maxlifetime;
		///<summary>Range of the zombie-attract effect in tiles.</summary>
		int maxRange;

		//generics
		int centerX, centerY;

		/// <summary>
		/// Both countdowns start at zero on a new instance, so the first active Update emits smoke
		/// and attracts at once.
		/// </summary>
		float smokeTimer;
		float attractionTimer;
		/// <summary>
		/// Progress fraction shared by the igniting and active states; each state ends when it
		/// reaches 1.0, and it is zeroed at each transition so the next state starts fresh.
		/// </summary>
		float stateTransition;

		Point[] nectarTiles;
		public int CenterX { get { return centerX; } }
		public int CenterY { get { return centerY; } }

		public bool IsPlanned { get { return nectarbombState == NectarBombState.preIgnition; } }
		public bool IsDormant { get { return nectarbombState == NectarBombState.dormant; } }

		public NectarBomb(float lifetime, int range, EventHandler<EventArgs> ev)
		{
			this.onZombieAttract = ev;
			this.maxlifetime = lifetime;
			this.maxRange = range;

			// A failed lookup is swallowed and leaves nectarSound null, which is why every later
			// use checks for null first.
			try { if (nectarSound == null) { nectarSound = Assets.screenManager.audiomanager.GetSound("nectarloop"); nectarSound.Loop = true; } } catch { }
		}

		/// <summary>
		/// Silences rather than stops the loop; the active branch of Update writes the options
		/// volume back every frame, so sound returns when updates resume.
		/// </summary>
		public void OnLostFocus()
		{
			//fade out active sounds
			try { if (nectarSound == null) return; nectarSound.Volume = 0.0f; } catch { }
		}

		public void Deactivate()
		{
			nectarbombState = NectarBombState.dormant;
			// Without tiles, AttractZed returns at once, so a dormant bomb cannot pull zombies.
			nectarTiles = null;

			try { if (nectarSound != null) if (nectarSound.Status == SFML.Audio.SoundStatus.Playing) nectarSound.Stop(); } catch { }
		}

		public void Activate(int x, int y, CityScape city)
		{
			centerX = x;
			centerY = y;
			// The circle of tiles is computed once here and reused by every smoke and attraction
			// pulse until deactivation.
			nectarTiles = Helpers.GetCirclePoints(city, centerX, centerY, maxRange);
			nectarbombState = NectarBombState.preIgnition;
		}

		public void Update(float elapsedTime, World world)
		{
			if (nectarbombState == NectarBombState.dormant) return;

			if (nectarbombState == NectarBombState.preIgnition)
			{
				// preIgnition lasts exactly one Update: the start sound plays and the state
				// advances immediately.
				Assets.screenManager.audiomanager.PlaySound("nectarstart", 0.9f);
				nectarbombState = NectarBombState.igniting;
			}
			else if (nectarbombState == NectarBombState.igniting)
			{
				//brief delay before the device becomes active
				stateTransition = Helpers.Transition(elapsedTime, stateTransition, IGNITETIME);
				if (stateTransition >= 1.0f)
				{
					stateTransition = 0;
					nectarbombState = NectarBombState.active;

					try { if (nectarSound != null) nectarSound.Play(); } catch { }
				}
			}
			else if (nectarbombState == NectarBombState.active)
			{
				//main action of the device. zombies get pinged.
				stateTransition = Helpers.Transition(elapsedTime, stateTransition, maxlifetime);

				try { if (nectarSound != null) nectarSound.Volume = Constants.optionsData.soundVolume; } catch { }

				smokeTimer -= elapsedTime;
				if (smokeTimer <= 0)
				{
					smokeTimer = 0.1f;
					Assets.screenManager.particlemanager.DoNectarSmoke(nectarTiles, centerX, centerY);
				}
				attractionTimer -= elapsedTime;
				if (attractionTimer <= 0)
				{
					attractionTimer = 0.5f;
					AttractZed(centerX, centerY, world);
				}

				if (stateTransition >= 1.0f)
				{
					stateTransition = 0;
					nectarbombState = NectarBombState.dormant;

					try { if (nectarSound != null) nectarSound.Stop(); } catch { }
					Assets.screenManager.audiomanager.PlaySound("nectarstop", 1.3f);
				}
			}
		}

		private event EventHandler<EventArgs> onZombieAttract;

		///<summary>
		///Pings all zombies within range if they aren't already targeting this spot.
		///</summary>
		private void AttractZed(int x, int y, World world)
		{
			if (world == null) return;
			if (world.persons == null) return;
			if (world.persons.Count <= 0) return;
			if (world.zombietile == null) return;
			if (nectarTiles == null) return;
			if (nectarTiles.Length <= 0) return;


			for (int i = 0; i < nectarTiles.Length; i++)
			{
				// maxIndex is used as the number of valid entries in this tile's characterIndex
				// list; empty tiles are skipped.
				int zombieCount = world.zombietile[nectarTiles[i].X, nectarTiles[i].Y].maxIndex;
				if (zombieCount <= 0) continue;

				for (int j = 0; j < zombieCount; j++)
				{
					if (world.zombietile[nectarTiles[i].X, nectarTiles[i].Y] == null) continue;
					if (world.zombietile[nectarTiles[i].X, nectarTiles[i].Y].characterIndex == null) continue;

					int zombIndex = world.zombietile[nectarTiles[i].X, nectarTiles[i].Y].characterIndex[j];
					if (world.persons[zombIndex] == null) continue;
					if (world.persons[zombIndex].IsDead) continue;

					float zombieX = 0;
					float zombieY = 0;
					// A zombie whose position cannot be read is skipped entirely: it gets no glow
					// and no new path.
					try { zombieX = world.persons[zombIndex].Position.X; zombieY = world.persons[zombIndex].Position.Y; }
					catch { continue; }

					// The glow marks every living zombie in range, including ones already heading
					// to the center and skipped below.
					Assets.screenManager.particlemanager.DoNectarZombieglow(zombieX, zombieY);

					// Zombies already bound for the center are not re-pathed every half second,
					// and they do not raise the event again.
					if (world.persons[zombIndex].finalDestinationX == x && world.persons[zombIndex].finalDestinationY == y) continue;

					world.persons[zombIndex].GeneratePath(world, new Point(x, y));
					// The event carries null sender and args; listeners use it only as a count of
					// redirected zombies.
					if (onZombieAttract != null) onZombieAttract(null, null);
				}
			}
		}


		public void Draw3D()
		{
			if (nectarbombState == NectarBombState.dormant) return;

			Assets.screenManager.drawmanager.DrawPoly(
				centerX * Constants.TILESIZE,
				centerY * Constants.TILESIZE,
				1.0f,
				0.0f,
				0.0f,
				BOMBSIZE,
				BOMBSIZE,
				0.0f,
				Sprites.Nectar.displayBomb,
				Cardinal.north,
				Constants.NECTARCOLOR);

			// Glow blinks by integer parity of worldTimer*8: at 0.3 the value is 2, even, and the
			// glow is skipped; at 0.4 it is 3, odd, and the glow is drawn.
			if ((int)(Constants.worldTimer * 8) % 2 == 0) return;

			Assets.screenManager.drawmanager.DrawPoly(
				centerX * Constants.TILESIZE,
				centerY * Constants.TILESIZE,
				1.0f,
				0.0f,
				0.0f,
				72,
				72,
				0.0f,
				Sprites.particles.glow16,
				Cardinal.north,
				new Color(255, 64, 0));

		}
		
		/// <summary>
		/// Order matters: dormant must stay first so it remains the default value of a new bomb's
		/// state.
		/// </summary>
		enum NectarBombState
		{
			dormant,
			preIgnition,
			igniting,
			active
		}
	}
}
