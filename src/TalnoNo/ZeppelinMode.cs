/*
 * Runs the orders phase for a player's zeppelins on the geoscape, handing control to one zeppelin
 * at a time. The constructor finds the home base and has every zeppelin report back through
 * OnZeppelinDone, and Activate lines them up beside that base before starting orders.
 * activeZeppelin is the shared cursor: ActivateOrders sets it to 0, each done callback moves it
 * on, and once it passes the last zeppelin the mode raises onDone. Input and drawing use the same
 * index to pick the zeppelin that is highlighted, takes input or blinks.
 */
using System;
using SFML.Graphics;
using SFML.Window;
using Tao.OpenGl;

namespace TalnoNo
{
	class ZeppelinMode : GeoControlMode
	{
		enum EngineerState
		{
			orders = 0,
			orderAnimation,
		}
		
		EngineerState currentState;
		
		Player player;
		int activeZeppelin;
		
		int homePosX;
		int homePosY;
		
		GeoScape ownerGeoscape;
		
		public ZeppelinMode(Player ownerPlayer, GeoScape geoscape, EventHandler<GenericArgs> doneEvent)
		{
			onDone = doneEvent;
						
			ownerGeoscape = geoscape;
			
			player = ownerPlayer;

			// The home base is looked up once here, so every later reset in Activate uses this
			// same position.
			Point homeBase = GetHomeBase(geoscape);
			homePosX = homeBase.X;
			homePosY = homeBase.Y;
			
			for (int i = 0; i < player.Zeppelins.Length; i++)
			{
				player.Zeppelins[i].SetInfo(geoscape, this);
				player.Zeppelins[i].SetDoneEvent(OnZeppelinDone);
			}
		}
		
		event EventHandler<GenericArgs> onDone;
		
		/// <summary>
		/// Returns the capital of the first territory flagged as a human base, or (1, 1) when no
		/// territory is.
		/// </summary>
		Point GetHomeBase(GeoScape geoscape)
		{
			//home pos...
			for (int i = 0; i < geoscape.Territories.Length; i++)
			{
				if (geoscape.Territories[i].IsHumanBase == true)
				{
					return geoscape.Territories[i].CapitalPosition;
				}
			}
			
			//default
			return new Point(1, 1);
		}
		
		public override void StartOrders()
		{
			//start order mode
			currentState = EngineerState.orders;
			
			ActivateOrders();
			
			// The autosave is skipped while player1 has no missions counted.
			if (ownerGeoscape.player1.MissionCount >= 1)
				ownerGeoscape.AutosaveGame(null, null);
			
		}

		public override void Activate(int playerIndex, GenericArgs e)
		{
			// -1 means no zeppelin is active; StartOrders sets it to 0 only when there is at least
			// one zeppelin, so with none it stays -1 and onDone is never raised from here.
			activeZeppelin = -1;

			//reset the zeppelins
			float posX = homePosX + 1.5f;
			int posY = homePosY;
			
			for (int i = 0; i < player.Zeppelins.Length; i++)
			{
				player.Zeppelins[i].ResetToReadyState();
				player.Zeppelins[i].SetBasePosition(posX, posY);
				posX += 1.5f;
			}
			
			StartOrders();

			// The welcome help item is only added while player1 has no missions.
			if (ownerGeoscape.player1.MissionCount <= 0)
				ownerGeoscape.helpsystem.AddItem("Welcome!", "welcome", ownerGeoscape.player1);
		}
		
		protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
		{
			if (currentState == EngineerState.orders)
			{
				//normal
				for (int i = 0; i < player.Zeppelins.Length; i++)
				{
					bool active = i == activeZeppelin;
					player.Zeppelins[i].UpdateBaseInput(elapsedTime, inputManager, active);
				}
			}
				
		}
		
		void OnZeppelinDone(object sender, EventArgs e)
		{
			// With three zeppelins, the third done call moves the index to 3, which is past the
			// last index 2, so the mode reports done instead of activating another zeppelin.
			activeZeppelin++;
			if (activeZeppelin > player.Zeppelins.Length - 1)
			{
				onDone(this, new GenericArgs());
			}
			else
			{
				player.Zeppelins[activeZeppelin].Activate();
			}
		}

