/*
 * A paged text popup: the constructor word-wraps each page once, UpdateInput turns pages from
 * buttons, keys and the wheel, and Draw shows the current page on a paper panel that slides in
 * from above. Paging wraps around at both ends, and Escape or DONE closes the screen. The three
 * MenuButton objects only supply hit areas; Draw paints the arrows and the DONE label itself.
 */
using System;
using System.Timers;
using Tao.OpenGl;
using SFML.Window;
using SFML.Audio;
using SFML.Graphics;

namespace TalnoNo
{
    class TextScreen : Screen
    {
        /// <summary>
        /// Text starts 225 pixels left of centre, so a 450-wide page leaves 50 pixels each side
        /// inside the 550-wide panel.
        /// </summary>
        const int WIDTH = 550;
        const int HEIGHT = 600;
        const int TEXTWIDTH = 450;

        const int TEXTTOPMARGIN = 50;
        string title;
        string[] text;
        int curPage;

        MenuButton[] buttons;

        public TextScreen(string Title, string[] Text)
        {
            text = new string[Text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                // Wrapping is done once here with the same font and 0.6 scale that Draw uses, so
                // the wrapped lines match what is drawn.
                text[i] = Assets.screenManager.drawmanager.StringWrap(Text[i], TEXTWIDTH, Assets.Fonts.share018, 0.6f);
            }

            title = Title;

            if (Text.Length == 0)
                this.ExitScreen();

            Vector2 center = Helpers.GetScreenCenter();

            // All three buttons share a row 19 pixels below the panel's bottom edge; prev and next
            // sit 100 pixels either side of centre and DONE sits 30 pixels in from the panel's
            // right edge.
            MenuButton prev = new MenuButton((int)center.X - 100, (int)center.Y + 19 + 300, 40, 40, this.OnClickPrev);
            prev.playClickSound = true;

            MenuButton next = new MenuButton((int)center.X + 100, (int)center.Y + 19 + 300, 40, 40, this.OnClickNext);
            next.playClickSound = true;

            MenuButton done = new MenuButton((int)center.X + WIDTH / 2 - 30, (int)center.Y + 19 + HEIGHT / 2, 80, 40, this.OnClickDone);
            done.playClickSound = true;

            this.buttons = new MenuButton[]{prev, next, done};
        }

        private void OnClickPrev(object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("pageturn");

            // Wraps to the last page from the first: with 3 pages, 0 goes to 2.
            if (curPage > 0)
                curPage--;
            else
                curPage = this.text.Length - 1;
        }
        private void OnClickNext(object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("pageturn");

            // Wraps to the first page after the last: with 3 pages, 2 goes to 0.
            if (curPage < this.text.Length - 1)
                curPage++;
            else
                curPage = 0;
        }
        private void OnClickDone(object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            this.ExitScreen();
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            if (inputManager.PressEsc)
            {
                this.OnClickDone(null, null);
            }

            for (int i = 0; i < buttons.Length; i++)
            {
                this.buttons[i].UpdateInput(elapsedTime, inputManager);
            }

            // The else-if chain allows one page move per frame even if several inputs are down;
            // Home and End jump straight to the ends.
            if (inputManager.PressLeft || inputManager.PressPgup || inputManager.PressMinus || inputManager.MouseWheelUp)
                this.OnClickPrev(null, null);
            else if (inputManager.PressRight || inputManager.PressPgdn || inputManager.PressPlus || inputManager.MouseWheelDown)
                this.OnClickNext(null, null);
            else if (inputManager.PressHome)
            {
                Assets.screenManager.audiomanager.PlaySound("pageturn");
                curPage = 0;
            }
            else if (inputManager.PressEnd)
            {
                Assets.screenManager.audiomanager.PlaySound("pageturn");
                curPage = this.text.Length - 1;
            }
        }
        public override void Draw(float elapsedTime)
        {
            Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 224), Transition));

            Vector2 startpos = Helpers.GetScreenCenter();

            Vector2 offset = new Vector2(0f, 0f);
            // While Transition is below 1 the panel starts with its bottom edge at the screen top
            // and moves through 40 to its resting offset of 0.
            if (Transition < 1f)
                    offset.Y = Helpers.PopLerp(((startpos.Y - HEIGHT / 2 + HEIGHT) * -1f), 40f, 0f, Transition);

            startpos += offset;

            //message box backing
            Assets.screenManager.drawmanager.DrawPaper(startpos.X - WIDTH / 2, startpos.Y - HEIGHT / 2, WIDTH, HEIGHT, Constants.PAPERCOLOR);

            //title
            if (curPage <= 0)
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, title, new Vector2(startpos.X - 225f, startpos.Y - HEIGHT / 2 + TEXTTOPMARGIN - 27f), Color.Black, 0f, TextAlign.leftTop, 0.75f);

            //text
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, text[curPage], new Vector2(startpos.X - 225f, startpos.Y - HEIGHT / 2 + TEXTTOPMARGIN), new Color(0, 0, 0, 160), 0f, TextAlign.leftTop, 0.6f);

            //text - page number
            if (text.Length > 1)
            {
                // The title is drawn only on page 0, and this 1-based counter only when there is
                // more than one page, e.g. PAGE 1 OF 3.
                string page = String.Format("PAGE {0} OF {1}", curPage + 1, this.text.Length);
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, page, new Vector2(startpos.X, startpos.Y + HEIGHT / 2 + 16f), new Color(212, 212, 212), 0f, TextAlign.CenterCenter, 0.6f);
            }

            //buttons
            for (int i = 0; i < 2; i++)
            {
                // Only prev and next are drawn here, as one arrow sprite; prev uses rotation 3.14
                // to point the other way, and a hovered arrow turns orange and grows to 1.3.
                if (!buttons[i].active)
                    continue;

                Assets.screenManager.drawmanager.Draw(Sprites.helicopter.play, new Vector2(buttons[i].PositionX, buttons[i].PositionY + offset.Y), buttons[i].IsHovering ? new Color(255, 120, 0) : new Color(212, 212, 212), i > 0 ? 0f : 3.14f, buttons[i].IsHovering ? 1.3f : 1f);
            }
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, "DONE", new Vector2(startpos.X + WIDTH / 2, startpos.Y + HEIGHT / 2 + 16f), buttons[2].IsHovering ? new Color(255, 120, 0) : new Color(212, 212, 212), 0f, TextAlign.RightCenter, 0.6f);

            return;
        }
    }
}
