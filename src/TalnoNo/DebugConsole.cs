/*
 * Keeps up to 256 numbered debug messages in a fixed array and draws them on screen as red text
 * over black strips. AddMessage appends to the array and advances currentIndex. UpdateInput reads
 * control-key combinations from an InputManager to clear the list or change the vertical scroll
 * offset. Draw uses currentIndex and offset, and only draws while ShowMessages is on.
 */
using System;
using SFML.Graphics;
using SFML.Window;
using SFML.Audio;

namespace TalnoNo
{
    public class DebugConsole
    {
        #region Variables

        private const int MAXMESSAGES = 256;

        private string[] messages;
        private int currentIndex;
        private bool showMessages;
        /// <summary>
        /// Vertical scroll in pixels applied to every drawn line; the scroll code keeps it at zero
        /// or below.
        /// </summary>
        private int offset;

        #endregion

        #region Properties

        public bool ShowMessages
        {
            get { return showMessages; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// DebugConsole constructor
        /// </summary>
        public DebugConsole()
        {
            messages = new string[MAXMESSAGES];
        }

        /// <summary>
        /// Toggles console messages
        /// </summary>
        /// <param name="value">State</param>
        public void SetShow(bool value)
        {
            showMessages = value;
        }

        /// <summary>
        /// Adds a message
        /// </summary>
        /// <param name="text">Message content</param>
        public void AddMessage(string text)
        {
            //disregard
            if (currentIndex >= messages.Length)
            {
                // Once all 256 slots are used, the last slot is overwritten with this notice and
                // the new text is dropped, so Draw shows 255 messages followed by the notice.
                messages[MAXMESSAGES - 1] = "*** Console message limit exceeded! ***";
                return;
            }

            // Numbering starts at 1, so the third message is stored at index 2 as "3. text".
            messages[currentIndex] = (currentIndex + 1) + ". " + text;
            currentIndex++;
        }

        /// <summary>
        /// Updates key inputs for scrolling and display
        /// </summary>
        /// <param name="inputManager">InputManager</param>
        public void UpdateInput(InputManager inputManager)
        {
            if (inputManager.HoldControl )
            {
                //remove messages
                if (inputManager.PressC)
                {
                    // Resetting the index along with the array makes numbering restart at 1.
                    currentIndex = 0;
                    messages = new string[MAXMESSAGES];
                }

                //scroll
                if (inputManager.PressUp)
                {
                    // Each press moves 150 pixels and the result is capped at 0, so scrolling up
                    // goes -300, -150, 0 and then stays at 0; scrolling down goes 0, -150, -300
                    // with no lower limit.
                    offset = Math.Min(offset + 150, 0);
                }
                else if (inputManager.PressDown)
                {
                    offset = Math.Min(offset - 150, 0);
                }
                else if (inputManager.PressHome)
                {
                    offset = 0;
                }
            }
        }

        /// <summary>
        /// Render console
        /// </summary>
        public void Draw()
        {
            int i;

            // With no messages, even the header line is skipped.
            if (currentIndex <= 0) { return; }
            
            //display
            if (showMessages)
            {
                //draw
                string s = "Debug console  press ctrl+c to clear messages " +
                            "  press ctrl+up/down to scroll";

                //shadow
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, s,
                    new Vector2(21, 1 + offset), Color.Black, 0, TextAlign.leftTop, 0.6f);

                //text
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, s,
                    new Vector2(20, 0 + offset), new Color(255, 100, 100), 0, TextAlign.leftTop, 0.6f);

                //messages
                Vector2 pos = new Vector2(20, 20 + offset);
                // Each message gets a 24-pixel row starting at y = 20 + offset. Its black strip is
                // measured with the same font and 0.6 scale as the text, so the strip matches the
                // text width.
                for (i = 0; i < currentIndex; i++)
                {
                    //black bkg
                    float w = Assets.screenManager.drawmanager.GetStringWidth(
                        messages[i], Assets.Fonts.share018, 0.6f);

                    Assets.screenManager.drawmanager.Draw(Sprites.blank, pos,
                        Color.Black, 0f, new Vector2(0, 0), new Vector2(w, 24));

                    //red text
                    Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018,
                        messages[i], pos, new Color(255, 100, 100), 0, TextAlign.leftTop, 0.6f);

                    pos.Y += 24;
                }
            }             
        }

        #endregion
    }
}
