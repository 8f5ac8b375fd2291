/*
 * Implements the dynamite control mode. During planning the player clicks tiles to place or remove
 * charges from a fixed pool of Dynamite objects. During action, activating the mode fires them one
 * at a time. DynamiteMode owns the pool, which Reset rebuilds at the size set by the current
 * upgrade level. UpdateStates drives a state machine: orders, then initialDelay, then detonating
 * and detonateGap in turn until every slot is processed, ending in dormant. Each Dynamite holds
 * its tile, its flags and a looping flash timer, and the Draw methods read the same pool for the
 * cursor, hints and counters.
 */
using System;

using SFML.Graphics;

using TeltavelGameSDK;
using System.Collections.Generic;
using System.Linq;
using SFML.Audio;
using System.Drawing;
using Color = SFML.Graphics.Color;

namespace TalnoNo
{
	/// <summary>
	/// Phases of one detonation cycle. HitPlunger starts detonation only from orders, and dormant
	/// makes Activate refuse with an error sound until the next Reset.
	/// </summary>
	enum DynamiteModeState
	{
		orders,
		initialDelay,
		detonating,
		detonateGap,
		dormant,
	}

	/// <summary>
	/// One slot of the pool. isActive means the charge is drawn and counts as occupying its tile.
	/// isPlaced means it was placed since the last Deactivate. Detonate clears only isActive.
	/// </summary>
	class Dynamite
	{
		/// <summary>
		/// Length of one flash cycle given to Helpers.Transition; the flash phase restarts from
		/// zero each time it reaches 1.
		/// </summary>
		const float FLASHTIME = 0.7f;

		//DATASTORE
		int posX, posY;
		bool isActive;
		/// <summary>
		/// Random rotation between -1.5 and 1.5 fixed at construction, used by both the bomb sprite
		/// and its flash ring.
		/// </summary>
		float angle;
		float flashTransition;
		bool isPlaced;
		//properties

		public int PosX
		{
			get { return posX; }
		}

		public int PosY
		{
			get { return posY; }
		}

		public bool isactive
		{
			get { return isActive; }
		}

		public bool IsPlaced
		{
			get { return isPlaced; }
		}

		//CONSTRUCTORS
		public Dynamite()
        {
			angle = Helpers.RandFloat(-1.5f, 1.5f);
		}

		//PUBLIC METHODS
		public void Update(float elapsedTime)
        {
			// Advances the flash phase and wraps it back to 0 once it reaches 1, so the flash
			// loops every FLASHTIME.
			flashTransition = Helpers.Transition(elapsedTime, flashTransition, FLASHTIME);
			if (flashTransition >= 1.0f)
			{
				flashTransition = 0.0f;
			}
		}

		public void PlaceMine(int x, int y)
        {
			// Starting the flash at a random phase keeps several charges from flashing in step.
			flashTransition = Helpers.RandFloat();
			isActive = true;
			posX = x;
			posY = y;
			isPlaced = true;
		}

		/// <summary>
		/// Returns 0 at once for a slot that was never placed. Otherwise it marks the charge
		/// inactive and returns the score that world.Detonate reports for the 3x3 footprint, or 0
		/// when doBombEffects is false.
		/// </summary>
		public int Detonate (World world, bool doBombEffects)
        {
			if (!isPlaced)
				return 0;

			isActive = false;
			int score = doBombEffects ? world.Detonate(posX, posY, Helpers.Get3x3Footprint, Constants.DYNAMITE_DMG) : 0;

			if (doBombEffects)
			{
				// Particles use pixel coordinates, so the tile position is multiplied by TILESIZE.
				Assets.screenManager.particlemanager.DoBombExplosion(PosX * Constants.TILESIZE, PosY * Constants.TILESIZE);
				Assets.screenManager.audiomanager.PlaySound("explosion", Helpers.RandFloat(1.4f, 1.7f));
			}

			return score;
		}

		/// <summary>
		/// Clearing both flags makes the slot free again and excludes it from squad-number drawing.
		/// </summary>
		public void Deactivate()
        {
			isActive = false;
			isPlaced = false;
		}

