/*
 * Shows a newsletter sign-up panel over a dimmed background, with an email text box, sign-up and
 * close buttons, and four social link buttons. Each social button opens a browser and logs a
 * telemetry tag. Submitting runs through a three-state cycle held in newsletterState.
 * OnClickSubmit validates the text and moves to preSend, Draw paints a SENDING overlay and moves
 * to sending, and the next UpdateInput runs the blocking web request in SubmitEmail and returns to
 * orders. The response body is sorted by the phrases it contains, and the result is reported in a
 * popup.
 */
using System;
using System.Linq;
using System.Text;
using SFML.Graphics;
using SFML.Window;
using SFML.Audio;
using System.Windows.Forms;

namespace TalnoNo {
    class NewsletterScreen : Screen {

        /// <summary>
        /// orders accepts keyboard input. preSend is set by OnClickSubmit and lasts until the next
        /// Draw. sending lasts until the next UpdateInput, which performs the request.
        /// </summary>
        enum NewsletterState {
            orders,
            preSend,
            sending
        }

        public NewsletterScreen() {

            // Instance field initializers such as WINDOWHEIGHT and TEXTBOXWIDTH run before this
            // body, so GetTextboxPos and the layout arithmetic below already see their values. The
            // text box starts 15 px right of the white field's left edge.
            textBox = new TextBox(GetTextboxPos() + new Vector2(15, 0), Assets.Fonts.typolatin045, 1.5f);


            Vector2 screenCenter = Helpers.GetScreenCenter();
            // windowPos here lies 30 px below the panel's bottom edge (half height 250 plus 30).
            // The close button is clamped to stay at least 30 px above the bottom of the video
            // mode: at height 600 with centre Y 300, 580 + 10 = 590 is clamped to 570.
            Vector2 windowPos = screenCenter + new Vector2(WINDOWWIDTH / -2, (WINDOWHEIGHT / 2) + 30);
            int buttonWidth = 180;
            MenuButton closeButton = new MenuButton((int)screenCenter.X, Math.Min((int)windowPos.Y + 10, Constants.optionsData.VideoHeight - 30), buttonWidth, BUTTONHEIGHT, OnClickExit);
            closeButton.name = "CLOSE";
            int submitButtonWidth = 300;
            // Placed 95 px below the top of the text field, which is 60 px tall, so the button
            // sits under it.
            MenuButton submitButton = new MenuButton((int)screenCenter.X, (int)GetTextboxPos().Y + 95, submitButtonWidth, BUTTONHEIGHT, OnClickSubmit);
            submitButton.name = "SIGN UP";

            menuButtons = new[] {
                closeButton,
                submitButton
            };

            // Each icon gets a 137 px slot (550 / 4 in integer math). The first centre is moved
            // left by 275 and right by 68, so the centres fall at -207, -70, 67 and 204 relative
            // to the screen centre.
            int socialButtonWidth = SOCIALWIDTH / 4;
            Point pos = new Point((int)screenCenter.X, (int)screenCenter.Y + 120);
            pos.X += (SOCIALWIDTH / -2) + (socialButtonWidth / 2);
            MenuButton teltavelButton = new MenuButton(pos.X, pos.Y, 64, 64, OnClickSocial);
            teltavelButton.playClickSound = true;
            teltavelButton.name = "Pinewick Studio";
            // parameterStr1 holds the address that OnClickSocial opens and that is shown on hover.
            // parameterStr2 holds the telemetry tag logged after a click.
            teltavelButton.parameterStr1 = "http://pinewick.example";
            teltavelButton.parameterStr2 = "join_bl";

            pos.X += socialButtonWidth;
            MenuButton facebookButton = new MenuButton(pos.X, pos.Y, 64, 64, OnClickSocial);
            facebookButton.playClickSound = true;
            facebookButton.name = "Facebook";
            facebookButton.parameterStr1 = "http://facebook.com/pinewickstudio";
            facebookButton.parameterStr2 = "join_fb";

            pos.X += socialButtonWidth;
            MenuButton twitterButton = new MenuButton(pos.X, pos.Y, 64, 64, OnClickSocial);
            twitterButton.playClickSound = true;
            twitterButton.name = "Twitter";
            twitterButton.parameterStr1 = "http://twitter.com/PinewickStudio";
            twitterButton.parameterStr2 = "join_tw";

            pos.X += socialButtonWidth;
            MenuButton youtubeButton = new MenuButton(pos.X, pos.Y, 64, 64, OnClickSocial);
            youtubeButton.playClickSound = true;
            youtubeButton.name = "YouTube";
            youtubeButton.parameterStr1 = "http://youtube.com/user/PinewickStudio";
            youtubeButton.parameterStr2 = "join_yt";

            // DrawSocialButton picks each icon by its index in this array, so this order must
            // match the sprite order there.
            socialButtons = new[] { teltavelButton, facebookButton, twitterButton, youtubeButton };


            Assets.screenManager.audiomanager.PlaySound("whoosh");
        }

