/*
 * Gives the player a fixed pool of Landmine objects to place on grid tiles. A left-click during
 * input either removes the active mine on the cursor tile or arms the first inactive one. Reset
 * sets the pool size from the current upgrade level and rebuilds landMines, which stays null until
 * then. Each mine reports detonation kills through OnKillZombie, which shakes the camera and adds
 * stats and points. Save and restore record the tiles of active mines and later place mines there
 * again without sound.
 */
using System.Collections.Generic;

using SFML.Graphics;

namespace TalnoNo
{
	/// <summary>
	/// Creates and manages landmines for a city
	/// </summary>
	class LandmineMode : ControlMode
    {
		private Point cursorSpot;
        /// <summary>
        /// Most loops over the pool are bounded by maxMines; Reset makes it equal to the array
        /// length.
        /// </summary>
        private int maxMines;
		private Landmine[] landMines;

		//save
		private Point[] save_Positions;

		public LandmineMode()
		{
			this.associatedGoodie = new GdLandmine();

            this.name = Resources.landmine;
			this.buttonColor = Constants.MINECOLOR;
			this.modeType = ModeType.Fortification;
            this.hovertipDescription = "Tripmine explosive. Triggered when Zed steps on device.";
            this.InitializeHovertip();
            
            this.upgradeables = new []{
				new Upgradeable("Max amount", Constants.STAT_LANDMINE_AMOUNTS, new[]{ "Maximum amount of", "mines you can place." }, null, new[]{ "Left-click to increase", "max mines." }, string.Empty)
			};
			
			// Taken from upgrade step 0 before any Reset has run.
			this.maxMines = (int)upgradeables[0].UpgradeSteps[0];
		}

		public int MaxMines
		{
			get
			{
				return this.maxMines;
			}
		}

		/// <summary>
		/// Only active mines are recorded. When none are active, the save is cleared instead of
		/// storing an empty array.
		/// </summary>
		public override void OnSavePositions()
		{
			//write down all occupied positions
			List<Point> positions = new List<Point>();

			for (int i = 0; i < this.landMines.Length; i++)
			{
				if (!this.landMines[i].isactive)
					continue;

				positions.Add(new Point(this.landMines[i].PosX, this.landMines[i].PosY));
			}

			if (positions.Count > 0)
				this.save_Positions = positions.ToArray();
			else
				this.OnClearSavePositions();
		}
		/// <summary>
		/// Each saved tile takes the next free slot. If the pool is smaller than the save, the
		/// extra tiles show the "no available mines" popup.
		/// </summary>
		public override void OnRestorePositions()
		{
			if (this.save_Positions == null)
				return;
			if (this.save_Positions.Length <= 0)
				return;

			//restore mines to each location
			for (int i = 0; i < this.save_Positions.Length; i++)
			{
				this.PlaceMine(this.save_Positions[i].X, this.save_Positions[i].Y, false);
			}
		}
		public override void OnClearSavePositions()
		{
			this.save_Positions = null;
		}

        /// <summary>
        /// Returns null when the pool does not exist yet; otherwise the tiles of active mines,
        /// which may be an empty array.
        /// </summary>
        public override Point[] GetOccupiedTiles()
        {
			if (this.landMines == null || this.landMines.Length <= 0)
                return null;

			List<Point> ret = new List<Point>();

            for (int i = 0; i < this.landMines.Length; i++)
            {
				if (!this.landMines[i].isactive)
					continue;

                ret.Add(new Point(this.landMines[i].PosX, this.landMines[i].PosY));
            }

			return ret.ToArray();
        }

        /// <summary>
        /// Returns the "not ready" message only when the mode is available and no mine at all is
        /// placed.
        /// </summary>
        public override string ReadyForAction()
        {
            if (!isAvailable)
                return null;

            if (PlacedMines() <= 0)
            {
                return "Landmines need placement.";
            }

            return null;
        }

