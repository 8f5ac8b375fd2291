/*
 * Places nectar beacons from a fixed pool of four NectarBomb slots driven by player input. In
 * planning, a left-click on a live bomb removes it; otherwise it plants one at the snapped cursor
 * tile. In action, a right-click plants one. Each plant claims the first dormant slot and switches
 * the mode to reloading. During action, Update ticks every bomb and advances reloadTimer until it
 * reaches 1, which allows placement again. Because the timer only runs in action, a planning
 * placement blocks another until it is removed. Reset must run before the pool is used, because it
 * builds the bombs from the upgradeable stats; each bomb's attract event feeds missionKills.
 */
using System;
using System.Collections.Generic;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
	///<summary>
	///The Nectar device acts as a beacon to call Zed within a medium-sized radius. Zed that
	///are already targeting this spot don't get pinged.
	///</summary>
	class NectarMode : ControlMode
	{
		/// <summary>
		/// Pool size: at most this many beacons can be non-dormant at once, because DoNectarBomb
		/// needs a dormant slot.
		/// </summary>
		const int TOTALMAXBOMBS = 4; //total number mines on the map, period.

		// == Stats
		float statRange;		//attractant range
		float statLifetime;		//how long the device is active
		float statReload;		// loading time to plant mine

		float reloadTimer;
		Point cursorSpot;

		NectarModeState nectarmodeState;
		enum NectarModeState
		{
			orders,				//idle state, just sitting
			reloading			//waiting for next time you can use.
		}
		
		NectarBomb[] nectarBombs;

		public NectarMode()
		{
			// Slots stay null until Reset fills them, so members that walk the pool depend on
			// Reset having run.
			nectarBombs = new NectarBomb[TOTALMAXBOMBS];
			// Negative coordinates mean there is no valid cursor spot yet; DrawRadiusCircle
			// returns early on them.
			cursorSpot = new Point(-1, -1);

			associatedGoodie = new GdNectar();

			name = Resources.nectarName;
			buttonColor = new Color(40, 150, 255);
			modeType = (ModeType.Fortification | ModeType.Useable);

			// Reset reads these by position: 0 is range, 1 is lifetime, 2 is reload, so reordering
			// them would mix up the stats.
			upgradeables = new Upgradeable[]
			{
				new Upgradeable("Range", Constants.STAT_NECTAR_RANGE,
								new string[]{"Maximum attractant","range."}, null, new string[]{"Left-click to increase","max range."}, string.Empty),
				new Upgradeable("Lifetime", Constants.STAT_NECTAR_LIFETIME,
								new string[]{"How long the device","stays active."}, null, new string[]{"Left-click to increase","lifetime."}, Resources.UNIT_SECONDS),
				new Upgradeable("Reload Time", Constants.STAT_NECTAR_RELOAD,
								new string[]{"Cooldown time between","device activations."}, null, new string[]{"Left-click to decrease","reload time."}, Resources.UNIT_SECONDS),
			};
		}

		/// <summary>
		/// -1 marks that no position is saved; OnRestorePositions ignores the pair while either
		/// value is negative.
		/// </summary>
		int save_X = -1;
		int save_Y = -1;

		public override void OnSavePositions()
		{
			// Only slot 0 is checked; if it is dormant, any saved spot is cleared instead of being
			// refreshed.
			if (nectarBombs[0].IsDormant)
			{
				OnClearSavePositions();
				return;
			}

			// Only a bomb still in preIgnition counts; if none is, the earlier saved spot is kept
			// unchanged.
			Point ret = GetPlannedBomb();
			if (ret == null) return;

			save_X = ret.X;
			save_Y = ret.Y;
		}
		private Point GetPlannedBomb()
		{
			// Returns the first planned bomb only, so at most one position is saved.
			for (int i = 0; i < nectarBombs.Length; i++) if (nectarBombs[i].IsPlanned) return new Point(nectarBombs[i].CenterX, nectarBombs[i].CenterY);
			return null;
		}

		public override void OnRestorePositions()
		{
			if (save_X < 0 || save_Y < 0) return;
			// Restoring goes through DoNectarBomb, so it takes a pool slot and puts the mode into
			// reloading, just like a click.
			DoNectarBomb(new Point(save_X, save_Y));
		}

		public override void OnClearSavePositions()
		{
			save_X = -1;
			save_Y = -1;
		}

		public override void OnLostFocus()
		{
			for (int i = 0; i < nectarBombs.Length; i++) nectarBombs[i].OnLostFocus();
		}

		public override string GetXPString() { return Resources.xpGeneric; }

		public override int GetXP(GenericArgs e)
		{
			// Integer division: for example, 7 attracted zombies give 2 XP.
			return MissionKills / 3;
		}

		public override void Activate(int playerIndex, GenericArgs e)
		{
			base.Activate(playerIndex, e);
			// Entering the mode during planning clears every bomb and re-enables placement,
			// discarding earlier placements.
			if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning)
			{
				for (int i = 0; i < nectarBombs.Length; i++)
				{
					nectarBombs[i].Deactivate();
					nectarmodeState = NectarModeState.orders;
				}
			}
		}

		public override void Reset()
		{
			base.Reset();

			nectarmodeState = NectarModeState.orders;
			reloadTimer = 0;
			statRange = upgradeables[0].GetCurrentValue();
			statLifetime = upgradeables[1].GetCurrentValue();
			statReload = upgradeables[2].GetCurrentValue();
			// Bombs are rebuilt with the current stats; range is truncated to whole tiles, so 5.7
			// becomes 5.
			for (int i = 0; i < nectarBombs.Length; i++) nectarBombs[i] = new NectarBomb(statLifetime, (int)statRange, OnZombieAttract);
			// Lifetime is embedded here, so the hovertip reflects the stats read by this Reset.
			hovertipDescription = string.Format("Zed beacon. Attracts all Zed within its effective radius. Active for {0} seconds.", statLifetime);
			InitializeHovertip();
		}

		public override Point[] GetOccupiedTiles()
		{
			if (nectarBombs == null || nectarBombs.Length <= 0) return null;

			List<Point> points = new List<Point>();
			for (int i = 0; i < nectarBombs.Length; i++)
			{
				// Planned, igniting and active bombs all count as occupying their center tile.
				if (!nectarBombs[i].IsDormant) points.Add(new Point(nectarBombs[i].CenterX, nectarBombs[i].CenterY));
			}

			return points.ToArray();
		}

		private void OnZombieAttract(object sender, EventArgs e)
		{
			missionKills++;
		}

		#region Input

		protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
		{
			if (Helpers.MouseOnControlBar(PlayerIndex)) return;

			// The spot is recomputed on every input update before HandleInput, so the planning and
			// action handlers act on this frame's spot.
			bool[,] occupied = OwnerBox.GetOccupiedTiles(null);
			cursorSpot = Helpers.GetClosestValidSpot(cursorX, cursorY, world, occupied);

			HandleInput(elapsedTime, inputManager, cursorX, cursorY, world);
		}

		///<summary>
		///Plan-phase activities for this mode. Handles all GUI interaction as well.
		///</summary>
		protected override void UpdateInputPlanning(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
		{
			//left-click: place or remove the device
			if ((inputManager.OnSelectPress(PlayerIndex)) && (!OwnerBox.OwnerCity.filterwindow.isActive))
			{
				// Removal is checked before reload, so a live bomb can be taken back even while
				// the mode is reloading.
				int existingBombIndex = IsCursorOnExistingBomb(cursorSpot);
				//if there's already one there, remove it
				if (existingBombIndex >= 0)
				{
					Assets.screenManager.audiomanager.PlaySound("minedelete");
					nectarBombs[existingBombIndex].Deactivate();
					nectarmodeState = NectarModeState.orders;
					return;
				}
				else
				{
					if (nectarmodeState == NectarModeState.reloading)
					{
						Assets.screenManager.audiomanager.PlaySound("clickerror");
						return;
					}
				}

				Assets.screenManager.audiomanager.PlaySound("cashbeep");
				// The confirm sound plays before the pool check, and DoNectarBomb does nothing if
				// all slots are live.
				DoNectarBomb(cursorSpot);
				OwnerBox.DeselectAll(PlayerIndex);
				return;
			}
		}

		protected override void UpdateInputAction(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
		{
			//right-click uses. just in case
			if (inputManager.ActionPress(PlayerIndex))
			{
				if (nectarmodeState == NectarModeState.reloading)
				{
					Assets.screenManager.audiomanager.PlaySound("clickerror");
					return;
				}

				// The bomb enters preIgnition; its next Update in action starts the ignition
				// sequence.
				DoNectarBomb(cursorSpot);
			}
		}

		public override void VictoryCleanup()
		{
			for (int i = 0; i < nectarBombs.Length; i++) nectarBombs[i].Deactivate();
		}

		///<summary>
		///Returns the index of the existing nectar device centered at the specified spot. -1 if there isn't one.
		///</summary>
		private int IsCursorOnExistingBomb(Point tile)
		{
			for (int i = 0; i < nectarBombs.Length; i++)
			{
				if (nectarBombs[i].IsDormant) continue;
				if (nectarBombs[i].CenterX == tile.X && nectarBombs[i].CenterY == tile.Y) return i;
			}
			return -1;
		}

		///<summary>
		///Causes a nectar to appear at the chosen spot, if there are enough free mines
		///</summary>
		private void DoNectarBomb(Point detonationSpot)
		{
			int index = GetFreeBombIndex();
			// With no free slot, nothing changes, including the reload state.
			if (index < 0) return;

			//don't spam!
			nectarmodeState = NectarModeState.reloading;
			// Every successful plant restarts the cooldown from zero.
			reloadTimer = 0.0f;

			nectarBombs[index].Activate(detonationSpot.X, detonationSpot.Y, OwnerBox.OwnerCity);
		}

		///<summary>
		///Returns the index of the first dormant/non-active bomb in the mineBombs array.
		/// Or -1 if all are currently active
		///</summary>
		private int GetFreeBombIndex()
		{
			for (int i = 0; i < nectarBombs.Length; i++)
				if (nectarBombs[i].IsDormant) return i;

			return -1;
		}

		///<summary>
		///Returns the number of non-dormant bombs in the mineBombs array.
		///</summary>
		private int GetPlacedBombsAmount()
		{
			int num = 0;
			for (int i = 0; i < nectarBombs.Length; i++)
				if (!nectarBombs[i].IsDormant) num++;

			return num;
		}

		#endregion


		#region Updating and drawing

		public override void Update(float elapsedTime, float gameTime, World world)
		{
			base.Update(elapsedTime, gameTime, world);

			if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.action)
			{
				for (int i = 0; i < nectarBombs.Length; i++)
				{
					nectarBombs[i].Update(gameTime, world);
				}

				//reload timer
				if (nectarmodeState == NectarModeState.reloading)
				{
					// Bombs and cooldown are both driven by gameTime rather than elapsedTime, and
					// only while the city is in action.
					reloadTimer = Helpers.Transition(gameTime, reloadTimer, statReload);
					//ready to deploy again!
					if (reloadTimer >= 1.0f) nectarmodeState = NectarModeState.orders;
				}
			}
		}

		public override void Draw(float elapsedTime)
		{
			DrawRadiusCircle(cursorSpot, (int)statRange);
			DrawReloadCursor();
			DrawTooltips();
		}

		private void DrawReloadCursor()
		{
			if (IsActive == false) return;
			if (nectarmodeState != NectarModeState.reloading) return;

			Color color = (IsActive ? Constants.UICOLOR : Color.Black);
			Vector2 spritePos = new Vector2(Assets.screenManager.inputmanager.MousePos.X + 45, Assets.screenManager.inputmanager.MousePos.Y + 15);

			Assets.screenManager.drawmanager.Draw(Sprites.menu.fatCircle, spritePos, new Color(0, 0, 0, 128), 0, 1.1f);
			Assets.screenManager.drawmanager.DrawRing(new Vector2(spritePos.X, spritePos.Y),
										  color, reloadTimer, 14, 0.1f, 0.7f
										  );

			// The Reloading label blinks on alternate slices of worldTimer*4.
			if ((int)(Constants.worldTimer * 4) % 2 == 0)
				Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid027, "Reloading", spritePos + new Vector2(24, -5),
					new Color(255, 200, 0), new Color(0, 0, 0, 128), 0, TextAlign.leftCenter, 0.9f);
		}

		private void DrawTooltips()
		{
			if (IsActive == false) return;
			if (Helpers.MouseOnControlBar(PlayerIndex)) return;

			//if we're in action phase, show deploy commands
			if ((nectarmodeState == NectarModeState.orders) && (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.action))
			{
				Assets.screenManager.drawmanager.DrawHelpline("Right-click to place " + Resources.nectarName);
			}
			else if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning)
			{
				if (IsCursorOnExistingBomb(cursorSpot) >= 0)
				{
					Assets.screenManager.drawmanager.DrawHelpline("Left-click to remove " + Resources.nectarName);
					return;
				}
				else
				{
					if (nectarmodeState == NectarModeState.orders) Assets.screenManager.drawmanager.DrawHelpline("Left-click to place " + Resources.nectarName);
				}
			}
		}

		private void DrawRadiusCircle(Point centerPoint, int radius)
		{
			if (centerPoint.X < 0 || centerPoint.Y < 0) return;
			if (IsActive == false) return;
			if (nectarmodeState != NectarModeState.orders) return;
			if (Helpers.MouseOnControlBar(PlayerIndex)) return;

			Vector2 spritePos = Helpers.GetCoordsFromWorld(cursorSpot.X * Constants.TILESIZE, cursorSpot.Y * Constants.TILESIZE);
			Vector2 radiusWorldPos = Helpers.GetCoordsFromWorld((cursorSpot.X + radius) * Constants.TILESIZE, cursorSpot.Y * Constants.TILESIZE);
			// The radius is measured in screen space from the center to the tile radius tiles
			// away, then doubled; for example, an 80-pixel offset gives a diameter of 160.
			float diameter = Math.Abs(spritePos.X - radiusWorldPos.X) * 2;
			// The sprite is scaled to that diameter; a 160-pixel diameter over a 128-pixel-wide
			// sprite gives a scale of 1.25.
			float scale = diameter / Sprites.bomb.safeZone.rectangle.Width;

			Assets.screenManager.drawmanager.Draw(Sprites.bomb.safeZone, spritePos, Color.Yellow, Constants.worldTimer * -0.5f, scale, BlendMode.Add);
			DrawBlinkyCursor(spritePos);
		}

		private void DrawBlinkyCursor(Vector2 spritePos)
		{
			if ((int)(Constants.worldTimer * 4) % 2 == 0) return;
			Assets.screenManager.drawmanager.Draw(Sprites.menu.hoverCircle32, spritePos, Constants.NECTARCOLOR, 0, 0.9f, BlendMode.Add);
		}

		public override void Draw3D()
		{
			for (int i = 0; i < nectarBombs.Length; i++) nectarBombs[i].Draw3D();
		}

		public bool BombIsActive()
		{
			for (int i = 0; i < nectarBombs.Length; i++)
				if (!nectarBombs[i].IsDormant) return true;
			return false;
		}

		public override void DrawButtonIcon(float offset)
		{
			// In planning, the placed marker is drawn under the button while any bomb is live.
			if ((OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning) && BombIsActive()) DrawButtonPlacedIcon(PositionX, PositionY, offset);

			// The icon shows when placement is ready or during planning; otherwise a reload ring
			// fills with reloadTimer from 0 to 1.
			if ((nectarmodeState == NectarModeState.orders) || (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning))
			{
				Color theColor = (IsActive ? Color.White : Color.Black);
				Assets.screenManager.drawmanager.Draw(associatedGoodie.iconimage, new Vector2(PositionX, PositionY + offset), theColor, 0, 1.0f);
			}
			else if (nectarmodeState == NectarModeState.reloading)
			{
				Assets.screenManager.drawmanager.DrawRing(new Vector2(PositionX, PositionY + offset), Color.White, reloadTimer, 14, 0.1f, 0.7f);
			}
		}

		///<summary>
		///Prevents default MouseCursor behavior from ControlMode, because they're obnoxiously large.
		///</summary>
		public override void DrawMouseCursor(float elapsedTime)
		{
		}

		///<summary>
		///Suppresses the default hover circle; the reload cursor is drawn instead.
		///</summary>
		public override void DrawHoverCircle()
		{
		}

		#endregion
	}
}