        public override void Initialize() {
            // Logs a view event each time the screen is initialised, before the base setup runs.
            TelemetryManager.Generic("join_view");
            base.Initialize();
        }

        void OnClickSocial(object sender, EventArgs e) {

            // The sender must be a MenuButton. An empty address returns before the sound, browser
            // and telemetry; an empty tag skips only the telemetry.
            string url = ((MenuButton)sender).parameterStr1;
            if (string.IsNullOrEmpty(url)) return;

            Assets.screenManager.audiomanager.PlaySound("cheering");
            Helpers.OpenBrowser(url, true);

            string telemetryTag = ((MenuButton)sender).parameterStr2;
            if (!string.IsNullOrEmpty(telemetryTag)) {
                TelemetryManager.Generic(telemetryTag);
            }
        }

        Vector2 GetTextboxPos() {
            // Recomputed from the current screen centre on every call. x is the centre minus half
            // of TEXTBOXWIDTH (350); y is the centre minus half of WINDOWHEIGHT plus 120, which is
            // 130 above centre.
            return new Vector2(Helpers.GetScreenCenter().X - TEXTBOXWIDTH / 2, Helpers.GetScreenCenter().Y - WINDOWHEIGHT / 2 + 120);
        }

        void OnClickExit(object sender, EventArgs e) {
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            ExitScreen();
        }

        void OnClickSubmit(object sender, EventArgs e) {

            // Writes the trimmed text back into the box, so input of only spaces counts as empty
            // and the later request sends the trimmed address.
            textBox.SetFinalString(textBox.FinalString.Trim());

            if (textBox.FinalString.Length <= 0) {
                ScreenManager.audiomanager.PlaySound("clickerror");
                ScreenManager.AddScreen(new Popup("MISSING MESSAGE", "Type your message into the text box."));
                return;
            }

            // Checked before the state changes, so no SENDING overlay appears when there is no
            // network.
            if (!Helpers.IsNetworkAvailable()) {
                ShowErrorMessage("No network connection found.");
                return;
            }


            ScreenManager.audiomanager.PlaySound("timer");

            // No request is made here. The state change makes the next Draw show the SENDING
            // overlay, and the request follows in the next UpdateInput.
            newsletterState = NewsletterState.preSend;
        }

