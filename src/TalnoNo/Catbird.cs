/*
 * Runs a chargeable orbital-strike weapon mode and the short-lived map markers that show where
 * strikes were ordered. Kills and rescues feed points into OnAddCatbirdpoints, and every full
 * POINTS_PER_RING of them becomes one usable bomb. A press on the map spends one bomb's worth of
 * points, asks the BombManager to fire, and claims a marker from a fixed pool. Each frame Update
 * advances the bomb manager, the "ring ready" flash and the markers. DrawBarButton then renders
 * the charge state, cursor, markers and help text from that same state.
 */
using System;
using SFML.Graphics;
using SFML.Audio;
using SFML.Window;

namespace TalnoNo
{
    class CatbirdMode : ControlMode
    {
        /// <summary>
        /// Size of the marker pool; at most this many strike markers can be shown at once.
        /// </summary>
        const int MAXMARKERS = 4;
        const int POINTS_PER_RING = 1000;

        CatbirdMarker[] catbirdMarkers;
        /// <summary>
        /// Below 1.0 a "new ring ready" flash is playing; 1.0 means idle, so no flash shows at
        /// start.
        /// </summary>
        float flashTimer = 1.0f;

        /// <summary>
        /// Raw charge. The bomb count is derived from it and never stored separately, so spending
        /// or earning points changes the count at once.
        /// </summary>
        int catbirdPoints = 0;
        /// <summary>
        /// Bomb count as of the last flash or spend; when the count rises past it, a new ring has
        /// just completed.
        /// </summary>
        int lastAvailableBombs = 0;

        /// <summary>
        /// Point multipliers indexed by the bombs already banked, so charging slows as rings pile
        /// up: 0 banked gives x10, 1 gives x5, 2 or more gives x1.
        /// </summary>
        float[] RING_MODIFIER = new float[] { 10.0f, 5.0f, 1.0f };

        BombManager bombManager;

        /// <summary>
        /// Integer division, so partial progress is dropped: 2350 points gives 2 bombs.
        /// </summary>
        int availableBombs { get { return catbirdPoints / POINTS_PER_RING; } }

        public CatbirdMode()
        {
            modeColor = Color.Green;
            squadName = "CATBIRD Cannon";
            name = "space hammer";
            buttonColor = Color.Green;
            modeType = ModeType.Useable;

            hovertipDescription = "Orbital kinetic bombardment. Rescue civilians and kill Zed to power this weapon.\n\nWhen weapon is ready, select it and right-click map to order bombardment.";
            InitializeHovertip();

            associatedGoodie = new GdBomb();

            // Built with null arguments; Update and Draw3D pass it the world but nulls for its
            // last two arguments too.
            bombManager = new BombManager(null, null);

            bombManager.SetStats(0.1f, 2.0f, Constants.BARRAGEAMOUNTS.Length - 1, 4);

            // Builds the marker pool; catbirdPoints is left untouched.
            Reset();
        }

        public override void Reset()
        {
            // A fresh array of new markers clears any strike markers still showing.
            catbirdMarkers = new CatbirdMarker[MAXMARKERS];
            for (int a = 0; a < catbirdMarkers.Length; a++)
            {
                catbirdMarkers[a] = new CatbirdMarker();
            }

            base.Reset();
        }
        public override void VictoryCleanup()
        {
            Reset();
            base.VictoryCleanup();
        }

        public override void Update(float elapsedTime, float gameTime, World world)
        {
            bombManager.Update(elapsedTime, gameTime, world, null, null);

            if (flashTimer < 1.0f)
            {
                // Advances the flash toward 1.0, using 0.6 as Transition's time argument.
                flashTimer = Helpers.Transition(elapsedTime, flashTimer, 0.6f);
            }

            for (int a = 0; a < catbirdMarkers.Length; a++)
            {
                catbirdMarkers[a].Update(gameTime);
            }

            base.Update(elapsedTime, gameTime, world);
        }

        public override void OnAddCatbirdpoints(int amount)
        {
            //diminish based on previous catbird charges
            float ringModifier = RING_MODIFIER[Helpers.Clamp(availableBombs, 0, RING_MODIFIER.Length - 1)];
            float upgradeAmount = Constants.CATBIRDAMOUNTS[OwnerGeoscape.player1.UpgradeArray(UpgradeType.catbirdLevel)];
            // The product is truncated to int before it is added, so small products lose their
            // fraction.
            catbirdPoints += (int)((amount * ringModifier) * upgradeAmount);

            //flash UI if new ring ready
            if (lastAvailableBombs < availableBombs)
            {
                Assets.screenManager.audiomanager.PlaySound("elephantready");
                lastAvailableBombs = availableBombs;
                flashTimer = 0.0f;
            }
        }

        protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
            if (inputManager.ActionPress(PlayerIndex))
            {
                // With no bomb ready, a press only plays a click and spends nothing.
                if (availableBombs <= 0)
                {
                    Assets.screenManager.audiomanager.PlaySound("clicktiny");
                }
                else
                {
                    // Points are spent only if the manager accepts the request, so a rejected
                    // target keeps the charge.
                    if (bombManager.PlayerBombRequest(cursorX, cursorY, 3))
                    {
                        //use point
                        Assets.screenManager.audiomanager.PlaySound("artyradio");
                        catbirdPoints -= POINTS_PER_RING;
                        // The marker is only visual; if all four are busy, the strike still fires
                        // and the points are still spent.
                        AddMarker(cursorX, cursorY);
                        // Brings the marker count down to the new lower count, so the next
                        // completed ring rises above it and flashes again.
                        lastAvailableBombs = availableBombs;
                    }
                }
            }
        }

        void AddMarker(int x, int y)
        {
            int availableIndex = GetFreeMarkerIndex();
            if (availableIndex < 0) { return; }

            catbirdMarkers[availableIndex].Activate(x, y);
        }

        /// <summary>
        /// Returns the first inactive marker slot, or -1 when every marker is active.
        /// </summary>
        int GetFreeMarkerIndex()
        {
            for (int a = 0; a < catbirdMarkers.Length; a++)
            {
                if (!catbirdMarkers[a].IsActive) 
                {
                    return a;
                }
            }

            return -1;
        }

        //
        // DRAW
        //

