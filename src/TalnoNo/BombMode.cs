/*
 * Runs an artillery crew that the player places on a building during the planning phase and fires
 * from during the action phase. In planning, hovering a free building moves the cannon preview
 * onto it, and a left-click stores that building's index, center and height. In action, a
 * right-click asks the shared BombManager for a strike, unless the cursor lies inside the
 * safe-zone circle around the crew's building. Update advances the manager and then the cannon
 * each frame, and the manager reports kills back through OnZombiesKilled. The crew stays placed
 * until Reset, a planning-phase Activate, victory cleanup, or the loss of its building, which also
 * marks it dead.
 */
using System;
using SFML.Graphics;

namespace TalnoNo
{
    class BombMode : ControlMode
    {
        /// <summary>
        /// DestroyArtyCrew sets dead and only Reset sets normal again; while dead, input, the safe
        /// zone, the cannon and the cursor are all skipped.
        /// </summary>
        enum BombModeState { normal, dead }

        /// <summary>
        /// Index into world.Buildings of the building the crew sits on; -1 means not yet placed,
        /// and placement checks throughout the class test for a negative value.
        /// </summary>
        protected int bldIndex = -1;
        /// <summary>
        /// Copy taken by OnSavePositions and reapplied by OnRestorePositions; -1 means nothing is
        /// saved.
        /// </summary>
        int save_bldg = -1;

        /// <summary>
        /// Measured in tiles; it is multiplied by Constants.TILESIZE to get a world offset, which
        /// is then projected to find the safe circle's screen radius.
        /// </summary>
        const int SAFEZONERADIUS = 5;

        BombCannon bombCannon;
        /// <summary>
        /// Owns the bombs, the reload state and the strike stats; it holds the cannon and the kill
        /// callback given in the constructor.
        /// </summary>
        BombManager bombManager;

        /// <summary>
        /// Building hovered in the previous planning frame; when the hover changes, the pop-in
        /// animation restarts.
        /// </summary>
        int lastBldIndex;

        /// <summary>
        /// Starts at 0 and grows each unplaced planning frame; Draw uses PopLerp while it is below
        /// 1 and a steady pulse after that.
        /// </summary>
        float planningSelectTransition;

        /// <summary>
        /// World position of the hovered or placed building; null means there is nothing to draw
        /// and no valid firing cursor.
        /// </summary>
        Point bldCenter;
        int bldHeight;

        /// <summary>
        /// Recomputed on every action-phase input frame and read by the cursor and circle-text
        /// drawing.
        /// </summary>
        bool bombcursorValid;

        BombModeState bombModeState;


        public BombMode()
        {
            modeColor = Constants.BOMBCOLOR;
            name = Resources.bombName;
            buttonColor = Constants.BOMBCOLOR;

            modeType = ControlMode.ModeType.Fortification | ControlMode.ModeType.Useable;
            associatedGoodie = new GdBomb();

            bombCannon = new BombCannon();

            // Created after bombCannon because the manager is handed the cannon.
            bombManager = new BombManager(OnZombiesKilled, bombCannon);

            // Demo builds start with experience just past the first milestone.
            if (Helpers.isDemo) xp = Constants.LEVELMILESTONES[0] + 1;

            // Level is clamped to 1..Length-1, so entry 0 of STAT_ARTY_SHELLS is never used; for
            // example, Level 0 reads index 1.
            int index = Helpers.Clamp(Level, 1, Constants.STAT_ARTY_SHELLS.Length - 1);
            SetMaxBombs(Constants.STAT_ARTY_SHELLS[index]);

            // Slot 0 is impact time and slot 1 is reload time; Reset passes them to SetStats as
            // slot 1, then slot 0.
            upgradeables = new Upgradeable[2];


            upgradeables[0] = new Upgradeable("Impact Time", Constants.STAT_ARTY_IMPACTTIME,
                new string[] { "The time it takes to", "call down a strike."}, null,
                new string[] { "Left-click to upgrade", "impact time." }, Resources.UNIT_SECONDS);
            upgradeables[1] = new Upgradeable("Reload Time", Constants.STAT_ARTY_RELOADTIME,
                new string[] { "Reload time between", "artillery volleys." }, null,
                new string[] { "Left-click to upgrade", "reload time." }, Resources.UNIT_SECONDS);
        }