        /// <summary>
        /// Runs synchronously on the calling frame. It posts a form-encoded body holding the
        /// domain, list and escaped address, then reads the whole response as text.
        /// </summary>
        void SubmitEmail() {

            string responseString = string.Empty;

            try {

                string url = "http://scripts.dreamhost.com/add_list.cgi";
                string email = textBox.FinalString;
                string domain = "http://www.pinewick.example";
                string mylist = "newsletter@pinewick.example";

                string parameters = string.Format("&domain={0}&list={1}&email={2}", domain, mylist, Uri.EscapeDataString(email));

                System.Net.WebRequest req = System.Net.WebRequest.Create(url);

                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";

                byte[] sentData = Encoding.UTF8.GetBytes(parameters);
                // The length is the UTF-8 byte count of the body, and it is set before the request
                // stream is opened.
                req.ContentLength = sentData.Length;

                System.IO.Stream sendStream = req.GetRequestStream();
                sendStream.Write(sentData, 0, sentData.Length);
                sendStream.Close();


                System.Net.WebResponse res = req.GetResponse();

                System.IO.Stream ReceiveStream = res.GetResponseStream();
                System.IO.StreamReader sr = new System.IO.StreamReader(ReceiveStream);
                responseString = sr.ReadToEnd();
                sr.Close();

            } catch { }


            // Any exception from connecting, writing or reading is swallowed above and leaves
            // responseString empty. An empty string matches no phrase and ends in the generic
            // error popup. The phrases are tested in order, and the first match wins.
            if (responseString.Contains("email address seems to be invalid")) {
                ScreenManager.audiomanager.PlaySound("clickerror");
                ShowPopup("Invalid email address", "The email address seems to be invalid. Try entering the email address again.");
            } else if (responseString.Contains("already subscribed to the Teltavel Games Newsletter")) {
                ScreenManager.audiomanager.PlaySound("clickerror");
                ShowPopup("Already Subscribed!", "You're already subscribed to the Pinewick Studio Newsletter. You can't subscribe twice. That would just be crazy.");
            } else if (responseString.Contains("Thanks for subscribing to the Teltavel Games Newsletter")) {
                ScreenManager.audiomanager.PlaySound("cheering");
                ShowPopup("Check your Email!", "Thanks for subscribing to the Pinewick Studio Newsletter. Check your email and click on the confirmation link.\n\nLove,\nPinewick Studio Newsletter Gnomes");
                // Only a successful sign-up clears the box and logs the join telemetry. Every
                // failure keeps the typed address for another try.
                textBox.SetFinalString(string.Empty);
                TelemetryManager.Generic("join_news");
            } else {
                ScreenManager.audiomanager.PlaySound("clickerror");
                ShowPopup("Error!", "There was a problem sending the address.");
            }

        }

        /// <summary>
        /// Builds the connection-error popup. A non-null message is added in quotes after a blank
        /// line; null leaves just the generic sentence.
        /// </summary>
        void ShowErrorMessage(string assertMsg) {
            ScreenManager.audiomanager.PlaySound("clickerror");
            string body = "There was a problem sending your message. Please check your internet connection.";
            if (assertMsg != null) {
                body += "\n\nError:\n\"" + assertMsg + "\"";
            }
            ScreenManager.AddScreen(new Popup("CONNECTION ERROR", body));
        }

        void ShowPopup(string title, string text) {
            ScreenManager.AddScreen(new Popup(title, text));
        }


        /// <summary>
        /// Defaults to orders, the enum's first member, so a new screen starts out accepting input.
        /// </summary>
        NewsletterState newsletterState;

        public override void UpdateInput(float elapsedTime, InputManager inputManager) {

            // Esc and Enter are acted on only in orders, so pressing Enter during preSend or
            // sending cannot queue another request.
            if (newsletterState == NewsletterState.orders) {
                if (inputManager.PressEsc) {
                    OnClickExit(null, null);
                }

                if (inputManager.PressEnter) {
                    OnClickSubmit(null, null);
                }
            }

            // Checked after the orders block, so switching back to orders here cannot let the same
            // frame's Enter start another submit. The buttons and text box below still update in
            // every state.
            if (newsletterState == NewsletterState.sending) {
                SubmitEmail();
                newsletterState = NewsletterState.orders;
            }

            for (int i = 0; i < menuButtons.Length; ++i) {
                menuButtons[i].UpdateInput(elapsedTime, inputManager);
            }

            for (int i = 0; i < socialButtons.Length; ++i) {
                socialButtons[i].UpdateInput(elapsedTime, inputManager);
            }

            textBox.Update(elapsedTime, inputManager);

        }

