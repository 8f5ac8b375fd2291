/*
 * Presents a campaign setup panel where the player picks a victory-point limit and campaign
 * modifiers, then starts a new game. The constructor builds every control and fills the buttons
 * array in a fixed order; the IDX_ fields and the literal indices 0 to 2 depend on that order.
 * UpdateInput feeds input to the controls and then repairs the limit selection so one preset or a
 * positive custom value is always in effect. OnStart reads the checkbox states into modeModifiers
 * and replaces the whole screen stack with a NewGameScreen. In demo builds, most options clear the
 * selections and show an unlock popup instead.
 */
using System;
using SFML.Window;
using SFML.Graphics;

namespace TalnoNo
{
    class CampaignSelector : Screen
    {
		//window constants
		const int WIDTH = 720;
		/// <summary>
		/// Paper panel size; Draw centres it on the screen, and the title, crest and section
		/// headers are placed relative to that centre.
		/// </summary>
		const int HEIGHT = 700;
        /// <summary>
        /// Shifts the victory-point checkboxes and custom box up 110 pixels from the panel centre,
        /// and MODE_OFFSET shifts the modifier grid down 85.
        /// </summary>
        const int VP_OFFSET = -110;
        const int MODE_OFFSET = 85;

        /// <summary>
        /// Index 0 is Short, 1 Normal, 2 Extended, 3 Cancel and 4 Start; 5 to 15 are the modifier
        /// checkboxes and must match the IDX_ fields. Every element except 3 and 4 is cast to
        /// CheckboxButton.
        /// </summary>
        MenuButton[] buttons;
        /// <summary>
        /// Holds a numeric custom limit; any positive value overrides the three presets.
        /// </summary>
        TextBox customBox;
        /// <summary>
        /// Indexed by CampaignModifier and sized by Constants.MAXMODIFIERS; OnStart refills it and
        /// passes this same array to NewGameScreen and to telemetry.
        /// </summary>
        bool[] modeModifiers;
        /// <summary>
        /// Kept outside buttons because it is a plain MenuButton and the Draw loop casts array
        /// entries to CheckboxButton; it gets its own update, draw and tooltip calls.
        /// </summary>
        MenuButton kringleButton;

