/*
 * Lets the player choose which mercenaries are available by toggling one checkbox per control
 * mode, up to a cap. The constructor computes the cap once: MERCS_MAX, or MERCS_MAX_PLUS with the
 * cabin milestone, replaced by PARTYWAGON_MERCS under the party wagon modifier and never above the
 * number of control modes. Each checkbox's parameter1 holds its control mode index, so a click
 * updates both the checkbox and that mode's IsAvailable. Leaving is blocked until at least the cap
 * is selected, and scrolling moves pageOffset and repositions every checkbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SFML.Graphics;

namespace TalnoNo {
    internal class MercChooser : Screen {
        const int WIDTH = 530;
        const int HEIGHT = 700;
        
        Player player;

        /// <summary>
        /// Merc cap shown in the title and enforced by OnClickMerc and OnClickExit.
        /// </summary>
        int maxUnits;

        CheckboxButton[] mercButtons;
        MenuButton[] menuButtons;
        /// <summary>
        /// Vertical scroll in pixels. Every change goes through Math.Min(…, 0), so it stays at 0 or
        /// below; for example, 0 goes to -100 on Down, and PgUp then gives Min(400, 0) = 0.
        /// </summary>
        int pageOffset;

        public MercChooser(Player player) {
            this.player = player;
            int mercCap = this.player.MilestoneFlag(MilestoneTypes.VM_Cabin)
                ? Constants.MERCS_MAX_PLUS
                : Constants.MERCS_MAX;
            if (Helpers.GameFlag(CampaignModifier.partyWagon, this.player.GameModifiers)) {
                mercCap = Constants.PARTYWAGON_MERCS;
            }
            // The cap cannot exceed the roster. For example, a cabin cap of MERCS_MAX_PLUS with
            // only 3 control modes becomes 3, so the exit check can still be met.
            mercCap = Math.Min(this.player.controlmodes.Length, mercCap);
            maxUnits = mercCap;
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            GenerateMercButtons();
            
            int buttonX = Constants.optionsData.VideoWidth / 2 + 370;
            int buttonY = Constants.optionsData.VideoHeight / 2 + 240;
            MenuButton readyButton = new MenuButton(buttonX, buttonY, 200, 50, OnClickExit);
            readyButton.name = "DONE";
            menuButtons = new MenuButton[] { readyButton };
        }

        /// <summary>
        /// Stacks one checkbox per control mode 55 px apart from GetMercButtonTop, with the initial
        /// tick matching the mode's current IsAvailable.
        /// </summary>
        void GenerateMercButtons() {
            List<CheckboxButton> buttonList = new List<CheckboxButton>();
            int buttonX = Constants.optionsData.VideoWidth / 2 - 180;
            int buttonY = GetMercButtonTop();
            for (int i = 0; i < player.controlmodes.Length; i++) {
                CheckboxButton btn = new CheckboxButton(buttonX, buttonY, 50, 50, OnClickMerc);
                btn.parameterStr1 = player.controlmodes[i].SquadName;
                btn.parameterStr2 = player.controlmodes[i].Name;
                btn.parameter1 = i;
                if (player.controlmodes[i].IsAvailable) {
                    btn.SetCheck(true);
                }
                buttonList.Add(btn);
                buttonY += 55;
            }
            mercButtons = buttonList.ToArray();
        }

        /// <summary>
        /// Positions are rebuilt from the top each time, so button i lands at top + offset + 55·i
        /// and repeated scrolls do not accumulate; X is left unchanged.
        /// </summary>
        void ScrollMercButtons(int offset) {
            int top = GetMercButtonTop();
            for (int i = 0; i < mercButtons.Length; i++) {
                mercButtons[i].SetPosition(mercButtons[i].PositionX, top + offset);
                top += 55;
            }
        }

        int GetMercButtonTop() {
            return Constants.optionsData.VideoHeight / 2 - 220;
        }

        void OnClickMerc(object sender, EventArgs e) {
            // parameter1 is the index into both mercButtons and player.controlmodes, as set in
            // GenerateMercButtons.
            MenuButton button = (MenuButton)sender;
            // Deselecting is always allowed. Selecting is refused once the active count reaches
            // maxUnits, and the checkbox is reset to unchecked so it keeps matching IsAvailable.
            if (player.controlmodes[button.parameter1].IsAvailable) {
                mercButtons[button.parameter1].SetCheck(false);
                player.controlmodes[button.parameter1].SetAvailable(false);
            } else {
                int numActive = GetActiveMercs();
                if (numActive >= maxUnits) {
                    Assets.screenManager.audiomanager.PlaySound("clickerror");
                    Popup msg = new Popup("DESELECT A MERC", string.Format("You can only carry {0} mercenaries.", maxUnits));
                    Assets.screenManager.AddScreen(msg);
                    mercButtons[button.parameter1].SetCheck(false);
                    return;
                }
                mercButtons[button.parameter1].SetCheck(true);
                player.controlmodes[button.parameter1].SetAvailable(true);
            }
        }

        void OnClickExit(object sender, EventArgs e) {
            int activeMercs = GetActiveMercs();
            // Only fewer than maxUnits selected blocks leaving, so a roster that starts with more
            // available mercs than the cap can still exit.
            if (activeMercs < maxUnits) {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                Popup p = new Popup("SELECT MORE MERCS", string.Format("You currently have {0} mercenaries selected. Please select {1}.", activeMercs, maxUnits));
                Assets.screenManager.AddScreen(p);
                return;
            }
            Assets.screenManager.audiomanager.PlaySound("signature");
            ExitScreen();
        }

        int GetActiveMercs() {
            int activeMercs = 0;
            for (int i = 0; i < player.controlmodes.Length; i++) {
                if (player.controlmodes[i].IsAvailable) {
                    activeMercs++;
                }
            }
            return activeMercs;
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager) {
            for (int i = 0; i < mercButtons.Length; i++) {
                mercButtons[i].UpdateInput(elapsedTime, inputManager);
            }
            // Esc, middle click and Enter go through the same selection check as the DONE button.
            if (inputManager.PressEsc || inputManager.MouseMiddleClick || inputManager.PressEnter) {
                OnClickExit(null, null);
            }
            for (int i = 0; i < menuButtons.Length; i++) {
                menuButtons[i].UpdateInput(elapsedTime, inputManager);
            }
            // The else-if chain applies at most one scroll action per frame, checked in this
            // order.
            if (inputManager.MouseWheelDown || inputManager.PressDown) {
                pageOffset = Math.Min(pageOffset -100, 0);
                ScrollMercButtons(pageOffset);
            } else if (inputManager.MouseWheelUp || inputManager.PressUp) {
                pageOffset = Math.Min(pageOffset + 100, 0);
                ScrollMercButtons(pageOffset);
            } else if (inputManager.PressHome) {
                pageOffset = 0;
                ScrollMercButtons(pageOffset);
            } else if (inputManager.PressPgdn) {
                pageOffset = Math.Min(pageOffset - 500, 0);
                ScrollMercButtons(pageOffset);
            } else if (inputManager.PressPgup) {
                pageOffset = Math.Min(pageOffset + 500, 0);
                ScrollMercButtons(pageOffset);
            }
            base.UpdateInput(elapsedTime, inputManager);
        }

        public override void Draw(float elapsedTime) {
            Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 192), Transition));
            Vector2 center = Helpers.GetScreenCenter();
            // The panel follows pageOffset, so it scrolls with the checkboxes.
            center.Y += pageOffset;
            Vector2 sPopOffset = new Vector2(0, 0);
            // Slides the panel up from below the screen as Transition advances.
            sPopOffset.Y += Helpers.PopLerp((center.Y + (HEIGHT / 2) + 700) * 1f, -50, 0, Transition);
            center += sPopOffset;
            // The paper height is fixed at 2748 px, not derived from the number of mercs.
            Assets.screenManager.drawmanager.DrawPaper(center.X - (WIDTH / 2), center.Y - (HEIGHT / 2), WIDTH, 2748, Constants.PAPERCOLOR);
            Assets.screenManager.drawmanager.Draw(Sprites.menu.nuevosCrest, center + new Vector2(0, -310), Color.White, 0, 1f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, string.Format("SELECT {0} MERCENARIES", maxUnits), center + new Vector2(0, -288), new Color(0, 0, 0, 180), 0, TextAlign.CenterTop, 0.9f);
            for (int i = 0; i < mercButtons.Length; i++) {
                // Buttons are drawn with sPopOffset, and the row texts add sPopOffset.Y by hand so
                // they slide in with their checkbox.
                mercButtons[i].Draw(sPopOffset, 1f);
                bool isChecked = mercButtons[i].IsChecked;
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share027,
                    mercButtons[i].parameterStr1,
                    new Vector2(mercButtons[i].PositionX + 30, mercButtons[i].PositionY - 22 + sPopOffset.Y),
                    isChecked ? Color.Black : new Color(0, 0, 0, 192),
                    0, TextAlign.leftTop, isChecked ? 0.63f : 0.6f);
                string unitlevel = string.Format("Lvl. {0} {1}", player.controlmodes[i].Level, mercButtons[i].parameterStr2);
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, unitlevel,
                    new Vector2(mercButtons[i].PositionX + 30, mercButtons[i].PositionY - 3 + sPopOffset.Y), 
                    isChecked ? new Color(0, 0, 0, 224) : new Color(0, 0, 0, 128),
                    0, TextAlign.leftTop, 0.6f);
                int mercXp = player.controlmodes[i].Xp;
                int mercLevel = player.controlmodes[i].Level;
                // The XP target comes from LEVELMILESTONES at level - 1, clamped to index 0. For
                // example, level 3 reads entry 2 and level 0 reads entry 0.
                int nextLevelXp = Constants.LEVELMILESTONES[Math.Max(mercLevel - 1, 0)];
                string xpString = string.Format("XP: {0}/{1}", mercXp, nextLevelXp);
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, xpString,
                    new Vector2(mercButtons[i].PositionX + 400, mercButtons[i].PositionY - 20 + sPopOffset.Y),
                     isChecked ? new Color(0, 0, 0, 224) : new Color(0, 0, 0, 112), 
                     0, TextAlign.RightTop, 0.6f); 
                Assets.screenManager.drawmanager.Draw(player.controlmodes[i].AssociatedGoodie.iconimage,
                    new Vector2(mercButtons[i].PositionX - 50, mercButtons[i].PositionY + sPopOffset.Y),
                    isChecked ? new Color(0, 0, 0, 224) : new Color(0, 0, 0, 64), 0, isChecked ? 1.2f : 1);
            }

            Vector2 sPopOffset2 = new Vector2(0, 0);
            // The DONE button slides in horizontally rather than vertically.
            sPopOffset2.X += Helpers.PopLerp(300, -30, 0, Transition);
            for (int i = 0; i < menuButtons.Length; i++) {
                menuButtons[i].Draw(sPopOffset2, 1f);
            }
            base.Draw(elapsedTime);
        }
    }
}