        /// <summary>
        /// True only when no reload is running and at least one bomb has been spent; with 3 of 3
        /// bombs available it is false.
        /// </summary>
        bool ReloadAvailable
        {
            get
            {
                return (!bombManager.isReloading) && bombManager.GetAvailableBombs < bombManager.MaxBombs;
            }
        }

        public override void OnSavePositions()
        {
            // An unplaced crew leaves any earlier save untouched.
            if (bldIndex < 0)
                return;

            save_bldg = bldIndex;
        }
        /// <summary>
        /// Reapplies the saved building and recomputes its center, height and footprint from the
        /// current world, then repositions the cannon in the same order as planning does. The
        /// crew's dead or normal state is not changed.
        /// </summary>
        public override void OnRestorePositions()
        {
            if (save_bldg < 0)
                return;

            bldIndex = save_bldg;
            // The footprint is the building's bounding extent: width is MaxX-MinX and length is
            // MaxY-MinY.
            int bldWidth = OwnerBox.OwnerCity.gameworld.Buildings[bldIndex].MaxX - OwnerBox.OwnerCity.gameworld.Buildings[bldIndex].MinX;
            int bldLength = OwnerBox.OwnerCity.gameworld.Buildings[bldIndex].MaxY - OwnerBox.OwnerCity.gameworld.Buildings[bldIndex].MinY;
            bldCenter = new Point(OwnerBox.OwnerCity.gameworld.Buildings[bldIndex].CenterPoint.X,
                OwnerBox.OwnerCity.gameworld.Buildings[bldIndex].CenterPoint.Y);
            bldHeight = OwnerBox.OwnerCity.gameworld.Buildings[bldIndex].Height;

            bombCannon.SetPosition(bldCenter.X, bldCenter.Y, bldHeight);
            bombCannon.SetBuilding(bldWidth, bldLength);
            bombCannon.SetAngleOffset();
        }
        public override void OnClearSavePositions()
        {
            save_bldg = -1;
        }

        public override string[] GetUpgradeText()
        {
            string[] retstr = new string[2];
            retstr[0] = string.Format("Artillery cannon can currently fire " +
                "{0} ({1})", Helpers.GetNumeralString(Level), Level);
            // The singular word is used when Level is 1 or less.
            retstr[1] = string.Format("{0} before having to reload.", Level <= 1 ? "shot" : "shots");
            return retstr;
        }

        /// <summary>
        /// Overwrites the squad name, display name and description, then rebuilds the hovertip from
        /// them.
        /// </summary>
        public void SetHovertip(string squadname, string type, string hovertip)
        {
            squadName = squadname;
            name = type;
            hovertipDescription = hovertip;
            InitializeHovertip();
        }

        /// <summary>
        /// Clears the placement and hover memory so nothing is drawn after victory.
        /// </summary>
        public override void VictoryCleanup()
        {
            bldCenter = null;
            lastBldIndex = -1;
            bldIndex = -1;
            bombCannon.DoVictoryCleanup();
        }

        /// <summary>
        /// Returns null when unavailable or already placed; otherwise returns a label that flags
        /// the crew as still needing placement.
        /// </summary>
        public override string ReadyForAction()
        {
            if (!isAvailable) return null;
            if (bldIndex >= 0) //building placement
                return null;
            else
                return "Artillery crew";
        }

        public override string GetXPString()
        {
            return Resources.xpKills;
        }

        /// <summary>
        /// The event argument is ignored; experience equals the kills made this mission.
        /// </summary>
        public override int GetXP(GenericArgs e)
        {
            return MissionKills;
        }

        /// <summary>
        /// Passed to BombManager as the kill callback. The camera shakes on every call, even with
        /// no arguments, and e.int01 holds the kill count, which is added to mission kills, the
        /// global Artillery kill stat and catbird points.
        /// </summary>
        void OnZombiesKilled(Object sender, GenericArgs e)
        {
            OwnerBox.OwnerCity.camera1.Shake();

            if (e != null)
            {
                int amount = e.int01;
                missionKills += amount;
                Helpers.AddKillStat(MercTypes.Artillery, amount);
                OwnerBox.AddCatbirdPoints(amount);
            }
        }

