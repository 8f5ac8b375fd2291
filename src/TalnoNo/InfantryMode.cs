/*
 * Manages one infantry squad for this mode. During planning the squad is created if needed and
 * snapped each frame to the nearest valid tile under the cursor. During action, an action press
 * either spawns the squad or sends a path order to the cursor tile. The squadron field is shared
 * by input, save and restore, drawing and the event handlers, and null means no squad. The squad's
 * death and kill events come back here to raise a popup, add kill stats and award points. Save and
 * restore keep the squad's tile so a missing squad can be respawned there.
 */
using Tao.OpenGl;

using SFML.Graphics;

namespace TalnoNo
{
	/// <summary>
	/// Holds at most one Infantry at a time; every member checks squadron for null before touching
	/// it.
	/// </summary>
	class InfantryMode : ControlMode
	{
		/// <summary>
		/// Created only by AddInfantrySquad. ClearMode, Reset and Deactivate during planning set it
		/// back to null.
		/// </summary>
		private Infantry squadron;

		//current and last handled cursor tile
		private Point cursorSpot;
		/// <summary>
		/// Starts at (-1,-1), so the first real cursor tile seen in planning always counts as a
		/// change and runs UpdateHuman once.
		/// </summary>
		private Point lastCursorSpot;

		//enter state tranistioning
		private float planningSelectTransition;

		//save
		int save_X = -1;
		/// <summary>
		/// A value of -1 means nothing is saved; OnRestorePositions ignores any negative
		/// coordinate.
		/// </summary>
		int save_Y = -1;


		/// <summary>
		/// Fixes the mode's identity, hovertip text and upgrade list. Reset and the other lifecycle
		/// calls come later.
		/// </summary>
		public InfantryMode()
		{
			this.associatedGoodie = new GdInfantry();

			this.modeColor = Constants.INFANTRYCOLOR;
            this.name = Resources.infantryName;
			this.buttonColor = Constants.INFANTRYCOLOR;
			this.modeType = ModeType.Fortification | ModeType.Useable;
            this.hovertipDescription = "Mobile squadron. Fires at the closest Zed.\n\n" +
                                        "During action phase, right-click to designate move order.";
            this.InitializeHovertip();

			// A negative X is what UpdateInput treats as "no valid tile", so no input is handled
			// until the cursor has found one.
			this.cursorSpot = new Point(-1, -1);
            this.lastCursorSpot = new Point(-1, -1);

			// The order is significant: AddInfantrySquad passes index 0 to SetStats as accuracy
			// and index 1 as speed.
			this.upgradeables = new[]
            {
                new Upgradeable("Accuracy", Constants.INFANTRY_ACCURACY, new[]{ "Firing accuracy." }, null, new[]{ "Left-click to upgrade accuracy." }, 100f, "%"),
                new Upgradeable("Speed", Constants.INFANTRY_SPEED, new[]{ "Movement speed." }, null, new[]{ "Left-click to upgrade", "move speed." }, 100f, "%")
            };
		}

		/// <summary>
		/// With no squad this returns before base.ClearMode, so the base cleanup runs only after a
		/// squad has been killed here.
		/// </summary>
		override public void ClearMode()
		{
			if (this.squadron == null)
				return;

			this.squadron.Kill(this.OwnerBox.OwnerCity.gameworld, false);
			this.squadron = null;

			base.ClearMode();
		}

		/// <summary>
		/// With no squad, any earlier saved tile is kept rather than overwritten.
		/// </summary>
		public override void OnSavePositions()
		{
			if (this.squadron == null)
				return;

			this.save_X = this.squadron.TilePosition.X;
			this.save_Y = this.squadron.TilePosition.Y;
		}

		/// <summary>
		/// Respawns at the saved tile only when no squad exists; an existing squad keeps its
		/// current position.
		/// </summary>
		public override void OnRestorePositions()
		{
			if (this.save_X < 0 || this.save_Y < 0)
				return;

			if (this.squadron == null)
				this.AddInfantrySquad(this.save_X, this.save_Y, this.OwnerBox.OwnerCity.gameworld);
		}

		public override void OnClearSavePositions()
		{
			this.save_X = -1;
			this.save_Y = -1;
		}

        /// <summary>
        /// Returns null rather than an empty array when nothing is placed, otherwise exactly the
        /// squad's tile.
        /// </summary>
        public override Point[] GetOccupiedTiles()
        {
            if (squadron == null)
                return null;

            return new[]{ squadron.TilePosition };
        }