        //constructor
		public CampaignSelector()
		{
            transitionOnTime = 0.4f;
            modeModifiers = new bool[Constants.MAXMODIFIERS];

            // Layout anchor is the screen centre raised 50 pixels; every control position is an
            // offset from it.
            Point center = new Point((int)(Helpers.GetScreenCenter().X), (int)(Helpers.GetScreenCenter().Y) - 50);
            CheckboxButton bshort = new CheckboxButton(center.X + 110, center.Y + VP_OFFSET, 80, 50, OnEasy);
            bshort.name = String.Format("Short ({0})", Constants.VICTORYPOINTS_SHORT);

            CheckboxButton bnormal = new CheckboxButton(center.X + 110, center.Y + 50 + VP_OFFSET, 80, 50, OnNormal);
            bnormal.name = String.Format("Normal ({0})", Constants.DEFAULTVICTORYPOINTS);
            // Normal starts checked, so a fresh screen starts with the default limit.
            bnormal.SetCheck(true);

            CheckboxButton blong = new CheckboxButton(center.X + 110, center.Y + 100 + VP_OFFSET, 80, 50, OnLong);
            blong.name = String.Format("Extended ({0})", Constants.VICTORYPOINTS_LONG);

            customBox = new TextBox(new Vector2(center.X + 12,
                                                 center.Y + 124 + VP_OFFSET), Assets.Fonts.accid036, 1.2f);
            // With maxLength 0 the demo cannot enter a custom limit, so OnStart falls back to a
            // preset there.
            if (Helpers.isDemo) {
                customBox.maxLength = 0;
            }
            else {
                customBox.maxLength = 7;
            }
            customBox.onlyNumbers = true;

            // Modifier checkboxes form a grid with columns at x offsets -140, 60 and 310 and rows
            // 50 pixels apart.
            CheckboxButton bhotstart = new CheckboxButton(center.X + -140, center.Y + 50 + MODE_OFFSET, 50, 50, OnClickHotstart);
            bhotstart.name = Constants.CAMPAIGNMODIFIERNAMES[(int)CampaignModifier.hotStart];
            bhotstart.SetTooltip(new string[] {"Goodies from the get-go.\n",
                                               "Begin with all mercs and",
                                               "special abilities."});

            CheckboxButton partyWagon = new CheckboxButton(center.X + -140, center.Y + 100 + MODE_OFFSET, 50, 50, OnClickPartyWagon);
            partyWagon.name = Constants.CAMPAIGNMODIFIERNAMES[(int)CampaignModifier.partyWagon];
            partyWagon.SetTooltip(new string[] { "Carry an extra merc." });

            CheckboxButton llamas = new CheckboxButton(center.X + -140, center.Y + 150 + MODE_OFFSET, 50, 50, OnClickLlamas);
            llamas.name = Constants.CAMPAIGNMODIFIERNAMES[(int)CampaignModifier.llamas];
            llamas.SetTooltip(new string[] { "Spend scientists to",
                                             "purchase Llama Bombs." });

            CheckboxButton casual = new CheckboxButton(center.X + 60, center.Y + 50 + MODE_OFFSET, 50, 50, OnClickCasual);
            casual.name = Constants.CAMPAIGNMODIFIERNAMES[(int)CampaignModifier.casual];
            casual.SetTooltip(new string[] { "A more relaxed zombie apocalypse.",
                                             "Casual mode features slower",
                                             "Zed and longer daytime."});

            CheckboxButton hardcore = new CheckboxButton(center.X + 60, center.Y + 100 + MODE_OFFSET, 50, 50, OnClickHardcore);
            hardcore.name = Constants.CAMPAIGNMODIFIERNAMES[(int)CampaignModifier.hardcore];
            hardcore.SetTooltip(new string[] {"Looking for a challenge? Hardcore",
                                              "mode gives Zed a speed boost",
                                              "and shortens daytime."});

            CheckboxButton triplets = new CheckboxButton(center.X + 60, center.Y + 150 + MODE_OFFSET, 50, 50, OnClickTriplets);
            triplets.name = Constants.CAMPAIGNMODIFIERNAMES[(int)CampaignModifier.triplets];
            triplets.SetTooltip(new string[] {"Carry more than one of",
                                              "the same mercenary type."});

            CheckboxButton permadeath = new CheckboxButton(center.X + 310, center.Y + 50 + MODE_OFFSET, 50, 50, OnClickPermadeath);
            permadeath.name = Constants.CAMPAIGNMODIFIERNAMES[(int)CampaignModifier.permadeath];
            permadeath.SetTooltip(new string[] { "Removes ability to",
                                                 "restart missions." });

            CheckboxButton spawning = new CheckboxButton(center.X + 310, center.Y + 100 + MODE_OFFSET, 50, 50, OnClickAltSpawn);
            spawning.name = Constants.CAMPAIGNMODIFIERNAMES[(int)CampaignModifier.altspawn];
            spawning.SetTooltip(new string[] { "Spawn Zed in the",
                                               "middle of cities." });

            CheckboxButton noquarter = new CheckboxButton(center.X + 310, center.Y + 150 + MODE_OFFSET, 50, 50, OnClickNoQuarter);
            noquarter.name = Constants.CAMPAIGNMODIFIERNAMES[(int)CampaignModifier.noQuarter];
            noquarter.SetTooltip(new string[] { "Zed can invade",
                                                "any territory." });

            CheckboxButton combatant = new CheckboxButton(center.X + -140, center.Y + 200 + MODE_OFFSET, 50, 50, OnClickCombatant);
            combatant.name = Constants.CAMPAIGNMODIFIERNAMES[(int)CampaignModifier.combatant];
            combatant.SetTooltip(new string[] { "Merc roster always includes",
                                                "at least one offensive unit." });

            CheckboxButton chooser = new CheckboxButton(center.X + 60, center.Y + 200 + MODE_OFFSET, 50, 50, OnClickChooser);
            chooser.name = Constants.CAMPAIGNMODIFIERNAMES[(int)CampaignModifier.chooser];
            chooser.SetTooltip(new string[] { "Customize your mercenary",
                                              "lineup every month." });

            int buttonY = center.Y + 350;
            // Keeps the bottom buttons inside short windows; for example, a centre Y of 310 gives
            // 660, which becomes 575 when the video height is 600.
            buttonY = Math.Min(buttonY, Constants.optionsData.VideoHeight-25);
            MenuButton bCancel = new MenuButton(center.X - 247, buttonY,
                                                150, 50, OnCancel);
            bCancel.name = "CANCEL";

            MenuButton bStart = new MenuButton(center.X + 87, buttonY,
                                               490, 50, OnStart);
            bStart.name = "START";

            // Sits 65 pixels above the Start/Cancel row, right of centre.
            kringleButton = new MenuButton(center.X + 220, buttonY - 65, 230, 50, OnClickKringle);
            kringleButton.name = "KringleJammer";
            kringleButton.SetTooltip(new string[] { "Kris Kringle is", "on the rampage." });

            // Order here fixes every index lookup in this class, so inserting or reordering
            // entries means updating the IDX_ fields and the literal 0 to 2.
            buttons = new MenuButton[] { bshort, bnormal, blong, bCancel, bStart,
                bhotstart, partyWagon, hardcore, casual, llamas, triplets, permadeath,
                spawning, noquarter, combatant, chooser };
            Assets.screenManager.audiomanager.PlaySound("whoosh");
		}