		void ActivateOrders()
		{
			if (player.Zeppelins.Length > 0)
			{
				activeZeppelin = 0;
				player.Zeppelins[activeZeppelin].Activate();
			}
		}
		
		public override void Draw(float elapsedTime)
		{
			// After the last zeppelin is done the index equals the count, so drawing stops here,
			// which also keeps the index lookups below in range.
			if (activeZeppelin > player.Zeppelins.Length - 1)
			{
				//we must be in animation mode
				return;
			}
			
			DrawUnitInfo();

			DrawInfoBox();
			
			for (int i = 0; i < player.Zeppelins.Length; i++)
			{
				bool active = i == activeZeppelin;
				player.Zeppelins[i].Draw(active);
			}
			
			if (currentState == EngineerState.orders) 
			{
				for (int i = 0; i < ownerGeoscape.Territories.Length; i++)
				{
					// Goodies are drawn only for territories that have one and a zombie level
					// above zero.
					if (ownerGeoscape.Territories[i].goodie1 == null)
						continue;
				
					if (ownerGeoscape.Territories[i].ZombieLevel <= 0)
						continue;
				
					ownerGeoscape.Territories[i].DrawGoodie();
				}
			}

			// Skips the 2D overlay while no zeppelin is active (index -1).
			if (activeZeppelin >= 0)
				player.Zeppelins[activeZeppelin].Draw2D();
		}
		
		void DrawUnitInfo()
		{
			if (activeZeppelin < 0)
				return;
			
			if (player.Zeppelins[activeZeppelin].IsInOrderMode == false)
				return;

			int width = Constants.optionsData.VideoWidth;
			
			Vector2 stringPos = new Vector2(width / 2, Constants.SUPPLYBAR_HEIGHT + 30);
			stringPos.Y += Helpers.PopLerp(200, -40, 0, player.Zeppelins[activeZeppelin].ActiveTransition);
			
			float add1 = Helpers.Pulse(2, 3);
			Assets.screenManager.drawmanager.Draw(Sprites.menu.glowRectangle, stringPos + new Vector2(0, 56) + new Vector2(0, add1), 
			                                      Helpers.fadeColor(new Color(0, 0, 0, 72), player.Zeppelins[activeZeppelin].ActiveTransition), 0, 3);
			
			Assets.screenManager.drawmanager.Draw(Sprites.menu.nuevosCrest, stringPos + new Vector2(0, add1 - 4), Color.White, 0, 0.8f);
			
			stringPos.Y += 28;
			
			float add = Helpers.Pulse(4, 3);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.fette036, string.Empty + player.Zeppelins[activeZeppelin].Name, stringPos + new Vector2(3, 3) + new Vector2(0, add), Color.Black, 0, TextAlign.CenterCenter, 1.2f);
			Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.fette036, string.Empty + player.Zeppelins[activeZeppelin].Name, stringPos + new Vector2(0, add), Color.White, Color.Black, 0, TextAlign.CenterCenter, 1.2f);

			stringPos.Y += 38;
			
			float add2 = Helpers.Pulse(7, 3);
			
			string text3 = "Select territory to evacuate";
			
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, text3, stringPos + new Vector2(2, 2) + new Vector2(0, add2), Color.Black, 0, TextAlign.CenterCenter, 1.2f);
			Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid036, text3, stringPos + new Vector2(0, add2), new Color(255, 200, 0), new Color(0, 0, 0, 96), 0, TextAlign.CenterCenter, 1.2f);
		}
		
		public void DrawInfoBox()
		{
	
		}
		
		public override void DrawLines()
		{
			if (currentState != EngineerState.orders)
				return;
			
			for (int i = 0; i < player.Zeppelins.Length; i++)
			{
				bool active = i == activeZeppelin;
				player.Zeppelins[i].DrawLines(active);
			}
		}
		
		public override void Draw3D()
		{
			for (int i = 0; i < player.Zeppelins.Length; i++)
			{
				// worldTimer * 6 is cut to a whole number and even values hide the active
				// zeppelin: at 0.4 it gives 2 and is hidden, at 0.5 it gives 3 and is drawn. Once
				// the index has passed the last zeppelin, all of them are drawn.
				if (activeZeppelin == i && ((int)(Constants.worldTimer * 6) % 2) == 0)
					continue;
				
				player.Zeppelins[i].Draw3D();
			}
		}
	}
}