        /// <summary>
        /// Returns the mode name as the "not ready" entry when the mode is available but has no
        /// squad; null means ready or not relevant.
        /// </summary>
        public override string ReadyForAction()
        {
            if (!isAvailable)
                return null;

            if (squadron == null)
                return this.name;

            return null;
        }

        public override string GetXPString()
        {
            return Resources.xpKills;
        }
        public override int GetXP(GenericArgs e)
        {
            return this.MissionKills;
        }


		/// <summary>
		/// The popup's tile is the squad's pixel position divided by TILESIZE. The squadron field
		/// is not cleared here.
		/// </summary>
		void OnDeathEvent(object sender, GenericArgs e)
		{
			if (this.squadron == null)
				return;

			//Display popup
			this.OwnerBox.OwnerCity.gamemessagemanager.AddMessage(new[] { "INFANTRY", "DESTROYED" },
			 (int)(this.squadron.Position.X / Constants.TILESIZE),
			 (int)(this.squadron.Position.Y / Constants.TILESIZE),
			 Color.White);

		   OnDeath();
		}

        public override void Reset()
        {
            base.Reset();

            this.squadron = null;
        }

        /// <summary>
        /// Blocks the bar button while this mode is active in planning, when the squad is still
        /// following the cursor.
        /// </summary>
        protected override bool isBarButtonClickable()
        {
            //not if in states we shouldn't touch this
            if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning && IsActive)
                return false;

            return true;
        }

        /// <summary>
        /// cursorSpot is recomputed only while the mouse is off the control bar; otherwise the last
        /// tile is kept.
        /// </summary>
        protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
            //Cursor position
            if (!Helpers.MouseOnControlBar(this.PlayerIndex))
            {
                // This mode's own tiles are passed in along with the owner box's grid, so the
                // squad's current tile is part of the occupancy lookup.
                bool[,] occupiedTiles = OwnerBox.GetOccupiedTiles(GetOccupiedTiles());
                cursorSpot = Helpers.GetClosestValidSpot(cursorX, cursorY, world, occupiedTiles);
            }