        /// <summary>
        /// Positions of the modifier checkboxes within buttons, matching the order in the array
        /// initialiser above.
        /// </summary>
        int IDX_HOTSTART = 5;
        int IDX_PARTYWAGON = 6;
        int IDX_HARDCORE = 7;
        int IDX_CASUAL = 8;
        int IDX_LLAMAS = 9;
        int IDX_TRIPLETS = 10;
        int IDX_PERMADEATH = 11;
        int IDX_ALTSPAWNING = 12;
        int IDX_NOQUARTER = 13;
        int IDX_COMBATANT = 14;
        int IDX_CHOOSER = 15;

        private void OnClickKringle(Object sender, EventArgs e) {
            Assets.screenManager.audiomanager.PlaySound("zombie");
            Assets.screenManager.AddScreen(new ZombieZoo_Splash());
        }

        /// <summary>
        /// In the full game these handlers do nothing extra, since the checkbox itself holds the
        /// state OnStart reads; in the demo they clear every selection and show the unlock popup.
        /// </summary>
        private void OnClickChooser(Object sender, EventArgs e) {
            if (Helpers.isDemo) {
                ClickDemoButton("Chooser");
            }
        }

        private void OnClickCombatant(Object sender, EventArgs e) {
            if (Helpers.isDemo) {
                ClickDemoButton("Combatant");
            }
        }

        private void OnClickNoQuarter(Object sender, EventArgs e) {
            if (Helpers.isDemo) {
                ClickDemoButton("No Quarter");
            }
        }

        private void OnClickAltSpawn(Object sender, EventArgs e) {
            if (Helpers.isDemo) {
                ClickDemoButton("Alt. Spawning");
            }
        }

        private void OnClickPermadeath(Object sender, EventArgs e) {
            if (Helpers.isDemo) {
                ClickDemoButton("Permadeath");
            }
        }

        private void OnClickTriplets(Object sender, EventArgs e) {
            if (Helpers.isDemo) {
                ClickDemoButton("Triplets");
            }
        }

        private void OnClickLlamas(Object sender, EventArgs e) {
            if (Helpers.isDemo) {
                ClickDemoButton("Llamas");
            }
        }

        private void OnClickPartyWagon(Object sender, EventArgs e) {
            if (Helpers.isDemo) {
                ClickDemoButton("Party Wagon mode");
            }
        }

        private void OnClickHotstart(Object sender, EventArgs e) {
            if (Helpers.isDemo) {
                ClickDemoButton("Fully Stocked mode");
            }
        }

        /// <summary>
        /// Casual and Hardcore exclude each other: checking one unchecks the other.
        /// </summary>
        private void OnClickCasual(Object sender, EventArgs e) {
            if (Helpers.isDemo) {
                ClickDemoButton("Casual mode");
            }
            else {
                ((CheckboxButton)buttons[IDX_HARDCORE]).SetCheck(false);
            }
        }

        private void OnClickHardcore(Object sender, EventArgs e) {
            if (Helpers.isDemo) {
                ClickDemoButton("Hardcore mode");
            }
            else {
                ((CheckboxButton)buttons[IDX_CASUAL]).SetCheck(false);
            }
        }

		/// <summary>
		/// Together with OnNormal and OnLong, makes the three limit checkboxes behave as a radio
		/// group. The clicked one is forced on and the custom box is cleared, so the preset takes
		/// effect.
		/// </summary>
		private void OnEasy(Object sender, EventArgs e)
		{
            if (Helpers.isDemo) {
                ClickDemoButton("Short campaign");
            }
            else {
                ((CheckboxButton)buttons[0]).SetCheck(true);
                ((CheckboxButton)buttons[1]).SetCheck(false);
                ((CheckboxButton)buttons[2]).SetCheck(false);
                customBox.SetFinalString(String.Empty);
            }
		}

