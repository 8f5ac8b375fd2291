/*
 * Shows a bug-report form with a multi-line text box, a SEND button and a CLOSE button, and emails
 * the typed text through Helpers.SendEmail. Sending takes two frames, driven by reportState.
 * First, OnClickSubmit checks the text and the network and sets preSend. Draw then paints a
 * SENDING panel and moves the state to sending, and the next UpdateInput calls SubmitMessage and
 * goes back to orders. This order draws the panel before the send starts; the results come back as
 * popups.
 */
using System;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo {
    /// <summary>
    /// Report-a-bug form on the title screen: the player types a message and sends it to the studio by email.
    /// </summary>
    class ReportaBug : Screen {

        /// <summary>
        /// orders is normal editing; preSend means the send was accepted and waits for Draw to show
        /// the panel; sending means the panel was drawn and SubmitMessage runs next.
        /// </summary>
        enum ReportState {
            orders,
            preSend,
            sending
        }

        public ReportaBug() {

            // The layout fields declared further down are initialized before this body runs, so
            // GetTextboxPos and the sizes already hold their values here.
            textBox = new TextBox(GetTextboxPos() + new Vector2(10, 8), Assets.Fonts.share018, 0.8f);
            textBox.allowCarriageReturn = true;
            textBox.allowQuestionmark = true;
            textBox.allowQuote = true;
            // Leaves a 10-pixel margin on each side of the 700-pixel box.
            textBox.maxWidth = TEXTBOXWIDTH - 20;

            Vector2 screenCenter = Helpers.GetScreenCenter();
            // Just below the window: center.Y + 250 + 30. CLOSE goes 10 lower but stays 30 above
            // the screen bottom, e.g. min(590, 570) = 570 on a 600-high screen.
            Vector2 windowPos = screenCenter + new Vector2(WINDOWWIDTH / -2, (WINDOWHEIGHT / 2) + 30);
            int buttonWidth = 180;
            MenuButton closeButton = new MenuButton((int)screenCenter.X, Math.Min((int)windowPos.Y + 10, Constants.optionsData.VideoHeight - 30), buttonWidth, BUTTONHEIGHT, OnClickExit);
            closeButton.name = "CLOSE";
            int submitButtonWidth = 300;
            // SEND sits 50 below the text box: the box top is center.Y - 140 and its height 240,
            // so SEND is at center.Y + 150.
            MenuButton submitButton = new MenuButton((int)screenCenter.X, (int)GetTextboxPos().Y + TEXTBOXHEIGHT + 50, submitButtonWidth, BUTTONHEIGHT, OnClickSubmit);
            submitButton.name = "SEND";

            menuButtons = new[] {
                closeButton,
                submitButton
            };

            Assets.screenManager.audiomanager.PlaySound("whoosh");
        }

        Vector2 GetTextboxPos() {
            // Top-left of the text box: centered, 110 below the window top, which gives center.Y -
            // 250 + 110 = center.Y - 140.
            return new Vector2(Helpers.GetScreenCenter().X - TEXTBOXWIDTH / 2, Helpers.GetScreenCenter().Y - WINDOWHEIGHT / 2 + 110);
        }

        void OnClickExit(object sender, EventArgs e) {
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            ExitScreen();
        }

        void OnClickSubmit(object sender, EventArgs e) {

            // The trimmed text is stored back, so a spaces-only message counts as empty and the
            // sent body has no outer whitespace.
            textBox.SetFinalString(textBox.FinalString.Trim());

            if (textBox.FinalString.Length <= 0) {
                ScreenManager.audiomanager.PlaySound("clickerror");
                ScreenManager.AddScreen(new Popup("MISSING MESSAGE", "Type your message into the text box."));
                return;
            }

            if (!Helpers.IsNetworkAvailable()) {
                ShowErrorMessage("No network connection found.");
                return;
            }

            ScreenManager.audiomanager.PlaySound("timer");

            // Nothing is sent yet; Draw must first show the panel and switch to sending.
            reportState = ReportState.preSend;
        }

        void SubmitMessage() {

            string subject = string.Format("[{0} bug report]", Resources.gameTitle);
            // The game version and Environment.OSVersion are appended under the message.
            string body = string.Format("{0}\n\nVersion: {1}\nOS: {2}", textBox.FinalString, Resources.version, Environment.OSVersion);

            if (Helpers.SendEmail(subject, body, null)) {
                ScreenManager.audiomanager.PlaySound("cheering");
                ScreenManager.AddScreen(new Popup("MESSAGE SENT", "Thanks for the bug report! Your message has been sent to Teltavel Games."));
                // Only a successful send clears the text; after a failure it stays for another
                // try.
                textBox.SetFinalString(string.Empty);
            } else {
                ShowErrorMessage(null);
            }
        }

        void ShowErrorMessage(string errorDetail) {
            ScreenManager.audiomanager.PlaySound("clickerror");
            string body = "There was a problem sending your message. Please check your internet connection.";
            // The detail is added in quotes under the generic text; SubmitMessage passes null and
            // the network check passes its own line.
            if (errorDetail != null) {
                body += "\n\nError:\n\"" + errorDetail + "\"";
            }
            ScreenManager.AddScreen(new Popup("CONNECTION ERROR", body));
        }


        ReportState reportState;

        public override void UpdateInput(float elapsedTime, InputManager inputManager) {

            if (reportState == ReportState.orders) {
                // Esc closes the form only while editing, not while a send is pending.
                if (inputManager.PressEsc) {
                    OnClickExit(null, null);
                }
            }

            // Reached only after Draw has drawn the SENDING panel; going back to orders allows
            // another send.
            if (reportState == ReportState.sending) {
                SubmitMessage();
                reportState = ReportState.orders;
            }

            for (int i = 0; i < menuButtons.Length; ++i) {
                menuButtons[i].UpdateInput(elapsedTime, inputManager);
            }

            textBox.Update(elapsedTime, inputManager);

        }

        /// <summary>
        /// Plain instance fields, not constants; their initializers run before the constructor body
        /// that uses them.
        /// </summary>
        int WINDOWWIDTH = 800;
        int WINDOWHEIGHT = 500;
        int BUTTONHEIGHT = 50;
        int TEXTBOXWIDTH = 700;
        int TEXTBOXHEIGHT = 240;

        MenuButton[] menuButtons;
        TextBox textBox;

        public override void Draw(float elapsedTime) {

            // Background alpha goes from 0 to 192 with Transition.
            Color fadeColor = Helpers.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 192), Transition);
            ScreenManager.drawmanager.DrawFade(fadeColor);

            Vector2 screenCenter = Helpers.GetScreenCenter();
            Vector2 windowPos = screenCenter + new Vector2(WINDOWWIDTH / -2, WINDOWHEIGHT / -2);

            Vector2 transitionOffset = new Vector2(0, 0);
            // Slide from the left: PopLerp over Transition, starting one whole window width to the
            // left.
            transitionOffset.X = Helpers.PopLerp(0 - WINDOWWIDTH, 50, 0, Transition);

            // The paper and headings take the offset only while Transition is below 1, but
            // buttons, box and text are given it every frame.
            if (Transition < 1) {
                windowPos += transitionOffset;
            }

            ScreenManager.drawmanager.DrawPaper(windowPos.X, windowPos.Y, WINDOWWIDTH, WINDOWHEIGHT, Constants.PAPERCOLOR);

            ScreenManager.drawmanager.DrawString(Assets.Fonts.din027, "REPORT A BUG", new Vector2(windowPos.X + WINDOWWIDTH / 2, windowPos.Y + 25), new Color(0, 0, 0, 192), 0,
                TextAlign.CenterCenter, 0.75f);

            ScreenManager.drawmanager.DrawString(Assets.Fonts.share018, "Found a problem? Tell us what happened and what you were doing", new Vector2(windowPos.X + WINDOWWIDTH / 2, windowPos.Y + 50), new Color(0, 0, 0, 160), 0,
                TextAlign.CenterCenter, 0.6f);

            ScreenManager.drawmanager.DrawString(Assets.Fonts.share018, "when it happened. Your message is sent to Teltavel Games.", new Vector2(windowPos.X + WINDOWWIDTH / 2, windowPos.Y + 70), new Color(0, 0, 0, 160), 0,
                TextAlign.CenterCenter, 0.6f);

            for (int i = 0; i < menuButtons.Length; ++i) {
                menuButtons[i].Draw(transitionOffset, 1);
                menuButtons[i].DrawTooltip();
            }

            // A black rectangle 1 pixel larger on each side, drawn under the white one, frames the
            // text box.
            ScreenManager.drawmanager.Draw(Sprites.blank, GetTextboxPos() + new Vector2(-1, -1) + transitionOffset, Color.Black, 0, new Vector2(0, 0), new Vector2(TEXTBOXWIDTH + 2, TEXTBOXHEIGHT + 2));
            ScreenManager.drawmanager.Draw(Sprites.blank, GetTextboxPos() + transitionOffset, Color.White, 0, new Vector2(0, 0), new Vector2(TEXTBOXWIDTH, TEXTBOXHEIGHT));

            ScreenManager.drawmanager.DrawString(Assets.Fonts.share018, "Message:", GetTextboxPos() + transitionOffset + new Vector2(-3, -24), new Color(0, 0, 0, 192), 0,
               TextAlign.leftTop, 0.6f);

            textBox.Draw(elapsedTime, transitionOffset, 1);


            // The panel covers the form for the frame after SEND is accepted.
            if (reportState == ReportState.preSend) {

                ScreenManager.drawmanager.DrawFade(new Color(0, 0, 0, 160));

                int windowWidth = 300;
                int windowHeight = 140;

                ScreenManager.drawmanager.DrawPaper(Helpers.GetScreenCenter().X - windowWidth / 2, Helpers.GetScreenCenter().Y - windowHeight / 2, windowWidth, windowHeight, Constants.PAPERCOLOR);

                ScreenManager.drawmanager.Draw(Sprites.divider1, Helpers.GetScreenCenter() + new Vector2(-70, 0), new Color(0, 0, 0, 128), 0, 1);
                ScreenManager.drawmanager.Draw(Sprites.divider2, Helpers.GetScreenCenter() + new Vector2(70, 0), new Color(0, 0, 0, 128), 0, 1);

                Vector2 crestPos = Helpers.GetScreenCenter() + new Vector2(0, -10);
                ScreenManager.drawmanager.Draw(Sprites.menu.nuevosCrest, crestPos, Color.White, 0, 1);

                Vector2 subTextPos = Helpers.GetScreenCenter() + new Vector2(0, 33);
                ScreenManager.drawmanager.DrawString(Assets.Fonts.din027, "SENDING", subTextPos,
                    new Color(0, 0, 0, 160), 0, TextAlign.CenterCenter, 0.8f);

                // Switching here, after the panel is drawn, makes the next UpdateInput run the
                // send.
                reportState = ReportState.sending;

            }
        }

    }
}
