/*
 * Stacks three buttons from just above the screen centre and routes their clicks. Resume closes
 * the menu, Options opens OptionsMenu on top, and Save & Quit calls the handler passed in and then
 * closes. Esc or the pause key acts as Resume. Draw dims the screen by Transition and slides the
 * paper window and its buttons in together from the right. Tooltips are drawn only while this menu
 * is the top screen, so they are hidden while OptionsMenu covers it.
 */
using System;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    /// <summary>
    /// Game and system options, over the world map or a city: resume, options, save and quit.
    /// </summary>
    class PauseMenu : MenuScreen
    {
        public PauseMenu(EventHandler<EventArgs> saveEvent)
        {
            // A short off-transition makes the menu close almost at once.
            transitionOffTime = 0.1f;

            this.saveEvent = saveEvent;

            MenuButton resumeButton = new MenuButton(0, 0, 410, 50, OnClickResume);
            resumeButton.name = "RESUME";
            resumeButton.SetTooltip(new[] { "[ESC]" });

            MenuButton optionsButton = new MenuButton(0, 0, 410, 50, OnClickOptions);
            optionsButton.name = "OPTIONS";
            optionsButton.SetTooltip(new[] { "Sound, video and", "control settings." });

            MenuButton saveButton = new MenuButton(0, 0, 410, 50, OnClickSaveAndQuit);
            saveButton.name = "SAVE & QUIT";
            saveButton.SetTooltip(new[] { "Save the campaign and", "return to the title screen." });

            // Array order is top-to-bottom order, since PositionMenuItems places the buttons by
            // index.
            menuButtons = new[] {
                resumeButton,
                optionsButton,
                saveButton
            };

            Assets.screenManager.audiomanager.PlaySound("whoosh");

            // Must run after menuButtons is assigned, because it walks that array.
            PositionMenuItems();
        }

        public override void PositionMenuItems() {

            // The first button sits 40 above the centre and each next one 65 lower, so the three
            // land at -40, +25 and +90 from the centre's Y.
            Vector2 pos = Helpers.GetScreenCenter() + new Vector2(0, -40);
            int OFFSET = 65;

            for (int i = 0; i < menuButtons.Length; ++i) {
                menuButtons[i].SetPosition((int)pos.X, (int)pos.Y);
                pos.Y += OFFSET;
            }
        }

        const int WINDOWWIDTH = 500;
        const int WINDOWHEIGHT = 340;

        /// <summary>
        /// Can be null; Save &amp; Quit then only closes the menu.
        /// </summary>
        EventHandler<EventArgs> saveEvent;

        void OnClickResume(object sender, EventArgs e) {
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            ExitScreen();
        }

        void OnClickOptions(object sender, EventArgs e) {

            this.ScreenManager.AddScreen(new OptionsMenu());
        }

        /// <summary>
        /// The save event (GeoScape.SaveGameAndQuit) saves and shows the popup that returns to the title screen.
        /// </summary>
        void OnClickSaveAndQuit(object sender, EventArgs e) {

            if (saveEvent != null) {
                saveEvent(this, EventArgs.Empty);
            }

            ExitScreen();
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager) {

            // Returning here keeps base input, and so the buttons, from also handling this frame.
            if (inputManager.PressEsc || inputManager.PressPause) {
                OnClickResume(null, null);
                return;
            }

            base.UpdateInput(elapsedTime, inputManager);
        }


        public override void Draw(float elapsedTime) {

            // The dim grows with Transition, from fully transparent toward black at alpha 192.
            Color fadeColor = Helpers.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 192), Transition);
            ScreenManager.drawmanager.DrawFade(fadeColor);

            Vector2 transitionOffset = new Vector2(0, 0);
            // The offset starts at VideoWidth minus the window's left edge, which puts the
            // window's left edge at the screen's right edge, and ends at 0, with -30 passed
            // between the two.
            transitionOffset.X += Helpers.PopLerp(Constants.optionsData.VideoWidth - (Helpers.GetScreenCenter().X - WINDOWWIDTH / 2), -30, 0, Transition);

            ScreenManager.drawmanager.DrawPaper(Helpers.GetScreenCenter().X - WINDOWWIDTH / 2 + transitionOffset.X, Helpers.GetScreenCenter().Y - WINDOWHEIGHT / 2, WINDOWWIDTH, WINDOWHEIGHT, Constants.PAPERCOLOR);

            DrawButtons(elapsedTime, transitionOffset);

            if (Assets.screenManager.IsTopScreen(this)) {
                for (int i = 0; i < menuButtons.Length; ++i) {
                    menuButtons[i].DrawTooltip();
                }
            }

            // The title sits 30 below the window's top edge and gets transitionOffset, so it
            // slides with the paper.
            ScreenManager.drawmanager.DrawString(Assets.Fonts.din036, "MENU", new Vector2(Helpers.GetScreenCenter().X, Helpers.GetScreenCenter().Y - WINDOWHEIGHT / 2 + 30) + transitionOffset, new Color(0, 0, 0, 72), 0,
                TextAlign.CenterCenter, 1.2f);
        }
    }
}