		private void OnNormal(Object sender, EventArgs e)
		{
            // Normal is the only limit allowed in the demo, so it returns without change; the
            // selection repair in UpdateInput keeps Normal checked.
            if(Helpers.isDemo) {
                return;
            }
			((CheckboxButton)buttons[0]).SetCheck(false);
			((CheckboxButton)buttons[1]).SetCheck(true);
			((CheckboxButton)buttons[2]).SetCheck(false);
            customBox.SetFinalString(String.Empty);
		}

		private void OnLong(Object sender, EventArgs e)
		{
            if (Helpers.isDemo) {
                ClickDemoButton("Extended campaign");
            }
            else {
                ((CheckboxButton)buttons[0]).SetCheck(false);
                ((CheckboxButton)buttons[1]).SetCheck(false);
                ((CheckboxButton)buttons[2]).SetCheck(true);
                customBox.SetFinalString(String.Empty);
            }
		}

        /// <summary>
        /// Unchecks every modifier and all three limit presets. With the custom box also empty, the
        /// next UpdateInput re-checks Normal, so the demo falls back to the default limit.
        /// </summary>
        private void ClearDemoButtons() {
            ((CheckboxButton)buttons[IDX_CASUAL]).SetCheck(false);
            ((CheckboxButton)buttons[IDX_HARDCORE]).SetCheck(false);
            ((CheckboxButton)buttons[IDX_HOTSTART]).SetCheck(false);
            ((CheckboxButton)buttons[IDX_PARTYWAGON]).SetCheck(false);
            ((CheckboxButton)buttons[IDX_LLAMAS]).SetCheck(false);
            ((CheckboxButton)buttons[IDX_PERMADEATH]).SetCheck(false);
            ((CheckboxButton)buttons[IDX_TRIPLETS]).SetCheck(false);
            ((CheckboxButton)buttons[IDX_ALTSPAWNING]).SetCheck(false);
            ((CheckboxButton)buttons[IDX_NOQUARTER]).SetCheck(false);
            ((CheckboxButton)buttons[IDX_COMBATANT]).SetCheck(false);
            ((CheckboxButton)buttons[IDX_CHOOSER]).SetCheck(false);
            ((CheckboxButton)buttons[0]).SetCheck(false);
            ((CheckboxButton)buttons[1]).SetCheck(false);
            ((CheckboxButton)buttons[2]).SetCheck(false);
        }

        /// <summary>
        /// Resets all selections before showing the popup, so a locked option never stays checked.
        /// The popup passes null for its first handler and OnBuyGame for its second.
        /// </summary>
        private void ClickDemoButton(String optionname) {
            ClearDemoButtons();
            customBox.SetFinalString(String.Empty);
            Assets.screenManager.audiomanager.PlaySound("chime");
            YesNoPopup popup = new YesNoPopup("LOCKED IN DEMO", String.Format(
                "Unlock the full game to access {0}.\n\nDo you want to unlock the full game?", optionname), null, OnBuyGame);
            Assets.screenManager.AddScreen(popup);
        }

        private void OnBuyGame(Object sender, EventArgs e) {
            Helpers.OnBuyGame();
        }

		private void OnCancel(Object sender, EventArgs e)
		{
            Assets.screenManager.audiomanager.PlaySound("whoosh");
			// Leaves without changing any game state; Esc in UpdateInput does the same, without
			// the sound.
			ExitScreen();
		}