        public override void BuildingDestroyed(int buildingIndex)
        {

            // Only the destruction of this crew's own building matters.
            if (bldIndex != buildingIndex) return;

            // Guards against a -1 building index matching an unplaced crew.
            if (bldIndex >= 0)
                DestroyArtyCrew();
        }

        /// <summary>
        /// Removes the crew from its building and marks it dead until the next Reset.
        /// </summary>
        void DestroyArtyCrew()
        {
            bldCenter = null;
            bombModeState = BombModeState.dead;
            bldIndex = -1;
            OnDeath();
        }

        public override int GetOccupiedBuilding()
        {
            return bldIndex;
        }

        /// <summary>
        /// Returns the mode to an unplaced, normal state for a new round. The hovertip text and
        /// magazine size are rebuilt from the current Level, using the same clamp as the
        /// constructor. Strike stats are reloaded from the upgradeables and the player's barrage
        /// upgrade.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            hovertipDescription = string.Format("Siege bombardment. Can fire {0} {1} before reloading.\n\n" +
                "During action phase, select artillery and right-click to designate targets.", Helpers.GetNumeralString(Level), Level <= 1 ? "shell" : "shells");
            InitializeHovertip();

            int index = Helpers.Clamp(Level, 1, Constants.STAT_ARTY_SHELLS.Length - 1);
            SetMaxBombs(Constants.STAT_ARTY_SHELLS[index]);

            bldCenter = null;
            lastBldIndex = -1;
            bldIndex = -1;
            bombManager.Reset();
            bombcursorValid = false;
            planningSelectTransition = 0f;
            bombModeState = BombModeState.normal;

