/*
 * Shows a paper panel that slides in and advertises three games. It has clickable cover buttons
 * that open a web page, two store buttons under the second and third covers, a site link and a
 * Done button. Each click plays a sound, logs a telemetry tag and shows a popup if the browser
 * cannot open. The constructor builds every button and one CoverInfo per cover, then starts a
 * background download whose reply may replace the site link's label and address. UpdateInput
 * passes input to all buttons, and Draw lays out the panel from Transition and each button's
 * HoverTransition. Only once the screen has fully arrived does Draw fade in each CoverInfo by the
 * hover state of the cover at the same index.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    /// <summary>
    /// The layout uses a fixed 900 by 600 window centered on the screen, whatever the video size
    /// is.
    /// </summary>
    internal class MoreGamesScreen : Screen
    {
        /// <summary>
        /// Index 0 must stay the site link, because DownloadWebInfoDone rewrites menuButtons[0] by
        /// position and OnClickSite reads that button's URL from parameterStr2.
        /// </summary>
        private MenuButton[] menuButtons;
        /// <summary>
        /// Kept index-aligned with coverInfos and with the cover sprite chosen by index in Draw.
        /// Draw indexes gamebuttons inside the coverInfos loop, so both arrays need the same
        /// length.
        /// </summary>
        private MenuButton[] gamebuttons;
        private MenuButton[] steamButtons;
        private CoverInfo[] coverInfos;
        /// <summary>
        /// Size of the paper window. The exit and site buttons and every position in Draw are
        /// offsets from the screen center by half of these values.
        /// </summary>
        private int WINDOWWIDTH = 900;
        private int WINDOWHEIGHT = 600;
        private int BUTTONHEIGHT = 50;

        public MoreGamesScreen()
        {
            #region Initialize buttons

            // All three covers share this Y, 40 pixels above the vertical center, and the store
            // buttons sit 220 below it. For a 1280-wide video the covers are at X 350, 640 and
            // 930.
            int gameButtonY = Constants.optionsData.VideoHeight / 2 - 40;
            MenuButton button1 = new MenuButton(Constants.optionsData.VideoWidth / 2 - 290, gameButtonY, 256, 307, OnClickGame);
            button1.playClickSound = true;
            // For cover buttons, parameterStr1 holds the page to open and parameterStr2 holds the
            // telemetry tag that OnClickGame sends.
            button1.parameterStr1 = "http://studio.example";
            button1.parameterStr2 = "more_gb";

            MenuButton button2 = new MenuButton(Constants.optionsData.VideoWidth / 2, gameButtonY, 256, 307, OnClickGame);
            button2.playClickSound = true;
            button2.parameterStr1 = "http://studio.example/flotilla";
            button2.parameterStr2 = "more_flo";

            MenuButton button3 = new MenuButton(Constants.optionsData.VideoWidth / 2 + 290, gameButtonY, 256, 307, OnClickGame);
            button3.playClickSound = true;
            button3.parameterStr1 = "http://studio.example/airforte";
            button3.parameterStr2 = "more_af";

            // Store buttons sit only under the second and third covers, reusing those covers' X
            // values; the first cover has none.
            MenuButton steambutton1a = new MenuButton(Constants.optionsData.VideoWidth / 2, gameButtonY + 220, 170, 70, OnClickSteam);
            steambutton1a.parameterStr1 = "http://store.steampowered.com/app/55000";
            steambutton1a.parameterStr2 = "more_flo_s";
            steambutton1a.playClickSound = true;

            MenuButton steambutton2a = new MenuButton(Constants.optionsData.VideoWidth / 2 + 290, gameButtonY + 220, 170, 70, OnClickSteam);
            steambutton2a.parameterStr1 = "http://store.steampowered.com/app/55020";
            steambutton2a.parameterStr2 = "more_af_s";
            steambutton2a.playClickSound = true;

            this.steamButtons = new MenuButton[] { steambutton1a, steambutton2a };

            // X is 87 to the right of the window's left edge (center minus 450), and Y is 40 above
            // its bottom edge (center plus 300).
            MenuButton exitButton = new MenuButton((Constants.optionsData.VideoWidth / 2) - (WINDOWWIDTH / 2) + 87, (Constants.optionsData.VideoHeight / 2) + (WINDOWHEIGHT / 2) - 40, 120, BUTTONHEIGHT, OnClickExit);
            exitButton.name = "Done";
            exitButton.playClickSound = true;

            // Unlike the cover buttons, the site button keeps its URL in parameterStr2 and sends a
            // fixed telemetry tag. Its name is the label that the download may replace.
            MenuButton conglomeratesite = new MenuButton(Constants.optionsData.VideoWidth / 2 + 68, (Constants.optionsData.VideoHeight / 2) + (WINDOWHEIGHT / 2) - 40, 710, BUTTONHEIGHT, OnClickSite);
            conglomeratesite.name = "Visit studio.example for more titles";
            conglomeratesite.parameterStr2 = "http://studio.example";
            conglomeratesite.playClickSound = true;

            this.menuButtons = new MenuButton[] { conglomeratesite, exitButton };
            this.gamebuttons = new MenuButton[] { button1, button2, button3 };

            #endregion Initialize buttons

            #region Initialize gamecover info

            CoverInfo cover1 = new CoverInfo();
            cover1.title = "Gravity Bone (free!)";
            // Each panel sits 140 to the right of its cover and 130 above the cover row. Using
            // button 0's Y for all three works because every cover was placed at gameButtonY.
            cover1.position = new Vector2(gamebuttons[0].PositionX + 140, gamebuttons[0].PositionY - 130);
            cover1.SetDescription("What happens when you mix espionage, high-speed car chases, and fire-spewing assassins? You get one oven that'll never bake cookies again. Welcome to Gravity Bone.");
            cover1.SetPlatform("Platform: PC");
            // Entries come in pairs, quote text and then its source. SetQuotes and CoverInfo.Draw
            // both rely on this even/odd order.
            cover1.SetQuotes(new string[] { "It’s an indie art game whose main effect is to delight you at every turn, displaying an enormous amount of craft in every part.", "Rock, Paper, Shotgun", "Gravity Bone is so stylistically unified, so consistently cool and weird and imaginative, that it's damn near impossible not to fall in love with - even as the game ends and you're wondering what the hell happened, and why.", "Destructoid" });

            CoverInfo cover2 = new CoverInfo();
            cover2.title = "Flotilla";
            cover2.position = new Vector2(gamebuttons[1].PositionX + 140, gamebuttons[0].PositionY - 130);
            cover2.SetDescription("Chicken space pirates, psychic dog advisors, and rhino bounty hunters. Just another adventure in Flotilla! Fight, trade, and explore to make a name for yourself in the galaxy.");
            cover2.SetPlatform("Platforms: PC, Steam, Xbox Live Indie Games");
            // Taller white body for longer text; the first panel keeps the default height.
            cover2.SetHeight(360);
            cover2.SetQuotes(new string[] { "Space Invaders by way of Stanley Kubrick, Flotilla manages to be stately, austere and vividly demented at the same time.", "EDGE Magazine", "Nominee for Vision Award; honorable mentions in Excellence in Design and Excellence in Visual Art.", "Independent Games Festival 2011" });

            CoverInfo cover3 = new CoverInfo();
            cover3.title = "Air Forte";
            // The third panel is placed 450 to the left of its cover, so it opens beside the
            // rightmost cover on the inward side instead of to its right.
            cover3.position = new Vector2(gamebuttons[2].PositionX - 450, gamebuttons[0].PositionY - 130);
            cover3.reverseArrow = true;
            cover3.SetDescription("Take to the skies in Air Forte! Explore arenas with math, vocabulary, and geography challenges. Journey through adventure mode with friends, or by yourself. Good luck, pilot!");
            cover3.SetPlatform("Platforms: PC, Mac, Linux, Steam, Xbox Live Indie Games");
            cover3.SetHeight(400);
            cover3.SetQuotes(new string[] { "I’m hardly its target audience, and yet, somehow, I still ended up spending several happy hours playing through it this week.", "EDGE Magazine", "Later we got quite competitive too, discovering that Air Forte bears many similarities to Toy Story and Shrek; it’s kind of meant for kids, but can be enjoyed by adults too.", "Bit-tech" });
            
            this.coverInfos = new CoverInfo[] { cover1, cover2, cover3 };
            #endregion Initialize gamecover info

            // The download starts last, after menuButtons exists, because the completion handler
            // writes into menuButtons[0].
            GetWebInfo();
        }

        private void OnClickSteam(object sender, EventArgs e)
        {
            // For store buttons the URL comes from parameterStr1. If the browser fails to open,
            // the popup names that URL.
            string url = (sender as MenuButton).parameterStr1;
            if (!Helpers.OpenBrowser(url))
            {
                Assets.screenManager.AddScreen(new Popup("VISIT STEAM", String.Format("Visit {0} for more details!", url)));
            }
            // The tag is sent whether or not the browser opened.
            string telemetryTag = (sender as MenuButton).parameterStr2;
            TelemetryManager.Generic(telemetryTag);
        }

        /// <summary>
        /// Nothing waits on this request. The reply is handled in DownloadWebInfoDone, and until
        /// then, or if it fails, the site button keeps the values set in the constructor.
        /// </summary>
        private void GetWebInfo()
        {
            string url = "http://studio.example/moregames.txt";
            var wc = new WebClient();
            wc.DownloadStringAsync(new Uri(url));
            wc.DownloadStringCompleted += DownloadWebInfoDone;
        }

        /// <summary>
        /// Expects a reply whose first line is the site button's label and whose second line is an
        /// absolute http or https address. Blank lines are dropped before counting and any further
        /// lines are ignored. Every failed check returns early and leaves the built-in label and
        /// URL in place.
        /// </summary>
        private void DownloadWebInfoDone(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    return;
                }
                else if (String.IsNullOrEmpty(e.Result))
                {
                    return;
                }
            }
            catch
            {
            }

            string txt = e.Result;
            txt = txt.Trim();
            if (String.IsNullOrEmpty(txt))
            {
                return;
            }

            // Splits on both CRLF and LF line ends. Because of RemoveEmptyEntries, a reply of
            // label, blank line, URL still yields two lines.
            string[] lines = txt.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length < 2)
            {
                return;
            }

            string siteLink = lines[1].Trim();
            Uri siteUri;
            // Relative links, text that does not parse and other schemes are all rejected, so the
            // site button is only given an http or https address from the reply.
            if (!Uri.TryCreate(siteLink, UriKind.Absolute, out siteUri) || (siteUri.Scheme != Uri.UriSchemeHttp && siteUri.Scheme != Uri.UriSchemeHttps))
            {
                return;
            }

            // The label and the URL change together, and only after both lines have passed the
            // checks.
            this.menuButtons[0].name = lines[0].Trim();
            this.menuButtons[0].parameterStr2 = siteUri.AbsoluteUri;
        }

        /// <summary>
        /// When the screen is initialized it plays the opening sound and logs the view tag before
        /// running the base setup.
        /// </summary>
        public override void Initialize()
        {
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            TelemetryManager.Generic("more_view");
            base.Initialize();
        }

        /// <summary>
        /// The sound and tag come before the browser attempt, so a launch that fails is still
        /// counted. The fallback popup shows a fixed message rather than the button's own URL.
        /// </summary>
        private void OnClickGame(object sender, EventArgs e)
        {
            string url = (sender as MenuButton).parameterStr1;
            Assets.screenManager.audiomanager.PlaySound("cheering");
            string telemetryTag = (sender as MenuButton).parameterStr2;
            TelemetryManager.Generic(telemetryTag);
            if (!Helpers.OpenBrowser(url))
            {
                Assets.screenManager.AddScreen(new Popup("VISIT BLENDOGAMES", "Visit studio.example for more details!"));
            }
        }

        private void OnClickSite(object sender, EventArgs e)
        {
            // An empty parameterStr2 falls back to the built-in site address.
            string url = (sender as MenuButton).parameterStr2;
            if (String.IsNullOrEmpty(url))
            {
                url = "http://studio.example";
            }
            Assets.screenManager.audiomanager.PlaySound("cheering");
            if (!Helpers.OpenBrowser(url))
            {
                Assets.screenManager.AddScreen(new Popup("VISIT BLENDOGAMES", String.Format("Visit {0} for more details!", url)));
            }
            TelemetryManager.Generic("more_bl");
        }

        /// <summary>
        /// Shared by the Done button and by Esc. Esc passes a null sender and null args, which this
        /// method never reads.
        /// </summary>
        private void OnClickExit(object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            this.ExitScreen();
        }

        /// <summary>
        /// After Esc triggers the exit, the buttons below still receive this frame's input.
        /// </summary>
        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            if (inputManager.PressEsc)
            {
                this.OnClickExit(null, null);
            }

            for (int i = 0; i < this.steamButtons.Length; i++)
            {
                this.steamButtons[i].UpdateInput(elapsedTime, inputManager);
            }

            for (int i = 0; i < this.menuButtons.Length; i++)
            {
                this.menuButtons[i].UpdateInput(elapsedTime, inputManager);
            }

            for (int i = 0; i < this.gamebuttons.Length; i++)
            {
                this.gamebuttons[i].UpdateInput(elapsedTime, inputManager);
            }
        }

        public override void Draw(float elapsedTime)
        {
            // The background dims from fully clear to black at alpha 192 as Transition goes from 0
            // to 1.
            Color fadeColor = Helpers.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 192), this.Transition);
            this.ScreenManager.drawmanager.DrawFade(fadeColor);

            // Top-left corner of the 900 by 600 window, found as the screen center minus half its
            // size. For example, a center of (640, 360) gives (190, 60).
            Vector2 drawPosition = Helpers.GetScreenCenter() + new Vector2(WINDOWWIDTH / -2, WINDOWHEIGHT / -2);
            Vector2 offscreenOffset = new Vector2(0,0);
            // Horizontal slide derived from Transition. The paper takes this offset only while
            // Transition is below 1, whereas the dividers, buttons and covers always add it.
            offscreenOffset.X = Helpers.PopLerp(0 - WINDOWWIDTH, 50, 0, this.Transition);
            if (this.Transition < 1)
            {
                drawPosition += offscreenOffset;
            }

            this.ScreenManager.drawmanager.DrawPaper(drawPosition.X, drawPosition.Y, WINDOWWIDTH, WINDOWHEIGHT, Constants.PAPERCOLOR);
            this.ScreenManager.drawmanager.DrawString(Assets.Fonts.din027, "More from TELTAVEL GAMES", new Vector2(drawPosition.X + (WINDOWWIDTH / 2), drawPosition.Y + 25), new Color(0, 0, 0, 192), 0, TextAlign.CenterCenter, 0.75f);
            this.ScreenManager.drawmanager.DrawString(Assets.Fonts.share018, "The Finest Video-Electronic Game Programmes", new Vector2(drawPosition.X + (WINDOWWIDTH / 2), drawPosition.Y + 50), new Color(0, 0, 0, 160), 0, TextAlign.CenterCenter, 0.6f);
            this.ScreenManager.drawmanager.DrawString(Assets.Fonts.share018, "for Connoisseurs Of All Sizes", new Vector2(drawPosition.X + (WINDOWWIDTH / 2), drawPosition.Y + 70), new Color(0, 0, 0, 160), 0, TextAlign.CenterCenter, 0.6f);

            // Dividers sit 270 pixels to either side of the center, 40 below the window top, level
            // with the title text.
            Vector2 dividerPosition = new Vector2(Helpers.GetScreenCenter().X, drawPosition.Y + 40);
            this.ScreenManager.drawmanager.Draw(Sprites.divider1, dividerPosition + new Vector2(-270,0) + offscreenOffset, new Color(0, 0, 0, 64), 0f, 1.3f);
            this.ScreenManager.drawmanager.Draw(Sprites.divider2, dividerPosition + new Vector2(270, 0) + offscreenOffset, new Color(0, 0, 0, 64), 0f, 1.3f);

            for (int i = 0; i < this.steamButtons.Length; i++)
            {
                this.DrawSteamButton(this.steamButtons[i], offscreenOffset.X, i);
            }


            for (int i = 0; i < this.menuButtons.Length; i++)
            {
                this.menuButtons[i].Draw(offscreenOffset, 1.0f);
            }

            // Each cover is drawn in up to three layers: a translucent black shadow 8 pixels down
            // and right, a green enlarged copy while hovered, then the cover itself on top.
            for (int i = 0; i < this.gamebuttons.Length; i++)
            {
                #region Shadow/sparkle
                // The sprite is chosen by index, so reordering gamebuttons has to be matched here
                // and in coverInfos.
                SpriteData spritedata = Sprites.blank;
                if (i == 0)
                {
                    spritedata = Sprites.cover_gravitybone;
                }
                else if (i == 1)
                {
                    spritedata = Sprites.cover_flotilla;
                }
                else
                {
                    spritedata = Sprites.cover_airforte;
                }
                // Pulse phases of i*10 for the bob and i*5 for the tilt keep the three covers out
                // of step. The same arguments appear in all three layers, so the layers move
                // together.
                Assets.screenManager.drawmanager.Draw(spritedata, new Vector2(this.gamebuttons[i].PositionX + 8 + offscreenOffset.X, this.gamebuttons[i].PositionY + Helpers.Pulse(4, 4, i * 10) + 8), new Color(0,0,0,64), Helpers.Pulse(0.04f, 2, i * 5), 1.0f);

                if (this.gamebuttons[i].HoverTransition > 0)
                {
                    // The green copy is scaled by the hover transition, so its edge shows around
                    // the cover drawn on top of it next.
                    float scale = Helpers.PopLerp(1.0f, 1.07f, 1.04f, this.gamebuttons[i].HoverTransition);
                    Assets.screenManager.drawmanager.Draw(spritedata, new Vector2(this.gamebuttons[i].PositionX + offscreenOffset.X, this.gamebuttons[i].PositionY + Helpers.Pulse(4, 4, i * 10)), Color.Green, Helpers.Pulse(0.04f, 2, i * 5), scale);
                }
                #endregion
                Assets.screenManager.drawmanager.Draw(spritedata, new Vector2(this.gamebuttons[i].PositionX + offscreenOffset.X, this.gamebuttons[i].PositionY + Helpers.Pulse(4, 4, i * 10)), Color.White, Helpers.Pulse(0.04f, 2, i * 5), 1.0f);
            }
            // Panels wait until the screen has fully slid in. Each one fades with the
            // HoverTransition of the cover at the same index.
            if (this.Transition >= 1.0f)
            {
                for (int i = 0; i < this.coverInfos.Length; i++)
                {
                    this.coverInfos[i].Draw(this.gamebuttons[i].HoverTransition);
                }
            }
        }

        /// <summary>
        /// Draws a store button itself, as a highlight box plus two lines of text centered on
        /// PositionX, instead of calling MenuButton.Draw. transitionX carries the slide offset.
        /// </summary>
        private void DrawSteamButton(MenuButton button, float transitionX, int index)
        {
            // Phase (index + 1) * 10 equals the i * 10 phase of the cover above each button
            // (covers 1 and 2), so each button bobs in time with its cover.
            float textY = button.PositionY + Helpers.Pulse(6f, 4f, (index + 1) * 10);
            Color textcolor = Helpers.Lerp(new Color(0, 0, 0, 128), Color.Black, button.HoverTransition);
            Color highlightcolor = Helpers.Lerp(new Color(255, 255, 255, 96), new Color(255, 224, 64, 128), button.HoverTransition);

            // The box grows on hover and is centered on PositionX and textY, so the growth spreads
            // evenly on every side.
            float scaleWidth = Helpers.PopLerp(button.Width, button.Width + 24, button.Width + 15, button.HoverTransition);
            float scaleHeight = Helpers.PopLerp(button.Height, button.Height + 16, button.Height + 11, button.HoverTransition);

            Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(button.PositionX - (scaleWidth / 2) + transitionX, textY - (scaleHeight / 2)), highlightcolor, 0f, new Vector2(0, 0), new Vector2(scaleWidth, scaleHeight));

            // Both lines hang from textY: the first ends 10 pixels above it and the second starts
            // 12 pixels above it.
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.typolatin027, "Also available on", new Vector2(button.PositionX + transitionX, textY - 10), textcolor, 0, TextAlign.CenterBottom, Helpers.PopLerp(0.65f, 0.85f, 0.75f, button.HoverTransition));
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.typolatin045, "Steam", new Vector2(button.PositionX + transitionX, textY - 12), textcolor, 0, TextAlign.CenterTop, Helpers.PopLerp(1.2f, 1.4f, 1.3f, button.HoverTransition));
        }

    }
    #region subclasses

    /// <summary>
    /// A floating info panel with a blue title strip over a white body, holding a wrapped
    /// description, alternating quotes and sources, and a platform line at the bottom. The setters
    /// wrap the text once, and Draw only places it.
    /// </summary>
    internal class CoverInfo
    {
        private const int WIDTH = 330;
        /// <summary>
        /// Body height, 420 unless SetHeight is called. The panel's full height is TITLEHEIGHT plus
        /// this value.
        /// </summary>
        private int WHITEHEIGHT = 420;
        private const int TITLEHEIGHT = 50;

        private string description = String.Empty;
        private string platforms = String.Empty;
        public Vector2 position;
        public string title;
        public bool reverseArrow;
        private string[] quotes;
        private int[] quoteHeights;

        public CoverInfo()
        {

        }

        public void SetHeight(int height)
        {
            this.WHITEHEIGHT = height;
        }

        /// <summary>
        /// Even indexes are quote text, wrapped to 290 pixels; odd indexes are sources, left
        /// unwrapped. Every entry's measured height is stored so Draw can stack them. The caller's
        /// array is kept by reference and its quote entries are overwritten with the wrapped text.
        /// </summary>
        public void SetQuotes(string[] text)
        {
            this.quotes = text;
            this.quoteHeights = new int[this.quotes.Length];
            for (int i = 0; i < quotes.Length; i++)
            {
                if (i % 2 == 0 || i <= 0)
                {
                    this.quotes[i] = Assets.screenManager.drawmanager.StringWrap(this.quotes[i], 290, Assets.Fonts.share018, 0.6f);
                }
                this.quoteHeights[i] = (int)Assets.screenManager.drawmanager.GetStringHeight(this.quotes[i], Assets.Fonts.share018, 0.6f);
            }
        }

        public void SetPlatform(string text)
        {
            // Wrapped to 320 pixels, while quotes get 290 because they start 20 pixels further in.
            this.platforms = Assets.screenManager.drawmanager.StringWrap(text, 320, Assets.Fonts.share018, 0.6f);
        }

        public void SetDescription(string text)
        {
            this.description = Assets.screenManager.drawmanager.StringWrap(text, 320, Assets.Fonts.share018, 0.6f);
        }

        public void Draw(float trans)
        {
            // The glow box starts 90 pixels up and to the left of the panel and is 180 larger in
            // each dimension, so it extends 90 past every edge.
            Assets.screenManager.drawmanager.Draw(Sprites.menu.glowBox, this.position + new Vector2(-90f, -90f), Helpers.fadeColor(new Color(0, 0, 0), trans), 0f, new Vector2(0, 0), new Vector2(CoverInfo.WIDTH, CoverInfo.TITLEHEIGHT + this.WHITEHEIGHT) + new Vector2(180, 180));

            // The title strip is one pixel taller than TITLEHEIGHT, so it overlaps the top of the
            // white body.
            Assets.screenManager.drawmanager.Draw(Sprites.blank, this.position, Helpers.fadeColor(new Color(0, 70, 180), trans), 0f, new Vector2(0, 0), new Vector2(CoverInfo.WIDTH, CoverInfo.TITLEHEIGHT + 1));
            Assets.screenManager.drawmanager.Draw(Sprites.blank, this.position + new Vector2(0, CoverInfo.TITLEHEIGHT), Helpers.fadeColor(new Color(255, 255, 255), trans), 0f, new Vector2(0, 0), new Vector2(CoverInfo.WIDTH, this.WHITEHEIGHT));

            Assets.screenManager.drawmanager.Draw(Sprites.paper.cornerNW, this.position + new Vector2(0, 0), Helpers.fadeColor(new Color(255, 255, 255, 224), trans), 0f, 0.5f, TextAlign.leftTop, new Vector2(0, 0));
            Assets.screenManager.drawmanager.Draw(Sprites.paper.cornerNE, this.position + new Vector2(CoverInfo.WIDTH, 0), Helpers.fadeColor(new Color(255, 255, 255, 224), trans), 0f, 0.8f, TextAlign.RightTop, new Vector2(0, 0));
            Assets.screenManager.drawmanager.Draw(Sprites.paper.cornerSW, this.position + new Vector2(0, CoverInfo.TITLEHEIGHT + this.WHITEHEIGHT), Helpers.fadeColor(new Color(0, 0, 0, 64), trans), 0f, 1.2f, TextAlign.leftBottom, new Vector2(0, 0));
            Assets.screenManager.drawmanager.Draw(Sprites.paper.cornerSE, this.position + new Vector2(CoverInfo.WIDTH, CoverInfo.TITLEHEIGHT + this.WHITEHEIGHT), Helpers.fadeColor(new Color(0, 0, 0, 64), trans), 0f, 1.2f, TextAlign.RightBottom, new Vector2(0, 0));

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.typolatin045, this.title, this.position + new Vector2(15, 0), Helpers.fadeColor(new Color(255, 255, 255), trans), 0f, TextAlign.leftTop, 1.2f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, this.description, this.position + new Vector2(15, 52), Helpers.fadeColor(new Color(0, 0, 0), trans), 0f, TextAlign.leftTop, 0.6f);
            // The platform line sits 44 pixels above the panel's bottom, so it moves down when
            // SetHeight is larger.
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, this.platforms, this.position + new Vector2(15, CoverInfo.TITLEHEIGHT + this.WHITEHEIGHT - 44), Helpers.fadeColor(new Color(0, 0, 0), trans), 0f, TextAlign.leftTop, 0.6f);

            bool isLeftAligned = true;
            if (this.quotes != null)
            {
                // Quotes begin 155 pixels below the panel top, under the description.
                Vector2 quoteDrawPosition = this.position + new Vector2(15, 155);

                for (int i = 0; i < this.quotes.Length; i++)
                {
                    // Quotes are grey, left-aligned and indented 20 pixels; sources are red and
                    // right-aligned 30 pixels in from the right edge.
                    if (isLeftAligned)
                    {
                        Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, this.quotes[i], quoteDrawPosition + new Vector2(20, 0), Helpers.fadeColor(new Color(96, 96, 96), trans), 0f, TextAlign.leftTop, 0.6f);
                    }
                    else
                    {
                        Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, this.quotes[i], quoteDrawPosition + new Vector2(CoverInfo.WIDTH - 30, 0), Helpers.fadeColor(new Color(220, 50, 50), trans), 0f, TextAlign.RightTop, 0.6f);
                    }
                    // Example with four entries starting at Y: quote 0 is drawn at Y, its source
                    // at Y+h0, and quote 2 at Y+h0+h1+20. The extra 20 follows every source.
                    quoteDrawPosition.Y += this.quoteHeights[i];
                    if (i != 0 && i % 2 != 0)
                    {
                        quoteDrawPosition.Y += 20;
                    }
                    isLeftAligned = !isLeftAligned;
                }
            }
        }
    }
    #endregion subclasses
}
