/*
 * Maintains 256 randomly placed, rotated and tinted sprite flecks that are drawn over the screen
 * as film grain. The constructor builds the sprite pool and runs a full first generation. After
 * that, Update reruns GenerateFlecks every 0.09 seconds, which drifts some flecks upward and
 * rerolls the rest. Draw sends every fleck to the shared draw manager.
 */
using SFML.Window;
using SFML.Graphics;

namespace TalnoNo
{
	class GrainFleck
	{
		public int positionX;
		public int positionY;
		public float angle;
		public float size;
		
		public SpriteData sprite;
		public Color color;
	}
	
	class ScreenGrain
	{
		const int MAXFLECKS = 256;
		
		GrainFleck [] flecks;
		
		float fleckTimer;
		
		SpriteData [] spritePool;
		
		
		public ScreenGrain()
		{
			flecks = new GrainFleck[MAXFLECKS];
			for (int i = 0; i < flecks.Length; ++i)
				flecks[i] = new GrainFleck();
			
			spritePool = new SpriteData[] { 
	            Sprites.particles.smoke1,
				Sprites.blood.frame05,
				Sprites.blood.frame07,
	            Sprites.GrainFleck.fleck1,
	            Sprites.GrainFleck.fleck2,
	            Sprites.GrainFleck.fleck3,
	            Sprites.GrainFleck.fleck4,
	            Sprites.GrainFleck.fleck5,
	            Sprites.GrainFleck.fleck6,
	            Sprites.GrainFleck.fleck7,
				Sprites.GrainFleck.fleck8
			};
			
			// True sends every fleck through the full reroll, so no fleck keeps its default
			// fields.
			GenerateFlecks(true);
		}
		
		void GenerateFlecks(bool firstTime)
		{
			int blackFleck = Helpers.RandInt(0, flecks.Length);
			
			for (int i = 0; i < flecks.Length; ++i)
			{
				// After the first call, a roll of 0 keeps the fleck and drifts it up 64 to 128
				// pixels; any other roll rerolls it.
				if (Helpers.RandInt(0, 3) <= 0 && !firstTime)
				{
					flecks[i].positionY -= Helpers.RandInt(64, 128);
					flecks[i].angle += Helpers.RandFloat(-0.5f, 0.5f);
				}
				else
				{
					flecks[i].angle = Helpers.RandFloat(-6, 6);
					
					flecks[i].positionX = Helpers.RandInt(0, Constants.optionsData.VideoWidth);
					flecks[i].positionY = Helpers.RandInt(0, Constants.optionsData.VideoHeight);
					flecks[i].size = Helpers.RandFloat(2, 8);
					flecks[i].sprite = GetSprite();
					
					// Only the chosen index turns half-transparent black, and only when it is
					// rerolled this pass.
					if (blackFleck == i)
						flecks[i].color = new Color(0, 0, 0, 128);
					else
						flecks[i].color = Helpers.Lerp(new Color(255, 255, 255, 16), new Color(0, 0, 0, 24), Helpers.RandFloat());
				}
				
				
			}
		}
		
		SpriteData GetSprite()
		{
			int index = Helpers.RandInt(0, spritePool.Length);
			return spritePool[index];
		}
		
		public void Update(float elapsedTime)
		{
			// fleckTimer starts at 0, so the first Update regenerates at once.
			fleckTimer -= elapsedTime;
			if (fleckTimer <= 0)
			{
				fleckTimer = 0.09f;
				GenerateFlecks(false);
			}
		}
		
		public void Draw()
		{
			for (int i = 0; i < flecks.Length; ++i)
			{
				Assets.screenManager.drawmanager.Draw(flecks[i].sprite,
				                                     new Vector2(flecks[i].positionX, flecks[i].positionY),
				                                     flecks[i].color,
				                                     flecks[i].angle,
				                                     flecks[i].size);
			}
		}
	}
}
