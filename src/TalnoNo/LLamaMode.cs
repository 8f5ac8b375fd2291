/*
 * Runs a bombing phase on the geoscape: the player spends a limited stock of bombs, and each bomb
 * clears the Zed from every infested territory under a 5x5 circle around the cursor tile. Activate
 * checks the milestone and the active card's flag. If either fails it raises the done event at
 * once; otherwise it sets the bomb stock from the upgrade level and shows an intro popup. Each
 * UpdateInput call rebuilds the hovered territory set in llamaTerritories. Draw3D, DrawHelpline
 * and DrawCursor then read that set, and a left-click release detonates on it. Finishing through
 * DONE raises onDone and shows again the research button that Activate hid.
 */
using System;
using System.Collections.Generic;
using Tao.OpenGl;
using SFML.Graphics;

namespace TalnoNo {

    internal class LLamaMode : GeoControlMode {

        bool inputEnabled;
        /// <summary>
        /// Progress of the blast flash. Draw shows it only while it is below 1, growing it from
        /// radius 2 to 10 and fading it out as the value rises, so starting at 1 means no flash is
        /// drawn.
        /// </summary>
        float explosionTransition = 1;
        /// <summary>
        /// Screen position of the last detonation, converted from the cursor's tile coordinates in
        /// UpdateInput.
        /// </summary>
        Vector2 explosionPos;
        /// <summary>
        /// Distinct territory indices under the blast circle around the cursor tile. It is rebuilt
        /// every UpdateInput, and it is null when the cursor coordinates are negative or the DONE
        /// button is hovered.
        /// </summary>
        int[] llamaTerritories;
        GeoScape ownerGeoscape;
        MenuButton doneButton;
        int maxBombs;
        /// <summary>
        /// Remaining bombs this activation. It starts at maxBombs and drops by one per detonation;
        /// detonation is refused at 0, so it never goes negative.
        /// </summary>
        int availableBombs;

        public LLamaMode(GeoScape geoscape, EventHandler<GenericArgs> doneEvent) {
            onDone = doneEvent;
            ownerGeoscape = geoscape;
            // Created at 0,0 and moved to its real spot by the PositionMenuItems call below.
            doneButton = new MenuButton(0, 0, 200, 50, onClickDoneConfirm);
            doneButton.name = "DONE";
            doneButton.playClickSound = true;
            PositionMenuItems();
        }

        event EventHandler<GenericArgs> onDone;

        /// <summary>
        /// With bombs left, the popup's confirm handler is onClickDone, so confirming still ends
        /// the mode. With none left, the mode ends immediately. For example, availableBombs = 1
        /// gives the singular "Bomb" in the text and 2 gives "Bombs".
        /// </summary>
        void onClickDoneConfirm(object sender, EventArgs e) {
            if (availableBombs > 0) {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                string text = string.Format("You still have {0} Llama {1} available. Are you sure you want continue without deploying them?", availableBombs, availableBombs > 1 ? "Bombs" : "Bomb");
                YesNoPopup yesno = new YesNoPopup("UNSPENT LLAMAS", text, null, onClickDone);
                Assets.screenManager.AddScreen(yesno);
                return;
            }
            onClickDone(null, null);
        }

        /// <summary>
        /// Ends the mode and then restores the research button that Activate hid.
        /// </summary>
        void onClickDone(object sender, EventArgs e) {
            Assets.screenManager.audiomanager.PlaySound("clickselect");
            OnDone();
            ownerGeoscape.ShowResearchLlamaButton(true);
        }

        public override void PositionMenuItems() {
            // Anchors the button 150 px from the right edge and 75 px from the bottom of the
            // current video size.
            doneButton.SetPosition(Constants.optionsData.VideoWidth - 150, Constants.optionsData.VideoHeight - 75);
        }