        public override void DrawBarButton(float offset, int itemIndex)
        {
            Vector2 framePosition = new Vector2(PositionX, PositionY + offset - 2);
            // While the bar animates in, the button starts 30 pixels lower and slides up to its
            // resting place.
            if (OwnerBox.BarTransition < 1.0f) { framePosition.Y += Helpers.Lerp(30.0f, 0.0f, OwnerBox.BarTransition); }

            //Draw inner ring
            if (flashTimer < 1.0f)
            {
                // As flashTimer goes from 0 to 1, the halo shrinks from 14x to 1x scale while its
                // colour fades out.
                float scaleFactor = Helpers.Lerp(14.0f, 1.0f, flashTimer);
                Color fadeColor = Helpers.Lerp(Constants.UICOLOR, Helpers.fadeColor(Constants.UICOLOR), flashTimer);
                Assets.screenManager.drawmanager.Draw(Sprites.particles.lightdonut64, framePosition, fadeColor,
                    0.0f, scaleFactor, BlendMode.Add);
            }

            int ringsRemaining = availableBombs;

            //Draw pulsating bombs remaining item
            if (ringsRemaining > 0)
            {
                // The two flares spin in the same direction at different speeds, and one grows
                // while the other shrinks by the same pulse.
                float flashUpDown = Helpers.Pulse(0.4f, 6.0f);
                Assets.screenManager.drawmanager.Draw(Sprites.particles.lightFlare, framePosition, new Color(255, 210, 0),
                   Constants.worldTimer * -0.4f, 1.2f - flashUpDown, BlendMode.Add);

                Assets.screenManager.drawmanager.Draw(Sprites.particles.lightFlare, framePosition, new Color(255, 210, 0),
                    Constants.worldTimer * -1.0f, 1.2f + flashUpDown, BlendMode.Add);
            }

            //Draw outer reticule
            Color outerInnerColor = new Color(48, 64, 48);
            Color outerInnerColor2;
            if (ringsRemaining <= 0)
            {
                outerInnerColor2 = new Color(96, 96, 96);
            }
            else
            {
                outerInnerColor2 = new Color(255, 230, 0);
                // Truncating worldTimer * 2 makes the parity flip every half unit of worldTimer,
                // so the ready frame blinks toward white.
                if (((int)(Constants.worldTimer * 2)) % 2 == 0)
                {
                    outerInnerColor2 = Helpers.Lerp(outerInnerColor2, Color.White, 0.5f);
                    outerInnerColor = Helpers.Lerp(outerInnerColor, Color.White, 0.5f);
                }
            }
            Assets.screenManager.drawmanager.Draw(Sprites.Catbird.outerFrame, framePosition, outerInnerColor, 0.0f, 1.0f);

            //Draw accumulated catbird ring (sort of overlaps the final ring)
            int remainder = catbirdPoints - (availableBombs * POINTS_PER_RING);
            float accumulateFactor = (float)remainder / POINTS_PER_RING;
            Assets.screenManager.drawmanager.DrawRing(framePosition, Color.Green, accumulateFactor, 30.0f);

            // The smaller frame is drawn over the progress ring so the ring sits between the two
            // frames.
            Assets.screenManager.drawmanager.Draw(Sprites.Catbird.outerFrame, framePosition, outerInnerColor2, 0.0f, 0.8f);

            //Draw number of rings remaining
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.fette036, Convert.ToString(ringsRemaining), framePosition +
                new Vector2(0.0f, -5.0f) + new Vector2(2.0f, 2.0f), Color.Black, 0.0f, TextAlign.CenterCenter, 1.2f);
            // The black copy drawn earlier at a +2,+2 offset gives this outlined count a drop
            // shadow; the count is grey when it is zero.
            Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.fette036, Convert.ToString(ringsRemaining), framePosition +
                new Vector2(0.0f, -6.0f), ringsRemaining > 0 ? Color.White : new Color(128, 128, 128), new Color(0, 0, 0, 128), 0.0f, TextAlign.CenterCenter, 1.2f);

            DrawHoverTip(itemIndex);
            DrawUI();

            //Draw the targets on map
            for (int a = 0; a < catbirdMarkers.Length; a++)
            {
                catbirdMarkers[a].Draw();
            }

            DrawHelplines();
        }

        void DrawUI()
        {
            // The targeting cursor needs the mode selected, a bomb ready and the mouse off the
            // control bar.
            if (!IsActive) { return; }
            if (availableBombs <= 0) { return; }
            if (Helpers.MouseOnControlBar(PlayerIndex)) { return; }

            //Draw bomb cursor
            Point mousePos = Assets.screenManager.inputmanager.GetMousePos(PlayerIndex);
            float flashScale = Helpers.Pulse(0.05f, 8.0f);

            // Both cursor sprites are scaled so their width matches 9 tiles on screen at the
            // current view.
            float outerSize = Helpers.GetScreenDistance(9 * Constants.TILESIZE);

            float safeScale = outerSize / Sprites.bomb.safeZone.rectangle.Width;
            Assets.screenManager.drawmanager.Draw(Sprites.bomb.safeZone, new Vector2(mousePos.X, mousePos.Y), Constants.UICOLOR, Constants.worldTimer * -1.0f,
                safeScale + flashScale, BlendMode.Add);

            float dotsScale = outerSize / Sprites.bomb.cursorDots.rectangle.Width;
            Assets.screenManager.drawmanager.Draw(Sprites.bomb.cursorDots, new Vector2(mousePos.X, mousePos.Y), Constants.UICOLOR, Constants.worldTimer * -2.0f,
                dotsScale + 0.1f + flashScale, BlendMode.Add);
        }

        void DrawHelplines()
        {
            if (!IsActive) { return; }

            // The "fire" hint shows even over the control bar, while the "earn charge" hint is
            // hidden there.
            if (availableBombs > 0)
            {
                Assets.screenManager.drawmanager.DrawHelpline("Right-click to fire CATBIRD Cannon");
            }
            else if (!Helpers.MouseOnControlBar(PlayerIndex))
            {
                Assets.screenManager.drawmanager.DrawHelpline("Rescue civilians & kill Zed to activate CATBIRD Cannon");
            }
        }

        public override void Draw(float elapsedTime){}

        public override void Draw3D()
        {
            bombManager.Draw3D();
        }
    }

    class CatbirdMarker
    {
        /// <summary>
        /// Time argument for the visible phase before fading starts; FADETIME is the one for the
        /// fade-out phase.
        /// </summary>
        const float MAXLIFETIME = 7.0f;
        const float FADETIME = 1.0f;

        bool isActive;
        int posX, posY;

        /// <summary>
        /// Phase progress from 0 to 1, set back to 0 at each phase change.
        /// </summary>
        float stateTransition;

        enum MarkerState
        {
            normal,
            fadeOut
        }
        MarkerState markerState;

        public CatbirdMarker()
        {
        }

        public bool IsActive { get { return isActive; } }

        public void Activate(int x, int y)
        {
            isActive = true;
            posX = x;
            posY = y;
            stateTransition = 0.0f;
            markerState = MarkerState.normal;
        }

        public void Update(float elapsedTime)
        {
            if (!isActive) { return; }

            if (markerState == MarkerState.normal)
            {
                // When progress reaches 1 the marker switches to fading, and when the fade also
                // reaches 1 it deactivates, which frees the slot for GetFreeMarkerIndex.
                stateTransition = Helpers.Transition(elapsedTime, stateTransition, MAXLIFETIME);
                if (stateTransition >= 1.0f)
                {
                    stateTransition = 0.0f;
                    markerState = MarkerState.fadeOut;
                }
            }
            else if (markerState == MarkerState.fadeOut)
            {
                stateTransition = Helpers.Transition(elapsedTime, stateTransition, FADETIME);
                if (stateTransition >= 1.0f)
                {
                    isActive = false;
                }
            }
        }

        public void Draw()
        {
            if (!isActive) { return; }

            // Stored positions are treated as tile coordinates and scaled by TILESIZE before
            // conversion to screen space.
            Vector2 drawPosition = Helpers.GetCoordsFromWorld(posX * Constants.TILESIZE, posY * Constants.TILESIZE);
            Color drawColor = new Color(255, 160, 0, 128);

            if (markerState == MarkerState.fadeOut)
            {
                // Only the alpha changes during the fade, from half opacity (128) down to 0.
                drawColor = Helpers.Lerp(new Color(255, 160, 0, 128), new Color(255, 160, 0, 0), stateTransition);
            }

            Assets.screenManager.drawmanager.Draw(Sprites.bomb.safeZone, drawPosition, drawColor,
                    Constants.worldTimer * -1.0f, 1.0f, BlendMode.Add);

            Assets.screenManager.drawmanager.Draw(Sprites.bomb.cursorDots, drawPosition, drawColor,
                    Constants.worldTimer * -4.0f, 2.1f, BlendMode.Add);
        }
    }
}