		/// <summary>
		/// Also reached from Enter in UpdateInput with null sender and args.
		/// </summary>
		private void OnStart(Object sender, EventArgs e)
		{
            if (Helpers.isDemo) {
                // In the demo every checkbox is cleared here, so all modifiers are false and the
                // limit comes from the fallback branch below.
                ClearDemoButtons();
            }
			int vicpoints;
			// Priority is custom value, then Short, then Extended, then the default. Normal is not
			// tested because it is the fallback.
			int customvp = GetStringInt(customBox.FinalString);
			if (customvp > 0)
				vicpoints = customvp;
			else if (((CheckboxButton)buttons[0]).IsChecked) {
				vicpoints = Constants.VICTORYPOINTS_SHORT;
			}
			else if (((CheckboxButton)buttons[2]).IsChecked) {
				vicpoints = Constants.VICTORYPOINTS_LONG;
			}
			else {
				vicpoints = Constants.DEFAULTVICTORYPOINTS;
			}
			// Only reachable through a non-positive preset constant, since the custom branch
			// already requires a value above zero.
			if (vicpoints <= 0) {
				Assets.screenManager.AddScreen(new Popup("INVALID VALUE", "Victory points must be greater than zero."));
				return;
			}
            // Each modifier is read straight from its checkbox, so any handler that checks or
            // unchecks a box is reflected here.
            modeModifiers[(int)CampaignModifier.hotStart] = ((CheckboxButton)buttons[IDX_HOTSTART]).IsChecked;
            modeModifiers[(int)CampaignModifier.hardcore] = ((CheckboxButton)buttons[IDX_HARDCORE]).IsChecked;
            modeModifiers[(int)CampaignModifier.casual] = ((CheckboxButton)buttons[IDX_CASUAL]).IsChecked;
            modeModifiers[(int)CampaignModifier.partyWagon] = ((CheckboxButton)buttons[IDX_PARTYWAGON]).IsChecked;
            modeModifiers[(int)CampaignModifier.llamas] = ((CheckboxButton)buttons[IDX_LLAMAS]).IsChecked;
            modeModifiers[(int)CampaignModifier.triplets] = ((CheckboxButton)buttons[IDX_TRIPLETS]).IsChecked;
            modeModifiers[(int)CampaignModifier.permadeath] = ((CheckboxButton)buttons[IDX_PERMADEATH]).IsChecked;
            modeModifiers[(int)CampaignModifier.altspawn] = ((CheckboxButton)buttons[IDX_ALTSPAWNING]).IsChecked;
            modeModifiers[(int)CampaignModifier.noQuarter] = ((CheckboxButton)buttons[IDX_NOQUARTER]).IsChecked;
            modeModifiers[(int)CampaignModifier.combatant] = ((CheckboxButton)buttons[IDX_COMBATANT]).IsChecked;
            modeModifiers[(int)CampaignModifier.chooser] = ((CheckboxButton)buttons[IDX_CHOOSER]).IsChecked;
			// Removes this panel and every screen under it before the new game screen is added, so
			// Cancel-style navigation back is no longer possible.
			Assets.screenManager.KillAllScreens();
            Assets.screenManager.AddScreen(new NewGameScreen(vicpoints, modeModifiers));
            TelemetryManager.Newgame(vicpoints, !String.IsNullOrEmpty(Constants.loadedModName), modeModifiers);
		}

        /// <summary>
        /// Empty text maps to 0, meaning no custom limit. Other text goes to Convert.ToInt32, which
        /// throws on non-numeric text; the seven-digit cap keeps values at or below 9,999,999, well
        /// inside int range.
        /// </summary>
        private int GetStringInt(String str) {
            if (str.Length <= 0) {
                return 0;
            }
            return (Convert.ToInt32(str));
        }

		public override void UpdateInput(float elapsedTime, InputManager inputManager)
		{
            // Custom box and buttons are updated before the selection repair below, so clicks from
            // this frame are already applied when it runs.
            customBox.Update(elapsedTime, inputManager);
			for (int m = 0; m < buttons.Length; m++) {
				buttons[m].UpdateInput(elapsedTime, inputManager);
			}
            kringleButton.UpdateInput(elapsedTime, inputManager);

            // With a positive custom value all presets are unchecked. When the custom value is
            // empty or zero and no preset is checked, Normal is checked. One of the two always
            // shows which limit OnStart will use.
            if (GetStringInt(customBox.FinalString) > 0) {
                ((CheckboxButton)buttons[0]).SetCheck(false);
                ((CheckboxButton)buttons[1]).SetCheck(false);
                ((CheckboxButton)buttons[2]).SetCheck(false);
            }
            else if (!((CheckboxButton)buttons[0]).IsChecked && !((CheckboxButton)buttons[1]).IsChecked &&
                     !((CheckboxButton)buttons[2]).IsChecked) {
                ((CheckboxButton)buttons[0]).SetCheck(false);
                ((CheckboxButton)buttons[1]).SetCheck(true);
                ((CheckboxButton)buttons[2]).SetCheck(false);
            }

            if (inputManager.PressEsc) {
                ExitScreen();
            }
            // Runs after Esc is handled, so if both are pressed in one frame, the exit starts and
            // a new game is also started.
            if (inputManager.PressEnter) {
                OnStart(null, null);
            }
		}

