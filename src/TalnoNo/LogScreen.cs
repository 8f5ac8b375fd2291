/*
 * Shows a player's campaign log on a scrolling paper page with EXPORT and DONE buttons, and can
 * save the log to a text file. The constructor measures the text height once, and ClampScrollPos
 * uses it to bound listOffset, a non-positive value added to the page's Y. Keys and the mouse
 * wheel go through ScrollList, which sets up an eased move from the current offset to a clamped
 * target; UpdateInput advances that move each frame. Dragging with the left mouse button changes
 * the offset directly.
 */
using System;
using SFML.Graphics;
using SFML.Window;
using System.IO;
namespace TalnoNo
{
    internal class LogScreen : Screen
    {
        private const int WINDOWWIDTH = 650;
        private const int LEFTMARGIN = 70;
        private const int HEADERHEIGHT = 130;
        private const int FOOTERHEIGHT = 80;
        private const int BUTTONWIDTH = 150;
        private int pageHeight;
        private string logText;
        private float listOffset;
        private float listTransition;
        private float listOffsetOrigin;
        private float listOffsetTarget;
        private int mouseClickPos;
        private MenuButton[] menuButtons;

        public LogScreen(Player player)
        {
            logText = player.CampaignLog;
            // The height is measured with the same font and scale that Draw uses for the log, so
            // the scroll limits match the drawn text.
            pageHeight = (int)Assets.screenManager.drawmanager.GetStringHeight(logText, Assets.Fonts.share018, 0.6f);
            // The buttons sit right of the page: half the screen width, plus half the page, the
            // margin and 20 pixels, e.g. 512 + 325 + 70 + 20 = 927 at a width of 1024. DONE sits
            // 36 pixels below EXPORT.
            int buttonX = Constants.optionsData.VideoWidth / 2 + WINDOWWIDTH / 2 + LEFTMARGIN + 20;
            int buttonY = Constants.optionsData.VideoHeight - 110;
            MenuButton export = new MenuButton(buttonX, buttonY, BUTTONWIDTH, 30, OnClickExport);
            export.name = "EXPORT";
            MenuButton done = new MenuButton(buttonX, buttonY + 36, BUTTONWIDTH, 30, OnClickDone);
            done.name = "DONE";
            menuButtons = new MenuButton[] { export, done };
            // sound effects
            Assets.screenManager.audiomanager.PlaySound("pageturn");
        }

        private void OnClickExport(object sender, System.EventArgs e)
        {
            DateTime time = DateTime.Now;
            int month = time.Month;
            int day = time.Day;
            int hour = time.Hour;
            int minute = time.Minute;
            // The file name joins the short month name, day, hour and minute, so exports made
            // within the same minute get the same name.
            string logName = string.Format("AtomZombieLog_{0}{1}_{2}-{3}.txt", Helpers.GetMonthNameShort(month), day, hour, minute);
            string folderpath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string filepath1 = Path.Combine(folderpath, logName);
            folderpath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string filepath2 = Path.Combine(folderpath, logName);
            folderpath = Environment.CurrentDirectory;
            string filepath3 = Path.Combine(folderpath, logName);
            // The targets are tried in the order desktop, current directory, then application
            // data. The first write that succeeds reports its path, and the error popup appears
            // only when all three fail.
            if(Helpers.WriteTextFile(logText, filepath1))
            {
                Assets.screenManager.audiomanager.PlaySound("signature");
                string report = string.Format("Campaign Log has been saved to desktop.\n\n{0}", filepath1);
                Assets.screenManager.AddScreen(new Popup("EXPORT SUCCESSFUL", report));
            }
            else if (Helpers.WriteTextFile(logText, filepath3))
            {
                Assets.screenManager.audiomanager.PlaySound("signature");
                string report = string.Format("Campaign Log has been saved.\n\n{0}", filepath3);
                Assets.screenManager.AddScreen(new Popup("EXPORT SUCCESSFUL", report));
            }
            else if (Helpers.WriteTextFile(logText, filepath2))
            {
                Assets.screenManager.audiomanager.PlaySound("signature");
                string report = string.Format("Campaign Log has been saved.\n\n{0}", filepath2);
                Assets.screenManager.AddScreen(new Popup("EXPORT SUCCESSFUL", report));
            }
            else
            {
                Assets.screenManager.audiomanager.PlaySound("clickError");
                Assets.screenManager.AddScreen(new Popup("EXPORT ERROR", "Failed to export campaign log to .txt file."));
            }
        }

