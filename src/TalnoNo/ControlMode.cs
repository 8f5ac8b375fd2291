using System;
using System.Linq;
using SFML.Window;
using SFML.Graphics;
using SFML.Audio;

namespace TalnoNo
{
	public class ControlMode
	{
		private const int HOVERTIPWIDTH = 256;
		private const int HOVERTIPHEADERHEIGHT = 55;

		private const int BARBUTTONWIDTH = 96;
		private const int BARBUTTONHEIGHT = 72;
		
		protected string hovertipDescription;
		private int hovertipHeight;

		protected Goodie associatedGoodie;

		private GeoScape ownerGeoscape;
		private ControlBox ownerBox;
		public float hoverTransition;
		public int BenchTime;

		protected bool isAvailable = true;

		[Flags]
		public enum ModeType
		{
			Fortification = 1,		// Structures you can build on.
			Useable = 2,			// Things that require selecting a tile to use.
		}
		protected ModeType modeType;
		public int hotkeyNumber;
		protected int missionKills;
		protected int xp;
		protected int availableUpgradePoints;
		protected Upgradeable[] upgradeables;

		protected Color modeColor;

		public event EventHandler<EventArgs> OnSelect;

		public Goodie AssociatedGoodie { get { return associatedGoodie; } }
		public GeoScape OwnerGeoscape { get { return ownerGeoscape; } }
		public ControlBox OwnerBox { get { return ownerBox; } }

		public bool IsAvailable { get { return isAvailable; } }
        
		public ModeType modetype { get { return modeType; } }

		public void DoDebugKills()
		{
			missionKills = 126;
		}
		public int MissionKills { get { return missionKills; } }
        public int Level
        {
            get
            {
                // Assumes LEVELMILESTONES holds at least one entry, because the last one is read
                // first. Levels run from 1 to the number of milestones. With milestones {100,
                // 300}: xp 50 gives 1, xp 150 gives 2, and xp 300 or more gives 2.
                if (xp >= Constants.LEVELMILESTONES[Constants.LEVELMILESTONES.Length - 1])
                {
                    return Constants.LEVELMILESTONES.Length;
                }

                // Returns one more than the index of the first milestone that xp has not yet
                // reached.
                for (int i = 0; i < Constants.LEVELMILESTONES.Length; i++)
                {
                    if (xp < Constants.LEVELMILESTONES[i])
                    {
                        return i + 1;
                    }
                }

                return 1;
            }
        }
		public int Xp { get { return xp; } }
		// Types of missions this can choose from.
		protected MissionType missionFilters = MissionType.scorchedEarth;
		public MissionType missionfilters { get { return missionFilters; } }
		
		public int AvailableUpgradePoints { get { return availableUpgradePoints; } }
		public Upgradeable[] Upgradeables { get { return upgradeables; } }

		protected bool hasUpgradePoints = true;

		protected string squadName = string.Empty;

		/// <summary>
		/// ModeType is a flags enum, so one mode can be both planning and action.
		/// </summary>
		public bool isPlanningMode { get { return ((modeType & ModeType.Fortification) == ModeType.Fortification); } }
		public bool isActionMode { get { return ((modeType & ModeType.Useable) == ModeType.Useable); } }

		// Where the control button is on the bar.
		private int positionX;
		private int positionY;
		public int PositionX { get { return positionX; } }
		public int PositionY { get { return positionY; } }

		protected string name;
		public string Name { get { return name; } }
		public string SquadName { get { return squadName; } }
		
		private int missionCount;
		public int MissionCount { get { return missionCount; } }

		protected bool isDead;
		public bool IsDead { get { return isDead; } }

		private int playerIndex;
		public int PlayerIndex { get { return playerIndex; } }

		private bool isActive;
		public bool IsActive
		{
            // We need the functionality of checking if its active, so that we can 
            // change behavior based on if the player is highlighting/using the mode.
			get
			{
				if (ownerBox == null) return false;

				if (ownerBox.isModeActive(this) == true)
				{
					return true;
				}

				return false;
			}
		}

		// 0 to 1, how long ago this was activated.
		private float activateTransition;
		public float ActivateTransition { get { return activateTransition; } }

		private bool isHovering;
		public bool IsHovering { get { return isHovering; } }

		protected Color buttonColor;

		protected ActionButton[] actionButtons;

