/*
 * Runs a rooftop sniper team that the player places on a building and aims at a tile, and that
 * then shoots zombies on a timer. In planning, UpdateInputPlanning first picks a building under
 * the cursor and then takes an aim spot, building a firing arc of tiles with GenerateFiringArc. In
 * action, UpdateInputAction starts a timed turn toward a new aim spot, which Update advances until
 * the state goes back to normal. In normal state, UpdateSniperBrain shoots at a zombie on the
 * visibleTiles tile nearest the aim spot. Most methods share bldIndex (negative means not placed),
 * bldCenter (null means no building data) and sniperModeState, so these must be changed together.
 */
using SFML.Graphics;
using SFML.Window;
using SFML.Audio;
using System;
using System.Collections.Generic;

namespace TalnoNo
{
    class SniperMode : ControlMode
    {
        /// <summary>
        /// Drives most branching: normal means idle and able to fire, rotating means turning toward
        /// a new aim spot, planRotating means a building is chosen in planning but the aim spot is
        /// not, and dead stops input, firing and most drawing.
        /// </summary>
        private SniperModeState sniperModeState;
        private SniperCharacter sniperCharacter;

        /// <summary>
        /// Building hovered on the previous planning frame; when the hover changes,
        /// planningSelectTransition restarts from 0.
        /// </summary>
        private int lastBldIndex = -1;
        /// <summary>
        /// Index into world.Buildings for the chosen building, or -1 when the team is not placed.
        /// Many checks treat any negative value as "unplaced".
        /// </summary>
        private int bldIndex = -1;
        private int bldHeight = 0;
        /// <summary>
        /// Building center in world pixel units (StartRotation divides it by TILESIZE to get a
        /// tile). It is null whenever no building data is loaded, and Draw, GetPosition and
        /// UpdateInputAction return early on null.
        /// </summary>
        private Point bldCenter = null;
        /// <summary>
        /// MaxX - MinX of the building. GenerateFiringArc uses this and bldLength, unscaled, as the
        /// side lengths of its sweep box in tile space.
        /// </summary>
        private int bldWidth;
        private int bldLength;

        private float planningSelectTransition = 0;

        /// <summary>
        /// Current facing angle; during a turn it is interpolated from rotationAngleOrigin to
        /// rotationAngleTarget as rotationTransition goes from 0 to 1.
        /// </summary>
        private float rotationAngle = 0;
        private float rotationAngleTarget = 0;
        private float rotationAngleOrigin = 0;
        private float rotationTransition = 0;
        /// <summary>
        /// Turn and refire durations in seconds. Reset overwrites both from the upgradeables, so
        /// these initial values only hold before the first Reset.
        /// </summary>
        private float statRotationTime = 3;
        private float statRefireTime = 2;
        /// <summary>
        /// Added to every refire interval, so a refire stat of 2 gives a 2.2 second gap between
        /// shots.
        /// </summary>
        private float refireDeviationTime = 0.2f;
        /// <summary>
        /// thinkTimer is progress toward the next shot (a shot is tried once it reaches 1).
        /// nextThinkTimer is the duration it is measured against.
        /// </summary>
        private float thinkTimer = 0;
        private float nextThinkTimer = 0;

        /// <summary>
        /// Aim spot in tile coordinates, -1 when unset. The origin and target pairs are the
        /// endpoints the drawn icon slides between during a turn; focusPosX/Y only take the target
        /// value once the turn finishes.
        /// </summary>
        private int focusPosX = -1;
        private int focusPosY = -1;
        private int focusPosOriginX = -1;
        private int focusPosOriginY = -1;
        private int focusPosTargetX = -1;
        private int focusPosTargetY = -1;

        /// <summary>
        /// Cursor tile from the previous frame, so the preview arc is rebuilt only when the cursor
        /// moves to another tile rather than every frame.
        /// </summary>
        private int lastCursorX;
        private int lastCursorY;

        /// <summary>
        /// Pool of 16 splat sounds. If all are active when a shot lands, that splat is skipped.
        /// </summary>
        private SplatSound[] splatSounds;

        /// <summary>
        /// Built by GetBuildingCorners; Draw3D treats entries 0-3 as corner barbs and any later
        /// entries as straight barbs.
        /// </summary>
        private Point[] cornerPositions = null;
        /// <summary>
        /// Tiles the team can actually shoot into. FindClosestZombieTile searches only these.
        /// </summary>
        private Point[] visibleTiles = null;     // generated on rotate - building space.
        /// <summary>
        /// Preview arc that follows the cursor while choosing an aim spot.
        /// </summary>
        private Point[] planningTiles = null;    // generated on rotate - building space.

        /// <summary>
        /// Sets up the goodie, the character, the sound pool, the hovertip and two upgradeables.
        /// The stats themselves are only read from the upgradeables in Reset.
        /// </summary>
        public SniperMode()
        {
            this.associatedGoodie = new GdSnipers();
            this.sniperCharacter = new SniperCharacter();

            this.splatSounds = new SplatSound[16];
            for (int i = 0; i < this.splatSounds.Length; ++i)
            {
                this.splatSounds[i] = new SplatSound();
            }

            this.modeColor = Constants.SNIPERCOLOR;
            this.name = Resources.sniperName;
            this.buttonColor = Constants.SNIPERCOLOR;
            this.modeType = ControlMode.ModeType.Fortification | ControlMode.ModeType.Useable;
            this.hovertipDescription = "Rooftop sharpshooters. Snipers will shoot at Zed closest to their Aim Spot." +
                "\n\n" +
                "During action phase, right-click to reposition Aim Spot.";
            this.InitializeHovertip();

            // Order matters: Reset reads index 0 as the refire time and index 1 as the rotation
            // time.
            this.upgradeables = new Upgradeable[2]{
                new Upgradeable("Refire Time", Constants.STAT_SNIPERS_REFIRETIME, new string[2]{"Time between", "rifle shots."}, null, 
                    new string[2]{"Left-click to upgrade","refire time."}, Resources.UNIT_SECONDS),
                new Upgradeable("Reposition Time", Constants.STAT_SNIPERS_REPOSITIONTIME, new string[2]{"Time needed to reposition", "sniper Aim Spot."}, null, 
                    new string[2]{"Left-click to upgrade","reposition time."}, Resources.UNIT_SECONDS),
            };
        }

