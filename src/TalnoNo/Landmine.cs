/*
 * A single mine, which PlaceMine arms on a tile and which resets all of its timers. While armed,
 * Update checks the mine's tile for zombies on a repeating timer. Once any are found, it starts a
 * countdown that ends in Detonate. Detonate damages a footprint around the tile and sends the kill
 * count to the callback given at construction. After Deactivate or detonation, neither Update nor
 * Draw does anything until the mine is placed again.
 */
using System;

using Tao.OpenGl;

using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
	class Landmine
	{
		/// <summary>
		/// Triggered is never reset back to idle by Update; only PlaceMine returns the mine to
		/// idle.
		/// </summary>
		enum MineState
        {
        	idle,
            triggered
        }

		private const float THINKTIME = 0.8f;		//how often they check for zombies
		private const int MINESIZE = 40;   

		private MineState mineState;
		private float stateTimer;
        private float thinkTimer;
		private bool isActive;
        private int positionX;
        private int positionY;
		private float angle;
		private float activationTransition;

		/// <summary>
		/// A random phase per mine, so idle lights do not all blink at the same moment.
		/// </summary>
		private float blinkOffset;


		public Landmine(EventHandler<GenericArgs> onKill)
		{
			this.blinkOffset = Helpers.RandFloat(0, 3f);
			this.onKillZombie = onKill;
		}

		private event EventHandler<GenericArgs> onKillZombie;

		public bool isactive
        {
            get { return this.isActive; }
        }

        public int PosX
        {
            get { return positionX; }
        }

        public int PosY
        {
            get { return positionY; }
        }
		
		public void Deactivate()
		{
			this.isActive = false;
		}

		/// <summary>
		/// Nothing happens while inactive. The placement pop-in advances until activationTransition
		/// reaches 1.
		/// </summary>
		public void Update(float elapsedTime, World world, GameMessageManager gameMessageManager)
        {
			if (!this.isActive)
				return;

			if (this.activationTransition < 1f)
				this.activationTransition = Helpers.Clamp(this.activationTransition + Helpers.GetDelta(elapsedTime, 0.2f));

			if (this.mineState == MineState.triggered)
			{
				//when detonation timer is complete, explode mine
				this.stateTimer = Helpers.Clamp(this.stateTimer + Helpers.GetDelta(elapsedTime, Constants.MINE_TRIGGERTIME));

				if (this.stateTimer >= 1f)
					this.Detonate(world, gameMessageManager);
			}
			else
			{
				// Each time the think timer fills it is reset to 0, so the tile is checked once
				// per cycle, not every frame.
				this.thinkTimer = Helpers.Clamp(this.thinkTimer + Helpers.GetDelta(elapsedTime, THINKTIME));
				if (this.thinkTimer >= 1f)
				{
					this.thinkTimer = 0f;

					if (world.zombietile[this.positionX, this.positionY].maxIndex > 0)
					{
                        this.mineState = MineState.triggered;
						Assets.screenManager.audiomanager.PlaySound("minetrigger");
					}
				}
			}   
		}

		/// <summary>
		/// The mine is switched off first, so it explodes only once.
		/// </summary>
		private void Detonate(World world, GameMessageManager gameMessageManager)
		{
			//Detonate
			this.isActive = false;

			// Damage is rolled once per explosion and applied to the footprint as a whole.
			int totalDamage = Helpers.RandInt(Constants.MINE_MINDAMAGE, Constants.MINE_MAXDAMAGE);

			int totalKills = world.Detonate(this.positionX, this.positionY, Helpers.Get5x5Footprint, totalDamage);
			
			//Animations
			Assets.screenManager.particlemanager.DoBombExplosion(this.positionX * Constants.TILESIZE, this.positionY * Constants.TILESIZE);

			//Sfx
			Assets.screenManager.audiomanager.PlaySound("explosion");

			//Messages
			gameMessageManager.AddMessage(new []{ "HIT", "MINE" }, this.positionX, this.positionY, Color.White);

			//kill stats
			if (this.onKillZombie != null)
			{
				// The kill count travels in int01; the sender is null.
				GenericArgs args = new GenericArgs();
				args.int01 = totalKills;
                this.onKillZombie(null, args);
			}
		}

        /// <summary>
        /// Resets the state and all timers, so a mine can be reused after detonation or removal;
        /// the angle is rerolled each time.
        /// </summary>
        public void PlaceMine(int x, int y)
        {
            this.isActive = true;
			this.angle = Helpers.RandFloat(-6, 6);
            this.positionX = x;
            this.positionY = y;
			this.activationTransition = 0f;
			this.mineState = MineState.idle;
			this.stateTimer = 0f;
			this.thinkTimer = 0f;
        }

        public void Draw()
        {
			if (!this.isActive)
                return;

			// The size pops from 0 past MINESIZE and settles at MINESIZE as activationTransition
			// goes from 0 to 1.
			int size = (int)Helpers.PopLerp(0, MINESIZE + 20, MINESIZE, activationTransition);

            //Draw base
			Assets.screenManager.drawmanager.DrawPoly(this.positionX * Constants.TILESIZE, this.positionY * Constants.TILESIZE, 1f,
                0, 0, size, size, this.angle, Sprites.mine.bomb, Cardinal.north, Constants.MINECOLOR);
			
			//Draw light
			//Flashing white light while idle, fast red/cyan blinking once triggered
			if(this.mineState == MineState.idle)
			{
				// The light flips every half time unit: with worldTimer 1.3 and offset 0.4,
				// (1.7*2)=3.4 truncates to 3, which is odd, so the light is off.
				bool flash = (int)((Constants.worldTimer + this.blinkOffset) * 2) % 2 == 0;

				if(flash)
				{

					Assets.screenManager.drawmanager.DrawPoly(this.positionX * Constants.TILESIZE, this.positionY * Constants.TILESIZE, 1f,
						0, 0, size, size, this.angle, Sprites.mine.light, Cardinal.north, Color.White);
				}

			}
			else
			{
				// Triggered mines blink eight times faster, with no per-mine offset, alternating
				// red and cyan.
				bool blink = (int)(Constants.worldTimer * 8) % 2 == 0;
				Color color = blink? Color.Red : new Color(0,255,255);

				Assets.screenManager.drawmanager.DrawPoly(this.positionX * Constants.TILESIZE, this.positionY * Constants.TILESIZE, 1f,
					0, 0, size, size, this.angle, Sprites.mine.light, Cardinal.north, color);
			}
        }
    }
}