		// Some things happen when the player saves and restores the camera. Do them here.
		// For example, some modes teleport the camera to a specific location, and we
		// store the player's position when such an action occurs.
		public virtual void OnSavePositions() { }
		public virtual void OnRestorePositions() { }
		public virtual void OnClearSavePositions() { }
		// Gets called when losing focus of a mode. For example, choosing another mode.
		public virtual void OnLostFocus() { }

		// All enabled fortification modes need to override this.
		public virtual int GetOccupiedBuilding() { return -1; }

		// All fortifications need to override this. Blocks off building tiles.
		public virtual Point[] GetOccupiedTiles() { return null; }

		// Notification that the player gained some catbird points.
		public virtual void OnAddCatbirdpoints(int amount) { }

		/// <summary>
		/// Call after hovertipDescription is set. The description is replaced by its wrapped form
		/// at HOVERTIPWIDTH. The height is the wrapped text plus the 55-pixel header for the name
		/// and level rows. With no description, the height stays 0.
		/// </summary>
		protected void InitializeHovertip()
		{
			if (hovertipDescription == null) return;
			hovertipDescription = Assets.screenManager.drawmanager.StringWrap(hovertipDescription, HOVERTIPWIDTH, Assets.Fonts.share018, 0.6f);
			hovertipHeight = (int)Assets.screenManager.drawmanager.GetStringHeight(hovertipDescription,
				Assets.Fonts.share018, 0.6f);
			hovertipHeight += HOVERTIPHEADERHEIGHT;
		}

		public virtual void VictoryCleanup()
		{
			// Do nothing in this base class.
		}

		public virtual void PositionMenuItems()
		{
			// Do nothing in the base class.
		}

		public virtual string ReadyForAction() { return null; }

		// HQ only:
		public void SetUpgradeablePoints(int upgradeIndex, int upgradeLevel)
		{
			upgradeables[upgradeIndex].SetCurrentLevel(upgradeLevel);
		}

		public virtual int GetXP(GenericArgs e) { return 0; }

		// Subclasses can create an xp string here, to be displayed. This happens a lot in
		// the missionComplete screens, for example.
		public virtual string GetXPString() { return string.Empty; }

		public virtual string[] GetUpgradeText() { return null; }

		public void SetAvailable(bool value) { isAvailable = value; }

		public void AddAvailableUpgradePoints(int amount) { availableUpgradePoints += amount; }

		public void SetOwner(ControlBox controlBox) { ownerBox = controlBox; }
		public void SetGeoscape(GeoScape geoscape) { ownerGeoscape = geoscape; }

		public void SetSquadName(string str) { squadName = str; }

		public void SetMissionCount(int amount) { missionCount = amount; }
		
		// Used when starting the day.
		public virtual void Reset()
		{
			missionKills = 0;
			isDead = false;
		}

		public void OnDeath()
		{
			isDead = true;

			// Only evicts when the stored player index is non-negative. Needs ownerBox to be set.
			if (playerIndex >= 0)
			{
				// Player is piloting this.
				// Evict him.
				ownerBox.DeselectAll(playerIndex);
			}
		}

		/// <summary>
		/// Returns silently without an owner box or city. It only resets, with its sound, while
		/// planning.
		/// </summary>
		public virtual void ClearMode()
		{
			// If not set, then we don't want anything specific to happen in a mode.
			// For example, the done mode.
			if (ownerBox == null) return;
			if (ownerBox.OwnerCity == null) return;

			if (ownerBox.OwnerCity.cityState != CityScape.CityScapeState.planning) return;
			Assets.screenManager.audiomanager.PlaySound("minedelete");
			Reset();
		}

		// playerIndex - who owns this mode.
		public virtual void Activate(int player, GenericArgs e)
		{
			playerIndex = player;
			// Restarting at 0 makes the bar button's dark overlay fade out again over the next
			// updates.
			activateTransition = 0;
			Assets.screenManager.audiomanager.PlaySound("clickselect");


			if (OnSelect != null)
			{
				OnSelect(this, new EventArgs());
			}
		}

		// For some modes, you need to do things when the player stops using it.
		public virtual void Deactivate() { }