		public void Draw()
        {
			if (!isActive) return;
			Assets.screenManager.drawmanager.DrawPoly(posX * Constants.TILESIZE, posY * Constants.TILESIZE, 1f, 0, 0, 48, 48, angle, Sprites.Dynamite.bomb, Cardinal.north, Color.White);

			//Flash light
			int circleSize = (int)Helpers.Lerp(0, 256, Helpers.smoothstep(flashTransition));	
			// The ring grows from 0 to 256 along a smoothstep of the flash phase, while its colour
			// goes from white to fully transparent red. At phase 0.5 it is 128 wide and half
			// faded.
			Color circleColor = Helpers.Lerp(Color.White, new Color(255, 0, 0, 0), flashTransition);
			Assets.screenManager.drawmanager.DrawPoly(posX * Constants.TILESIZE, posY * Constants.TILESIZE, 2f, 0, 0, circleSize, circleSize, angle, Sprites.particles.lightdonut64, Cardinal.north, circleColor);
		}

		public void DrawHoverPulse()
        {
			if (!isActive) return;
			
			// The highlight is three tiles wide plus a pulsing 4 to 16 extra, and spins backwards
			// with the world timer.
			int size = (int)(Constants.TILESIZE * 3 + Helpers.Pulse(4, 16));
			Assets.screenManager.drawmanager.DrawPoly(posX * Constants.TILESIZE, posY * Constants.TILESIZE,
				2f, 0, 0, size, size,
				Constants.worldTimer * -2f, Sprites.menu.hoverCircle32, Cardinal.north, new Color(255, 220, 0));
		}
	}

	/// <summary>
	/// Reset must run before Update, Draw3D or GetFreeDynamiteCount, which index the dynamites
	/// array without a null check.
	/// </summary>
	class DynamiteMode : ControlMode
	{
		//DATASTORE
		float stateTransition;
		/// <summary>
		/// Slot the next detonating step will fire; once it passes the last index the mode goes
		/// dormant.
		/// </summary>
		int detonateIndex;
		/// <summary>
		/// Tile chosen by UpdatePlanning for the next click; it keeps its last value while the
		/// mouse is over the control bar.
		/// </summary>
		Point cursorSpot;
		Dynamite[] dynamites;
		DynamiteModeState dynamiteModeState;
		int maxDynamite;
		/// <summary>
		/// Tiles of the active charges kept by OnSavePositions for OnRestorePositions; null means
		/// nothing is saved.
		/// </summary>
		Point[] save_Positions;
		//properties
		public int MaxDynamite { get { return maxDynamite; } }

		//CONSTRUCTORS
		public DynamiteMode()
		{
			dynamiteModeState = DynamiteModeState.orders;
			detonateIndex = 0;
			stateTransition = 0.0f;

			//Standard mode setup
			associatedGoodie = new GdDynamite();
			name = Resources.dynamiteName;
			modeType = ModeType.Fortification | ModeType.Useable;
			hovertipDescription = "Controlled demolition. Charges are placed during planning phase.\n\nDuring action phase, click this button to detonate all charges.";
			InitializeHovertip();

			string[] upgradeHoverLabel = { "Max amount" };
			upgradeables = new Upgradeable[1];
			upgradeables[0] = new Upgradeable(upgradeHoverLabel[0], Constants.STAT_DYNAMITE_AMOUNTS, new string[] { "Maximum amount of", "dynamite you can place." }, null, new string[] { "Left-click to increase", "max dynamite." }, string.Empty);
			// The starting capacity is the first upgrade step; Reset replaces it with the step for
			// the current level.
			maxDynamite = (int)upgradeables[0].UpgradeSteps[0];
		}

		//PUBLIC METHODS
		public override void OnSavePositions()
		{
			// Only active charges are recorded. If none are active, the saved list is cleared
			// rather than set to an empty array.
			List<Point> points = new List<Point>();
			for (int c = 0; c < dynamites.Length; c++)
			{
				if (dynamites[c].isactive)
				{
					points.Add(new Point(dynamites[c].PosX, dynamites[c].PosY));  
				}
			}
			if (points.Count > 0)
				save_Positions = points.ToArray();
			else
				OnClearSavePositions();
		}