        private void OnClickDone(object sender, System.EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("pageturn");
            ExitScreen();
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            // Enter, F2 and Esc close the screen like DONE, but the rest of this frame's input is
            // still handled.
            if(inputManager.PressEnter || inputManager.PressF2 || inputManager.PressEsc)
            {
                OnClickDone(null, null);
            }
            // menu buttons
            for (int i = 0; i < menuButtons.Length; i++)
            {
                menuButtons[i].UpdateInput(elapsedTime, inputManager);
            }
            // scrolling animation transition
            if (listTransition < 1f)
            {
                // The eased move carries listOffset from listOffsetOrigin to listOffsetTarget as
                // listTransition goes from 0 to 1.
                listTransition = Helpers.Clamp(listTransition + Helpers.GetDelta(elapsedTime, (1f / 5f)));
                listOffset = Helpers.Lerp(listOffsetOrigin, listOffsetTarget, listTransition);
            }
            // scrolling input
            if (inputManager.PressHome)
            {
                // Passing the int limits lets ClampScrollPos choose the ends: the largest value
                // becomes 0, the top, and the smallest becomes the lowest offset allowed. The
                // sound plays only if the page actually moves.
                if (ScrollList(2147483647))
                {
                    Assets.screenManager.audiomanager.PlaySound("pageturn");
                }
            }
            else if (inputManager.PressEnd)
            {
                if (ScrollList(-2147483647))
                {
                    Assets.screenManager.audiomanager.PlaySound("pageturn");
                }
            }
            if (inputManager.PressPgup)
            {
                // one full page up, 2 negatives equal 1 plus
                ScrollList(listOffset + Constants.optionsData.VideoHeight);
            }
            else if (inputManager.PressPgdn)
            {
                // one full page down, treat it like spinning the wheel
                ScrollList(listOffset - Constants.optionsData.VideoHeight);
            }
            if (inputManager.MouseWheelDown || inputManager.PressDown)
            {
                // The wheel and the arrow keys move 200 pixels per step. Targets are taken from
                // the current offset, so a step started mid-move begins from where the page is
                // now.
                ScrollList(listOffset - 200f);
            }
            else if (inputManager.MouseWheelUp || inputManager.PressUp)
            {
                ScrollList(listOffset + 200f);
            }
            // scroll bar
            if (inputManager.MouseLeftClick)
            {
                mouseClickPos = inputManager.MousePos.Y;
            }
            if(inputManager.MouseLeftHeld)
            {
                // Dragging adds the mouse's vertical movement since the last frame straight to the
                // offset and clamps it, without using the eased move.
                listOffset += (inputManager.MousePos.Y - mouseClickPos);
                listOffset = ClampScrollPos(listOffset);
                mouseClickPos = inputManager.MousePos.Y;
            }
        }

        private bool ScrollList(float desiredPos)
        {
            // Every call restarts the eased move from the current offset, even when the clamped
            // target equals it.
            desiredPos = ClampScrollPos(desiredPos);
            // list has moved
            bool hasMoved = desiredPos != listOffset;
            listOffsetTarget = desiredPos;
            listOffsetOrigin = listOffset;
            listTransition = 0f;
            return hasMoved;
        }