		// Each mission a mode will have something happen each time.
		// For fighters, maybe it’s a veterancy thing. 
		// For guns, maybe skip a barrel in that pair and just upgrade the rest.
		// Call once after the mission is complete.
		public void AdvanceMissionCount(int howManyUpgradePoints)
		{
			missionCount++;

			if (!hasUpgradePoints) return;

			// The cap limits the points added, not the total held. With 3 levels left and 5
			// offered, only 3 are added.
			int unFinishedUpgradespots = GetRemainingUpgradeablePoints();
			if (unFinishedUpgradespots <= 0)
			{
				// Once every upgradeable is maxed, any banked points are thrown away.
				availableUpgradePoints = 0;
				return;
			}

			availableUpgradePoints += Math.Min(howManyUpgradePoints, unFinishedUpgradespots);
		}

		public void SetXP(int amount) { xp = amount; }

		/// <summary>
		/// Sums the levels still missing from each upgradeable. Levels 1/3 and 3/3 give 2. Anything
		/// at or above max adds nothing rather than a negative amount. A null array counts as fully
		/// upgraded.
		/// </summary>
		private int GetRemainingUpgradeablePoints()
		{
			if (upgradeables == null) return 0;
			int count = 0;
			for (int i = 0; i < upgradeables.Length; i++)
			{
				if (upgradeables[i].CurrentLevel < upgradeables[i].MaxLevel)
				{
					count += (upgradeables[i].MaxLevel - upgradeables[i].CurrentLevel);
				}
			}

			return count;
		}

		/// <summary>
		/// SetOwner and SetPosition must come first, since this reads ownerBox and positionY.
		/// Buttons are laid out right to left, starting 80 left of the bar's button start, all on
		/// this mode's row.
		/// </summary>
		public void Initialize()
		{
			if (actionButtons == null || actionButtons.Length <= 0) return;
			int basex = ownerBox.buttonStartX() - 80;
			int basey = positionY;

			for (int i = 0; i < actionButtons.Length; i++)
			{
				actionButtons[i].SetPosition(basex, basey);
				basex -= Constants.ACTIONBUTTONGAP;
			}
			
		}

		public virtual bool isCurrentlyPlacing() { return false; }

		// Gets called if there's a building at this spot.
		// But it's destroyed, so clear out whatever is there.
		public virtual void BuildingDestroyed(int buildingIndex)
		{
			// Do nothing.
		}

		public virtual bool isPlaced() { return false; }

		protected virtual bool isBarButtonClickable()
		{
			return true;
		}
		
		// The point on the bar to display this mode's icon.
		public void SetPosition(int x, int y)
		{
			positionX = x;
			positionY = y;
		}

		/// <summary>
		/// Do things that don't take input here.
		/// </summary>
		/// <param name="elapsedTime"></param>
		/// <param name="world"></param>
		public virtual void Update(float elapsedTime, float gameTime, World world)
		{
			// Clamped, so it stops at 1 and the overlay in DrawBarButton is then skipped.
			activateTransition = Helpers.Clamp(activateTransition + Helpers.GetDelta(elapsedTime, 0.15f));
		}

		// Prereqs: position needs to be set.
		// Returns true if the player is hovering over this mode, false otherwise.
		private bool PlayerHoveringOverButton(InputManager inputManager, int index)
		{
			int mouseX = inputManager.GetMousePos(index).X;
			int mouseY = inputManager.GetMousePos(index).Y;

			// The bounds are strict, so the frame's edge pixels don't count. A button that isn't
			// clickable is never treated as hovered.
			if (mouseX > positionX - Sprites.menu.modeframe.rectangle.Width / 2 && 
				mouseX < positionX + Sprites.menu.modeframe.rectangle.Width / 2 && 
				mouseY > positionY - Sprites.menu.modeframe.rectangle.Height / 2 &&
				mouseY < positionY + Sprites.menu.modeframe.rectangle.Height / 2 &&
				isBarButtonClickable() == true)
			{
				return true;
			}

			return false;
		}