            bombManager.SetStats(
                upgradeables[1].GetCurrentValue(), upgradeables[0].GetCurrentValue(), 
                OwnerGeoscape.player1.UpgradeArray(UpgradeType.barrageLevel), 2);
        }
        /// <summary>
        /// Sets strike stats directly, bypassing the upgradeables; the trailing argument is the
        /// same fixed 2 that Reset passes.
        /// </summary>
        public void ForceStats(float reloadTime, float fuseTime, int barrageLevel)
        {
            bombManager.SetStats(reloadTime, fuseTime, barrageLevel, 2);

        }
        public int maxBombs { get { return bombManager.MaxBombs; } }
        public void SetMaxBombs(int amount)
        {
            bombManager.SetMaxBombs(amount);
        }

        /// <summary>
        /// Activating during planning drops any placement so the crew can be placed again, while
        /// activating during action keeps it. The hover animation restarts in both cases.
        /// </summary>
        public override void Activate(int playerIndex, GenericArgs e)
        {
            base.Activate(playerIndex, e);
            planningSelectTransition = 0f;

            if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning)
            {
                bldIndex = -1;
                bldCenter = null;
            }
        }

        /// <summary>
        /// True while the crew has no building.
        /// </summary>
        public override bool isCurrentlyPlacing()
        {
            if (bldIndex < 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Starts a reload only when ReloadAvailable allows it.
        /// </summary>
        void OnReload(Object sender, EventArgs e)
        {
            if (!ReloadAvailable)
                return;

            bombManager.ActivateReloadMode();
        }

        protected override void UpdateInput(float elapsedTime, InputManager inputManager,
            int cursorX, int cursorY, World world)
        {
            // A dead crew and a mouse over the control bar both ignore all input.
            if (bombModeState == BombModeState.dead) return;
            if (Helpers.MouseOnControlBar(PlayerIndex)) return;

            HandleInput(elapsedTime, inputManager, cursorX, cursorY, world);
        }
        protected override void UpdateInputPlanning(float elapsedTime, InputManager inputManager,
            int cursorX, int cursorY, World world)
        {
            // Planning input only matters before placement.
            if (bldIndex < 0)
            {
                // Buildings already occupied by other modes are excluded from hovering.
                int[] exceptList = OwnerBox.GetOccupiedBuildings();
                int hoverIndex = Helpers.GetHoverBuilding(world, PlayerIndex, 2, exceptList);

                if (lastBldIndex != hoverIndex)
                {
                    bombCannon.SetAngleOffset();
                    planningSelectTransition = 0f;
                    lastBldIndex = hoverIndex;
                }

                // The transition keeps advancing even when nothing is hovered.
                planningSelectTransition = Helpers.Clamp(planningSelectTransition +
                    Helpers.GetDelta(elapsedTime, 0.3f));

                // With no hover, bldCenter keeps the last hovered building, so the preview stays
                // where it was.
                if (hoverIndex < 0)
                    return;

                bldCenter = world.Buildings[hoverIndex].CenterPoint;
                bldHeight = world.Buildings[hoverIndex].Height;
                bombCannon.SetPosition(bldCenter.X, bldCenter.Y, bldHeight);

                int bldWidth = world.Buildings[hoverIndex].MaxX - world.Buildings[hoverIndex].MinX;
                int bldLength = world.Buildings[hoverIndex].MaxY - world.Buildings[hoverIndex].MinY;
                bombCannon.SetBuilding(bldWidth, bldLength);

                // Placement needs a select press, a fully finished activation transition and a
                // closed filter window.
                if (inputManager.OnSelectPress(this.PlayerIndex) &&
                    ActivateTransition >= 1f && !OwnerBox.OwnerCity.filterwindow.isActive)
                {
                    bldIndex = hoverIndex;
                    OwnerBox.DeselectAll(PlayerIndex);
                    // The smoke ring spawns 8 units above the roof.
                    Assets.screenManager.particlemanager.DoSmokeRing(
                        bldCenter.X, bldCenter.Y, bldHeight + 8);
                    Assets.screenManager.audiomanager.PlaySound("artyplace");
                }
            }
        }

        /// <summary>
        /// Projects the building center and a point SAFEZONERADIUS tiles east of it to the screen,
        /// and treats their horizontal pixel gap as the circle radius. A cheap box test comes
        /// first, then the exact distance check. For example, with bldView.X 400 and zoneView.X
        /// 480, rad is 80; a mouse 30 px right and 40 px down is 50 px away, so it is invalid.
        /// </summary>
        bool UpdateBombcursorValid()
        {
            if (bldCenter == null)
                return false;

            // The live mouse position is used here, not the cursor coordinates passed to the input
            // methods.
            Point mousePos = Assets.screenManager.inputmanager.GetMousePos(PlayerIndex);
            Vector2 bldView = Helpers.GetCoordsFromWorld(bldCenter.X, bldCenter.Y, 
                bldHeight, false);

            Vector2 zoneView = Helpers.GetCoordsFromWorld(
                bldCenter.X + SAFEZONERADIUS * Constants.TILESIZE, bldCenter.Y, bldHeight, false);

            int rad = (int)Math.Abs(bldView.X - zoneView.X);
            if (mousePos.X < bldView.X + rad && mousePos.X > bldView.X - rad &&
                mousePos.Y < bldView.Y + rad && mousePos.Y > bldView.Y - rad)
            {
                float distance = Helpers.GetDistanceActual((int)bldView.X, (int)bldView.Y, 
                    mousePos.X, mousePos.Y);
                if(distance < rad)
                    return false;
            }

            return true;

        }
        protected override void UpdateInputAction(float elapsedTime, InputManager inputManager,
            int cursorX, int cursorY, World world)
        {

            // Updated before the press check so the drawing reflects validity even when nothing is
            // clicked.
            bombcursorValid = UpdateBombcursorValid();

            if (inputManager.ActionPress(PlayerIndex))
            {
                if (!bombcursorValid)
                {
                    // The error sound plays only once activation has fully finished.
                    if (ActivateTransition >= 1f)
                        Assets.screenManager.audiomanager.PlaySound("clickerror");
                    return;
                }
                    
                // The manager decides whether a bomb can be called; false plays the error sound
                // instead of the radio.
                if (bombManager.PlayerBombRequest(cursorX, cursorY))
                {
                    Assets.screenManager.audiomanager.PlaySound("artyradio");
                }
                else
                {
                    Assets.screenManager.audiomanager.PlaySound("clickerror");
                }

                
            }

        }

        protected override bool isBarButtonClickable()
        {
            // While this mode is active in planning and still unplaced, its bar button cannot be
            // clicked.
            if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning &&
                bldIndex < 0 && this.IsActive)
                return false;

            return true;


        }

        public override void Update(float elapsedTime, float gameTime, World world)
        {
            // The manager runs first and gets bldCenter, which may be null, so the cannon sees
            // this frame's bombs and reload flag.
            bombManager.Update(elapsedTime, gameTime, world, OwnerBox.OwnerCity.gamemessagemanager, bldCenter);
            bombCannon.Update(gameTime, bombManager.allbombs, bombManager.isReloading);

            base.Update(elapsedTime, gameTime, world);
        }

        public override int GetDistanceTo(int x, int y)
        {
            
            // An unplaced crew reports the largest possible distance.
            if (bldIndex < 0)
                return int.MaxValue;

            // Returns a squared screen-space distance; this projection overload takes no height.
            Vector2 screenPos = Helpers.GetCoordsFromWorld(bldCenter.X, bldCenter.Y, false);
            return Helpers.GetDistanceSquared(x, y, (int)screenPos.X, (int)screenPos.Y);
        }

        public override void GetPosition(out float x, out float y, out float z)
        {
            // When there is no center, every coordinate is -1. During planning the center may
            // belong to a hovered building that is not yet placed.
            if (bldCenter == null)
            {
                x = -1f;
                y = -1f;
                z = -1f;
                return;
            }
            x = bldCenter.X;
            y = bldCenter.Y;
            z = bldHeight;
        }

        public override void Draw(float elapsedTime)
        {
            // Nothing is drawn once the level is done, not even the bombs in flight.
            if (OwnerBox.OwnerCity.levelIsDone) return;

            bombManager.Draw();

            DrawSquadNumber();

            // Bombs and the squad number are drawn even when the mode is inactive; the rest needs
            // an active, positioned, living crew.
            if (!IsActive || bldCenter == null) return;

            if (bombModeState == BombModeState.dead) return;


            Vector2 bldView = Helpers.GetCoordsFromWorld(bldCenter.X, bldCenter.Y,
                bldHeight, true);

            Vector2 zoneView = Helpers.GetCoordsFromWorld(
                bldCenter.X + SAFEZONERADIUS * Constants.TILESIZE, bldCenter.Y, bldHeight, true);

            // Same radius derivation as UpdateBombcursorValid, but this projection uses the true
            // flag.
            int rad = (int)Math.Abs(bldView.X - zoneView.X);
            int spriteRad = Sprites.bomb.safeZone.rectangle.Width/2;

            Assets.screenManager.drawmanager.Draw(Sprites.bomb.safeZone, bldView,
                new Color(255,0,0,192),
                Constants.worldTimer * -0.25f, new Vector2(spriteRad, spriteRad),
                new Vector2(rad*2,rad*2), BlendMode.Add);

            if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning && bldIndex < 0 &&
                bldCenter != null && this.IsActive)
            {
                // Before placement, the dotted ring pops in with PopLerp over the transition and
                // then pulses gently around 0.8.
                float addedSize = 0.8f;
                
                if (planningSelectTransition < 1f)
                {
                    addedSize += Helpers.PopLerp(0.5f, -0.3f, 
                        0.0f, planningSelectTransition);
                }
                else
                {
                    addedSize += Helpers.Pulse(
                        0.04f, 16f);
                }
                                
                Assets.screenManager.drawmanager.Draw(Sprites.menu.dottedCircle64,
                     bldView, Constants.UICOLOR, Constants.worldTimer * -0.5f,
                     addedSize, BlendMode.Add);
            }
            else if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.action && this.IsActive
                 && bldCenter != null)
            {
                Assets.screenManager.drawmanager.Draw(Sprites.menu.dottedCircle64,
                     bldView, Constants.UICOLOR, Constants.worldTimer * -0.5f,
                     0.8f, BlendMode.Add);
            }

            // The text is drawn only when the cursor is invalid, hugging the safe circle's edge.
            DrawCircleText("DANGER CLOSE", 0.2f, bldView, rad);

            if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning && this.IsActive &&
                !Helpers.MouseOnControlBar(PlayerIndex))
            {
                Assets.screenManager.drawmanager.DrawHelpline("Left-click to place artillery crew", 
                    ActivateTransition);
            }
            else if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.action && this.IsActive
                && !bombManager.isReloading)
            {
                Assets.screenManager.drawmanager.DrawHelpline("Right-click to fire artillery", ActivateTransition);
            }

        }

        void DrawSquadNumber()
        {
            if (!Constants.optionsData.squadnumbers) return;
            if (bldCenter == null) return;
            if (bombModeState == BombModeState.dead) return;

            Vector2 viewPos = Helpers.GetCoordsFromWorld(bldCenter.X, bldCenter.Y, 
                bldHeight, true);
            // The hotkey sits 24 px up and left of the roof point.
            viewPos.X -= 24;
            viewPos.Y -= 24;

            DrawSquadHotkey(viewPos);

           
        }


        /// <summary>
        /// Lays the letters one by one around a circle of the given radius. The start angle drifts
        /// with worldTimer, each letter advances angleGap radians, and each glyph turns by
        /// -angle-1.57 to follow the curve. The 12 letters of "DANGER CLOSE" at a gap of 0.2 span
        /// 2.2 radians.
        /// </summary>
        void DrawCircleText(string text, float angleGap, Vector2 centerPos, float distance)
        {
            if (bombcursorValid) return;

            char[] theText = new char[text.Length];
            for (int index = 0; index < text.Length; index++)
            {
                theText[index] = text[index];
            }

            float angle = -1.57f + Constants.worldTimer * 0.3f;

            for (int index = 0; index < theText.Length; index++)
            {
                Vector2 ePos;
                Vector2 bodyOffset = Helpers.GetAngledVector(distance, angle);

                ePos = centerPos + bodyOffset;
                float textAngle = -angle - 1.57f;

                string letterString = theText[index].ToString();

                // A translucent black copy offset by (3,3) acts as a drop shadow under the
                // outlined letter.
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, letterString,
                    ePos + new Vector2(3,3), new Color(0,0,0,192), textAngle,
                    TextAlign.CenterCenter, 0.9f);
                Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid027, letterString,
                    ePos, new Color(255, 90, 90), Color.Black, textAngle,
                    TextAlign.CenterCenter,0.9f);

                angle += angleGap;
            }
        }

        public override void Draw3D()
        {
            if (bombModeState == BombModeState.dead)
                return;

            if (bldCenter == null)
                return;

            // An unplaced crew shows its cannon preview only while the mode is active.
            if (bldIndex < 0 && !this.IsActive)
                return;

            float liftAmount = 0f;
            float angleAmount = 0f;

            if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning &&
                bldIndex < 0)
            {
                liftAmount += Helpers.Pulse(8f, 4f);
                angleAmount += Helpers.Pulse(0.1f, 2f);
            }

            // The flag tells the cannon whether it has been placed or is only a preview.
            bombCannon.Draw((bldIndex >= 0));

            bombManager.Draw3D();
        }

        public override void DrawButtonIcon(float offset)
        {
            // Planning shows a placed or unplaced icon plus the bomb count; action shows the
            // reload ring or the bomb count.
            if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning)
            {
                if (bldIndex >= 0)
                    DrawButtonPlacedIcon(PositionX, PositionY, offset);
                else
                    DrawButtonUnplacedIcon();

                DrawPlanningButton(offset);
            }
            else
            {
                if (bombManager.isReloading)
                {
                    DrawReloadButton(offset);
                }
                else
                {
                    DrawBombButton(offset);
                }
            }

        }
        void DrawPlanningButton(float offset)
        {
            DrawBombButton(offset);
        }
        void DrawReloadButton(float offset)
        {
            float reloadTime = bombManager.ReloadTimer;
            // The ring fill is 1 - ReloadTimer.
            Assets.screenManager.drawmanager.DrawRing(new Vector2((float)PositionX, (float)PositionY + offset),
                Color.White, 1f - reloadTime, 14f, 0.1f, 0.7f);
        }
        void DrawBombButton(float offset)
        {
            // White marks the active mode and black the inactive one.
            Color colorToUse = IsActive ? Color.White : Color.Black;
            int drawX = this.PositionX;
            int drawY = this.PositionY + (int)offset;

            Assets.screenManager.drawmanager.Draw(Sprites.menu.bombIcon, new Vector2(drawX - 20,drawY),
                 colorToUse, 1.57f, 1f);

            string numberString = string.Format("x{0}", bombManager.GetAvailableBombs);

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, 
                numberString, new Vector2(drawX - 10, drawY - 4), colorToUse, 0f,
                TextAlign.leftCenter, 0.9f);
        }

        /// <summary>
        /// The cursor is drawn only in action, off the control bar, and while alive.
        /// </summary>
        public override void DrawMouseCursor(float elapsedTime)
        {
            if (Helpers.MouseOnControlBar(PlayerIndex)) return;
            if (bombModeState == BombModeState.dead) return;

            DrawActionCursor(OwnerBox.OwnerCity.cityState);
        }
        void DrawActionCursor(CityScape.CityScapeState cityState)
        {
            if (cityState != CityScape.CityScapeState.action) return;

            DrawBombCursor();
            // Only one of these draws, because each returns early on the opposite reload state.
            DrawReloadCursor();
        }
        void DrawReloadCursor()
        {
            if (!bombManager.isReloading) return;

            Color useColor;

            if (IsActive)
                useColor = Constants.UICOLOR;
            else
                useColor = Color.Black;

            Point mousePos = Assets.screenManager.inputmanager.GetMousePos(PlayerIndex);

            Assets.screenManager.drawmanager.Draw(Sprites.menu.fatCircle, new Vector2(mousePos.X, mousePos.Y),
                new Color(0, 0, 0, 128), 0f, 1.1f);

            Assets.screenManager.drawmanager.DrawRing(new Vector2((float)(mousePos.X), (float)mousePos.Y),
                useColor, 1f - bombManager.ReloadTimer, 14f, 0.1f, 0.7f);

            // Blinks: (int)(worldTimer*4) is even for 1.1 (4) and odd for 1.3 (5), so the label
            // toggles every quarter unit of worldTimer.
            if ((int)(Constants.worldTimer * 4) % 2 == 0)
            {
                Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid027, "Reloading",
                    new Vector2(mousePos.X, mousePos.Y) + new Vector2(24, -5), 
                    new Color(255, 200, 0), new Color(0,0,0,128),
                    0f, TextAlign.leftCenter, 0.9f);
            }
        }
        void DrawBombCursor()
        {
            if (bombManager.isReloading) return;

            Point mousePos = Assets.screenManager.inputmanager.GetMousePos(PlayerIndex);
            int cursorX = mousePos.X;
            int cursorY = mousePos.Y;

            Color useColor;
            Color circleColor;

            // An invalid target adds a red no-entry sign and reddens the circle and the count.
            if (bombcursorValid)
            {
                useColor = Constants.UICOLOR;
                circleColor = Constants.UICOLOR;

            }
            else
            {
                Assets.screenManager.drawmanager.Draw(Sprites.menu.nosign16, new Vector2(cursorX, cursorY),
                    new Color(255, 60, 60), 0f, 2f, BlendMode.Add);
                useColor = new Color(255, 80, 80);
                circleColor = new Color(255, 70, 70, 224);
            }

            // Both cursor rings grow from zero as the activation transition completes.
            float circleScale = Helpers.Lerp(0f, 1f, this.ActivateTransition);
            float dotScale = Helpers.Lerp(0f, 1.15f, this.ActivateTransition);

            Assets.screenManager.drawmanager.Draw(Sprites.bomb.cursorCircle, new Vector2(cursorX, cursorY),
                circleColor, Constants.worldTimer * -0.5f, circleScale, BlendMode.Add);

            Assets.screenManager.drawmanager.Draw(Sprites.bomb.cursorDots, new Vector2(cursorX, cursorY),
                circleColor, Constants.worldTimer * -1f, dotScale, BlendMode.Add);

            string numberString = string.Format("x {0}", bombManager.GetAvailableBombs);

            Vector2 textPos = new Vector2(cursorX + 40, cursorY - 8);

            // A black copy offset by (2,2) shadows the outlined bomb count.
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, numberString,
                textPos + new Vector2(2,2), Color.Black, 0f, TextAlign.leftCenter, 1.2f);
            Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid036, numberString,
                textPos, useColor, Color.Black, 0f, TextAlign.leftCenter, 1.2f);
        }
    }
}
