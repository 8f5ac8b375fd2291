/*
 * Keeps a screen's MenuButton array and forwards input updates and draw calls to each button in
 * array order. When the array is null or empty, both passes do nothing.
 */
using SFML.Graphics;

namespace TalnoNo
{
    class MenuScreen : Screen
    {
        protected MenuButton[] menuButtons;
        public MenuScreen()
        {

        }

        public MenuButton[] menubuttons
        {
            get { return this.menuButtons; }
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            if (this.menuButtons == null)
            {
                return;
            }

            if (this.menuButtons.Length <= 0)
            {
                return;
            }

            for (int i = 0; i < this.menuButtons.Length; i++)
            {
                this.menuButtons[i].UpdateInput(elapsedTime, inputManager);
            }

        }

        /// <summary>
        /// Stores the caller's array itself, not a copy, so later changes to its elements affect
        /// both passes.
        /// </summary>
        public void SetButtons(MenuButton[] buttons)
        {
            this.menuButtons = buttons;
        }

        /// <summary>
        /// Draws each button with the given offset and a transition of 1.
        /// </summary>
        public void DrawButtons(float elapsedTime, Vector2 offset)
        {
            if (this.menuButtons == null)
            {
                return;
            }

            if (this.menuButtons.Length <= 0)
            {
                return;
            }

            for (int i = 0; i < this.menuButtons.Length; i++)
            {
                this.menuButtons[i].Draw(offset, 1f);
            }
        }
    }
}
