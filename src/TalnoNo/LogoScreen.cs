/*
 * Shows an opening logo that scales up and fades in, then replaces itself with the title screen.
 * Two timers run side by side in UpdateInput. logoTransition drives the logo and caption scale in
 * Draw, while screenTransition decides when to leave. Enter, Esc or a left click skip straight to
 * the title screen.
 */
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo {
    class LogoScreen : Screen {

        /// <summary>
        /// Shorter than LOGOTIME, so the screen leaves at 7.7 seconds, before logoTransition
        /// reaches 1 and the logo reaches its full size.
        /// </summary>
        const float SCREENTIME = 7.7f;
        const float LOGOTIME = 8.0f;

        private float screenTransition;
        private float logoTransition;

        public LogoScreen() {
        }

        /// <summary>
        /// Handle inputs.
        /// </summary>
        public override void UpdateInput(float elapsedTime, InputManager inputManager) {
            if (inputManager.PressEnter || inputManager.MouseLeftClick || inputManager.PressEsc) {
                GotoTitlescreen();
            }

            logoTransition = Helpers.Transition(elapsedTime, logoTransition, LOGOTIME);

            screenTransition = Helpers.Transition(elapsedTime, screenTransition, SCREENTIME);
            if (screenTransition >= 1) {
                GotoTitlescreen();
            }
        }

        /// <summary>
        /// Closes this screen and pushes a new TitleScreen onto the ScreenManager.
        /// </summary>
        void GotoTitlescreen() {
            ExitScreen();
            this.ScreenManager.AddScreen(new TitleScreen());
        }

        public override void Draw(float elapsedTime) {
            if (Transition < 1) {
                // A white overlay that clears as the screen's own Transition rises from 0 to 1.
                Color gray = Helpers.Lerp(Color.White, new Color(255, 255, 255, 0), Transition);
                this.ScreenManager.drawmanager.DrawFade(gray);
            }

            Color logoFade = Helpers.fadeColor(new Color(207, 77, 41), Transition);
            float logoSize = Helpers.Lerp(0.8f, 1.0f, logoTransition);
            
            this.ScreenManager.drawmanager.Draw(Sprites.teltavelLogo, Helpers.GetScreenCenter(), logoFade, 0, logoSize);

            this.ScreenManager.drawmanager.DrawString(Assets.Fonts.din036, "GAMES", Helpers.GetScreenCenter() + new SFML.Graphics.Vector2(60, 20),
                Helpers.fadeColor(Color.Black, Transition), 0, TextAlign.leftTop, Helpers.Lerp(1.2f, 1.3f, logoTransition));
        }
    }
}