        /// <summary>
        /// Plain instance fields: WINDOWWIDTH and WINDOWHEIGHT size the panel, TEXTBOXWIDTH sets
        /// the white field's width, and SOCIALWIDTH is the span shared by the four icons.
        /// </summary>
        int WINDOWWIDTH = 800;
        int WINDOWHEIGHT = 500;
        int BUTTONHEIGHT = 50;
        int TEXTBOXWIDTH = 700;
        int SOCIALWIDTH = 550;

        MenuButton[] menuButtons;
        TextBox textBox;
        MenuButton[] socialButtons;

        public override void Draw(float elapsedTime) {

            // The background dim goes from transparent to alpha 192 as Transition rises.
            Color fadeColor = Helpers.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 192), Transition);
            ScreenManager.drawmanager.DrawFade(fadeColor);

            Vector2 screenCenter = Helpers.GetScreenCenter();
            Vector2 windowPos = screenCenter + new Vector2(WINDOWWIDTH / -2, WINDOWHEIGHT / -2);

            Vector2 transitionOffset = new Vector2(0, 0);
            // The horizontal offset comes from PopLerp with -WINDOWWIDTH as its first value, so
            // the panel starts one panel width left of its centred place. Buttons, the text field
            // and the icons are all shifted by this same offset.
            transitionOffset.X = Helpers.PopLerp(0 - WINDOWWIDTH, 50, 0, Transition);

            // The paper itself stops using the offset once Transition reaches 1.
            if (Transition < 1) {
                windowPos += transitionOffset;
            }

            ScreenManager.drawmanager.DrawPaper(windowPos.X, windowPos.Y, WINDOWWIDTH, WINDOWHEIGHT, Constants.PAPERCOLOR);

            ScreenManager.drawmanager.DrawString(Assets.Fonts.din027, "PINEWICK STUDIO NEWSLETTER", new Vector2(windowPos.X + WINDOWWIDTH / 2, windowPos.Y + 25), new Color(0, 0, 0, 192), 0,
                TextAlign.CenterCenter, 0.75f);

            ScreenManager.drawmanager.DrawString(Assets.Fonts.share018, "Subscribe to our email newsletter to receive announcements", new Vector2(windowPos.X + WINDOWWIDTH / 2, windowPos.Y + 50), new Color(0, 0, 0, 160), 0,
                TextAlign.CenterCenter, 0.6f);

            ScreenManager.drawmanager.DrawString(Assets.Fonts.share018, "for our new titles, updates, patches, and add-ons.", new Vector2(windowPos.X + WINDOWWIDTH / 2, windowPos.Y + 70), new Color(0, 0, 0, 160), 0,
                TextAlign.CenterCenter, 0.6f);

            Vector2 dividerPos = new Vector2(Helpers.GetScreenCenter().X, windowPos.Y + 40);
            ScreenManager.drawmanager.Draw(Sprites.divider1, dividerPos + new Vector2(-270, 0) + transitionOffset, new Color(0, 0, 0, 64), 0, 1.3f);
            ScreenManager.drawmanager.Draw(Sprites.divider2, dividerPos + new Vector2(270, 0) + transitionOffset, new Color(0, 0, 0, 64), 0, 1.3f);


            for (int i = 0; i < menuButtons.Length; ++i) {
                menuButtons[i].Draw(transitionOffset, 1);
                menuButtons[i].DrawTooltip();
            }

