#region DESCRIPTION
//shows every font at an adjustable size
#endregion

using System;
using System.Linq;
using SFML.Graphics;
using SFML.Window;
using System.Media;

namespace TalnoNo
{
    /// <summary>
    /// Draws a sample line in every font at one shared, adjustable scale, with vertical scrolling.
    /// </summary>
    class FontViewer: Screen
    {

        int offset = 0;
        float fontSize = 1f;

        public FontViewer()
        {
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {

            if (inputManager.PressRight)
            {
                if (inputManager.HoldControl)
                {
                    // Ctrl switches the step from 0.1 to 0.01. Growth has no upper bound, while
                    // shrinking stops at 0.01.
                    fontSize += 0.01f;
                }
                else
                {
                    fontSize += 0.1f;
                }
            }

            if (inputManager.PressLeft)
            { 
                if (inputManager.HoldControl)
                {
                    fontSize = Math.Max(fontSize - 0.01f, 0.01f);
                }
                else
                {
                    fontSize = Math.Max(fontSize - 0.1f, 0.01f);
                }
            }

            if (inputManager.PressUp)
            {
                offset += 100;
            }

            if (inputManager.PressDown)
            {
                offset -= 100;
            }

            // Rounding to two places each frame keeps repeated float steps from accumulating error
            // in the displayed size.
            fontSize = (float)Math.Round(fontSize, 2);

            if (inputManager.PressEsc)
            {
                ExitScreen();
            }
        }

        

        public override void Draw(float elapsedTime)
        {
            int num = Enum.GetValues(typeof(Assets.Fonts)).Length;

            ScreenManager.drawmanager.DrawFade(Color.White);

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, "FONT VIEWER    RIGHT/LEFT = RESIZE FONT     CTRL = SIZE FINE TUNE     UP/DOWN = SCROLL",
                new Vector2(10, 10), new Color(32, 96, 32), 0, TextAlign.leftTop, 0.6f);

            // Lines start at y 30 plus the scroll offset and step 45 pixels whatever the font
            // size, so large sizes can overlap.
            Vector2 pos = new Vector2(30, 30 + offset);
            for (int i = 0; i < num; i++)
            {
                // Casting 0 through count − 1 to Assets.Fonts reaches every font only while the
                // enum's values run from 0 without gaps.
                ScreenManager.drawmanager.DrawString((Assets.Fonts)i, "Font: " + ((Assets.Fonts)i).ToString() + "  Size: " + fontSize + "  The quick brown fox jumped over the lazy dog", pos, 
                    Color.Black, 0, TextAlign.leftTop, fontSize);
                pos.Y += 45;
            }

        }
    }
}
