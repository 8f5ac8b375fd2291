/*
 * Runs the rescue helicopter as a selectable control mode. It holds a landing-zone tile in
 * destinationX and destinationY, keeps one Helicopter aimed at that tile, and draws the pad, the
 * cursor selector and the gather radius. During planning the zone follows the cursor until a
 * left-click confirms it. During action a right-click moves the zone, and the helicopter is
 * updated each frame. A value of -1 in a coordinate marks the zone as unplaced, and most methods
 * test for it before use.
 */
using System;
using System.Linq;
using SFML.Graphics;

namespace TalnoNo
{
    class HeliMode : ControlMode
    {
        /// <summary>
        /// Created once in the constructor and reused across levels; Reset clears its state and
        /// reapplies the upgrade stats instead of replacing it.
        /// </summary>
        Helicopter helicopter;

        /// <summary>
        /// Closest valid tile to the mouse, refreshed in UpdateInput. Reset sets it to null until
        /// the next input pass, and DrawSelector checks for that.
        /// </summary>
        Point cursorSpot;
        /// <summary>
        /// Animation progress for placement feedback. It is set to 0 whenever the zone is placed or
        /// moved and is advanced again in Update. Draw and DrawSelector use it to shrink their
        /// sprites back toward normal size.
        /// </summary>
        float sizeTransition;

        public HeliMode() : base()
        {
            missionFilters = MissionType.rescue;
            modeColor = Constants.HELICOLOR;
            // The name is cut to at most 23 characters; a null or empty name leaves squadName
            // untouched here.
            if (!String.IsNullOrEmpty(Constants.HELI_NAME))
                squadName = Constants.HELI_NAME.Substring(0, Math.Min(Constants.HELI_NAME.Length, 23));
            associatedGoodie = new GdHeli();
            name = Resources.heliName;
            buttonColor = Constants.HELICOLOR;
            modeType = ModeType.Useable | ModeType.Fortification;
            hovertipDescription = "Air unit. Transports civilians to safety.\n\nHelicopter will gather civilians within a specified radius. Right-click to reposition the landing zone.";
            InitializeHovertip();

            helicopter = new Helicopter();
            // These two handlers keep the takeoff button usable only between the helicopter
            // starting to lower and starting to leave.
            helicopter.SetStartLoweringEvent(OnStartLowering);
            helicopter.SetStartLeavingEvent(OnStartLeaving);

            ActionButton actionButton = new ActionButton(new string[] { "Emergency takeoff", "Order pilot to leave the area." }, "T");
            actionButton.Selected += OnManualTakeoff;
            actionButton.SetSprite(Sprites.helicopter.takeoff);
            // Starts inactive, since there is nothing to take off until the helicopter begins
            // lowering.
            actionButton.SetActive(false);
            actionButtons = new ActionButton[] { actionButton };
           
            // Index order matters: Reset reads index 1 as load time and index 0 as arrival time
            // when it calls Helicopter.SetStats.
            this.upgradeables = new Upgradeable[]
            {
                new Upgradeable("Arrival Time",Constants.STAT_HELI_ARRIVALTIME, new string[]{"Time needed to","fly in and land."}, null, new string[]{"Left-click to upgrade","arrival time."} , Resources.UNIT_SECONDS),
                new Upgradeable("Load Time",Constants.STAT_HELI_LOADTIME , new string[]{"Time needed to","load one evacuee."}, null, new string[]{"Left-click to upgrade","load time."} , Resources.UNIT_SECONDS),
            };
        }

        /// <summary>
        /// -1 in either coordinate means no landing zone is placed; ReadyForAction, Update, Draw
        /// and DrawSquadNumber all test for it.
        /// </summary>
        int destinationX = -1, destinationY = -1;
        /// <summary>
        /// Snapshot for OnRestorePositions; -1 means nothing is saved.
        /// </summary>
        int save_X = -1, save_Y = -1;
        public override void OnSavePositions()
        {
            save_X = destinationX;
            save_Y = destinationY;
        }