		public override void OnRestorePositions()
		{
			if (save_Positions == null)
				return;

			if (save_Positions.Length <= 0)
				return;
			
			// Re-places each saved tile into the next free slot without the placement sound. Once
			// slots run out, each further tile shows the no-dynamite popup.
			for (int c = 0; c < save_Positions.Length; c++)
			{
				PlaceDynamite(save_Positions[c].X, save_Positions[c].Y, false);
			}
		}

		public override void OnClearSavePositions()
		{
			save_Positions = null;
		}

		int GetPlacedDynamites()
        {
			int count = 0;
			for (int c = 0; c < dynamites.Length; c++)
			{
				if (dynamites[c].isactive)
					++count;
			}

			return count;
		}

		public override string GetXPString()
		{
			return Resources.xpKills;
		}

		/// <summary>
		/// Experience equals the kills added from detonation scores during the mission.
		/// </summary>
		public override int GetXP(GenericArgs e)
		{
			return MissionKills;
		}

		public void AddMaxDynamite(int amount)
		{
			maxDynamite += amount;
		}

		//OVERRIDES ControlMode
		public override void Reset()
        {
			base.Reset();
			buttonColor = new Color(192, 0, 0);
			// Capacity is taken from the current upgrade level and the pool is rebuilt at that
			// size. This drops every placed charge and re-arms the detonation cycle.
			maxDynamite = (int)upgradeables[0].UpgradeSteps[upgradeables[0].CurrentLevel];
			dynamiteModeState = DynamiteModeState.orders;
			detonateIndex = 0;
			stateTransition = 0.0f;

			dynamites = new Dynamite[maxDynamite];
			for (int c = 0; c < dynamites.Length; c++)
			{
				dynamites[c] = new Dynamite();
			}
		}

		public override void Activate(int player, GenericArgs e)
        {
			// Once all charges have fired, the button only plays an error click until the next
			// Reset.
			if (dynamiteModeState == DynamiteModeState.dormant)
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				return;
			}

			base.Activate(player, e);

			// HitPlunger starts the detonation, and ignores the press outside the action phase.
			HitPlunger();
		}

		/// <summary>
		/// Returns the tiles of active charges, or null when the pool is missing or empty.
		/// UpdatePlanning passes this to OwnerBox to build the grid used for cursor snapping.
		/// </summary>
		public override Point[] GetOccupiedTiles()
        {
			if (dynamites == null)
				return null;

			if (dynamites.Length <= 0)
				return null;

			List<Point> mines = new List<Point>();
			for (int c = 0; c < dynamites.Length; c++)
			{
				if (!dynamites[c].isactive)
					continue;

				mines.Add(new Point(dynamites[c].PosX, dynamites[c].PosY));
			}

			return mines.ToArray();
		}

		/// <summary>
		/// Arms detonation by moving from orders to initialDelay. Only the first press of a cycle
		/// has any effect, because later presses find another state.
		/// </summary>
		void HitPlunger()
		{
			//Activate detonation!!
			if (OwnerBox.OwnerCity.cityState != CityScape.CityScapeState.action)
				return;

			if (dynamiteModeState != DynamiteModeState.orders)
				return;

			dynamiteModeState = DynamiteModeState.initialDelay;

			Assets.screenManager.audiomanager.PlaySound("clickselect");
		}

		protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
			//cursorX, cursorY are console-centric position, not the CityScape's mouse position
			UpdatePlanning(elapsedTime, inputManager, cursorX, cursorY, world);
		}

		/// <summary>
		/// Planning-only input. It snaps the cursor to a valid tile. Then, on a select press over
		/// the map with the filter window closed, it removes an active charge on that tile or
		/// places a new one.
		/// </summary>
		void UpdatePlanning(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
		{
			if (OwnerBox.OwnerCity.cityState != CityScape.CityScapeState.planning)
				return;

			//Find the closest spot to cursor position that is not occupied by a mine
			if (!Helpers.MouseOnControlBar(PlayerIndex))
			{
				bool[,] allowedTiles = OwnerBox.GetOccupiedTiles(GetOccupiedTiles());
				cursorSpot = Helpers.GetClosestValidSpot(cursorX, cursorY, world, allowedTiles);
			}
			
			//Detect click for specialmode
			if (inputManager.OnSelectPress(PlayerIndex) &&
				!Helpers.MouseOnControlBar(PlayerIndex) &&
				!OwnerBox.OwnerCity.filterwindow.isActive)
			{
				int index = CheckMinePosition(cursorSpot.X, cursorSpot.Y);
				if (index >= 0)
				{
					DeactivateDynamite(index);
				}
				else
				{
					PlaceDynamite(cursorSpot.X, cursorSpot.Y, true);
				}
			}
		}

		/// <summary>
		/// Takes one step per call. With three slots, initialDelay ends, slot 0 fires and a gap
		/// follows, then slot 1 and a gap, then slot 2. detonateIndex is then 3, the state becomes
		/// dormant and the button is greyed.
		/// </summary>
		void UpdateStates(float elapsedTime)
        {
			if (dynamiteModeState == DynamiteModeState.initialDelay)
			{
				stateTransition = Helpers.Transition(elapsedTime, stateTransition, Constants.DYNAMITE_INITIALTIME);
				if (stateTransition >= 1.0f)
				{
					stateTransition = 0.0f;
					dynamiteModeState = DynamiteModeState.detonating;
				}
			}
			else if (dynamiteModeState == DynamiteModeState.detonating)
			{
				//Detonation done.
				if (detonateIndex > dynamites.Length - 1)
				{
					dynamiteModeState = DynamiteModeState.dormant;
					buttonColor = Constants.UI_DISABLEDBUTTONCOLOR;
					return;
				}

				//DETONATE!!
				int score = dynamites[detonateIndex].Detonate(OwnerBox.OwnerCity.gameworld, true);
				// The score goes to mission kills, the dynamite kill stats and the owner's points.
				missionKills += score;
				Helpers.AddKillStat(MercTypes.Dynamite, score);
				OwnerBox.AddCatbirdPoints(score);
				OwnerBox.OwnerCity.camera1.Shake();

				//Undo fire effect from previous index
				if (detonateIndex > 0)
				{
					for (int c = 0; c < detonateIndex - 1; c++)
					{
						dynamites[c].Detonate(OwnerBox.OwnerCity.gameworld, false);
					}
				}

				//Are we finished with the detonations?
				++detonateIndex;
				// Checking again after the increment sends the last charge straight to dormant,
				// with no extra gap.
				if (detonateIndex > dynamites.Length - 1)
				{
					dynamiteModeState = DynamiteModeState.dormant;
					buttonColor = Constants.UI_DISABLEDBUTTONCOLOR;
				}
				else
				{
					dynamiteModeState = DynamiteModeState.detonateGap;
				}

			}
			else if (dynamiteModeState == DynamiteModeState.detonateGap)
			{
				stateTransition = Helpers.Transition(elapsedTime, stateTransition, Constants.DYNAMITE_GAPTIME);
				if (stateTransition >= 1.0f)
				{
					stateTransition = 0.0f;
					dynamiteModeState = DynamiteModeState.detonating;
				}

			}
		}

		/// <summary>
		/// Scans slots below maxDynamite and returns the first active charge on the tile, so
		/// removed or fired charges never match.
		/// </summary>
		int CheckMinePosition(int x, int y)
		{
			//Returns index if click was on a mine. else, -1
			if (dynamites == null)
				return -1;

			if (dynamites.Length <= 0)
				return -1;

			for (int c = 0; c < (maxDynamite); c++)
			{
				if (dynamites[c].isactive && dynamites[c].PosX == x && dynamites[c].PosY == y)
				{
					return c;
				}
			}

			return -1;
		}

		void DeactivateDynamite(int index)
		{
			dynamites[index].Deactivate();
			Assets.screenManager.audiomanager.PlaySound("minedelete");
		}

		/// <summary>
		/// Uses the first free slot; with none free it plays an error and opens a popup instead.
		/// The smoke ring shows even when the sound is suppressed during a restore.
		/// </summary>
		void PlaceDynamite(int x, int y, bool playSound)
		{
			int index = GetFreeDynamiteIndex;
			if (index < 0)
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				Assets.screenManager.AddScreen(new Popup("NO AVAILABLE DYNAMITE", "All dynamite has been placed. Click on a placed dynamite to remove it."));
				return;
			}

			dynamites[index].PlaceMine(x, y);
			Assets.screenManager.particlemanager.DoSmokeRing(x * Constants.TILESIZE, y * Constants.TILESIZE, 1f);

			if (playSound)
			{
				Assets.screenManager.audiomanager.PlaySound("mineplace");
			}
		}

		/// <summary>
		/// Counts inactive slots below maxDynamite. With a capacity of 5 and 2 placed this gives 3,
		/// the number shown on the button badge.
		/// </summary>
		int GetFreeDynamiteCount
		{
			get
			{
				int count = 0;
				for (int c = 0; c < maxDynamite; c++)
				{
					if (!dynamites[c].isactive)
					{
						++count;
					}
				}

				return count;
			}
		}

		/// <summary>
		/// First inactive slot below maxDynamite, or -1 when the pool is missing, empty or full.
		/// </summary>
		int GetFreeDynamiteIndex
		{
			get
			{
				if (dynamites == null)
					return -1;

				if (dynamites.Length <= 0)
					return -1;

				for (int c = 0; c < maxDynamite; c++)
				{
					if (!dynamites[c].isactive)
					{
						return c;
					}
				}
				return -1;
			}
		}

		/// <summary>
		/// Flash timers run on elapsedTime, while the detonation state machine runs on gameTime.
		/// </summary>
		public override void Update(float elapsedTime, float gameTime, World world)
		{
			for (int c = 0; c < maxDynamite; c++)
			{
				dynamites[c].Update(elapsedTime);
			}

			UpdateStates(gameTime);
			base.Update(elapsedTime, gameTime, world);
		}

		/// <summary>
		/// During planning the placed icon replaces the unplaced one once no charge is left. The
		/// button icon is white while the mode is selected and black otherwise.
		/// </summary>
		public override void DrawButtonIcon(float offset)
        {
			//Draw Dynamite left count
			if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning)
			{
				if (GetFreeDynamiteCount <= 0)
					DrawButtonPlacedIcon(PositionX, PositionY, offset);
				else
					DrawButtonUnplacedIcon();
			}
			//DRAW BUTTON
			Color c = IsActive ? Color.White : Color.Black;
			Assets.screenManager.drawmanager.Draw(Sprites.Dynamite.icon, new Vector2(PositionX, PositionY + offset), c, 0f, 1.0f);
			DrawButtonAmmoCounter(PositionX, PositionY + offset, "" + GetFreeDynamiteCount);
		}

		/// <summary>
		/// Badge with the remaining count, drawn only during planning. The fill and text colours
		/// swap with the selected state so the number stays readable.
		/// </summary>
		void DrawButtonAmmoCounter(float baseX, float baseY, string text)
		{
			if (OwnerBox.OwnerCity.cityState != CityScape.CityScapeState.planning)
				return;

			Color bgColor = IsActive ? Color.White : Color.Black;
			Color fontColor = IsActive ? Color.Black : Color.White;

			Vector2 pos = new Vector2((baseX + 38), (baseY - 14));
			Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, pos, fontColor, 0f, 1.15f); //outer circle, stroke
			Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, pos, bgColor, 0f, 1.0f); //inner circle, fill
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, text, pos + new Vector2(0,-4), fontColor, 0f, TextAlign.CenterCenter, 0.75f);
		}

		public override void DrawMouseCursor(float elapsedTime){	/* null method */}

		/// <summary>
		/// DrawSelector runs before the owner checks. The hint line appears only during planning,
		/// with the mode selected, the mouse off the control bar and a free slot. So once all
		/// charges are placed, the removal hint is not shown either.
		/// </summary>
		public override void Draw(float elapsedTime)
		{
			DrawSelector();

			if (OwnerBox == null)
				return;

			if (OwnerBox.OwnerCity == null)
				return;

			if (cursorSpot == null)
				return;

			DrawSquadNumber();

			if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning)
			{
				if (!IsActive)
				{
					return;
				}

				if (Helpers.MouseOnControlBar(PlayerIndex))
					return;

				int freeIndex = GetFreeDynamiteIndex;
				if (freeIndex < 0)
				{
					return;
				}

				int getSelectedMine = CheckMinePosition(cursorSpot.X, cursorSpot.Y);
				if (getSelectedMine >= 0)
				{
					//Indicate removal
					Assets.screenManager.drawmanager.DrawHelpline("Left-click to remove dynamite", ActivateTransition);
				}
                else
				{
					//Indicate placement
					Assets.screenManager.drawmanager.DrawHelpline("Left-click to place dynamite", ActivateTransition);
				}
			}
		}

		/// <summary>
		/// Draws the squad hotkey badge for every charge that is both placed and active, 24 pixels
		/// left of and above its screen position.
		/// </summary>
		void DrawSquadNumber()
		{
			//Bail if not concerned about potentially conflicting type specials
			if (!Constants.optionsData.squadnumbers)
				return;

			//Bail if no dynamites
			if (dynamites == null)
				return;

			if (dynamites.Length <= 0)
				return;

			//Show planted dynamite squad number
			for (int c = 0; c < dynamites.Length; c++)
			{
				if (!dynamites[c].IsPlaced)
					continue;

				if (!dynamites[c].isactive)
					continue;

				int xx = dynamites[c].PosX * Constants.TILESIZE;
				int yy = dynamites[c].PosY * Constants.TILESIZE;
				Vector2 squadPos = Helpers.GetCoordsFromWorld(xx, yy, 1f, true);
				squadPos.X -= 24;
				squadPos.Y -= 24; //Draw whole thing up one row
				DrawSquadHotkey(squadPos);
			}
		}

		/// <summary>
		/// Shows the damage area at the cursor. The scale is the screen distance across three tiles
		/// divided by 64, so zoom changes its size: 192 pixels across three tiles gives a scale of
		/// 3.
		/// </summary>
		void DrawRadius()
		{
			if (OwnerBox.OwnerCity.cityState != CityScape.CityScapeState.planning)
				return; //render only during planning mode

			if (!IsActive)
			{
				return; //render if selected
			}

			if (cursorSpot == null)
				return;

			Vector2 cursorPos = Helpers.GetCoordsFromWorld(cursorSpot.X * Constants.TILESIZE, cursorSpot.Y * Constants.TILESIZE);
			Vector2 pos2 = Helpers.GetCoordsFromWorld((cursorSpot.X + 3) * Constants.TILESIZE, (cursorSpot.Y) * Constants.TILESIZE);

			float diffSize = Math.Abs(cursorPos.X - pos2.X);
			float scaleFactor = diffSize / 64;

			Assets.screenManager.drawmanager.Draw(Sprites.menu.damageCircle, cursorPos, Color.Red, Constants.worldTimer * -0.5f, scaleFactor, BlendMode.Add);
		}

		/// <summary>
		/// Every slot is drawn and returns early when inactive; while the button is hovered, all
		/// active charges also get the pulse ring.
		/// </summary>
		public override void Draw3D()
		{
			for (int c = 0; c < dynamites.Length; c++)
			{
				dynamites[c].Draw();
				if (IsHovering)
				{
					dynamites[c].DrawHoverPulse();
				}
			}
		}

		/// <summary>
		/// Draws the placement marker only while the mode is selected during planning, the mouse is
		/// off the control bar and the tile holds no charge. The marker turns red once no charge is
		/// left.
		/// </summary>
		void DrawSelector()
		{
			if (!IsActive)
				return;

			if (cursorSpot == null)
				return;

			if (OwnerBox.OwnerCity.cityState != CityScape.CityScapeState.planning)
				return;

			if (Helpers.MouseOnControlBar(PlayerIndex))
				return;

			int getSelectedMine = CheckMinePosition(cursorSpot.X, cursorSpot.Y);
			if (getSelectedMine >= 0)
				return;

			//Draw a blinking cube at snapped mouse position
			Color tintColor = SFML.Graphics.Color.White;
			if (GetFreeDynamiteCount <= 0)
				tintColor = new Color(255, 60, 60);

			// The marker shows while the whole part of worldTimer times five is even, so it blinks
			// in steps of 0.2. At 0.45 it shows (2), and at 0.3 it is hidden (1).
			if ((int)(Constants.worldTimer * 5) % 2 == 0)
			{
				float sizeFactor = 0.9f;
				Vector2 cursorPos = Helpers.GetCoordsFromWorld(cursorSpot.X * Constants.TILESIZE, cursorSpot.Y * Constants.TILESIZE);
				Assets.screenManager.drawmanager.Draw(Sprites.Dynamite.selector, cursorPos, tintColor, 0f, sizeFactor, BlendMode.Add);
			}

			DrawRadius();
		}
	}
}