		private bool AnyoneHoveringOverButton(InputManager inputManager)
		{
			// Loops to the screen manager's control-type count but reads positions from the
			// inputManager passed in.
			for (int i = 0; i < Assets.screenManager.inputmanager.GetControltypeCount; i++)
			{
				int mouseX = inputManager.GetMousePos(i).X;
				int mouseY = inputManager.GetMousePos(i).Y;

				if (mouseX > positionX - Sprites.menu.modeframe.rectangle.Width / 2 &&
					mouseX < positionX + Sprites.menu.modeframe.rectangle.Width / 2 &&
					mouseY > positionY - Sprites.menu.modeframe.rectangle.Height / 2 &&
					mouseY < positionY + Sprites.menu.modeframe.rectangle.Height / 2 &&
					isBarButtonClickable() == true)
				{
					return true;
				}
			}

			return false;
		}
		
		/// <summary>
		/// Hover is worked out before the active check, so inactive modes still report hover and
		/// show their tooltip. The return value is this player's hover, not anyone's.
		/// </summary>
		public bool UpdateBaseInput(float elapsedTime, bool active, InputManager inputManager, int cursorX, int cursorY, World world, int index)
		{
			// See if the player is hovering over this button.
			bool playerHovering = false;
			playerHovering = PlayerHoveringOverButton(inputManager, index);

			// See if anyone is hovering over this button.
			isHovering = AnyoneHoveringOverButton(inputManager);

			if (!active)
			{
				isActive = false;
				return playerHovering;
			}

			isActive = true;
			// Check each sub-mode.
			if (actionButtons != null && ownerBox.OwnerCity.cityState == CityScape.CityScapeState.action)
			{
				for (int i = 0; i < actionButtons.Length; i++)
				{
					actionButtons[i].UpdateBaseInput(inputManager);
				}
			}

			UpdateInput(elapsedTime, inputManager, cursorX, cursorY, world);
			return playerHovering;
		}

		protected virtual void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
		{
			// Do nothing in the base class.
		}

		/// <summary>
		/// Only planning and action states route input. Any other city state does nothing.
		/// </summary>
		protected void HandleInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
		{
			if (ownerBox.OwnerCity.cityState == CityScape.CityScapeState.planning)
			{
				UpdateInputPlanning(elapsedTime, inputManager, cursorX, cursorY, world);
				return;
			}
			if (ownerBox.OwnerCity.cityState == CityScape.CityScapeState.action)
			{
				UpdateInputAction(elapsedTime, inputManager, cursorX, cursorY, world);
			}
		}

		protected virtual void UpdateInputPlanning(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
		{
			// Only do this in the subclasses.
		}

		protected virtual void UpdateInputAction(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
		{
			// Only do this in the subclasses.
		}

		// Do stuff that needs to be rendered with a GL context.
		public virtual void Draw3D()
		{
			// nothing
		}

		public virtual void DrawLines(){}

		public virtual void Draw(float elapsedTime)
		{
			// Do nothing, but each individual control mode will override this.
		}

		public virtual int GetDistanceTo(int x, int y)
		{
			// The largest int, so it sorts after any real distance.
			return Int32.MaxValue;
		}

		public virtual void DrawSquadHotkey(Vector2 position)
		{
			// hotkeyNumber is zero-based, so slot 0 shows as "1".
			string hotkeyString = string.Format("{0}", hotkeyNumber + 1);

			Color colorNumber = isActive ? new Color(255, 220, 0) : Color.White;
			Color colorShadow = isActive ? Color.Black : new Color(0, 0, 0, 160);

			Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, position + new Vector2(0, 4),
				colorShadow, 0, 0.9f);

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, hotkeyString, position,
				colorNumber, 0, TextAlign.CenterCenter, 0.8f);

		}

