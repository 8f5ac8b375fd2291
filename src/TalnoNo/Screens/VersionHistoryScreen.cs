/*
 * Shows the latest changelog fetched over HTTP, with a button that opens the full history in a
 * browser and a DONE button. The constructor only lays out the buttons and plays a sound;
 * Initialize downloads and wraps the text, and Draw falls back to a short notice whenever the
 * title or body is empty.
 */
using System;
using System.Timers;
using Tao.OpenGl;
using SFML.Window;
using SFML.Audio;
using SFML.Graphics;
using System.Net;

namespace TalnoNo
{
    class VersionHistoryScreen : Screen
    {
        MenuButton[] menuButtons;
        string title;
        string texts;

        /// <summary>
        /// Panel size and the text inset from its top-left corner, in pixels.
        /// </summary>
        int WINDOWWIDTH = 950;
        int WINDOWHEIGHT = 700;

        int MARGINLEFT = 30;
        int MARGINTOP = 20;

        public VersionHistoryScreen()
        {
            int cX = (int)Helpers.GetScreenCenter().X;
            int cY = (int)Helpers.GetScreenCenter().Y;

            // Buttons sit 50 pixels above the panel bottom but no lower than 30 pixels above the
            // window bottom: with the centre at 300 and VideoHeight 600, 300 + 350 - 50 gives 600,
            // capped to 570.
            int yPos = cY + WINDOWHEIGHT / 2 - 50;
            yPos = Math.Min(yPos, Constants.optionsData.VideoHeight - 30);

            MenuButton gotoweb = new MenuButton(cX - 85, yPos, 720, 50, this.OnClickView);
            gotoweb.name = "VIEW PREVIOUS CHANGELOGS";
            MenuButton exit = new MenuButton(cX + 370, yPos, 150, 50, this.OnClickExit);
            exit.name = "DONE";

            this.menuButtons = new MenuButton[]{gotoweb, exit};

            Assets.screenManager.audiomanager.PlaySound("whoosh");
        }

        public override void Initialize()
        {
            string[] rawtextlines = GetRawData();

            if (rawtextlines == null || rawtextlines.Length <= 1)
                return;

            title = String.Format("Version {0} changelog", rawtextlines[0]);
            for (int i = 1; i < rawtextlines.Length; i++)
            {
                texts += rawtextlines[i] + "\n";
            }

            // Wrapped to the panel width less the left margin, with the font and scale Draw uses
            // for the body.
            texts = this.ScreenManager.drawmanager.StringWrap(texts, WINDOWWIDTH - MARGINLEFT, Assets.Fonts.share018, 0.6f);

            base.Initialize();
        }

        string[] GetRawData()
        {
            // No network or any exception during the download returns null instead of throwing, so
            // Initialize simply skips the text.
            if (!Helpers.IsNetworkAvailable())
                return null;

            string url = "http://www.game-studio.example/game/version.txt";

            string rawcontent = null;

            try
            {
                WebClient wc = new WebClient();
                rawcontent = wc.DownloadString(url);

                // Splits on either line ending and drops empty entries: "1.2\nFixed X\n\nAdded Y"
                // gives title "Version 1.2 changelog" and body "Fixed X\nAdded Y\n", the blank
                // line lost.
                return rawcontent.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            }
            catch
            {

            }

            return null;
        }

        private void OnClickExit(object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            this.ExitScreen();
        }
        private void OnClickView(object sender, EventArgs e)
        {
            this.ScreenManager.audiomanager.PlaySound("chime");

            // If the browser cannot be opened, a popup shows the address instead.
            if (!Helpers.OpenBrowser("http://game-studio.example/game/help.htm#versions"))
                this.ScreenManager.AddScreen(new Popup("VIEW CHANGELOGS", "Please visit our site at:\nhttp://game-studio.example/game/help.htm"));
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            if (inputManager.PressEsc)
            {
                this.OnClickExit(null, null);
            }

            for (int i = 0; i < menuButtons.Length; i++)
            {
                menuButtons[i].UpdateInput(elapsedTime, inputManager);
            }
        }
        public override void Draw(float elapsedTime)
        {
            Color fade = Helpers.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 192), this.Transition);
            this.ScreenManager.drawmanager.DrawFade(fade);

            Vector2 startpos = Helpers.GetScreenCenter() + new Vector2((float)WINDOWWIDTH / -2f, (float)WINDOWHEIGHT / -2f);
            Vector2 offset = new Vector2(0f, 0f);

            // The panel slides in from the right: the offset starts at the distance to the
            // window's right edge, passes -50 and ends at 0.
            offset.X = Helpers.PopLerp((float)Constants.optionsData.VideoWidth - startpos.X, -50f, 0f, this.Transition);

            if (this.Transition < 1f)
            {
                startpos += offset;
            }

            this.ScreenManager.drawmanager.DrawPaper(startpos.X, startpos.Y, WINDOWWIDTH, WINDOWHEIGHT, Constants.PAPERCOLOR);

            for (int i = 0; i < this.menuButtons.Length; i++)
            {
                this.menuButtons[i].Draw(offset, 1f);
                this.menuButtons[i].DrawTooltip();
            }

            startpos = Helpers.GetScreenCenter() + new Vector2((float)WINDOWWIDTH / -2f, (float)WINDOWHEIGHT / -2f) + offset;

            startpos.X += MARGINLEFT;
            startpos.Y += MARGINTOP;

            // Keeps the text at least 30 pixels below the window top when the panel is taller than
            // the window.
            startpos.Y = Math.Max(startpos.Y, 30f);

            if (!String.IsNullOrEmpty(texts) && !String.IsNullOrEmpty(title))
            {
                this.ScreenManager.drawmanager.DrawString(Assets.Fonts.fette036, title, startpos, new Color(0, 0, 0, 140), 0f, TextAlign.leftTop, 1.2f);
                startpos.Y += 45f;

                this.ScreenManager.drawmanager.DrawString(Assets.Fonts.share018, texts, startpos, new Color(0, 0, 0, 160), 0f, TextAlign.leftTop, 0.6f);
            }
            else
            {
                this.ScreenManager.drawmanager.DrawString(Assets.Fonts.accid036, "See all version changelogs at:", Helpers.GetScreenCenter() + offset + new Vector2(0f, -25f), new Color(0, 0, 0, 112), 0f, TextAlign.CenterCenter, 1.2f);
                this.ScreenManager.drawmanager.DrawString(Assets.Fonts.typolatin027, "http://game-studio.example/game/help.htm", Helpers.GetScreenCenter() + offset + new Vector2(0f, 10f), new Color(0, 0, 0, 192), 0f, TextAlign.CenterCenter, 0.8f);
            }

            return;
        }
    }
}