        /// <summary>
        /// Placement snapshot kept across OnSavePositions / OnRestorePositions. Any -1 means
        /// nothing is saved.
        /// </summary>
        private int save_bldg = -1;
        private int save_focusX = -1;
        private int save_focusY = -1;

        public override void OnSavePositions()
        {
            // An unplaced team saves nothing and leaves any earlier snapshot untouched.
            if (bldIndex < 0)
                return;

            save_bldg = bldIndex;
            save_focusX = focusPosX;
            save_focusY = focusPosY;
        }
        public override void OnRestorePositions()
        {
            // Restore runs only when a full snapshot exists. It then rebuilds everything the
            // planning clicks would have set, from the saved building index.
            if (save_bldg < 0 || save_focusX < 0 || save_focusY < 0)
                return;

            bldIndex = save_bldg;

            bldCenter = this.OwnerBox.OwnerCity.gameworld.Buildings[save_bldg].CenterPoint;
            int bh = this.OwnerBox.OwnerCity.gameworld.Buildings[save_bldg].Height;
            bldHeight = bh;
            bldWidth = this.OwnerBox.OwnerCity.gameworld.Buildings[save_bldg].MaxX - this.OwnerBox.OwnerCity.gameworld.Buildings[save_bldg].MinX;
            bldLength = this.OwnerBox.OwnerCity.gameworld.Buildings[save_bldg].MaxY - this.OwnerBox.OwnerCity.gameworld.Buildings[save_bldg].MinY;
            this.sniperCharacter.SetData(bldCenter.X, bldCenter.Y, bh, bldWidth, bldLength);
            // 80 matches the 80x80 size DrawBarb passes to DrawPoly.
            cornerPositions = Helpers.GetBuildingCorners(bldWidth, bldLength, bldCenter.X, bldCenter.Y, 80);

            // Both points are in pixel space: the building center, and the aim tile scaled by
            // TILESIZE.
            float a = Helpers.GetVectorAngle(new SFML.Graphics.Vector2(bldCenter.X, bldCenter.Y),
                new SFML.Graphics.Vector2(save_focusX * Constants.TILESIZE, save_focusY * Constants.TILESIZE));
            planningTiles = GenerateFiringArc(a);
            // focusPosX/Y are set before StartRotation, so the origin and target it records are
            // both the saved spot and the icon does not slide.
            focusPosX = save_focusX;
            focusPosY = save_focusY;

            // visibleTiles is not rebuilt here. StartRotation leaves the state as rotating, and
            // Update rebuilds the arc when rotationTransition reaches 1, which starts at 0.9 so it
            // finishes shortly.
            StartRotation(save_focusX, save_focusY);
            this.rotationTransition = 0.9f;
            this.sniperCharacter.SnapToFinalPosition();
            // Set after StartRotation, which has already copied the old rotationAngle into
            // rotationAngleOrigin.
            rotationAngle = a;
        }
        public override void OnClearSavePositions()
        {
            save_bldg = -1;
            save_focusX = -1;
            save_focusY = -1;
        }

        /// <summary>
        /// Returns a label while the team still needs a building or an aim spot, and null when it
        /// is ready or not available at all.
        /// </summary>
        public override string ReadyForAction()
        {
            if (!this.isAvailable)
                return null;
            
            if (this.bldIndex < 0)
                return "Sniper team";

            if (this.sniperModeState == SniperModeState.planRotating)
                return "Sniper team";

            return null;
        }

        public override string GetXPString()
        {
            return Resources.xpKills;
        }

        /// <summary>
        /// Experience equals kills made this mission.
        /// </summary>
        public override int GetXP(GenericArgs e)
        {
            return MissionKills;
        }

        public override void Activate(int playerIndex, GenericArgs e)
        {
            base.Activate(playerIndex, e);

            this.planningSelectTransition = 0;

            // Activating during planning discards any current placement, so the player always
            // places again from scratch.
            if (this.OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning)
            {
                this.sniperModeState = SniperModeState.normal;
                this.bldIndex = -1;
                this.bldCenter = null;
                focusPosX = -1;
                focusPosY = -1;
            }
        }

        public override int GetOccupiedBuilding()
        {
            return this.bldIndex;
        }

        /// <summary>
        /// Clears the building references but leaves sniperModeState and the aim spot as they are.
        /// </summary>
        public override void VictoryCleanup()
        {
            this.bldCenter = null;
            this.lastBldIndex = -1;
            this.bldIndex = -1;
        }

        /// <summary>
        /// Acts only when the destroyed building is the one this team occupies.
        /// </summary>
        public override void BuildingDestroyed(int buildingIndex)
        {
            if (this.bldIndex != buildingIndex)
                return;

            // A negative index that happens to equal an unplaced team's -1 is ignored.
            if (this.bldIndex < 0)
                return;

            this.DestroySniperCrew();
        }

        private void DestroySniperCrew()
        {
            this.bldCenter = null;
            // The dead state makes input, firing and 3D drawing return early from then on.
            this.sniperModeState = SniperModeState.dead;
            this.bldIndex = -1;
            this.OnDeath();
        }

        /// <summary>
        /// Returns the team to unplaced and rereads both stats, so upgrades bought since the last
        /// Reset take effect here.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            this.visibleTiles = null;
            this.planningTiles = null;
            this.bldCenter = null;
            this.bldIndex = -1;
            this.lastBldIndex = -1;

            this.focusPosX = -1;
            this.focusPosY = -1;
            this.focusPosTargetX = -1;
            this.focusPosTargetY = -1;