        public override void Activate(int playerIndex, GenericArgs e) {
            // Clears any leftover flash so a previous activation's blast is not drawn again.
            explosionPos = new Vector2(0, 0);
            explosionTransition = 1;
            // On this early exit, the research button is left visible and the bomb counts keep
            // their old values.
            if (!ownerGeoscape.player1.MilestoneFlag(MilestoneTypes.VM_LlamaBomb) ||
                !ownerGeoscape.player1.ActiveCard.LlamaBombActive) {
                OnDone();
                return;
            }
            ownerGeoscape.ShowResearchLlamaButton(false);
            // The player's upgrade level indexes LLAMA_UPG_AMOUNTS, so the level must fall within
            // that table.
            maxBombs = Constants.LLAMA_UPG_AMOUNTS[ownerGeoscape.player1.UpgradeArray(UpgradeType.llamabombLevel)];
            availableBombs = maxBombs;

            ownerGeoscape.SetHoverDraw(true);
            ownerGeoscape.SetHoverDrawTerritory(false);
            ownerGeoscape.helpsystem.AddItem("Llama Bombs", "llamabomb", ownerGeoscape.player1);
            Assets.screenManager.audiomanager.PlaySound("llama");
            Popup p = new Popup("LLAMA BOMBS", "Get ready to drop some Llama Bombs.\n\nInstantly obliterate all Zed" +
                                " in multiple territories. Select territories to cleanse.");
            Assets.screenManager.AddScreen(p);
        }

        protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world) {
            // The flash is advanced before any early return, so it keeps animating while the DONE
            // button is hovered or the cursor is off the map.
            explosionTransition = Helpers.Transition(elapsedTime, explosionTransition, 0.4f);
            // The button is updated before the territory set is built; clearing the set while
            // hovering means a click on DONE cannot also drop a bomb.
            doneButton.UpdateInput(elapsedTime, inputManager);
            if (doneButton.IsHovering) {
                llamaTerritories = null;
                return;
            }
            llamaTerritories = GetLlamaTerritories(cursorX, cursorY);
            // Negative coordinates already produced a null set, and this return keeps the Length
            // checks below from touching null.
            if (cursorX < 0 || cursorY < 0)
                return;
            if (!inputManager.MouseLeftClickRelease)
                return;

            // This check comes before target validation, so any click with no bombs left shows the
            // exhausted popup.
            if (availableBombs <= 0) {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                Popup popup = new Popup("LLAMAS EXHAUSTED", "No more llama bombs available.");
                Assets.screenManager.AddScreen(popup);
                return;
            }

            // The set can be empty even with non-negative coordinates, for example when the cursor
            // lies past the map's right or bottom edge and every circle point is skipped.
            if (llamaTerritories.Length > 0) {
                if (!AreZombieTerritoriesHovering()) {
                    Assets.screenManager.audiomanager.PlaySound("clickerror");
                    Popup popup = new Popup("ERRANT TARGET", "Llama Bomb detonation radius must include at least one Zed-infested territory.");
                    Assets.screenManager.AddScreen(popup);
                    return;
                }
                // Only infested territories are reset: the zombie level is lowered by 999, the
                // owner is cleared and the population is set to 200. Clean territories inside the
                // radius are untouched.
                for (int i = 0; i < llamaTerritories.Length; i++) {
                    if (ownerGeoscape.Territories[llamaTerritories[i]].ZombieLevel <= 0)
                        continue;
                    ownerGeoscape.Territories[llamaTerritories[i]].IncreaseZombieLevel(-999);
                    ownerGeoscape.Territories[llamaTerritories[i]].SetOwner(Faction.none);
                    ownerGeoscape.Territories[llamaTerritories[i]].SetPopulation(200);
                }
                ownerGeoscape.camera1.Shake();
                Assets.screenManager.audiomanager.PlaySound("explosion");
                Assets.screenManager.audiomanager.PlaySound("llamatiny");
                // Cursor tile coordinates are scaled back to world pixels by TILESIZE before
                // conversion.
                explosionPos = Helpers.GetCoordsFromWorld(cursorX * Constants.TILESIZE, cursorY * Constants.TILESIZE, false);
                // Restarts the flash. One bomb is spent per click, however many territories were
                // hit, and the lifetime stat is saved to the profile straight away.
                explosionTransition = 0;
                availableBombs -= 1;
                Constants.profileData.stat_llamas++;
                StorageManager.SaveProfile(Constants.profileData);
            }
        }

