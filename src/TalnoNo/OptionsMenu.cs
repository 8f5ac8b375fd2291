/*
 * Builds the options panel: two volume sliders, a resolution button, six checkboxes, and buttons
 * for player setup and closing. All of them sit in one array whose indexes PositionMenuItems and
 * RESOLUTIONBUTTONINDEX rely on. Each control writes its value straight into the shared
 * Constants.optionsData. Fullscreen and v-sync are also applied to the window at once, and the
 * resolution and player buttons open further screens on top. The options are written to storage
 * when the screen exits through DONE or Esc.
 */
using System;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    class OptionsMenu : Screen
    {
        public OptionsMenu()
        {
            // Sets the exit transition time to 0.1.
            transitionOffTime = 0.1f;

            // Controls are created at (0,0) and placed later by PositionMenuItems. Each starts
            // from its stored option; the sliders take the stored value with 100 as the second
            // argument.
            SliderButton soundVolume = new SliderButton(0, 0, 240, 50, OnChangeVolume);
            soundVolume.SetSliderTransition(Constants.optionsData.soundVolume, 100);
            soundVolume.label = "Sound volume";

            SliderButton musicVolume = new SliderButton(0, 0, 240, 50, OnChangeMusicVolume);
            musicVolume.SetSliderTransition(Constants.optionsData.musicVolume, 100);
            musicVolume.label = "Music volume";

            MenuButton resolutionButton = new MenuButton(0, 0, 240, 50, OnChangeResolution);
            resolutionButton.label = "Resolution";

            CheckboxButton fullscreenButton = new CheckboxButton(0, 0, 50, 50, OnChangeFullscreen);
            fullscreenButton.label = "Fullscreen";
            fullscreenButton.SetCheck(Constants.optionsData.fullscreen);
            fullscreenButton.SetTooltip(new[] { "[Alt+Enter]" });

            CheckboxButton netbookButton = new CheckboxButton(0, 0, 50, 50, OnChangeNetbookMode);
            netbookButton.label = "Netbook mode";
            netbookButton.SetCheck(Constants.optionsData.isNetbookMode);
            netbookButton.SetTooltip(new[] { "For netbooks and", "lower-end machines." });

            CheckboxButton vsyncButton = new CheckboxButton(0, 0, 50, 50, OnChangeVsync);
            vsyncButton.label = "V-sync";
            vsyncButton.SetCheck(Constants.optionsData.vsync);
            vsyncButton.SetTooltip(new[] { "Enable monitor", "vertical-sync" });

            CheckboxButton colorBlind = new CheckboxButton(0, 0, 50, 50, OnChangeColorblind);
            colorBlind.label = "Color-blind";
            colorBlind.SetCheck(Constants.optionsData.colorblind);
            colorBlind.SetTooltip(new[] { "Enable color-blind", "visual settings." });

            CheckboxButton tipsButton = new CheckboxButton(0, 0, 50, 50, OnChangeTips);
            tipsButton.label = "Zedpedia tips";
            tipsButton.SetCheck(Constants.optionsData.zedtips);
            tipsButton.SetTooltip(new[] { "Enable gameplay tips." });

            CheckboxButton squadButton = new CheckboxButton(0, 0, 50, 50, OnChangeSquadNumbers);
            squadButton.label = "Hotkey UI";
            squadButton.SetCheck(Constants.optionsData.squadnumbers);
            squadButton.SetTooltip(new[] { "Display hotkey", "UI on mercs." });

            MenuButton addPlayerButton = new MenuButton(0, 0, 410, 50, OnClickAddPlayer);
            addPlayerButton.name = "ADD/REMOVE PLAYERS";
            addPlayerButton.SetTooltip(new[] { "Add/remove players and", "configure joysticks." });



            MenuButton exitButton = new MenuButton(0, 0, 410, 50, OnClickExit);
            exitButton.name = "DONE";

            // The slider and checkbox controls share this MenuButton array. PositionMenuItems and
            // RESOLUTIONBUTTONINDEX address them by position, so inserting or reordering entries
            // moves them on screen.
            menuButtons = new[] {
                soundVolume,
                musicVolume,
                resolutionButton,
                fullscreenButton,
                netbookButton,
                vsyncButton,
                colorBlind,
                tipsButton,
                squadButton,
                addPlayerButton,
                exitButton
            };


            Assets.screenManager.audiomanager.PlaySound("whoosh");

            PositionMenuItems();
        }

        public override void PositionMenuItems() {

            // Vertical trace from the anchor 190 px above centre: sliders at -190 and -130,
            // resolution at -50, checkbox rows at 15, 70 and 125, add-player at 205 and done at
            // 260. Checkbox columns sit 97 px either side of centre X + 80, at -17 and +177. The
            // last two buttons are centred on the screen instead.
            Vector2 pos = Helpers.GetScreenCenter() + new Vector2(80, -190);
            int OFFSET = 55;

            menuButtons[0].SetPosition((int)pos.X, (int)pos.Y);

            pos.Y += 60;
            menuButtons[1].SetPosition((int)pos.X, (int)pos.Y);

            pos.Y += 80;
            menuButtons[2].SetPosition((int)pos.X, (int)pos.Y);

            pos.Y += OFFSET + 10;
            // The first row pairs fullscreen (3) with v-sync (5), and the next row pairs netbook
            // (4) with colour-blind (6), so array order and screen order differ.
            menuButtons[3].SetPosition((int)pos.X - 97, (int)pos.Y);
            menuButtons[5].SetPosition((int)pos.X + 97, (int)pos.Y);

            pos.Y += OFFSET;
            menuButtons[4].SetPosition((int)pos.X - 97, (int)pos.Y);
            menuButtons[6].SetPosition((int)pos.X + 97, (int)pos.Y);

            pos.Y += OFFSET;
            menuButtons[7].SetPosition((int)pos.X - 97, (int)pos.Y);
            menuButtons[8].SetPosition((int)pos.X + 97, (int)pos.Y);

            pos.Y += 80;
            menuButtons[9].SetPosition((int)Helpers.GetScreenCenter().X, (int)pos.Y);

            pos.Y += OFFSET;
            menuButtons[10].SetPosition((int)Helpers.GetScreenCenter().X, (int)pos.Y);
        }

        const int WINDOWWIDTH = 500;
        const int WINDOWHEIGHT = 600;

        /// <summary>
        /// Index of the resolution button in menuButtons. Its caption is rewritten every frame in
        /// UpdateInput.
        /// </summary>
        const int RESOLUTIONBUTTONINDEX = 2;

        MenuButton[] menuButtons;

        void OnChangeVolume(object sender, EventArgs e) {

            // Lerps from 0 to 100 by the slider position, and the int cast truncates: 0.555 gives
            // 55.5, stored as 55.
            float transition = ((SliderButton)sender).SliderTransition;
            Constants.optionsData.soundVolume = (int)Helpers.Lerp(0, 100, transition);
        }

        void OnChangeMusicVolume(object sender, EventArgs e) {

            float transition = ((SliderButton)sender).SliderTransition;
            Constants.optionsData.musicVolume = (int)Helpers.Lerp(0, 100, transition);
        }

        void OnChangeResolution(object sender, EventArgs e) {

            this.ScreenManager.AddScreen(new ResolutionMenu());
        }

        void OnChangeFullscreen(object sender, EventArgs e) {

            bool isChecked = ((CheckboxButton)sender).IsChecked;
            Constants.optionsData.fullscreen = isChecked;
            // Unlike the flag-only handlers, this one also acts on the window immediately. The
            // option is set before ChangeAppWindow is called.
            ScreenManager.ChangeAppWindow(false, null);
        }

        void OnChangeSquadNumbers(object sender, EventArgs e) {

            bool isChecked = ((CheckboxButton)sender).IsChecked;
            // Only stored in optionsData. Other code reads it, and it is saved when the screen
            // exits.
            Constants.optionsData.squadnumbers = isChecked;
        }

        void OnChangeTips(object sender, EventArgs e) {

            bool isChecked = ((CheckboxButton)sender).IsChecked;
            Constants.optionsData.zedtips = isChecked;
        }

        void OnChangeColorblind(object sender, EventArgs e) {

            bool isChecked = ((CheckboxButton)sender).IsChecked;
            Constants.optionsData.colorblind = isChecked;
        }

        void OnChangeVsync(object sender, EventArgs e) {

            bool isChecked = ((CheckboxButton)sender).IsChecked;
            Constants.optionsData.vsync = isChecked;

            // The stored value is applied to the running window as well, so v-sync changes without
            // reopening it.
            ScreenManager.App.UseVerticalSync(isChecked);
        }

        void OnChangeNetbookMode(object sender, EventArgs e) {

            bool isChecked = ((CheckboxButton)sender).IsChecked;
            Constants.optionsData.isNetbookMode = isChecked;
        }


        void OnClickAddPlayer(object sender, EventArgs e) {
            Assets.screenManager.AddScreen(new ControlSetup());
        }


        void OnClickExit(object sender, EventArgs e) {
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            // Starts the exit and then saves the whole options object, so every change made on
            // this screen, slider values included, is persisted here.
            ExitScreen();

            StorageManager.SaveOptions(Constants.optionsData);
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager) {

            // Rebuilt from the current video size every frame, so a change made in the resolution
            // screen opened on top shows here, e.g. 1280x720.
            string resolutionString = string.Format("{0}x{1}", Constants.optionsData.VideoWidth, Constants.optionsData.VideoHeight);
            menuButtons[RESOLUTIONBUTTONINDEX].name = resolutionString;

            // Esc goes through the same exit path, so it also saves.
            if (inputManager.PressEsc) {
                OnClickExit(null, null);
            }

            for (int i = 0; i < menuButtons.Length; ++i) {
                menuButtons[i].UpdateInput(elapsedTime, inputManager);
            }
        }


        public override void Draw(float elapsedTime) {

            Color fadeColor = Helpers.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 192), Transition);
            ScreenManager.drawmanager.DrawFade(fadeColor);



            Vector2 transitionOffset = new Vector2(0, 0);
            // The starting offset is VideoWidth minus the panel's left edge, so the panel's left
            // edge begins at the right edge of the video. With width 1280 and centre X 640, the
            // left edge 390 plus 890 gives 1280. PopLerp then moves the offset as Transition
            // rises.
            transitionOffset.X += Helpers.PopLerp(Constants.optionsData.VideoWidth - (Helpers.GetScreenCenter().X - 250), -30, 0, Transition);

            // 250 and 300 are half of WINDOWWIDTH and WINDOWHEIGHT, which centres the 500 by 600
            // panel.
            ScreenManager.drawmanager.DrawPaper(Helpers.GetScreenCenter().X - 250 + transitionOffset.X, Helpers.GetScreenCenter().Y - 300, WINDOWWIDTH, WINDOWHEIGHT, Constants.PAPERCOLOR);

            for (int i = 0; i < menuButtons.Length; ++i) {
                menuButtons[i].Draw(transitionOffset, 1);
            }

            // Tooltips are skipped while another screen, such as resolution or player setup, is on
            // top.
            if (Assets.screenManager.IsTopScreen(this)) {
                for (int i = 0; i < menuButtons.Length; ++i) {
                    menuButtons[i].DrawTooltip();
                }
            }

            // The title is drawn 30 px below the panel's top, after the buttons.
            ScreenManager.drawmanager.DrawString(Assets.Fonts.din036, "OPTIONS", new Vector2(Helpers.GetScreenCenter().X, Helpers.GetScreenCenter().Y - 300 + 30) + transitionOffset, new Color(0, 0, 0, 72), 0,
                TextAlign.CenterCenter, 1.2f);
        }
    }
}