        public virtual void DrawBarButton(float offset, int itemIndex)
        {
            Assets.screenManager.drawmanager.Draw(Sprites.menu.modeframe, new Vector2(PositionX, PositionY + offset),
                    Color.White, 0, 1);

            Assets.screenManager.drawmanager.Draw(Sprites.menu.modebutton, new Vector2(PositionX, PositionY + offset),
                isDead ? Constants.UI_DISABLEDBUTTONCOLOR : buttonColor, 0, 1);

            int buttonWidth = BARBUTTONWIDTH;
            int buttonHeight = 48;

            Assets.screenManager.drawmanager.Draw(Sprites.menu.buttonShadow, new Vector2(PositionX - buttonWidth / 2, PositionY + buttonHeight / 2 - 1 + offset),
                new SFML.Graphics.Color(0, 0, 0, 128), 0, 1, TextAlign.leftBottom, new Vector2(0,0));

            Assets.screenManager.drawmanager.Draw(Sprites.menu.buttonHighlight, new Vector2(PositionX + buttonWidth / 2, PositionY - buttonHeight / 2 + 1 + offset),
                new SFML.Graphics.Color(255, 255, 255), 0, 1, TextAlign.RightTop, new Vector2(0, 0));

            if (activateTransition < 1 || isBarButtonClickable() == false)
            {
                // An unclickable button keeps the full dark overlay at alpha 160. Otherwise the
                // overlay fades as activateTransition rises.
                float alpha = isBarButtonClickable() == false ? 0f : activateTransition;

                Color c = Helpers.Lerp(new Color(0, 0, 0, 160), new Color(0, 0, 0, 0), alpha);

                Assets.screenManager.drawmanager.Draw(Sprites.menu.modebutton, new Vector2(PositionX, PositionY + offset),
                    c, 0, 1);
            }

            // Sub-mode buttons are drawn only for the active mode in the action state.
            if (isActive && actionButtons != null && ownerBox.OwnerCity.cityState == CityScape.CityScapeState.action)
            {

                for (int i = 0; i < actionButtons.Length; i++)
                {
                    actionButtons[i].Draw();
                }
            }

            DrawButtonIcon(offset);

            if (isDead)
            {
                Assets.screenManager.drawmanager.Draw(Sprites.menu.skull, new Vector2(positionX - 36, positionY - 11 + offset),
                    Color.White, 0, 1);
            }

            DrawHoverTip(itemIndex);

        }

		protected void DrawHoverTip(int itemIndex)
		{
			if (!isHovering) return;

			int squadNameWidth = (int)Assets.screenManager.drawmanager.GetStringWidth(squadName, Assets.Fonts.share018, 0.6f);
			squadNameWidth = Math.Max(squadNameWidth, 85);

			// Puts the tip above the bar with a 20-pixel gap, using the height from
			// InitializeHovertip.
			Vector2 basePosition = new Vector2(positionX - 48, positionY - Constants.BARHEIGHT/2 - hovertipHeight - 20);

			Assets.screenManager.drawmanager.Draw(Sprites.menu.glowRectangle, 
				basePosition + new Vector2(-32, -32),
				Color.Black, 0, new Vector2(0, 0), 
				new Vector2(8 * 40, hovertipHeight + 64));
			// Light 2-pixel border, drawn under the black fill that comes next.
			Assets.screenManager.drawmanager.Draw(Sprites.blank, 
				basePosition + new Vector2(-2, -2),
				new Color(212, 212, 212), 0, new Vector2(0, 0), 
				new Vector2(HOVERTIPWIDTH + 4, hovertipHeight + 4));
			Assets.screenManager.drawmanager.Draw(Sprites.blank, basePosition, Color.Black, 0, 
				new Vector2(0, 0), new Vector2(HOVERTIPWIDTH, hovertipHeight));

			// Row 1 - squad name and hotkey.
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, squadName, basePosition + new Vector2(5, 1),
				new Color(255, 200, 0), 0, TextAlign.leftTop, 0.6f);

			// This shows the bar slot number from itemIndex, not hotkeyNumber.
			string hotkeyString = string.Format("hotkey: [{0}]", itemIndex + 1);

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, hotkeyString, basePosition + new Vector2(HOVERTIPWIDTH - 2, 18),
				new Color(128, 128, 128), 0, TextAlign.RightTop, 0.6f);
			
