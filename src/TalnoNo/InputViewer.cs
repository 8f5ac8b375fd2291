#region DESCRIPTION
//displays info about the keyboard
#endregion

using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    /// <summary>
    /// Shows the last character typed and every key currently held, polled from the SFML window.
    /// </summary>
    class InputViewer : Screen
    {
        private bool[] keyboardState;

        /// <summary>
        /// Key codes 0 to 319 are polled, and keyboardState has one slot per code.
        /// </summary>
        int MAXKEYBOARDKEYS = 320;

        int curKey = -1;
        string unicode = string.Empty;


        public InputViewer()
        {
            keyboardState = new bool[MAXKEYBOARDKEYS];

            // Subscribes to the window's TextEntered event, so typed characters arrive through
            // UpdateTextEvent outside the UpdateInput cycle.
            Assets.screenManager.App.TextEntered += UpdateTextEvent;
        }


        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            if (inputManager.PressEsc)
            {
                ExitScreen();
            }

            // Each frame rebuilds the whole state array from IsKeyDown, so it reflects keys held
            // right now rather than new presses.
            for (int i = 0; i < MAXKEYBOARDKEYS; i++)
            {
                if (Assets.screenManager.App.Input.IsKeyDown((KeyCode)i))
                {
                    keyboardState[i] = true;
                }
                else
                {
                    keyboardState[i] = false;
                }
            }
        }


        private void UpdateTextEvent(object sender, SFML.Window.TextEventArgs e)
        {

            // Keeps the full text of the event, while curKey ends up as the numeric code of its
            // last character; typing A, for example, gives 65.
            unicode = e.Unicode;
            
            for (int i = 0; i < e.Unicode.Length; i++)
            {
                char c = e.Unicode[i];
                curKey = c;
            }

        }
        

        public override void Draw(float elapsedTime)
        {
            ScreenManager.drawmanager.DrawFade(Color.White);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din036, "input viewer      press ESC to exit.", new Vector2(50, 50), Color.Black, 0, TextAlign.leftTop, 1.2f);
            
            // Until the first text event arrives, curKey is -1 and only the header is drawn, with
            // no held keys listed.
            if (curKey < 0)
                return;

            string key = string.Format("Key: {0}",curKey);

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid099, key, new Vector2(50, 80), Color.Black, 0, TextAlign.leftTop, 3f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid099, "unicode: " + unicode, new Vector2(50, 180), Color.Black, 0, TextAlign.leftTop, 3f);
            
            int j = 100;
            for (int i = 0; i < keyboardState.Length; i++)
            {
                if (keyboardState[i])
                {
                    string keyName = string.Empty;
                    try
                    {
                        // For codes that KeyCode does not define, Enum.ToString returns the number
                        // as text.
                        keyName = ((KeyCode)i).ToString();
                    }
                    catch
                    {
                    }

                    string s = string.Format("pressed: {0}       {1}", i, keyName);

                    // Held keys are listed from y 100 downward, 30 pixels per entry.
                    Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, s, new Vector2(450, j), 
                        string.IsNullOrEmpty(keyName) ? Color.Black : new Color(255, 160, 0), 0, TextAlign.leftTop, 1.2f);
                    j += 30;
                }
            }
        }
    }
}