            // A value of 1 makes the icon lerps in Draw and DrawFocusPosition resolve to the
            // target spot.
            this.rotationTransition = 1;
            this.sniperModeState = SniperModeState.normal;

            this.statRefireTime = this.upgradeables[0].GetCurrentValue();
            this.statRotationTime = this.upgradeables[1].GetCurrentValue();

            for (int i = 0; i < this.splatSounds.Length; ++i)
            {
                this.splatSounds[i].Reset();
            }
        }

        /// <summary>
        /// Counts as placing until both a building and an aim spot are chosen.
        /// </summary>
        public override bool isCurrentlyPlacing()
        {
            if (this.bldIndex < 0)
                return true;

            if (this.sniperModeState == SniperModeState.planRotating)
                return true;

            return false;
        }

        protected override bool isBarButtonClickable()
        {
            // While this mode is active in planning, the bar button is blocked until placement is
            // finished. In action, or when inactive, it stays clickable.
            if (this.OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning && this.IsActive)
            {
                if (this.bldIndex < 0)
                    return false;
                if (this.sniperModeState == SniperModeState.planRotating)
                    return false;
            }
            return true;
        }

        protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
            if (this.sniperModeState == SniperModeState.dead)
                return;

            if (Helpers.MouseOnControlBar(this.PlayerIndex))
                return;

            // While waiting for an aim spot, the character faces the mouse. The angle runs from
            // the building's screen position to the mouse position and is negated before
            // ForceAngle.
            if (this.sniperModeState == SniperModeState.planRotating && this.bldIndex >= 0)
            {
                SFML.Graphics.Vector2 bldScreen = Helpers.GetCoordsFromWorld(world.Buildings[this.bldIndex].CenterPoint.X,
                    world.Buildings[this.bldIndex].CenterPoint.Y);

                float mouseSignedAngle = -Helpers.GetVectorAngle(bldScreen, new SFML.Graphics.Vector2(
                    inputManager.GetMousePos(this.PlayerIndex).X, inputManager.GetMousePos(this.PlayerIndex).Y));
                this.sniperCharacter.ForceAngle(mouseSignedAngle);
            }