            // A black rectangle 1 px larger on each side (702 by 62) is drawn first, forming a
            // border around the 700 by 60 white field.
            ScreenManager.drawmanager.Draw(Sprites.blank, GetTextboxPos() + new Vector2(-1, -1) + transitionOffset, Color.Black, 0, new Vector2(0, 0), new Vector2(TEXTBOXWIDTH + 2, 62));
            ScreenManager.drawmanager.Draw(Sprites.blank, GetTextboxPos() + transitionOffset, Color.White, 0, new Vector2(0, 0), new Vector2(TEXTBOXWIDTH, 60));

            ScreenManager.drawmanager.DrawString(Assets.Fonts.share018, "Email address:", GetTextboxPos() + transitionOffset + new Vector2(-3, -24), new Color(0, 0, 0, 192), 0,
               TextAlign.leftTop, 0.6f);


            textBox.Draw(elapsedTime, transitionOffset, 1);


            // The heading sits 60 px above the first social icon, so socialButtons must not be
            // empty.
            Vector2 socialTitlePos = new Vector2(Helpers.GetScreenCenter().X, socialButtons[0].PositionY - 60) + transitionOffset;
            ScreenManager.drawmanager.DrawString(Assets.Fonts.dustismoi027, "And say Hello at", socialTitlePos + new Vector2(0, -4), new Color(0, 0, 0, 160), 0,
                TextAlign.CenterCenter, 0.9f);

            ScreenManager.drawmanager.Draw(Sprites.divider1, socialTitlePos + new Vector2(-150, 0), new Color(0, 0, 0, 64), 0, 1);
            ScreenManager.drawmanager.Draw(Sprites.divider2, socialTitlePos + new Vector2(150, 0), new Color(0, 0, 0, 64), 0, 1);

            for (int i = 0; i < socialButtons.Length; ++i) {
                DrawSocialButton(socialButtons[i], i, transitionOffset);
            }


            // The overlay is drawn over everything else, and then the state moves to sending. This
            // frame therefore shows SENDING before the blocking request runs in the next
            // UpdateInput.
            if (newsletterState == NewsletterState.preSend) {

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

                newsletterState = NewsletterState.sending;

            }
        }

        /// <summary>
        /// Indexes 0 to 2 choose specific sprites, and any higher index falls through to the last
        /// one.
        /// </summary>
        void DrawSocialButton(MenuButton button, int index, Vector2 offset) {

            SpriteData sprite;
            if (index == 0) {
                sprite = Sprites.social.teltavel;
            } else if (index == 1) {
                sprite = Sprites.social.facebook;
            } else if (index == 2) {
                sprite = Sprites.social.twitter;
            } else {
                sprite = Sprites.social.youtube;
            }


            // The icon scale follows HoverTransition through PopLerp with 1 as its first value.
            // While hovered, the label drops up to 5 px and turns white at scale 0.7.
            float scale = Helpers.PopLerp(1, 1.3f, 1.25f, button.HoverTransition);
            ScreenManager.drawmanager.Draw(sprite, new Vector2(button.PositionX, button.PositionY) + offset, Color.White, 0, scale);

            Color color = button.IsHovering ? Color.White : new Color(0, 0, 0, 180);
            float subOffset = Helpers.Lerp(0, 5, button.HoverTransition);
            float subScale = button.IsHovering ? 0.7f : 0.6f;
            ScreenManager.drawmanager.DrawString(Assets.Fonts.dustismoi018, button.name, new Vector2(button.PositionX, button.PositionY + 45 + subOffset) + offset, color, 0,
                TextAlign.CenterCenter, subScale);

            if (button.IsHovering) {
                // The address appears centred on screen, 90 px under the icons, only while
                // hovering and after the screen has fully transitioned in.
                if (Transition >= 1) {
                    ScreenManager.drawmanager.DrawString(Assets.Fonts.share018, button.parameterStr1, new Vector2(Helpers.GetScreenCenter().X, button.PositionY + 90) + offset, new Color(0, 0, 0, 192), 0,
                        TextAlign.CenterCenter, 0.6f);
                }
            }
        }

    }
}
