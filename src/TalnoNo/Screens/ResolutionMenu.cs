/*
 * Lists window sizes taken from SFML's VideoMode table, lets the player pick one, and applies it.
 * The constructor passes every mode through IsUsableMode and makes one button per surviving size,
 * with the width in parameter1 and the height in parameter2. PositionMenuItems then lays those
 * buttons out column by column. A click copies the two numbers into Constants.optionsData, calls
 * ScreenManager.ChangeAppWindow, saves the options and closes the menu. Escape or CANCEL closes it
 * with nothing changed. Draw puts a checkmark beside the button whose size equals the stored
 * option.
 */
using System;
using System.Collections.Generic;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    /// <summary>
    /// Lists the video modes the window can take. Choosing one changes the window and saves the options.
    /// </summary>
    class ResolutionMenu : Screen
    {
        public ResolutionMenu()
        {
            transitionOffTime = 0.1f;

            List<MenuButton> buttons = new List<MenuButton>();

            for (uint i = 0; i < VideoMode.ModesCount; ++i) {

                VideoMode mode = VideoMode.GetMode(i);

                // The filter is given the buttons built so far, so when a size comes up again only
                // its first mode gets a button.
                if (!IsUsableMode(mode, buttons))
                    continue;

                MenuButton modeButton = new MenuButton(0, 0, BUTTONWIDTH, BUTTONHEIGHT, OnClickMode);
                modeButton.name = string.Format("{0}x{1}", mode.Width, mode.Height);
                modeButton.parameter1 = (int)mode.Width;
                modeButton.parameter2 = (int)mode.Height;
                buttons.Add(modeButton);
            }

            modeButtons = buttons.ToArray();

            exitButton = new MenuButton(0, 0, BUTTONWIDTH, BUTTONHEIGHT, OnClickExit);
            exitButton.name = "CANCEL";

            Assets.screenManager.audiomanager.PlaySound("whoosh");

            // Placement reads modeButtons and exitButton, so it must run after both exist.
            PositionMenuItems();
        }

        /// <summary>
        /// Skips the repeats of a size (other bit depths), sizes too small for the game's panels, and, in a window,
        /// sizes larger than the desktop.
        /// </summary>
        bool IsUsableMode(VideoMode mode, List<MenuButton> listed) {

            if (mode.Width < MINWIDTH || mode.Height < MINHEIGHT)
                return false;

            // In fullscreen the desktop bound is skipped, so sizes larger than the current desktop
            // can be listed there.
            if (!Constants.optionsData.fullscreen) {
                VideoMode desktop = VideoMode.DesktopMode;
                if (mode.Width > desktop.Width || mode.Height > desktop.Height)
                    return false;
            }

            // Only width and height are compared, so two modes of the same size with any other
            // difference collapse into one button.
            for (int i = 0; i < listed.Count; ++i) {
                if (listed[i].parameter1 == mode.Width && listed[i].parameter2 == mode.Height)
                    return false;
            }

            return true;
        }

        public override void PositionMenuItems() {

            // Ceiling division spreads the buttons over columns of ROWS. With 23 sizes, (23+9)/10
            // = 3 columns and min(10, 23) = 10 rows. With no sizes at all, both clamp to 1, so the
            // panel still has room for CANCEL.
            int columns = Math.Max(1, (modeButtons.Length + ROWS - 1) / ROWS);
            int rows = Math.Min(ROWS, Math.Max(1, modeButtons.Length));

            // With 3 columns and 10 rows the panel is 3*230+60 = 750 by 10*48+170 = 650 pixels,
            // centered on the screen.
            windowWidth = columns * COLUMNWIDTH + 60;
            windowHeight = rows * ROWHEIGHT + 170;

            Vector2 topLeft = Helpers.GetScreenCenter() + new Vector2(windowWidth / -2, windowHeight / -2);

            for (int i = 0; i < modeButtons.Length; ++i) {
                // Buttons fill column by column: index 12 lands in column 1, row 2.
                int column = i / ROWS;
                int row = i % ROWS;
                // Adding COLUMNWIDTH/2 sets x to the column's middle. Draw then places the
                // checkmark at PositionX - BUTTONWIDTH/2 - 4, which is 104 pixels left of that
                // point.
                modeButtons[i].SetPosition((int)topLeft.X + 30 + COLUMNWIDTH / 2 + column * COLUMNWIDTH, (int)topLeft.Y + 90 + row * ROWHEIGHT);
            }

            exitButton.SetPosition((int)Helpers.GetScreenCenter().X, (int)topLeft.Y + windowHeight - 45);
        }

        const int BUTTONWIDTH = 200;
        const int BUTTONHEIGHT = 40;
        const int COLUMNWIDTH = 230;
        const int ROWHEIGHT = 48;
        const int ROWS = 10;

        // The largest fixed panels (ExtrasScreen, FileShare) are 1024x720.
        const int MINWIDTH = 1024;
        const int MINHEIGHT = 720;

        int windowWidth;
        int windowHeight;

        MenuButton[] modeButtons;
        MenuButton exitButton;

        void OnClickMode(object sender, EventArgs e) {

            MenuButton modeButton = (MenuButton)sender;

            Assets.screenManager.audiomanager.PlaySound("clickselect");

            Constants.optionsData.VideoWidth = modeButton.parameter1;
            Constants.optionsData.VideoHeight = modeButton.parameter2;
            ScreenManager.ChangeAppWindow(false, null);

            StorageManager.SaveOptions(Constants.optionsData);

            ExitScreen();
        }

        void OnClickExit(object sender, EventArgs e) {
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            ExitScreen();
        }

        bool IsCurrentMode(MenuButton modeButton) {
            return modeButton.parameter1 == Constants.optionsData.VideoWidth && modeButton.parameter2 == Constants.optionsData.VideoHeight;
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager) {

            // Returning here stops the buttons from also reacting in the frame in which Escape
            // closed the screen.
            if (inputManager.PressEsc) {
                OnClickExit(null, null);
                return;
            }

            for (int i = 0; i < modeButtons.Length; ++i) {
                modeButtons[i].UpdateInput(elapsedTime, inputManager);
            }

            exitButton.UpdateInput(elapsedTime, inputManager);
        }


        public override void Draw(float elapsedTime) {

            // The backdrop alpha follows Transition from 0 up to 192.
            Color fadeColor = Helpers.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 192), Transition);
            ScreenManager.drawmanager.DrawFade(fadeColor);

            Vector2 topLeft = Helpers.GetScreenCenter() + new Vector2(windowWidth / -2, windowHeight / -2);

            Vector2 transitionOffset = new Vector2(0, 0);
            transitionOffset.X += Helpers.PopLerp(Constants.optionsData.VideoWidth - topLeft.X, -30, 0, Transition);

            ScreenManager.drawmanager.DrawPaper(topLeft.X + transitionOffset.X, topLeft.Y, windowWidth, windowHeight, Constants.PAPERCOLOR);

            ScreenManager.drawmanager.DrawString(Assets.Fonts.din036, "RESOLUTION", new Vector2(Helpers.GetScreenCenter().X, topLeft.Y + 30) + transitionOffset, new Color(0, 0, 0, 72), 0,
                TextAlign.CenterCenter, 1.2f);

            for (int i = 0; i < modeButtons.Length; ++i) {
                modeButtons[i].Draw(transitionOffset, 1);

                // mark the current mode
                if (IsCurrentMode(modeButtons[i])) {
                    ScreenManager.drawmanager.Draw(Sprites.menu.checkmark, new Vector2(modeButtons[i].PositionX - BUTTONWIDTH / 2 - 4, modeButtons[i].PositionY) + transitionOffset, Constants.UICOLOR, 0, 1);
                }
            }

            exitButton.Draw(transitionOffset, 1);
        }
    }
}