        private int PlacedMines()
        {
            int validMines = 0;
			for(int i=0;i<this.landMines.Length;i++)
            {
                if (this.landMines[i].isactive)
                    validMines++;
            }

            return validMines;
        }
        
        public override string GetXPString()
        {
            return Resources.xpKills;
        }
        public override int GetXP(GenericArgs e)
        {
            return this.MissionKills;
        }

        public void AddMaxMines(int amountToAdd)
        {
			this.maxMines += amountToAdd;
        }

		/// <summary>
		/// The pool size is the upgrade step at the current level; for example, level 2 gives
		/// UpgradeSteps[2] mines. The new Landmine objects drop every earlier placement.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

            this.maxMines = (int)upgradeables[0].UpgradeSteps[upgradeables[0].CurrentLevel];

			this.landMines = new Landmine[this.maxMines];

            for (int i = 0; i < landMines.Length; i++)
			{
				landMines[i] = new Landmine(this.OnKillZombie);
			}

		}

		/// <summary>
		/// The camera shakes even when no args arrive. A detonation that kills nothing still adds 0
		/// to each counter.
		/// </summary>
		private void OnKillZombie(object sender, GenericArgs e)
		{
			this.OwnerBox.OwnerCity.camera1.Shake();

			if (e == null)
				return;
			int amount  = e.int01;

            this.missionKills += amount;
            Helpers.AddKillStat(MercTypes.Landmine, amount);
            this.OwnerBox.AddCatbirdPoints(amount);
        }

		/// <summary>
		/// Disarms every mine, including any in the middle of a trigger countdown.
		/// </summary>
		public override void VictoryCleanup()
		{
			if (this.landMines == null)
				return;

			for (int i = 0; i < this.landMines.Length; i++)
			{
				this.landMines[i].Deactivate();
			}
		}
        
        /// <summary>
        /// The cursor tile is kept from the last frame while the mouse is over the control bar.
        /// </summary>
        protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
            //Cursor position
            if (!Helpers.MouseOnControlBar(this.PlayerIndex))
            {
                bool[,] occupiedTiles = this.OwnerBox.GetOccupiedTiles(GetOccupiedTiles());
                this.cursorSpot = Helpers.GetClosestValidSpot(cursorX, cursorY, world, occupiedTiles);
            }