        /// <summary>
        /// Counts infested territories in the current set and returns true at four or more, for
        /// example 3 infested gives false and 4 gives true.
        /// </summary>
        private bool HasFourZombieTargets() {
            int targetCount = 0;
            for (int i = 0; i < llamaTerritories.Length; i++) {
                if (ownerGeoscape.Territories[llamaTerritories[i]].ZombieLevel > 0) {
                    targetCount++;
                }
            }
            if (targetCount >= 4) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True as soon as any territory in the set has a ZombieLevel above 0; a null or empty set
        /// gives false.
        /// </summary>
        bool AreZombieTerritoriesHovering() {
            if (llamaTerritories == null || llamaTerritories.Length <= 0)
                return false;
            for (int i = 0; i < llamaTerritories.Length; i++) {
                if (ownerGeoscape.Territories[llamaTerritories[i]].ZombieLevel > 0) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds each Helpers.Get5x5Circle offset to the cursor tile, skips points outside
        /// 0..Width-1 and 0..Height-1, and keeps each region index once. For example, with the
        /// cursor at (0,0), offsets with negative parts are dropped and only the lower-right part
        /// of the circle counts.
        /// </summary>
        int[] GetLlamaTerritories(int cursorX, int cursorY) {
            Point cursorPos = new Point(cursorX, cursorY);
            if (cursorPos.X < 0 || cursorPos.Y < 0) {
                return null;
            }

            List<int> ts = new List<int>();
            for (int i = 0; i < Helpers.Get5x5Circle.Length; i++) {
                Point p = cursorPos + Helpers.Get5x5Circle[i];
                if (p.X < 0 || p.X > ownerGeoscape.Width - 1 || p.Y < 0 || p.Y > ownerGeoscape.Height - 1) {
                    continue;
                }
                int tidx = ownerGeoscape.Regions[p.X, p.Y];
                // Neighbouring tiles usually share a territory, so duplicates are skipped to keep
                // one entry per territory.
                if (ts.Contains(tidx)) {
                    continue;
                }
                ts.Add(tidx);
            }
            return ts.ToArray();
        }

        void OnDone() {
            onDone(null, null);
        }

        public override void Draw3D() {
            if (llamaTerritories == null || llamaTerritories.Length <= 0)
                return;

            // All hovered territories share one GL_QUADS begin/end pair, so every DrawTile call in
            // DrawLlamaTerritory happens inside it.
            Gl.glBegin(Gl.GL_QUADS);
            for (int i = 0; i < llamaTerritories.Length; i++) {
                DrawLlamaTerritory(llamaTerritories[i]);
            }
            Gl.glEnd();
        }

        /// <summary>
        /// Scans the whole region map for tiles with this index, so each hovered territory costs
        /// Width × Height checks.
        /// </summary>
        void DrawLlamaTerritory(int territoryIndex) {
            if (territoryIndex < 0)
                return;

            for (int y = 0; y < ownerGeoscape.Height; y++) {
                for (int x = 0; x < ownerGeoscape.Width; x++) {
                    if (territoryIndex != ownerGeoscape.Regions[x, y])
                        continue;
                    Color c;
                    // Infested tiles blend between alpha 128 and 224 by a pulsing factor centred
                    // on 0.5; clean tiles stay at a flat 128.
                    if (ownerGeoscape.Territories[territoryIndex].ZombieLevel > 0) {
                        c = Helpers.Lerp(new Color(0, 255, 0, 128), new Color(0, 255, 0, 224), 0.5f + Helpers.Pulse(0.49f, 12f));
                    } else {
                        c = new Color(0, 255, 0, 128);
                    }
                    Assets.screenManager.drawmanager.DrawTile(x * Constants.TILESIZE, y * Constants.TILESIZE, 2f, Sprites.blank, Cardinal.north, c);
                }
            }
        }

        public override void Draw(float elapsedTime) {

            // The flash is skipped once explosionTransition reaches 1.
            if (explosionTransition < 1) {
                float r = Helpers.Lerp(2f, 10f, explosionTransition);
                Color c = Helpers.Lerp(Color.White, new Color(255, 255, 255, 0), explosionTransition);
                Assets.screenManager.drawmanager.Draw(Sprites.particles.lightdonut64, explosionPos, c, 0, r);
            }

            Vector2 pos = new Vector2(100, 100);
            Assets.screenManager.drawmanager.Draw(Sprites.menu.nuevosCrest, pos, Color.White, 0, 1f);
            
            // Each header line is drawn twice: a black copy offset by a few pixels as a shadow,
            // then the visible text on top.
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid099, "Llama Bomb", pos + new Vector2(45, -5) + new Vector2(2, 2),
                Color.Black, 0.0f, TextAlign.leftCenter, 2.1f);
            Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid099, "Llama Bomb", pos + new Vector2(45, -5),
                Color.White, Color.Black, 0.0f, TextAlign.leftCenter, 2.1f);

            pos.X -= 25;
            pos.Y += 40;
            
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismoi018, "Anti-Zed Extinction-level Bioweapon", pos + new Vector2(2,2),
                Color.Black, 0.0f, TextAlign.leftCenter, 0.6f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismoi018, "Anti-Zed Extinction-level Bioweapon", pos,
                Color.White, 0.0f, TextAlign.leftCenter, 0.6f);
            
            pos.Y += 38;
            string linetext = "Eradicates all Zed in";
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, linetext, pos + new Vector2(2, 2), Color.Black, 0, TextAlign.leftCenter, 0.9f);
            Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid027, linetext, pos, Constants.UICOLOR, Color.Black, 0, TextAlign.leftCenter, 0.9f);
            pos.Y += 27;
            linetext = "multiple territories.";
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, linetext, pos + new Vector2(2, 2), Color.Black, 0, TextAlign.leftCenter, 0.9f);
            Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid027, linetext, pos, Constants.UICOLOR, Color.Black, 0, TextAlign.leftCenter, 0.9f);
           
            pos.Y += 60;
            // Bobs the payload line vertically over time.
            pos.Y += Helpers.Pulse(3f, 4f);
            string dynText = string.Format("Available payloads: {0}", availableBombs);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid045, dynText, pos + new Vector2(3, 3), Color.Black, 0, TextAlign.leftCenter, 1.5f);
            // The count turns red when no bombs remain.
            Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid045, dynText, pos, 
                availableBombs > 0 ? Constants.UICOLOR : new Color(255, 40, 40), Color.Black, 0, TextAlign.leftCenter, 1.5f);

            DrawHelpline();
            DrawCursor();
            doneButton.Draw();
            // With the stock spent, a bobbing, rocking arrow is drawn beside DONE to point the
            // player at it.
            if (availableBombs <= 0) {
                float offsetY = Helpers.Pulse(16f, 8f);
                float rotation = -Helpers.Pulse(0.05f, 8f);
                Assets.screenManager.drawmanager.Draw(Sprites.tut_arrow2, new Vector2(doneButton.PositionX, doneButton.PositionY + offsetY) + new Vector2(30, -30), Color.White, rotation, 2f, TextAlign.RightBottom, new Vector2(0, 0));
            }
        }

        void DrawHelpline() {
            if (llamaTerritories == null || llamaTerritories.Length <= 0)
                return;
            // With a non-empty set, the hint depends on whether any hovered territory is infested.
            if (!AreZombieTerritoriesHovering()) {
                Assets.screenManager.drawmanager.DrawHelpline("Move cursor over Zed territories");
                return;
            }
            Assets.screenManager.drawmanager.DrawHelpline("Left-click to launch Llama Bomb");
        }

        /// <summary>
        /// The target cursor is hidden over DONE, with no territory set, or with no bombs left.
        /// </summary>
        void DrawCursor() {
            if (doneButton.IsHovering)
                return;
            if (llamaTerritories == null || llamaTerritories.Length <= 0 || availableBombs <= 0)
                return;
            bool hovering = AreZombieTerritoriesHovering();
            // Over Zed, it uses the UI colour with additive blending and fast rotation; otherwise
            // it turns red with alpha blending and rotates slowly.
            Color cursorColor = hovering ? Constants.UICOLOR : new Color(255, 48, 48);
            BlendMode blendMode = hovering ? BlendMode.Add : BlendMode.Alpha;
            float pulse = hovering ? -3f : -0.2f;
            Assets.screenManager.drawmanager.Draw(Sprites.bomb.cursorCircle, new Vector2(Assets.screenManager.inputmanager.MousePos.X,
                Assets.screenManager.inputmanager.MousePos.Y), cursorColor,
                Constants.worldTimer * -0.5f, 1f, blendMode);
            Assets.screenManager.drawmanager.Draw(Sprites.bomb.cursorDots, new Vector2(Assets.screenManager.inputmanager.MousePos.X,
                Assets.screenManager.inputmanager.MousePos.Y), cursorColor,
                Constants.worldTimer * pulse, 1.1f, blendMode);
        }
    }
}