        private float ClampScrollPos(float desiredPos)
        {
            if (desiredPos > 0)
            {
                desiredPos = 0;
            }
            else
            {
                // Only half the screen height stays in view at the end. The lowest offset is
                // visibleHeight minus the text height plus header: with text 1000 high on a 768
                // screen that is 384 - 1130 = -746.
                int visibleHeight = Constants.optionsData.VideoHeight / 2;
                int totalHeight = pageHeight + HEADERHEIGHT;
                if (desiredPos < -totalHeight + visibleHeight)
                {
                    desiredPos = -totalHeight + visibleHeight;
                }
            }
            // clamp if window is too tiny
            if (desiredPos > 0)
            {
                desiredPos = 0;
            }
            return desiredPos;
        }

        public override void Draw(float elapsedTime)
        {
            Color veilColor = Helpers.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 192), Transition);
            // veil effect (transparency fade screen)
            Assets.screenManager.drawmanager.DrawFade(veilColor);
            // calculate height and draw window and title
            int screenWidth = Constants.optionsData.VideoWidth;
            Vector2 windowPos = new Vector2(screenWidth / 2 - WINDOWWIDTH / 2, 40);
            if(Transition < 1f)
            {
                // While arriving, the page pops up from the bottom of the screen, passing 30
                // pixels above its resting Y of 40.
                windowPos.Y = Helpers.PopLerp(Constants.optionsData.VideoHeight, windowPos.Y - 30f, windowPos.Y, Transition);
            }
            windowPos.Y += listOffset;
            int windowHeight = pageHeight + HEADERHEIGHT + FOOTERHEIGHT;
            // The paper is at least the screen height less 100, so a short log still fills most of
            // the screen.
            windowHeight = System.Math.Max(windowHeight, Constants.optionsData.VideoHeight - 100);
            Assets.screenManager.drawmanager.DrawPaper(windowPos.X, windowPos.Y, WINDOWWIDTH, windowHeight, Constants.PAPERCOLOR);
            // title at top of window
            Vector2 texPos = new Vector2(windowPos.X + WINDOWWIDTH / 2, windowPos.Y);
            texPos.Y += 50f;
            Assets.screenManager.drawmanager.Draw(Sprites.menu.nuevosCrest56x56, texPos, Color.White, 0, 1f);
            texPos.Y += 45f;
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, "CAMPAIGN LOG", texPos, new Color(0, 0, 0, 160), 0, TextAlign.CenterBottom, 1f);
            texPos.Y += 20f;
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din015, "NUEVOS AIRES DEPT. OF TRUTH", texPos, new Color(0, 0, 0, 160), 0, TextAlign.CenterBottom, 0.4f);
            // draw log text
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, logText, new Vector2(windowPos.X + LEFTMARGIN, windowPos.Y + HEADERHEIGHT), new Color(0, 0, 0, 192), 0, TextAlign.leftTop, 0.6f);
            // draw menu buttons
            for (int i = 0; i < menuButtons.Length; i++)
            {
                DrawMenuButtons(i);
            }
        }

        private void DrawMenuButtons(int index)
        {
            if (!menuButtons[index].active)
            {
                return;
            }
            Vector2 pos = new Vector2(menuButtons[index].PositionX, menuButtons[index].PositionY);
            // The buttons slide in from 200 pixels to the right, passing -30 before settling at 0.
            float displacement = Helpers.PopLerp(200f, -30, 0, Transition);
            if (Transition < 1f)
            {
                pos.X += displacement;
            }
            // Hover swaps the two colours: normally UI-coloured text on black, and black text on
            // the UI colour while hovered.
            Color textColor = (!menuButtons[index].IsHovering) ? Constants.UICOLOR : new Color(0, 0, 0);
            Color buttonColor = (!menuButtons[index].IsHovering) ? new Color(0, 0, 0) : Constants.UICOLOR;
            this.ScreenManager.drawmanager.DrawRoundRectangle(new Vector2(menuButtons[index].PositionX + displacement, (float)menuButtons[index].PositionY), menuButtons[index].Width, buttonColor, 30);
            this.ScreenManager.drawmanager.DrawString(Assets.Fonts.din018, menuButtons[index].name, pos + new Vector2(0, -4), textColor, 0f, TextAlign.CenterCenter, 0.6f);
        }
    }
}