			// Row 2 - veteran name and plus stat.
			string displayString = string.Format("Level {0} {1}", Level, name);

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, displayString, basePosition + new Vector2(5, 18),
				new Color(160, 125, 0), 0, TextAlign.leftTop, 0.6f);

			// Row 3
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, hovertipDescription, basePosition + new Vector2(5, 44),
				new Color(224, 224, 224), 0, TextAlign.leftTop, 0.6f);
		}

        public void DrawButtonUnplacedIcon()
        {
            if (ownerBox.OwnerCity.cityState != CityScape.CityScapeState.planning)
            {
                return;
            }

            // The arrow waits until the bar has finished sliding in.
            if (ownerBox.BarTransition < 1.0f)
            {
                return;
            }

            Vector2 topTip = new Vector2(positionX, positionY - 37);

            topTip.Y += Helpers.Pulse(3f, 2f);

            Assets.screenManager.drawmanager.DrawArrowCircle(topTip, 1.57f);
        }

        protected void DrawButtonPlacedIcon(float baseX, float baseY, float offset)
        {
            if (ownerBox.OwnerCity.cityState != CityScape.CityScapeState.planning)
            {
                return;
            }

            Vector2 offsetAdjustment = new Vector2(baseX - 40, baseY - 16);
            offsetAdjustment.Y += offset;
            Assets.screenManager.drawmanager.Draw(Sprites.menu.checkmark, offsetAdjustment,
                new Color(255, 200, 0), 0, 1);
        }

		public virtual void GetPosition(out float x, out float y, out float z)
		{
			x = -1;
			y = -1;
			z = -1;
		}

		public virtual void DrawHoverCircle()
		{
			if (hoverTransition <= 0) return;
			if (IsActive) return;

			float posX, posY, posZ;
			GetPosition(out posX, out posY, out posZ);

			// The base GetPosition reports -1, so modes without a world position draw no circle.
			if (posX < 0 || posY < 0 || posZ < 0) return;

			// Shrinks from 1.5 toward 0.7 as hoverTransition rises.
			float scale = Helpers.Lerp(1.5f, 0.7f, hoverTransition);
			Vector2 drawPos = Helpers.GetCoordsFromWorld(posX, posY, posZ, true);
			Assets.screenManager.drawmanager.Draw(Sprites.menu.hoverCircle, drawPos, new Color(255, 255, 255, 255),
				Constants.worldTimer * -0.5f, scale, BlendMode.Add);
		}

        public virtual void DrawButtonIcon(float offset)
        {
			// Do nothing in the base class.
        }

        public virtual void DrawMouseCursor(float elapsedTime)
        {
			// Do nothing in the base class.
        }

		public virtual void DrawNameBadge(int playerIndex)
		{
			// No badge on the active mode. It sits 33 pixels below the cursor, with the mission
			// stars 31 below that.
			if (this.isActive) return;

			if (hoverTransition <= 0) return;

			Point position = Assets.screenManager.inputmanager.GetMousePos(playerIndex);

			Vector2 drawPosition = new Vector2(position.X, position.Y);
			drawPosition.Y += 33;
			DrawGenericBadge(drawPosition, squadName, 0.6f);
            Assets.screenManager.drawmanager.DrawMissionStars(drawPosition + new Vector2(0, 31), missionCount, Color.White , true);
        }

        private void DrawGenericBadge(Vector2 basePosition, string text, float darkenAmount)
        {
            // Null or empty text draws nothing.
            if (text == null || text.Length <= 0) return;

            float textScale = 0.6f;
            Assets.Fonts font = Assets.Fonts.share018;

            float width = Assets.screenManager.drawmanager.GetStringWidth(text, font, textScale);

            // Centres the text on the given point, then shifts it 7 pixels right.
            basePosition.X -= width / 2;
            basePosition.X += 7;

            Color badgeColor = Helpers.Lerp(modeColor, SFML.Graphics.Color.Black, darkenAmount);
            // The badge fill, frame and text all fade in with hoverTransition.
            badgeColor.A = (byte)Helpers.Lerp(0, 255, hoverTransition);
            Color originColor = Helpers.fadeColor(Color.White, hoverTransition);
            int borderwidth = 32;
            Color borderColor = Helpers.fadeColor(Color.Black, hoverTransition);
            Assets.screenManager.drawmanager.Draw(Sprites.menu.glowRectangle, 
                basePosition + new Vector2(-3, -1) + new Vector2(-borderwidth / 2, -borderwidth / 2),
                borderColor, 0, new Vector2(0, 0), new Vector2(width + 6 + borderwidth, 22 + borderwidth));
            Assets.screenManager.drawmanager.Draw(Sprites.blank, 
                basePosition + new Vector2(-3, -1),
                originColor, 0, new Vector2(0, 0), new Vector2(width + 6, 22));
            Assets.screenManager.drawmanager.Draw(Sprites.blank, basePosition + new Vector2(-2, 0),
                badgeColor, 0, new Vector2(0, 0), new Vector2(width + 4, 20));
            Assets.screenManager.drawmanager.DrawString(font, text,
                basePosition + new Vector2(0, -2), originColor, 0, TextAlign.leftTop, textScale);
        }
	}
}