            this.HandleInput(elapsedTime, inputManager, cursorX, cursorY, world);
        }

        /// <summary>
        /// Planning is a two-step pick: first a building, then an aim spot. An action press during
        /// the second step cancels back to the first.
        /// </summary>
        protected override void UpdateInputPlanning(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
            // If no building selected, choose one...
            if (this.bldIndex < 0)
            {
                // Buildings occupied by other modes and those under SNIPER_MINBUILDINGSIZE are
                // excluded from hover picking.
                int[] avoidBuildings = this.OwnerBox.GetOccupiedBuildings();
                int b = Helpers.GetHoverBuilding(world, this.PlayerIndex, Constants.SNIPER_MINBUILDINGSIZE, avoidBuildings);

                if (this.lastBldIndex != b)
                {
                    this.planningSelectTransition = 0;
                    lastBldIndex = b;
                }

                // The ramp keeps advancing even when nothing is hovered.
                this.planningSelectTransition = Helpers.Clamp(planningSelectTransition + Helpers.GetDelta(elapsedTime, 0.3f));

                if (b < 0)
                    return;

                // Hovered building data is cached every frame before any click. This lets Draw3D
                // draw barbs around the hovered building while the mode is active but bldIndex is
                // still -1.
                this.bldCenter = world.Buildings[b].CenterPoint;
                this.bldHeight = world.Buildings[b].Height;

                this.bldWidth = world.Buildings[b].MaxX - world.Buildings[b].MinX;
                this.bldLength = world.Buildings[b].MaxY - world.Buildings[b].MinY;

                this.cornerPositions = Helpers.GetBuildingCorners(this.bldWidth, this.bldLength,
                     this.bldCenter.X, this.bldCenter.Y, 80);

                // A click counts only when the activation animation has finished and the filter
                // window is closed.
                if (this.sniperModeState == SniperModeState.normal && inputManager.OnSelectPress(this.PlayerIndex) 
                    && this.ActivateTransition >= 1 && this.OwnerBox.OwnerCity.filterwindow.isActive == false)
                {
                    this.bldIndex = b;
                    Assets.screenManager.audiomanager.PlaySound("sniperplace");
                    // Character data is set only when the building is committed, not on hover.
                    this.sniperCharacter.SetData(this.bldCenter.X, this.bldCenter.Y, this.bldHeight, this.bldWidth, this.bldLength);

                    this.sniperModeState = SniperModeState.planRotating;
                }

                return;
            }

            // Select integer position...
            if (this.sniperModeState == SniperModeState.planRotating)
            {
                // Angle in pixel space from the building center to the cursor tile's pixel
                // position.
                float targetAngle = Helpers.GetVectorAngle(
                    new SFML.Graphics.Vector2(this.bldCenter.X, this.bldCenter.Y),
                    new SFML.Graphics.Vector2(cursorX * Constants.TILESIZE, cursorY * Constants.TILESIZE));

                // GenerateFiringArc is a costly sweep, so it is rebuilt only when the cursor tile
                // changes.
                if (this.lastCursorX != cursorX || this.lastCursorY != cursorY)
                {
                    this.lastCursorX = cursorX;
                    this.lastCursorY = cursorY;
                    this.planningTiles = GenerateFiringArc(targetAngle);
                }

                if (inputManager.OnSelectPress(this.PlayerIndex) && this.ActivateTransition >= 1
                    && this.OwnerBox.OwnerCity.filterwindow.isActive == false)
                {
                    this.focusPosX = cursorX;
                    this.focusPosY = cursorY;
                    // StartRotation puts the state into rotating with full duration. Setting
                    // rotationTransition to 0.9 and snapping the character makes the turn
                    // effectively instant during planning.
                    this.StartRotation(cursorX, cursorY);
                    this.rotationTransition = 0.9f;
                    this.sniperCharacter.SnapToFinalPosition();
                    rotationAngle = targetAngle;
                    // Unlike OnRestorePositions, the arc is built right away so the territory
                    // shows at once.
                    this.visibleTiles = this.GenerateFiringArc(this.rotationAngle);
                    this.OwnerBox.DeselectAll(this.PlayerIndex);
                    // Leaving planRotating ends placement. Update still completes the turn because
                    // StartRotation's rotating state has been overwritten here to normal, so
                    // focusPosX/Y were set directly above.
                    this.sniperModeState = SniperModeState.normal;
                    Assets.screenManager.audiomanager.PlaySound("sniperconfirm");
                    return;
                }
                else if (inputManager.ActionPress(this.PlayerIndex) && this.ActivateTransition >= 1)
                {
                    Assets.screenManager.audiomanager.PlaySound("clicktiny");
                    this.sniperModeState = SniperModeState.normal;
                    this.bldCenter = null;
                    this.bldIndex = -1;
                    this.lastBldIndex = -1;
                }
            }
        }

        /// <summary>
        /// Shared by Update and DrawFocusIcon: rises while rotating and falls otherwise, driving
        /// the "Repositioning..." label.
        /// </summary>
        private float repositionTxtTransition = 0;
        private float repositionDisplayTimer = 0;

        public override void Update(float elapsedTime, float gameTime, World world)
        {
            if (this.sniperModeState == SniperModeState.rotating)
            {
                this.repositionTxtTransition = Helpers.Transition(elapsedTime, this.repositionTxtTransition, 0.4f);
            }
            else
            {
                this.repositionTxtTransition = Helpers.Transition(elapsedTime, this.repositionTxtTransition, -0.2f);
            }

            // A planning placement abandoned before an aim spot was chosen (mode inactive, no
            // focus) loses its building. bldCenter is left set, and the bldIndex checks elsewhere
            // handle that.
            if (this.sniperModeState == SniperModeState.planRotating && this.IsActive == false && this.focusPosX < 0)
            {
                this.bldIndex = -1;
                return;
            }

            base.Update(elapsedTime, gameTime, world);

            // The brain runs before the rotation step below, so a turn that finishes this frame
            // first allows firing on the next frame.
            this.UpdateSniperBrain(gameTime);
            this.sniperCharacter.Update(gameTime);

            for (int i = 0; i < this.splatSounds.Length; ++i)
            {
                this.splatSounds[i].Update(elapsedTime);
            }

            if (this.sniperModeState == SniperModeState.rotating)
            {
                // Progress uses gameTime and statRotationTime, so upgrading the reposition time
                // changes how long a turn takes.
                rotationTransition = Helpers.Clamp(rotationTransition + Helpers.GetDelta(gameTime, statRotationTime));
                rotationAngle = Helpers.TurnToFaceTransition(rotationAngleOrigin, rotationAngleTarget, rotationTransition);

                // During a turn the arc is rebuilt at most every 0.2 seconds of elapsedTime to
                // limit the cost of the sweep.
                this.repositionDisplayTimer -= elapsedTime;
                if (this.repositionDisplayTimer <= 0)
                {
                    this.repositionDisplayTimer = 0.2f;
                    this.visibleTiles = this.GenerateFiringArc(this.rotationAngle);
                }

                // On completion the arc is rebuilt once more at the exact final angle, and only
                // then does the aim spot switch to the target.
                if (rotationTransition >= 1)
                {
                    this.visibleTiles = GenerateFiringArc(this.rotationAngle);
                    this.sniperModeState = SniperModeState.normal;
                    this.focusPosX = this.focusPosTargetX;
                    this.focusPosY = this.focusPosTargetY;
                }
            }
        }

        // Snipe zombies
        private void UpdateSniperBrain(float gameTime)
        {
            // No shots are fired while turning, while planning an aim spot, or when dead.
            if (this.sniperModeState != SniperModeState.normal)
                return;

            if (this.OwnerBox.OwnerCity.levelIsDone)
                return;

            // The timer accumulates toward 1 over nextThinkTimer. Once it reaches 1 it resets and
            // the interval becomes refire plus deviation, for example 2 + 0.2 = 2.2 seconds.
            this.thinkTimer = Helpers.Clamp(this.thinkTimer + Helpers.GetDelta(gameTime, this.nextThinkTimer));
            if (this.thinkTimer < 1f)
                return;

            this.thinkTimer = 0;
            this.nextThinkTimer = this.statRefireTime + this.refireDeviationTime;

            // If no zombie is in range, the timer has still reset, so the next check waits a full
            // interval.
            int zedIndex = this.FindClosestZombieIndex(this.focusPosX, this.focusPosY);

            if (zedIndex < 0)
                return;

            this.FireSniperRifle(zedIndex);
        }

        private void FireSniperRifle(int characterIndex)
        {
            Assets.screenManager.audiomanager.PlaySound("sniper");
            // The tracer runs from the character to the target with both ends at roof height plus
            // 5. The muzzle flash is jittered by up to 10 units on each axis.
            Assets.screenManager.particlemanager.DoSniperFire(this.sniperCharacter.PosX, this.sniperCharacter.PosY, this.bldHeight + 5,
                this.OwnerBox.OwnerCity.gameworld.persons[characterIndex].Position.X, this.OwnerBox.OwnerCity.gameworld.persons[characterIndex].Position.Y, this.bldHeight + 5);
            Assets.screenManager.particlemanager.DoSniperMuzzle(this.sniperCharacter.PosX + Helpers.RandFloat(-10, 10), this.sniperCharacter.PosY + Helpers.RandFloat(-10, 10), this.bldHeight + 5, this.rotationAngle);

            this.OwnerBox.OwnerCity.gameworld.persons[characterIndex].HitByBullet(this.OwnerBox.OwnerCity.gameworld);
            this.PlaySplat();

            // The kill is counted on every shot, whatever HitByBullet does to the target.
            this.missionKills++;
            Helpers.AddKillStat(MercTypes.Sniper, 1);
            this.OwnerBox.AddCatbirdPoints(1);
        }

        private void PlaySplat()
        {
            int nextFreeIndex = this.FindFreeSplatSound();
            if (nextFreeIndex < 0)
                return;

            // A random value from 0.15 to 0.3 is passed to each splat, so overlapping shots don't
            // sound identical.
            this.splatSounds[nextFreeIndex].Activate(Helpers.RandFloat(0.15f, 0.3f));
        }

        private int FindFreeSplatSound()
        {
            for (int i = 0; i < this.splatSounds.Length; ++i)
            {
                if (this.splatSounds[i].isActive == false)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Picks the occupied arc tile nearest the aim spot, then a random character among the
        /// first maxIndex entries of that tile's list.
        /// </summary>
        private int FindClosestZombieIndex(int focusX, int focusY)
        {
            int closestTileIndex = FindClosestZombieTile(focusX, focusY);
            if (closestTileIndex < 0)
                return -1;

            int realX = this.visibleTiles[closestTileIndex].X;
            int realY = this.visibleTiles[closestTileIndex].Y;

            int maxIndex = this.OwnerBox.OwnerCity.gameworld.zombietile[realX, realY].maxIndex;
            if (maxIndex <= 0)
                return -1;

            return this.OwnerBox.OwnerCity.gameworld.zombietile[realX, realY].characterIndex[Helpers.RandInt(0, maxIndex)];
        }

        private int FindClosestZombieTile(int focusX, int focusY)
        {
            // With no arc yet (for example, before the first one is built) nothing can be
            // targeted.
            if (this.visibleTiles == null)
                return -1;

            // Squared distance avoids a square root. On ties the earliest tile in visibleTiles
            // wins, because the comparison is strict.
            int minDist = int.MaxValue;
            int minDistIndex = -1;

            for (int i = 0; i < this.visibleTiles.Length; ++i)
            {
                // Is there a zombie there?
                if (this.OwnerBox.OwnerCity.gameworld.zombietile[this.visibleTiles[i].X, this.visibleTiles[i].Y].maxIndex <= 0)
                    continue;

                int d = Helpers.GetDistanceSquared(focusX, focusY, this.visibleTiles[i].X, this.visibleTiles[i].Y);
                if (d < minDist)
                {
                    minDist = d;
                    minDistIndex = i;
                }
            }

            return minDistIndex;
        }

        /// <summary>
        /// The aim spot can only be changed from the normal state, so presses during a turn are
        /// ignored.
        /// </summary>
        protected override void UpdateInputAction(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
            if (this.bldCenter == null)
                return;

            if (this.sniperModeState == SniperModeState.normal)
            {
                float targetAngle = Helpers.GetVectorAngle(
                    new SFML.Graphics.Vector2(this.bldCenter.X, this.bldCenter.Y),
                    new SFML.Graphics.Vector2(cursorX * Constants.TILESIZE, cursorY * Constants.TILESIZE));

                if (this.lastCursorX != cursorX || this.lastCursorY != cursorY)
                {
                    this.lastCursorX = cursorX;
                    this.lastCursorY = cursorY;
                    this.planningTiles = GenerateFiringArc(targetAngle);
                }

                // Unlike planning, the turn here starts at transition 0 and takes the full
                // statRotationTime. The preview is cleared so only the arc being turned is shown.
                if (inputManager.ActionPress(this.PlayerIndex))
                {                 
                    this.planningTiles = null;
                    StartRotation(cursorX, cursorY);
                    Assets.screenManager.audiomanager.PlaySound("sniperconfirm");
                }
            }
        }

        /// <summary>
        /// Shared by planning, restore and action re-aiming. It records the turn's endpoints and
        /// hands the same target angle and duration to the character.
        /// </summary>
        private void StartRotation(int targetTileX, int targetTileY)
        {
            this.sniperModeState = SniperModeState.rotating;

            // Integer division gives the tile that holds the building center, and the angle is
            // computed between tiles.
            int tileX = this.bldCenter.X / Constants.TILESIZE;
            int tileY = this.bldCenter.Y / Constants.TILESIZE;
            float targetAngle = Helpers.GetVectorAngle(
                new SFML.Graphics.Vector2(tileX, tileY),
                new SFML.Graphics.Vector2(targetTileX, targetTileY));

            this.rotationTransition = 0;
            this.rotationAngleTarget = targetAngle;
            // The turn starts from wherever the facing currently is, so callers that want a fixed
            // start must set rotationAngle afterward.
            this.rotationAngleOrigin = this.rotationAngle;

            this.focusPosOriginX = this.focusPosX;
            this.focusPosOriginY = this.focusPosY;
            this.focusPosTargetX = targetTileX;
            this.focusPosTargetY = targetTileY;

            this.sniperCharacter.MoveOrder(this.rotationAngleTarget, statRotationTime);
        }

        /// <summary>
        /// Adds every map tile covered by a box given in fractional tile coordinates. The start is
        /// truncated and the end is rounded up, with a half-open loop. For example, startX 3.4 and
        /// endX 5.2 give x = 3, 4, 5.
        /// </summary>
        private void AddSniperTiles(float startX, float startY, float endX, float endY, List<Point> pointList)
        {
            int minX = (int)startX;
            int minY = (int)startY;
            int maxX = (int)Math.Ceiling(endX);
            int maxY = (int)Math.Ceiling(endY);

            int worldWidth = this.OwnerBox.OwnerCity.gameworld.Width;
            int worldHeight = this.OwnerBox.OwnerCity.gameworld.Height;

            for (int y = minY; y < maxY; ++y)
            {
                for (int x = minX; x < maxX; ++x)
                {
                    // Reject any points outside of the map...
                    if (x < 0 || y < 0 || x > worldWidth - 1 || y > worldHeight - 1)
                        continue;

                    // Prevent duplicate points...
                    if (this.ListAlreadyContains(x, y, pointList) == false)
                    {
                        pointList.Add(new Point(x, y));
                    }
                }
            }
        }

        private bool ListAlreadyContains(int x, int y, List<Point> pointList)
        {
            for (int i = 0; i < pointList.Count; ++i)
            {
                if (pointList[i].X == x && pointList[i].Y == y)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sweeps a box along a ray from the building center in tile space, in 0.6-tile steps, out
        /// to the larger map dimension. The box starts at the building's width and length and grows
        /// 0.05 per step. For example, a 4-wide building gives a 5-wide box after 20 steps, which
        /// is 12 tiles out. Returns null when no building is chosen.
        /// </summary>
        private Point[] GenerateFiringArc(float angle)
        {
            if (bldIndex < 0)
                return null;

            List<Point> pointList = new List<Point>();

            int worldWidth = this.OwnerBox.OwnerCity.gameworld.Width;
            int worldHeight = this.OwnerBox.OwnerCity.gameworld.Height;
            int maxLength = Math.Max(worldWidth, worldHeight);

            float originTileX = (float)this.bldCenter.X / (float)Constants.TILESIZE;
            float originTileY = (float)this.bldCenter.Y / (float)Constants.TILESIZE;

            float translatedWidth = this.bldWidth;
            float translatedLength = this.bldLength;


            for (float i = 0; i < maxLength; i += 0.6f)
            {
                SFML.Graphics.Vector2 v = new SFML.Graphics.Vector2(originTileX, originTileY) +
                    Helpers.GetAngledVector(i, angle);

                AddSniperTiles(v.X - translatedWidth / 2, v.Y - translatedLength / 2,
                    v.X + translatedWidth / 2, v.Y + translatedLength / 2, pointList);

                translatedWidth += 0.05f;
                translatedLength += 0.05f;
            }

            // Remove building points...
            for (int i = pointList.Count - 1; i >= 0; --i)
            {
                for (int j = 0; j < this.OwnerBox.OwnerCity.gameworld.Buildings[this.bldIndex].Points.Length; ++j)
                {
                    // After a RemoveAt at the last index, i is past the end for the remaining j
                    // values, and this skips them.
                    if (i > pointList.Count - 1)
                        continue;

                    if (pointList[i].X == this.OwnerBox.OwnerCity.gameworld.Buildings[this.bldIndex].Points[j].X &&
                        pointList[i].Y == this.OwnerBox.OwnerCity.gameworld.Buildings[this.bldIndex].Points[j].Y)
                        pointList.RemoveAt(i);
                }
            }

            return pointList.ToArray();
        }

        /// <summary>
        /// Squared screen-space distance to the building. An unplaced team returns int.MaxValue so
        /// it never wins a nearest test.
        /// </summary>
        public override int GetDistanceTo(int x, int y)
        {
            if (this.bldIndex < 0)
                return int.MaxValue;

            SFML.Graphics.Vector2 screenPos = Helpers.GetCoordsFromWorld(this.bldCenter.X, this.bldCenter.Y, false);
            return Helpers.GetDistanceSquared(x, y, (int)screenPos.X, (int)screenPos.Y);
        }

        /// <summary>
        /// -1 on all axes signals that there is no building.
        /// </summary>
        public override void GetPosition(out float x, out float y, out float z)
        {
            if (this.bldCenter == null)
            {
                x = -1;
                y = -1;
                z = -1;
                return;
            }

            x = this.bldCenter.X;
            y = this.bldCenter.Y;
            z = this.bldHeight;
        }

        public override void Draw(float elapsedTime)
        {
            // The hover icon is drawn even when the mode is inactive. Lerping with
            // rotationTransition slides it from the old spot to the new one during a turn.
            if (this.IsHovering && this.bldIndex >= 0)
            {
                float focusTileX = Helpers.Lerp(this.focusPosOriginX, this.focusPosTargetX, this.rotationTransition);
                float focusTileY = Helpers.Lerp(this.focusPosOriginY, this.focusPosTargetY, this.rotationTransition);
                SFML.Graphics.Vector2 s = Helpers.GetCoordsFromWorld(focusTileX * Constants.TILESIZE, focusTileY * Constants.TILESIZE);
                DrawFocusIcon(s, 1);
            }

            this.DrawSquadNumber();

            // The focus marker and helplines are drawn only for the active, placed team.
            if (this.IsActive == false || this.bldCenter == null)
                return;

            if (this.sniperModeState == SniperModeState.dead)
                return;

            this.DrawFocusPosition();
            this.DrawTips();
        }

        private void DrawSquadNumber()
        {
            if (Constants.optionsData.squadnumbers == false)
                return;

            if (this.bldCenter == null)
                return;

            if (this.sniperModeState == SniperModeState.dead)
                return;

            // Offsets 24 pixels up and left from the projected rooftop center.
            SFML.Graphics.Vector2 pos = Helpers.GetCoordsFromWorld(this.bldCenter.X, this.bldCenter.Y, this.bldHeight, true);
            pos.X -= 24;
            pos.Y -= 24;

            DrawSquadHotkey(pos);
        }

        private void DrawTips()
        {
            if (this.IsActive == false)
                return;

            // Picks the hint from the placement step and the phase. No hint is shown while
            // rotating or dead.
            if (this.sniperModeState == SniperModeState.planRotating && 
                this.OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning)
            {
                Assets.screenManager.drawmanager.DrawHelpline("Left-click to set sniper Aim Spot");
            }
            else if (this.sniperModeState == SniperModeState.normal &&
                this.OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning)
            {
                Assets.screenManager.drawmanager.DrawHelpline("Left-click to place sniper team");
            }
            else if (this.sniperModeState == SniperModeState.normal &&
                this.OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.action)
            {
                Assets.screenManager.drawmanager.DrawHelpline("Right-click to set sniper Aim Spot");
            }
        }

        private void DrawFocusPosition()
        {
            // Nothing to mark without an aim spot or building, or while the aim spot is still
            // being picked.
            if (this.focusPosX < 0 || this.focusPosY < 0)
                return;
            if (this.bldIndex < 0)
                return;

            if (this.sniperModeState == SniperModeState.planRotating)
                return;

            float focusTileX = Helpers.Lerp(this.focusPosOriginX, this.focusPosTargetX, this.rotationTransition);
            float focusTileY = Helpers.Lerp(this.focusPosOriginY, this.focusPosTargetY, this.rotationTransition);
            SFML.Graphics.Vector2 s = Helpers.GetCoordsFromWorld(focusTileX * Constants.TILESIZE, focusTileY * Constants.TILESIZE);
            // When inactive, the size goes from 3 at hoverTransition 0 down to 1 at full hover.
            float size = (this.IsActive) ? 1 : Helpers.Lerp(3, 1, this.hoverTransition);
            DrawFocusIcon(s, size);
        }

        private void DrawFocusIcon(SFML.Graphics.Vector2 screenPos, float size)
        {
            // A translucent black copy 0.1 larger is drawn first as a shadow. Both copies spin
            // with the negated world timer.
            Assets.screenManager.drawmanager.Draw(Sprites.sniper.icon, screenPos, new SFML.Graphics.Color(0, 0, 0, 128), Constants.worldTimer * -1f, size + 0.1f);
            Assets.screenManager.drawmanager.Draw(Sprites.sniper.icon, screenPos, Constants.SNIPERCOLOR, Constants.worldTimer * -1f, size);

            if (this.repositionTxtTransition > 0)
            {
                // The label appears only while repositionTxtTransition is above 0. Its color
                // pulses between the sniper color and a version blended 30 % toward black.
                float scaleTrans = Helpers.PopLerp(0, 1.2f, 0.9f, this.repositionTxtTransition);
                float fadeTrans = Helpers.Lerp(1.4f, 0, this.repositionTxtTransition);
                SFML.Graphics.Color repositionColor = Helpers.Lerp(Constants.SNIPERCOLOR, Helpers.Lerp(Constants.SNIPERCOLOR, SFML.Graphics.Color.Black, 0.3f), 0.5f + Helpers.Pulse(0.49f, 16));
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, "Repositioning...", screenPos + new SFML.Graphics.Vector2(20, -5) + new SFML.Graphics.Vector2(2, 2), SFML.Graphics.Color.Black, fadeTrans, TextAlign.leftCenter, scaleTrans);
                Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid027, "Repositioning...", screenPos + new SFML.Graphics.Vector2(20, -5), repositionColor, SFML.Graphics.Color.Black, fadeTrans, TextAlign.leftCenter, scaleTrans);
            }
        }

        public override void Draw3D()
        {
            if (this.sniperModeState == SniperModeState.dead)
                return;

            if (this.bldCenter == null)
                return;

            // Allows drawing for an active team that has only a hovered building, so the barbs
            // preview the placement.
            if (this.bldIndex < 0 && this.IsActive == false)
                return;

            if (this.cornerPositions == null)
                return;

            if (this.cornerPositions.Length <= 0)
                return;

            for (int i = 0; i < this.cornerPositions.Length; ++i)
            {
                // One barb per corner position, each with its sprite and facing chosen by index.
                DrawBarb(this.cornerPositions[i].X, this.cornerPositions[i].Y, GetBarbSprite(i), GetBarbRotation(i));
            }

            if (this.bldIndex >= 0)
            {
                this.sniperCharacter.Draw();
            }

            this.DrawSniperTerritory();
        }

        /// <summary>
        /// Indices 0-3 are corners. Every later index is a straight segment.
        /// </summary>
        private SpriteData GetBarbSprite(int index)
        {
            if (index <= 3)
                return Sprites.sniper.barbCorner;

            return Sprites.sniper.barbLine;
        }

        /// <summary>
        /// Fixed facing for each of the eight barb slots. Any other index falls back to north.
        /// </summary>
        private Cardinal GetBarbRotation(int index)
        {
            switch (index)
            {
                case 0: return Cardinal.west;
                case 1: return Cardinal.south;
                case 2: return Cardinal.north;
                case 3: return Cardinal.east;
                case 4: return Cardinal.west;
                case 5: return Cardinal.east;
                case 6: return Cardinal.south;
                case 7: return Cardinal.north;
            }
            return Cardinal.north;
        }

        private void DrawBarb(int x, int y, SpriteData spr, Cardinal dir)
        {
            SFML.Graphics.Color c;
            // While choosing a building in planning, the barbs pulse between the full and
            // half-faded sniper color.
            if (this.OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning && this.bldIndex < 0)
                c = Helpers.Lerp(Constants.SNIPERCOLOR, Helpers.fadeColor(Constants.SNIPERCOLOR, 0.5f), 0.5f + Helpers.Pulse(0.49f, 12));
            else
                c = Constants.SNIPERCOLOR;

            // Drawn 2 above roof height as an 80x80 poly.
            Assets.screenManager.drawmanager.DrawPoly(x, y,
                this.bldHeight + 2, 0, 0, 80, 80, 0.0f, spr, dir, c);
        }

        public override void DrawButtonIcon(float offset)
        {
            if (this.OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning)
            {
                if (this.bldIndex >= 0)
                {
                    this.DrawButtonPlacedIcon(this.PositionX, this.PositionY, offset);
                }
                else
                {
                    this.DrawButtonUnplacedIcon();
                }

                this.DrawPlanningButton(offset);
            }
            else
            {
                // In action, the button becomes a progress ring while the team is turning.
                if (this.sniperModeState == SniperModeState.rotating)
                {
                    DrawReloadButton(offset);
                }
                else
                {
                    DrawSniperButton(offset);
                }
            }
        }

        private void DrawPlanningButton(float offset)
        {
            DrawSniperButton(offset);
        }

        private void DrawReloadButton(float offset)
        {
            // The ring fills with rotationTransition, from empty at the start of a turn to full at
            // the end.
            Assets.screenManager.drawmanager.DrawRing(new SFML.Graphics.Vector2(this.PositionX, this.PositionY + offset),
                SFML.Graphics.Color.White, this.rotationTransition, 14, 0.1f, 0.7f);
        }

        private void DrawSniperButton(float offset)
        {
            // White when this mode is active, black otherwise.
            SFML.Graphics.Color c = (this.IsActive) ? SFML.Graphics.Color.White : SFML.Graphics.Color.Black;
            Assets.screenManager.drawmanager.Draw(Sprites.sniper.icon, new SFML.Graphics.Vector2(this.PositionX, this.PositionY + offset)
                , c, 0, 1);
        }

        public override void DrawMouseCursor(float elapsedTime)
        {
            if (Helpers.MouseOnControlBar(this.PlayerIndex))
                return;

            // In planning, the custom cursor appears only while picking the aim spot. In action,
            // it appears only in the normal state, so not while turning.
            if (this.OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning &&
                this.sniperModeState != SniperModeState.planRotating)
                return;

            if (this.sniperModeState != SniperModeState.normal &&
                this.sniperModeState != SniperModeState.planRotating)
            {
                return;
            }

            SFML.Graphics.Vector2 pos = new SFML.Graphics.Vector2(
                Assets.screenManager.inputmanager.GetMousePos(this.PlayerIndex).X,
                Assets.screenManager.inputmanager.GetMousePos(this.PlayerIndex).Y);

            Assets.screenManager.drawmanager.Draw(Sprites.sniper.icon, pos,
                new SFML.Graphics.Color(0, 0, 0, 128), 0, 0.8f);
            Assets.screenManager.drawmanager.Draw(Sprites.sniper.icon, pos, Constants.SNIPERCOLOR, 0, 0.7f);

            if (this.sniperModeState == SniperModeState.planRotating)
            {
                string s = "Aim Spot";
                SFML.Graphics.Vector2 stringPos = pos + new SFML.Graphics.Vector2(0f, -30f);
                // A 120x20 dark box is centered 30 pixels above the cursor to back the "Aim Spot"
                // label.
                int annoBoxWidth = 120;
                int annoBoxHeight = 20;
                Assets.screenManager.drawmanager.Draw(Sprites.blank, stringPos + new SFML.Graphics.Vector2(-annoBoxWidth / 2, -annoBoxHeight / 2),
                    new SFML.Graphics.Color(0, 0, 0, 192), 0, new SFML.Graphics.Vector2(0, 0), new SFML.Graphics.Vector2(annoBoxWidth, annoBoxHeight));
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, s,
                    stringPos + new SFML.Graphics.Vector2(0, -3), Constants.SNIPERCOLOR, 0, TextAlign.CenterCenter, 0.6f);
            }
        }

        public override void DrawHoverCircle()
        {
            base.DrawHoverCircle();

            if (this.hoverTransition <= 0)
                return;

            if (this.IsActive)
                return;

            DrawFocusPosition();
        }

        private void DrawReloadCursor()
        {
            if (this.sniperModeState != SniperModeState.rotating)
                return;

            SFML.Graphics.Vector2 pos = new SFML.Graphics.Vector2(
                Assets.screenManager.inputmanager.MousePos.X + 45,
                Assets.screenManager.inputmanager.MousePos.Y + 15);

            Assets.screenManager.drawmanager.Draw(Sprites.menu.fatCircle, pos,
                new SFML.Graphics.Color(0, 0, 0, 128), 0, 1.1f);
        }

        /// <summary>
        /// Tiles need a placed team and at least one arc, and stop once the level is done. After
        /// that, they show when active or while any hover fade is in progress.
        /// </summary>
        private bool ShouldDrawTiles()
        {
            if (this.bldIndex < 0)
                return false;

            if (this.visibleTiles == null && this.planningTiles == null)
                return false;

            if (this.OwnerBox.OwnerCity.levelIsDone)
                return false;

            if (this.IsActive == false)
            {
                if (this.IsHovering || this.hoverTransition > 0)
                    return true;
            }

            if (this.IsActive)
                return true;

            return false;
        }

        private void DrawSniperTerritory()
        {
            if (this.OwnerBox.OwnerCity.levelIsDone)
                return;

            if (!this.ShouldDrawTiles())
                return;

            // The live arc is hidden while an aim spot is being picked, and faded more (0.3
            // instead of 0.5) during a turn.
            if (this.visibleTiles != null && this.sniperModeState != SniperModeState.planRotating)
            {
                for (int i = 0; i < this.visibleTiles.Length; ++i)
                {
                    SFML.Graphics.Color c = (this.sniperModeState == SniperModeState.rotating) ? Helpers.fadeColor(Constants.SNIPERCOLOR, 0.3f) : Helpers.fadeColor(Constants.SNIPERCOLOR, 0.5f);
                    Assets.screenManager.drawmanager.DrawTile(this.visibleTiles[i].X * Constants.TILESIZE,
                        this.visibleTiles[i].Y * Constants.TILESIZE, 2f, Sprites.blank, Cardinal.north,
                        c);
                }
            }

            // The preview is drawn at height 3, above the live arc at 2, with alpha pulsing
            // between 64 and 128. It is hidden while the mouse is over the control bar.
            if (this.planningTiles != null && !Helpers.MouseOnControlBar(this.PlayerIndex))
            {
                for (int i = 0; i < this.planningTiles.Length; ++i)
                {
                    SFML.Graphics.Color c = Helpers.Lerp(new SFML.Graphics.Color(255, 255, 255, 64),
                        new SFML.Graphics.Color(255, 255, 255, 128), 0.5f + Helpers.Pulse(0.49f, 8));
                    Assets.screenManager.drawmanager.DrawTile(this.planningTiles[i].X * Constants.TILESIZE,
                        this.planningTiles[i].Y * Constants.TILESIZE, 3f, Sprites.blank, Cardinal.north,
                        c);
                }
            }
        }

        /// <summary>
        /// normal is both idle and firing; the brain fires only in this state.
        /// </summary>
        private enum SniperModeState
        {
            normal,
            rotating,
            planRotating,
            dead
        }        
    }
}