        public override void OnRestorePositions()
        {
            // Without a saved snapshot the current zone is kept as it is.
            if (save_X<0 || save_Y<0)
                return;
            destinationX = save_X;
            destinationY = save_Y;
            // The beacon is set as well, so the helicopter's target matches the restored
            // destination.
            helicopter.SetNewBeacon(destinationX, destinationY);
        }

        public override void OnClearSavePositions()
        {
            save_X = -1;
            save_Y = -1;
        }

        private void OnStartLowering(object sender, EventArgs e)
        {
            actionButtons[0].SetActive(true);
        }

        private void OnStartLeaving(object sender, EventArgs e)
        {
            actionButtons[0].SetActive(false);
        }

        /// <summary>
        /// Shared by the action button and the T key handled in Update. The button is switched off
        /// before the helicopter is told to take off.
        /// </summary>
        private void OnManualTakeoff(object sender, EventArgs e)
        {
            actionButtons[0].SetActive(false);
            helicopter.ManualTakeoff();
        }

        public override void VictoryCleanup()
        {
            helicopter.VictoryCleanup();
        }

        /// <summary>
        /// Returns the label only while the mode is available and no landing zone has been placed;
        /// null means nothing is pending.
        /// </summary>
        public override string ReadyForAction()
        {
            if (!isAvailable)
                return null;
            if (destinationX < 0 || destinationY < 0)
                return "Evac Helicopter";
            return null;
        }

        public override string GetXPString()
        {
            return Resources.xpRescues;
        }

        public override int GetXP(GenericArgs e)
        {
            // The XP figure is the city's total rescued count; the event arguments are ignored.
            return OwnerBox.OwnerCity.PeopleRescued;
        }

        public int GetPassengersCount() 
        {
            return helicopter.PassengersLoaded;
        }

        public override void OnLostFocus()
        {
            helicopter.OnLostFocus();
        }

        /// <summary>
        /// Clears the cursor spot and the landing zone, then reapplies the current upgrade values
        /// to the helicopter, so the upgrade levels in force at each reset take effect.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            cursorSpot = null;
            destinationX = -1;
            destinationY = -1;

            helicopter.Reset();
            helicopter.SetStats(upgradeables[1].GetCurrentValue(), upgradeables[0].GetCurrentValue(), OwnerGeoscape.player1);
        }

        public override Point[] GetOccupiedTiles()
        {
            // Always one tile; when no zone is placed this is (-1, -1).
            return new Point[] { new Point(destinationX, destinationY) };
        }

        public void SetLiftoffEvent(EventHandler<GenericArgs> liftoffEvent)
        {
            helicopter.SetLiftoffEvent(liftoffEvent);
        }

        public void SetRescueEvent(EventHandler<GenericArgs> rescueEvent)
        {
            helicopter.SetScientistRescueEvent(rescueEvent);
        }

        public void ForceTakeoff()
        {
            helicopter.ForceTakeoff();
        }


        public bool HeliIsAirborne()
        {
            return helicopter.IsAirborne;
        }

        public override void Deactivate()
        {
            // Outside planning the landing zone survives deactivation, so the helicopter keeps its
            // target. The zone is cleared only during planning.
            if (OwnerBox.OwnerCity.cityState != CityScape.CityScapeState.planning)
                return;

            destinationX = -1;
            destinationY = -1;
        }

        protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
            bool[,] occtiles = OwnerBox.GetOccupiedTiles(GetOccupiedTiles());
            // cursorSpot is refreshed before HandleInput, so any placement handler reached from
            // there uses this frame's spot.
            cursorSpot = Helpers.GetClosestValidSpot(cursorX, cursorY, world, occtiles);
            HandleInput(elapsedTime, inputManager, cursorX, cursorY, world);
        }


        protected override void UpdateInputPlanning(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
            // During planning the zone follows the cursor every frame, so the pad previews under
            // the mouse before any click.
            MoveLZ(cursorSpot.X, cursorSpot.Y);

            // A confirming click counts only when the filter window is closed, the mouse is off
            // the control bar and ActivateTransition has reached 1.
            if (inputManager.OnSelectPress(PlayerIndex))
                if (!OwnerBox.OwnerCity.filterwindow.isActive)
                    if (!Helpers.MouseOnControlBar(PlayerIndex))
                        if (this.ActivateTransition >= 1)
                        {
                            // Restarting sizeTransition makes Draw show the pad at six times its
                            // size and shrink it back as confirmation feedback.
                            sizeTransition = 0;
                            OwnerBox.DeselectAll(PlayerIndex);
                            Assets.screenManager.particlemanager.DoSmokeRing(destinationX * Constants.TILESIZE, destinationY * Constants.TILESIZE , 1);
                            Assets.screenManager.audiomanager.PlaySound("click");
                        }
        }

        /// <summary>
        /// isCurrentlyPlacing and isBarButtonClickable are complements: while the mode is active in
        /// planning it is placing, and its bar button does not respond.
        /// </summary>
        public override bool isCurrentlyPlacing()
        {
            if (this.IsActive && OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning)
                return true;
            return false;
        }

        protected override bool isBarButtonClickable()
        {
            if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning && this.IsActive)
                return false;
            return true;
        }

        protected override void UpdateInputAction(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
            // ActionPress is the right-click that the helpline advertises. Off the control bar it
            // moves the zone at once, whatever the helicopter is doing. Only the sound differs
            // while the helicopter is still entering, which plays a transport sound with a pitch
            // between 0.9 and 1.1.
            if (inputManager.ActionPress(PlayerIndex))
                if (!Helpers.MouseOnControlBar(PlayerIndex))
                {
                    MoveLZ(cursorSpot.X, cursorSpot.Y);
                    sizeTransition = 0;
                    if (helicopter.IsEntering)
                        Assets.screenManager.audiomanager.PlaySound("transport", Helpers.RandFloat(0.9f, 1.1f));
                    else
                        Assets.screenManager.audiomanager.PlaySound("click");
                }
        }

        /// <summary>
        /// The single place that moves the zone, keeping the stored destination and the helicopter
        /// beacon in step.
        /// </summary>
        private void MoveLZ(int x, int y)
        {
            destinationX = x;
            destinationY = y;
            helicopter.SetNewBeacon(x, y);
        }

        public override void Update(float elapsedTime, float gameTime, World world)
        {
            // The helicopter is simulated only once a zone exists and the level has left planning,
            // so nothing flies during planning.
            if (destinationX >= 0 && destinationY >= 0
                && OwnerBox.OwnerCity.cityState != CityScape.CityScapeState.planning)
            {
                helicopter.Update(elapsedTime, gameTime, world, destinationX,
                        destinationY, OwnerBox.OwnerCity.cityState,
                        OwnerBox.OwnerCity.gamemessagemanager, OwnerBox.OwnerCity.OwnerGeoscape.player1.TimeScale);
            }

            if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.action)
            {
                // T gives the same takeoff as the action button, but only while the city is in the
                // action state.
                if (Assets.screenManager.inputmanager.PressT)
                {
                    OnManualTakeoff(null, null);
                }
            }

            // Advances on every Update, whatever the city state.
            sizeTransition = Helpers.Clamp(sizeTransition + Helpers.GetDelta(elapsedTime, 0.2f));
            base.Update(elapsedTime, gameTime, world);
        }

        public override int GetDistanceTo(int mouseX, int mouseY)
        {
            // Returns int.MaxValue when both coordinates are negative, so an unplaced zone never
            // wins a smaller-is-closer comparison. Otherwise the result is a squared screen
            // distance, which callers can compare without a square root.
            if (destinationX < 0 && destinationY < 0)
                return int.MaxValue;
            Vector2 screenPoint = Helpers.GetCoordsFromWorld(destinationX * Constants.TILESIZE, destinationY * Constants.TILESIZE, false);
            return Helpers.GetDistanceSquared(mouseX, mouseY, (int)screenPoint.X, (int)screenPoint.Y);
        }

        public override void Draw3D()
        {
            helicopter.Draw();
        }

        public override void DrawLines()
        {
            helicopter.DrawLines();
        }

        public override void GetPosition(out float x, out float y, out float z)
        {
            // World position in pixels: tile coordinates times TILESIZE, with a fixed height of 1.
            x = destinationX * Constants.TILESIZE;
            y = destinationY * Constants.TILESIZE;
            z = 1;
        }

        public override void Draw(float elapsedTime)
        {
            // The selector is drawn outside planning and before the levelIsDone check, so it still
            // appears after the level is done.
            if (OwnerBox.OwnerCity.cityState != CityScape.CityScapeState.planning && !(Helpers.MouseOnControlBar(PlayerIndex)))
                DrawSelector();

            if (OwnerBox.OwnerCity.levelIsDone)
                return;

            helicopter.DrawUI();

            // While placing in planning with the mouse over the control bar, nothing after the
            // helicopter UI is drawn.
            if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning && Helpers.MouseOnControlBar(PlayerIndex) && this.IsActive)
                return;

            if (destinationX >= 0 && destinationY >= 0)
            {
                // land zone
                Vector2 screenPosition = Helpers.GetCoordsFromWorld(destinationX * Constants.TILESIZE, destinationY * Constants.TILESIZE);
                // Blink test: (int)(worldTimer*4) alternates between even and odd every quarter
                // second. For example, worldTimer 0.1 gives 0 and draws, while 0.3 gives 1 and
                // skips. The pad blinks only when the mode is active and the size animation has
                // finished; otherwise it is drawn every frame.
                if ((int)(Constants.worldTimer * 4) % 2 == 0 ||
                    sizeTransition < 1 || !IsActive)
                {
                    // Scale runs from 6 at sizeTransition 0 to 1 at sizeTransition 1, giving the
                    // shrink-in effect after each placement.
                    float sizeMultiplier = Helpers.Lerp(6, 1, sizeTransition);
                    Assets.screenManager.drawmanager.Draw(Sprites.helicopter.landingPad, screenPosition, Constants.HELICOLOR, Helpers.Pulse(0.05f, 4),sizeMultiplier);
                }
                if (IsActive)
                {
                    // goddie circle
                    Vector2 circlePosition = Helpers.GetCoordsFromWorld(destinationX * Constants.TILESIZE, destinationY * Constants.TILESIZE);
                    Assets.screenManager.drawmanager.Draw(Sprites.menu.dottedCircle64, circlePosition, Constants.UICOLOR, Constants.worldTimer * -0.5f, 0.8f,BlendMode.Add);
                    // During planning the active zone shows a full-strength radius; hovering adds
                    // a half-strength one.
                    if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning)
                        DrawRadius(screenPosition, 1);
                }
                if (this.IsHovering || this.hoverTransition > 0)
                    DrawRadius(screenPosition, 0.5f);
            }

            DrawSquadNumber();
            // Helplines are skipped while the mouse is over the control bar.
            if (Helpers.MouseOnControlBar(PlayerIndex))
                return;

            if (OwnerBox.OwnerCity.cityState != CityScape.CityScapeState.planning
                && IsActive)
                Assets.screenManager.drawmanager.DrawHelpline("Right-click to reposition landing zone",this.ActivateTransition);
            else if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning
                && IsActive)
                Assets.screenManager.drawmanager.DrawHelpline("Left-click to place landing zone", this.ActivateTransition);
        }

        /// <summary>
        /// Draws the squad hotkey 24 pixels up and to the left of the landing pad, only when the
        /// option is on and a zone is placed.
        /// </summary>
        void DrawSquadNumber()
        {
            if (!Constants.optionsData.squadnumbers)
                return;
            if (helicopter == null)
                return;
            if (this.destinationX < 0 || this.destinationY < 0)
                    return;

            int landingX = destinationX * Constants.TILESIZE;
            int landingY  = destinationY * Constants.TILESIZE;
            Vector2 screenPosition = Helpers.GetCoordsFromWorld(landingX, landingY, 1, true);
            screenPosition.X -= 24;
            screenPosition.Y -= 24;
            DrawSquadHotkey(screenPosition);
        }

        /// <summary>
        /// Draws a spinning selector on the cursor's valid spot plus the gather radius, showing
        /// where a right-click would put the zone; Draw calls it only outside planning. Its scale
        /// eases from 3 toward 1.2 with sizeTransition, plus a small pulse.
        /// </summary>
        void DrawSelector()
        {
            if (!this.IsActive)
                return;
            if (cursorSpot == null)
                return;

            float sizeMultiplier = Helpers.Lerp(3, 1.2f, sizeTransition);
            sizeMultiplier += Helpers.Pulse(0.1f, 8);
            float rotation = Constants.worldTimer * -2;
            Vector2 screenPosition = Helpers.GetCoordsFromWorld(cursorSpot.X * Constants.TILESIZE,cursorSpot.Y*Constants.TILESIZE);
            Assets.screenManager.drawmanager.Draw(Sprites.helicopter.selector, screenPosition, Constants.HELICOLOR, rotation, sizeMultiplier, BlendMode.Add);
            DrawRadius(screenPosition,1);
        }

        /// <summary>
        /// Draws a radius of GAME_HELI_GATHERRADIUS tiles as a ring of 32 dots around position;
        /// alpha fades both drawing passes.
        /// </summary>
        void DrawRadius(Vector2 position, float alpha)
        {
            float radius = Helpers.GetScreenDistance(Constants.GAME_HELI_GATHERRADIUS * Constants.TILESIZE);
            int resolution = 32;
            // 6.28/32 is about 0.196 radians between dots, so the 32 steps go nearly a full turn.
            // The start angle drifts with worldTimer, so the ring rotates slowly.
            float r_step = 6.28f / resolution;
            float r_rotate = Constants.worldTimer * -0.1f;
            for (int i = 0; i < resolution; i++)
            {
                Vector2 r_position = Helpers.GetAngledVector(radius, r_rotate);
                float pointRotation = -r_rotate + 3.14f;
                // Each dot is drawn twice: a larger dark copy underneath, then a smaller additive
                // white copy on top.
                Assets.screenManager.drawmanager.Draw(Sprites.radiusPoint,
                    position + r_position,
                    Helpers.fadeColor(new Color(0, 0, 0, 192), alpha),
                    pointRotation, 1.6f);
                Assets.screenManager.drawmanager.Draw(Sprites.radiusPoint,
                    position + r_position,
                    Helpers.fadeColor(Color.White, alpha),
                    pointRotation, 1.3f, BlendMode.Add);
                r_rotate += r_step;
            }
        }

        public override void DrawButtonIcon(float offset)
        {
            // The placed icon is used when either coordinate is non-negative. The helicopter icon
            // is then drawn white when the mode is active and black otherwise.
            if (destinationX >= 0 || destinationY >= 0)
                DrawButtonPlacedIcon(PositionX, PositionY, offset);
            else
                DrawButtonUnplacedIcon();
            Color c = IsActive ? Color.White : Color.Black;
            Assets.screenManager.drawmanager.Draw(Sprites.helicopter.icon, new Vector2(PositionX, PositionY + offset), c, 0f, 1f);
        }
        public override void DrawMouseCursor(float elapsedTime)
        {
        }
    }
}
