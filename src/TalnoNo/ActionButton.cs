/*
 * Clickable toolbar button that hit-tests the mouse against the centred frame sprite, raises
 * Selected on a left click while hovered, and draws itself with an optional icon and a hover
 * tooltip. The constructor measures the tooltip text once, so UpdateBaseInput and Draw only reuse
 * toolboxWidth and toolboxHeight. The position fields start at zero, so hit-testing and drawing
 * use the origin until SetPosition is called.
 */
using System;

using SFML.Window;

namespace TalnoNo
{
    public class ActionButton
    {
        public event EventHandler<EventArgs> Selected;

        private int positionX;
        private int positionY;
        /// <summary>
        /// Tooltip lines. Element 0 is drawn as a heading in UICOLOR and later elements in white.
        /// </summary>
        private string[] name;
        private bool isHovering;
        private SpriteData img;
        private bool isActive;
        private int toolboxWidth;
        private int toolboxHeight;

        /// <summary>
        /// Shown as "[hotkey]" in the tooltip's top-right corner. A null value hides it.
        /// </summary>
        private string hotkeyStr;

        public ActionButton(string[] Name, string hotkey)
        {
            name = Name;
            hotkeyStr = hotkey;
            isActive = true;

            // The widest line at scale 0.6 sets the box width. The height is measured from all
            // lines joined with a newline after each, so two lines produce "a\nb\n".
            string str = string.Empty;
            for(int i = 0; i < name.Length; i++)
            {
                str += name[i] + '\n';
                int w = (int)Assets.screenManager.drawmanager.GetStringWidth(name[i], Assets.Fonts.share018, 0.6f);
                if (w > toolboxWidth)
                {
                    toolboxWidth = w;
                }
            }
            toolboxHeight = (int)Assets.screenManager.drawmanager.GetStringHeight(str, Assets.Fonts.share018, 0.6f);
        }

        public SpriteData image
        {
            get
            {
                return img;
            }
        }

        public bool IsActive
        {
            get
            {
                return isActive;
            }
        }

        public void SetPosition(int x, int y)
        {
            positionX = x;
            positionY = y;
        }

        public void SetSprite(SpriteData spr)
        {
            img = spr;
        }

        public void SetActive(bool active)
        {
            isActive = active;
        }

        public void UpdateBaseInput(InputManager inputManager)
        {
            // Uses strict bounds around the centre: with a 64-px-wide frame at x 100, the button
            // is hovered only for mouse x from 69 to 131.
            if( inputManager.MousePos.X > positionX - Sprites.menu.actionButtonFrame.rectangle.Width / 2 &&  inputManager.MousePos.X  < positionX + Sprites.menu.actionButtonFrame.rectangle.Width / 2 &&
                inputManager.MousePos.Y > positionY - Sprites.menu.actionButtonFrame.rectangle.Height / 2 &&  inputManager.MousePos.Y < positionY + Sprites.menu.actionButtonFrame.rectangle.Height / 2)
            {
                 isHovering = true;
            }
            else
            {
                isHovering = false;
            }

            // Clicks raise Selected whether or not the button is active. isActive only changes the
            // colours used in Draw.
            if (inputManager.MouseLeftClick && isHovering)
            {
                OnSelectEntry();
            }
        }

        /// <summary>
        /// Raises Selected with this button as sender, and does nothing when there are no
        /// subscribers.
        /// </summary>
        protected internal virtual void OnSelectEntry()
        {
            if (Selected == null)
            {
                return;
            }

            Selected(this, new EventArgs());
        }

        /// <summary>
        /// Layers are drawn in this order: frame, tinted face, tooltip, then the icon on top.
        /// </summary>
        public void Draw()
        {
            Assets.screenManager.drawmanager.Draw(Sprites.menu.actionButtonFrame, new SFML.Graphics.Vector2(positionX, positionY),
                SFML.Graphics.Color.White, 0, 1.0f);

            SFML.Graphics.Color backColor;


            if (isActive)
            {
                backColor = Constants.ACTIONBUTTONCOLOR;
            }
            else
            {
                // Inactive buttons get a mid-grey face instead of ACTIONBUTTONCOLOR.
                backColor = new SFML.Graphics.Color(128, 128, 128);
            }
            
            Assets.screenManager.drawmanager.Draw(Sprites.menu.actionButton, new SFML.Graphics.Vector2(positionX, positionY),
                backColor, 0, 1.0f);


            
            if (isHovering && name != null)
            {
                SFML.Graphics.Vector2 toolBoxPosition = new SFML.Graphics.Vector2(positionX, positionY);
                toolBoxPosition.X -= 14;
                // Lifts the tooltip fully above the button by its own height, plus half of
                // BARHEIGHT, plus a 20 px gap.
                toolBoxPosition.Y -= toolboxHeight + (Constants.BARHEIGHT / 2) + 20;


                // The background and border start 5 px left of the text and are 10 px larger than
                // the measured text in each dimension, padding it.
                Assets.screenManager.drawmanager.Draw(Sprites.blank, toolBoxPosition + new SFML.Graphics.Vector2(-5, 0),
                    SFML.Graphics.Color.Black, 0, new SFML.Graphics.Vector2(0, 0), new SFML.Graphics.Vector2(toolboxWidth + 10, toolboxHeight + 10));
                Assets.screenManager.drawmanager.DrawBorder((int)toolBoxPosition.X - 5, (int)toolBoxPosition.Y, toolboxWidth + 10, toolboxHeight + 10,
                    SFML.Graphics.Color.White);

                //if has hotkey, render it
                //*** Draw HOTKEY ***
                if (hotkeyStr != null)
                {
                    // Right-aligned at the text's right edge, so it shares the first row with the
                    // heading.
                    Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, String.Format("[{0}]", hotkeyStr), toolBoxPosition + new SFML.Graphics.Vector2(toolboxWidth, 0),
                        new SFML.Graphics.Color(128,128,128), 0, TextAlign.RightTop, 0.6f);
                }

                for (int i = 0; i < name.Length; i++)
                {
                    SFML.Graphics.Color color = i > 0 ? SFML.Graphics.Color.White : Constants.UICOLOR;

                    Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, name[i], toolBoxPosition, color,
                        0, TextAlign.leftTop, 0.6f);
                    // Uses a fixed 19 px line step, independent of the measured toolboxHeight.
                    toolBoxPosition.Y += 19;
                }
            }



            if (img != null)
            {
                // The icon is black when active and dark grey when inactive.
                SFML.Graphics.Color color = isActive ? SFML.Graphics.Color.Black : new SFML.Graphics.Color(64,64,64);

                Assets.screenManager.drawmanager.Draw(img, new SFML.Graphics.Vector2(positionX, positionY),
               color, 0, 1.0f);
            }


        }
    }
}
