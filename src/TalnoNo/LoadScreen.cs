/*
 * Shows a loading picture and a progress bar while game assets load, one step per frame, then
 * opens the update screen. Initialize builds the sprites and the audio listing, takes the asset
 * total and only then sets up the assets. UpdateInput advances loading and counts finished steps,
 * and Draw turns that count into the bar width. Exited disposes every texture and sprite made in
 * Initialize.
 */
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    internal class LoadScreen : Screen
    {
        private const int BARWIDTH = 384;
        private const int BARHEIGHT = 8;
        private Image blankTexture;
        private Sprite backSprite;
        private Sprite frontSprite;
        private Image loadTexture;
        private Sprite loadSprite;
        private int totalassetcount;
        private int currentAssetcount;

        public LoadScreen()
        {
        }

        public override void Initialize()
        {
            Vector2 center = Helpers.GetScreenCenter();
            blankTexture = new Image(Helpers.ContentPath("content", "textures", "blank.png"));
            loadTexture = new Image(Helpers.ContentPath("content", "textures", "loading.jpg"));
            loadSprite = new Sprite(loadTexture);
            loadSprite.Position = center + new Vector2(-200f, -300f);
            backSprite = new Sprite(blankTexture);
            backSprite.Width = 386;
            backSprite.Height = 10;
            // The back sprite is two pixels wider and taller than the bar and shifted one pixel up
            // and left. That leaves a one-pixel frame around the 384x8 front bar, and both bars
            // sit 180 pixels below centre.
            backSprite.Position = center + new Vector2(-BARWIDTH / 2, -4) + new Vector2(-1,-1) + new Vector2(0,180);
            frontSprite = new Sprite(blankTexture);
            frontSprite.Width = 1;
            frontSprite.Height = BARHEIGHT;
            frontSprite.Position = center + new Vector2(-192, -4) + new Vector2(0, 180);
            Assets.screenManager.audiomanager.GenerateListing();
            // assetcount first, since it amends values to 0 first
            totalassetcount = Assets.GetAssetCount();
            Assets.SetupAssets();
        }

        private void ShowResetPopup()
        {
            Assets.screenManager.audiomanager.PlaySound("cashbeep");
            Popup popup = new Popup("SETTINGS RESET", "Holding SHIFT during startup resets the video and audio settings.");
            popup.doneEvent += DoneLoading;
            Assets.screenManager.AddScreen(popup);
        }

        private void DoneLoading(object sender, System.EventArgs e)
        {
            // Holding Shift when loading ends restores the default video, audio and player options
            // and rebuilds the window. The popup's doneEvent brings control back here, so the
            // reset repeats until Shift is released.
            if(Assets.screenManager.inputmanager.HoldShift)
            {
                Constants.optionsData.VideoWidth = 1024;
                Constants.optionsData.VideoHeight = 768;
                Constants.optionsData.fullscreen = false;
                Constants.optionsData.isNetbookMode = false;
                Constants.optionsData.soundVolume = 100;
                Constants.optionsData.musicVolume = 100;
                Constants.optionsData.playerCount = 1;
                Assets.screenManager.ChangeAppWindow(false, null);

                ShowResetPopup();
                return;
            }
            StorageManager.CreateExampleMod();
            ExitScreen();
            this.ScreenManager.AddScreen(new UpdateScreen());
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            // Each frame runs one loading step, and each step that loads something counts toward
            // the bar. The first frame where nothing loads ends the screen.
            if (LoadAsset())
            {
                currentAssetcount++;
                return;
            }
            else
            {
                DoneLoading(null, null);
            }
        }

        private bool LoadAsset()
        {
            // Loaders are tried in order, and the first that returns true ends the step. Fonts are
            // reached only once textures return false, sounds only once fonts do, and false from
            // all three means loading is finished.
            if (Assets.LoadTextures())
            {
                return true;
            }
            if (Assets.LoadFonts())
            {
                return true;
            }
            if (Assets.LoadSounds())
            {
                return true;
            }
            return false;
        }

        public override void Exited()
        {
            blankTexture.Dispose();
            backSprite.Dispose();
            frontSprite.Dispose();
            loadTexture.Dispose();
            loadSprite.Dispose();
        }

        public override void Draw(float elapsedTime)
        {
            // draw progress
            frontSprite.Width = (float)((int)((float)currentAssetcount / (float)totalassetcount * (float)BARWIDTH) - 2);
            frontSprite.Width = System.Math.Min(frontSprite.Width, BARWIDTH);
            // color transition
            frontSprite.Color = Helpers.fadeColor(new Color(188, 52, 52), Transition);
            backSprite.Color = Helpers.fadeColor(new Color(190, 190, 190), Transition);
            loadSprite.Color = Helpers.fadeColor(Color.White, Transition);
            this.ScreenManager.App.Draw(loadSprite);
            this.ScreenManager.App.Draw(backSprite);
            this.ScreenManager.App.Draw(frontSprite);
        }
    }
}