			// GetClosestValidSpot signals "no valid tile" with a negative X.
			if (cursorSpot.X < 0)
				return;	//nothing will be handled! (no valid cursor spot)
            //handle input
            this.HandleInput(elapsedTime, inputManager, cursorX, cursorY, world);
        }
        public override void Activate(int playerIndex, GenericArgs e)
        {
            base.Activate(playerIndex, e);

            // Resetting to 0 replays the pop-in of the selection circle every time the mode is
            // activated.
            this.planningSelectTransition = 0f;

			Assets.screenManager.audiomanager.PlaySound("bark");
        }
        /// <summary>
        /// Only in planning does deactivation remove the squad. In action the squad stays in the
        /// world after the mode loses focus.
        /// </summary>
        public override void Deactivate()
        {
			if (this.OwnerBox.OwnerCity.cityState != CityScape.CityScapeState.planning)
				return;

			if (this.squadron == null)
				return;
			
			this.squadron.Kill(this.OwnerBox.OwnerCity.gameworld, false);
			this.squadron = null;
        }


        protected override void UpdateInputPlanning(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
		{
			//transition to fully selectable (1)
			this.planningSelectTransition = Helpers.Clamp(this.planningSelectTransition + Helpers.GetDelta(elapsedTime, 0.3f));

            //Generate new squad if there are none
            if ( squadron == null )
                AddInfantrySquad(cursorSpot.X, cursorSpot.Y, world);
			
			//Update squad position
			if (squadron != null)
			{
				// The squad is moved to the cursor tile every frame, but UpdateHuman below runs
				// only when the tile actually changes.
				squadron.SetPosition(cursorSpot.X, cursorSpot.Y);

				//Update the squadron if the cursor position has changed
				if (this.lastCursorSpot.X != cursorSpot.X || this.lastCursorSpot.Y != cursorSpot.Y)
				{
					this.lastCursorSpot.X = cursorSpot.X;
					this.lastCursorSpot.Y = cursorSpot.Y;

                    squadron.UpdateHuman(elapsedTime, world, OwnerGeoscape.player1.GameModifiers);
				}
			}
            
            //click on squad to deselect all
            if (inputManager.OnSelectPress(PlayerIndex) && !Helpers.MouseOnControlBar(PlayerIndex)
                && this.ActivateTransition >= 1f && !this.OwnerBox.OwnerCity.filterwindow.isActive)
            {
				Assets.screenManager.audiomanager.PlaySound("infantryradio");

                this.OwnerBox.DeselectAll(this.PlayerIndex);

				Assets.screenManager.particlemanager.DoSmokeRing(this.squadron.Position.X, this.squadron.Position.Y, 1f);
            }
		}

		/// <summary>
		/// The action-phase helpline describes this press as a right-click.
		/// </summary>
		protected override void UpdateInputAction(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
		{
			if (inputManager.ActionPress(this.PlayerIndex))
			{
				//Set position (on click)
                if (!Helpers.MouseOnControlBar(this.PlayerIndex))
                {
					// The first press in action places a new squad instead of giving a move order.
					if (squadron == null)
                        AddInfantrySquad(cursorSpot.X, cursorSpot.Y, world);	//generate a new squadron
					else
					{
					    //Find a free spin for the squadron to move towards
					    if ( !world.PositionIsFree(squadron.TilePosition.X, squadron.TilePosition.Y) )
						    squadron.WarpToValidSpot();

                        // Clicking the squad's own tile issues no order, so no radio sound plays
                        // and no path is made.
                        if (this.squadron.TilePosition.X == this.cursorSpot.X && this.squadron.TilePosition.Y == this.cursorSpot.Y)
                            return;

					    OnMoveOrder(cursorSpot.X, cursorSpot.Y, world);	//Generate a path for the squadron to follow
					}
                }
			}
		}

		/// <summary>
		/// True only while the mode is active in the planning phase.
		/// </summary>
		public override bool isCurrentlyPlacing()
		{
			if (this.IsActive && OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning)
				return true;

			return false;
		}

        /// <summary>
        /// The squad is created at the given tile, wired to this mode's death and kill handlers,
        /// added to world.persons, and then given the current upgrade values.
        /// </summary>
        private void AddInfantrySquad(int cursorX, int cursorY, World world)
        {
			//Create new squadron
			this.squadron = new Infantry(cursorX, cursorY, world);

			//Attach output events
            squadron.SetDeathEvent(OnDeathEvent);
            squadron.SetKillZombieEvent(this.OnKillZombie);

			//Add squad to the world
            world.persons.Add(squadron);

			//Update any stats that have been upgraded
			squadron.SetStats(upgradeables[0].GetCurrentValue(), upgradeables[1].GetCurrentValue());
        }

		/// <summary>
		/// Each event counts as exactly one kill. missionKills is what GetXP reports through
		/// MissionKills.
		/// </summary>
		private void OnKillZombie(object sender, GenericArgs e)
		{
			this.missionKills++;
            Helpers.AddKillStat(MercTypes.Infantry, 1);
			this.OwnerBox.AddCatbirdPoints(1);
		}

		/// <summary>
		/// If the field is null, this falls back to the first Infantry in the world; with none
		/// found, no sound plays and no path is made.
		/// </summary>
		private void OnMoveOrder(int cursorX, int cursorY, World world)
		{
			if (squadron == null)
                this.squadron = GetSquadron(world);

			if (squadron == null)
                return; //nothing found with infantry

			//Play radio sound
			Assets.screenManager.audiomanager.PlaySound("infantryradio");

			//Generate path to travel
            squadron.GeneratePath(world, new Point(cursorX, cursorY));
		}

		/// <summary>
		/// Uses an exact type match, so subclasses of Infantry are not returned.
		/// </summary>
		private Infantry GetSquadron(World world)
		{
			//loop through world person list and find first infantry person
			for (int i = 0; i < world.persons.Count; i++)
			{
                if (world.persons[i].GetType() == typeof(Infantry))
                    return (Infantry)world.persons[i];
			}

            return null;
		}

		#region Draw/3D Update

        public override void Update(float elapsedTime, float gameTime, World world)
        {
            // Pushes the mode's active flag onto the squad every frame.
            if (squadron != null)
                this.squadron.infantryModeActive = this.IsActive;

            base.Update(elapsedTime, gameTime, world);
        }

        /// <summary>
        /// Returns (-1,-1,-1) when there is no squad; otherwise the squad's position with z fixed
        /// at 1.
        /// </summary>
        public override void GetPosition(out float x, out float y, out float z)
        {
			if(squadron == null)
            {
                x = -1;
                y = -1;
                z = -1;
                return;
            }

            x = this.squadron.Position.X;
            y = this.squadron.Position.Y;
            z = 1;
        }

		public override void Draw(float elapsedTime)
		{
			// The cursor selector is drawn only outside planning; during planning the squad itself
			// marks the cursor tile.
			DrawInfantryRectangle();
			
			//Cursor selector
			if (OwnerBox.OwnerCity.cityState != CityScape.CityScapeState.planning)
				DrawSelector();

			DrawSelectionCircle();
			DrawSquadNumber();

			if (this.OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning && this.IsActive)
				Assets.screenManager.drawmanager.DrawHelpline("Left-click to place infantry", this.ActivateTransition);
			else if (this.OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.action && this.IsActive)
                Assets.screenManager.drawmanager.DrawHelpline("Right-click to move infantry", this.ActivateTransition);
		}

		/// <summary>
		/// Draws only when the squad-number option is on and a live squad exists. The hotkey label
		/// sits 24 pixels up and left of the squad's screen position.
		/// </summary>
		private void DrawSquadNumber()
		{
		    if (!Constants.optionsData.squadnumbers)
				return;
		
			if (this.squadron == null)
				return;
			if (this.squadron.IsDead)
				return;

			Vector2 center = Helpers.GetCoordsFromWorld(this.squadron.Position.X, this.squadron.Position.Y, 1, true);

			//Draw selection
			center.X -= 24;
			center.Y -= 24;
			this.DrawSquadHotkey(center);
		}
		
		/// <summary>
		/// Drawn only for a live squad while the mode is active. The base scale is 0.8. In planning
		/// it first pops in by PopLerp while planningSelectTransition is below 1, then pulses
		/// slightly.
		/// </summary>
		private void DrawSelectionCircle()
		{
			if (this.squadron == null || !this.IsActive)
				return;

			if(this.squadron.IsDead)
			{
				return;
			}

			Vector2 center = Helpers.GetCoordsFromWorld(this.squadron.Position.X, this.squadron.Position.Y, 1, true);

			//Draw sprite highlight
			float scale = 0.8f;

			//Show selection effect in planning mode
			if (this.OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning)
			{
				if (this.planningSelectTransition < 1f)
					scale += Helpers.PopLerp(0.5f, -0.3f, 0f, this.planningSelectTransition);
                else
                    scale += Helpers.Pulse(0.04f, 16f);
			}

			// A negative multiple of worldTimer keeps the dotted circle turning steadily in one
			// direction.
			Assets.screenManager.drawmanager.Draw(Sprites.menu.dottedCircle64, center, Constants.UICOLOR, Constants.worldTimer * -0.5f, scale);
		}

		public override void Draw3D()
		{
			if (this.squadron == null)
				return;

			//Visibility tiles
			this.squadron.DrawVisibilityTiles();
		}

		private void DrawInfantryRectangle()
		{
		}

        /// <summary>
        /// Returns int.MaxValue for a missing or dead squad, which is never smaller than a real
        /// squared distance; otherwise the squared distance from (x,y) to the squad's converted
        /// position.
        /// </summary>
        public override int GetDistanceTo(int x, int y)
		{
			if(squadron == null)
				return int.MaxValue;

			if(squadron.IsDead)
			{
				return int.MaxValue;
			}
		
			Vector2 pos = Helpers.GetCoordsFromWorld(squadron.Position.X, squadron.Position.Y, false);
			
			return Helpers.GetDistanceSquared(x, y, (int)pos.X, (int)pos.Y);
		}

		/// <summary>
		/// Hidden while the mode is inactive, when no valid tile exists, or when the squad is dead.
		/// The tile is converted to pixels by multiplying by TILESIZE.
		/// </summary>
		private void DrawSelector()
		{
            if (!this.IsActive)
                return;

            if (this.cursorSpot == null)
                return;
            if (this.cursorSpot.X < 0 || this.cursorSpot.Y < 0)
								return;
			if (this.squadron != null && this.squadron.IsDead)
				return;

			// A base scale of 1.2 plus a small pulse.
			float Scale = 1.2f + Helpers.Pulse(0.1f, 8);

			Vector2 screenPos = Helpers.GetCoordsFromWorld(cursorSpot.X * Constants.TILESIZE, cursorSpot.Y * Constants.TILESIZE);

			Assets.screenManager.drawmanager.Draw(Sprites.menu.infantrySelector, screenPos, Constants.INFANTRYCOLOR, 0, Scale);
		}

        /// <summary>
        /// The button background shows whether a squad is placed; the icon is white while active
        /// and black otherwise.
        /// </summary>
        public override void DrawButtonIcon(float offset)
        {
            if(this.squadron != null)
                this.DrawButtonPlacedIcon(PositionX, PositionY, offset);
            else
                this.DrawButtonUnplacedIcon();

			Color iconColor = this.IsActive? Color.White : Color.Black;
            Assets.screenManager.drawmanager.Draw(Sprites.menu.infantryIcon, new Vector2(PositionX, PositionY + offset), iconColor, 0, 1);
        }

		public override void DrawMouseCursor(float elapsedTime)
		{
		}

		#endregion
	}
}