		public override void Draw(float elapsedTime)
		{
            // Dims everything behind the panel, fading in with Transition.
            Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 192), Transition));
            Vector2 pos = Helpers.GetScreenCenter();
            Vector2 posOffset = new Vector2(0, 0);
            // Vertical slide offset driven by Transition. For a centre Y of 360 the first argument
            // is -(360 + 350 + 700) = -1410, which places the paper above the window. Controls
            // keep unshifted positions, so posOffset is passed to every control draw.
            posOffset.Y += Helpers.PopLerp((pos.Y + HEIGHT / 2 + HEIGHT) * -1, 50, 0, Transition);
            pos += posOffset;
			Assets.screenManager.drawmanager.DrawPaper(pos.X - (WIDTH / 2), pos.Y - (HEIGHT / 2), WIDTH, HEIGHT, Constants.PAPERCOLOR);
            kringleButton.Draw(posOffset, 1);
            Assets.screenManager.drawmanager.Draw(Sprites.menu.nuevosCrest,
                                                   pos + new Vector2(0, -310), Color.White, 0.0f, 1);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din036, "NEW CAMPAIGN", pos + new Vector2(0, -288),
                                                         new Color(0, 0, 0, 192), 0, TextAlign.CenterTop, 1.15f);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismoi018, "Department of Retribution", pos + new Vector2(0, -252),
                                                        new Color(0, 0, 0, 80), 0, TextAlign.CenterTop, 0.6f);
            DrawTitle(pos + new Vector2(0, -200), "VICTORY POINT LIMIT");

            // The Custom label and its backing box are drawn darker and more opaque while a
            // positive custom value is active, and faded otherwise.
            Color labelColor = GetStringInt(customBox.FinalString) > 0 ? new Color(0, 0, 0, 160) : new Color(0, 0, 0, 64);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, "Custom", customBox.Position + new Vector2(-20, 0) + posOffset,
                                                        labelColor, 0, TextAlign.RightTop, 1.2f);
            Color boxColor = GetStringInt(customBox.FinalString) > 0 ? new Color(255, 255, 255, 212) : new Color(255, 255, 255, 96);
            Assets.screenManager.drawmanager.Draw(Sprites.blank, customBox.Position + new Vector2(-5, 8) + posOffset,
                                                   boxColor, 0, new Vector2(0, 0), new Vector2(125, 34));

            DrawTitle(pos + new Vector2(0, 45), "MODIFIERS");

			// Buttons with indices 3 and 4 (Cancel and Start) carry their own text, so the loop
			// skips the side label for them. Every other entry gets its name drawn to its left,
			// darker when checked.
			for (int m = 0; m < buttons.Length; m++)
			{
				buttons[m].Draw(posOffset, 1);
                if (m > 2 && m <= 4) {
                    continue;
                }
                labelColor = ((CheckboxButton)buttons[m]).IsChecked ? new Color(0, 0, 0, 160) : new Color(0, 0, 0, 64);
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, buttons[m].name,
                    new Vector2(buttons[m].PositionX - 35, buttons[m].PositionY - 10) + posOffset, labelColor, 0, TextAlign.RightCenter, 1.2f);
			}

            // Tooltips are drawn only once the slide-in has finished and no popup sits above this
            // screen. They come after all buttons so they overlap them.
            if (Transition >= 1 && ScreenManager.IsTopScreen(this)) {
                for (int i = 0; i < buttons.Length; i++) {
                    buttons[i].DrawTooltip();
                }
            }

            // Custom box is drawn after the button tooltips, so its text stays on top of them.
            customBox.Draw(elapsedTime, posOffset, 1);

            // Kringle tooltip is drawn last, above everything else on the panel.
            if (Transition >= 1 && ScreenManager.IsTopScreen(this)) {
                kringleButton.DrawTooltip();
            }
		}

        /// <summary>
        /// Draws a centred section header with a divider on each side. The gap is half the scaled
        /// text width plus 4 pixels, so the dividers never touch the text.
        /// </summary>
        private void DrawTitle(Vector2 pos, String text) {
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, text, pos + new Vector2(0, -3), new Color(0, 0, 0, 224),
                0, TextAlign.CenterCenter, 0.6f);
            float textW = Assets.screenManager.drawmanager.GetStringWidth(text, Assets.Fonts.din018, 0.6f) + 8;
            Assets.screenManager.drawmanager.Draw(Sprites.divider1, pos + new Vector2(-textW / 2, 0), new Color(0, 0, 0, 96),
                0, 0.75f, TextAlign.RightCenter, new Vector2(0, 0));
            Assets.screenManager.drawmanager.Draw(Sprites.divider2, pos + new Vector2(textW / 2, 0), new Color(0, 0, 0, 96),
                0, 0.75f, TextAlign.leftCenter, new Vector2(0, 0));
        }
    }
}