            //Place mine
            if (inputManager.OnSelectPress(PlayerIndex) && !Helpers.MouseOnControlBar(PlayerIndex)
                && !this.OwnerBox.OwnerCity.filterwindow.isActive)
            {
                //If there is a mine at this position, deactivate it
                int mineIndex = CheckMinePosition(this.cursorSpot.X, this.cursorSpot.Y);

                // Clicking an active mine's tile toggles it off instead of stacking a second mine
                // there.
                if (mineIndex >= 0)
                    this.DeactivateMine(mineIndex);
                else    //Place mine at position
                    this.PlaceMine(this.cursorSpot.X, this.cursorSpot.Y, true);
			}
        }

        /// <summary>
        /// Returns the index of the first active mine on the tile, or -1 when there is none.
        /// </summary>
        private int CheckMinePosition(int x, int y)
        {
			//Check to see if there is a mine in the given location
            for (int i = 0; i < this.maxMines; i++)
            {
                if (this.landMines[i].isactive
					&& this.landMines[i].PosX == x
					&& this.landMines[i].PosY == y)
					return i;
            }

            return -1;
        }

		private void DeactivateMine(int index)
		{
			this.landMines[index].Deactivate();

            Assets.screenManager.audiomanager.PlaySound("minedelete");
		}

        /// <summary>
        /// When the pool is exhausted, nothing is placed; an error sound and a popup explain that
        /// mines must be removed first.
        /// </summary>
        private void PlaceMine(int x, int y, bool playSound)
        {
            int index = this.GetFreeMineIndex;	//If no mine is free, show an error
            
			if (index < 0)
            {
				//Help and display Error (popup?)
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                Assets.screenManager.AddScreen( new Popup("NO AVAILABLE MINES","All mines have been placed. Click on a placed mine to remove it.") );
            }
			else
			{
				//Add mine (only valid position)
				landMines[index].PlaceMine(x, y);
				
				//Puff of smoke
				Assets.screenManager.particlemanager.DoSmokeRing(x * Constants.TILESIZE, y * Constants.TILESIZE, 1);

				//Play sound
                if (playSound)
                    Assets.screenManager.audiomanager.PlaySound("mineplace");
			}
        }

        /// <summary>
        /// Counts inactive slots; the button badge shows this number and the selector turns red
        /// when it is 0.
        /// </summary>
        private int GetFreeMineCount
        {
            get
            {
                int freeCount = 0;
                for(int i=0;i<this.maxMines;i++)
                {
                    if (!this.landMines[i].isactive)
                        freeCount++;
                }

                return freeCount;
            }
        }

        /// <summary>
        /// Returns the lowest inactive slot, so freed slots are reused first; -1 means every mine
        /// is active.
        /// </summary>
        private int GetFreeMineIndex
        {
            get
            {
                for (int i = 0; i < this.maxMines; i++)
                {
                    if (!this.landMines[i].isactive)
                        return i;
                }

                return -1;
            }
        }

		#region Draw/3D Update

		/// <summary>
		/// Each mine runs its own trigger and detonation logic.
		/// </summary>
		public override void Update(float elapsedTime, float gameTime, World world)
		{
			//Update mines
			for (int i = 0; i < this.maxMines; i++)
			{
				this.landMines[i].Update(gameTime, world, this.OwnerBox.OwnerCity.gamemessagemanager);
			}

			base.Update(elapsedTime, gameTime, world);
		}


        /// <summary>
        /// The button shows the placed state only once no free mines remain.
        /// </summary>
        public override void DrawButtonIcon(float offset)
        {
            if (this.GetFreeMineCount <= 0)
                this.DrawButtonPlacedIcon(PositionX, PositionY, offset);
            else
                this.DrawButtonUnplacedIcon();

            Color iconColor = this.IsActive ? Color.White : Color.Black;
			Assets.screenManager.drawmanager.Draw(Sprites.mine.icon, new Vector2(PositionX, PositionY + offset), iconColor, 0, 1.5f);

            DrawButtonAmmoCounter(PositionX, PositionY + offset, "" + this.GetFreeMineCount);
        }

        /// <summary>
        /// The badge sits 38 pixels right of and 14 above the button. A background circle at scale
        /// 1.15 behind a circle at 1.0 forms the outline, and the text uses the background colour.
        /// </summary>
        private void DrawButtonAmmoCounter(float baseX, float baseY, string text)
        {
            Color color = this.IsActive ? Color.White : Color.Black;
            Color bg = this.IsActive ? Color.Black : Color.White;

			Vector2 center = new Vector2(baseX + 38, baseY - 14);

            //bg
			Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, center, bg, 0, 1.15f); 
            //circle
			Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, center, color, 0, 1.0f); 

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, text, center + new Vector2(0, -4), bg, 0, TextAlign.CenterCenter, 0.75f);
        }

		public override void DrawMouseCursor(float elapsedTime)
		{
		}

		public override void Draw(float elapsedTime)
		{
			DrawSelector();
            DrawPlanningHelpline();
		}

        /// <summary>
        /// Only in planning while active and off the control bar. Hovering a mine offers removal;
        /// an open tile offers placement only if a free mine exists; otherwise no text is shown.
        /// </summary>
        private void DrawPlanningHelpline()
        {
			if (this.cursorSpot == null)
				return;

            if (this.OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning && this.IsActive)
            {
                if (Helpers.MouseOnControlBar(PlayerIndex))
                    return;

                int newMineIndex = this.GetFreeMineIndex;
                int occupiedMineIndex = this.CheckMinePosition(cursorSpot.X, cursorSpot.Y);

                //Hover over mine text
                if (occupiedMineIndex >= 0)
                    Assets.screenManager.drawmanager.DrawHelpline("Left-click to remove landmine", this.ActivateTransition);
                else
                {
                    //Hover over open spot + can place, text
                    if (newMineIndex >= 0)
                        Assets.screenManager.drawmanager.DrawHelpline("Left-click to place landmine", this.ActivateTransition);
                    //else: hover over open spot but no mines, no text
                }
            }

            //No helpline on action phase
        }

        /// <summary>
        /// Draws the red falloff for mine placement
        /// </summary>
		private void DrawRadius()
		{
			if (this.OwnerBox.OwnerCity.cityState != CityScape.CityScapeState.planning)
                return;

            if (!this.IsActive)
                return;

            if (this.cursorSpot == null)
                return;

			// The effect is drawn only in planning, while active, at the cursor tile.
			Vector2 drawPos = Helpers.GetCoordsFromWorld(cursorSpot.X * Constants.TILESIZE, cursorSpot.Y * Constants.TILESIZE);

			//falloff
			Vector2 falloffEdgePos = Helpers.GetCoordsFromWorld((cursorSpot.X + 5) * Constants.TILESIZE, cursorSpot.Y * Constants.TILESIZE);

			// The scale is the on-screen width of five tiles divided by 128, so the ring follows
			// whatever projection GetCoordsFromWorld applies.
			float distance = System.Math.Abs(drawPos.X - falloffEdgePos.X);

			float scale = distance / 128f;

			Color falloffColor = Constants.MINECOLOR;
			Assets.screenManager.drawmanager.Draw(Sprites.bomb.safeZone, drawPos, falloffColor, Constants.worldTimer * -1.0f, scale, BlendMode.Add); //falloff
			// The second layer pulses between bright and dark red (the lerp factor is 0.5 plus or
			// minus 0.49) and is drawn slightly smaller and turning more slowly.
			falloffColor = Helpers.Lerp(new Color(255, 20, 20), new Color(128, 0, 0), 0.5f + Helpers.Pulse(0.49f, 2));
			Assets.screenManager.drawmanager.Draw(Sprites.bomb.safeZone, drawPos, falloffColor, Constants.worldTimer * -0.5f, scale - 0.04f, BlendMode.Add); //falloff
		}

		/// <summary>
		/// Draws every pool slot; inactive mines return early inside Landmine.Draw.
		/// </summary>
		public override void Draw3D()
		{
			//Mines
            for (int i = 0; i < this.landMines.Length; i++)
                this.landMines[i].Draw();
		}

        /// <summary>
        /// Hidden over an existing mine, since a click there removes it. Otherwise the selector
        /// pulses between white and MINECOLOR, turns red when no mines are free, and then draws the
        /// radius effect.
        /// </summary>
        private void DrawSelector()
        {
            if (!this.IsActive)
                return;

            if (this.cursorSpot == null)
                return;

            if (Helpers.MouseOnControlBar(PlayerIndex))
                return;

            int index = this.CheckMinePosition(this.cursorSpot.X, this.cursorSpot.Y);
            if (index >= 0)
                return;
            
			float pulse = 0.5f + Helpers.Pulse(0.5f, 8);
			Color color = Helpers.Lerp( Color.White, Constants.MINECOLOR, pulse);

            //Color the selector red when no mines are available
            if (this.GetFreeMineCount <= 0)
                color = new Color(255, 60, 60);

			float scale = 0.8f + Helpers.Pulse(0.05f, 8);
			Vector2 screenPos = Helpers.GetCoordsFromWorld(cursorSpot.X * Constants.TILESIZE, cursorSpot.Y * Constants.TILESIZE);
			Assets.screenManager.drawmanager.Draw(Sprites.mine.selector, screenPos, color, 0, scale, BlendMode.Add);

			DrawRadius();
        }

        #endregion
    }
}
