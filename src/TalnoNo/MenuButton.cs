using SFML.Graphics;
using SFML.Window;

using System;

namespace TalnoNo
{
    /// <summary>
    /// This is the basic button class that's used for all menu buttons throughout the game.
    /// </summary>
    public class MenuButton
    {
        /// <summary>
        /// positionX and positionY give the button's centre. The bounds extend width / 2 and height
        /// / 2 each way, with integer division, so a width of 101 gives 50 on each side.
        /// </summary>
        public string name;
        public string label;
        protected int positionX;
        protected int positionY;
        protected int width;
        protected int height;
        protected bool isHovering;
        protected float hoverTransition;

        public int parameter1;
        public int parameter2;
        public string parameterStr1;
        public string parameterStr2;
        public UInt64 parameterUInt64_1;
        private string[] tooltip;

        //If true, play the "clicktiny" sound when the cursor moves over this button
        public bool playClickSound;

        //When false, buttons are not drawn, and not updated
        public bool active = true;

        public MenuButton(int posX, int posY, int Width, int Height, EventHandler<EventArgs> clickEvent)
        {
            this.positionX = posX;
            this.positionY = posY;
            this.width = Width;
            this.height = Height;
            this.onClick = clickEvent;
        }

        #region Fields

        /// <summary>
        /// The horizontal position of this MenuButton
        /// </summary>
        public int PositionX
        {
            get { return this.positionX; }
        }
        /// <summary>
        /// The vertical position of this MenuButton
        /// </summary>
        public int PositionY
        {
            get { return this.positionY; }
        }
        /// <summary>
        /// The width value of this MenuButton
        /// </summary>
        public int Width
        {
            get { return this.width; }
        }
        /// <summary>
        /// The height value of this MenuButton
        /// </summary>
        public int Height
        {
            get { return this.height; }
        }
        /// <summary>
        /// Returns true if this MenuButton is currently being hovered by the mouse
        /// </summary>
        public bool IsHovering
        {
            get { return this.isHovering; }
        }
        /// <summary>
        /// Indicates the current animation state for the transition from idle to active state
        /// </summary>
        public float HoverTransition
        {
            get { return this.hoverTransition; }
        }

        public string[] Tooltip
        {
            get
            {
                return this.tooltip;
            }
        }
        #endregion

        /// <summary>
        /// Event fired when the player clicks this MenuButton
        /// </summary>
        public event EventHandler<EventArgs> onClick;

        /// <summary>
        /// Set the tooltip to be displayed when hovering over this menu button
        /// </summary>
        /// <param name="tip"></param>
        public void SetTooltip(params string[] tip)
        {
            this.tooltip = tip;
        }

        /// <summary>
        /// Modifies the position of this MenuButton
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetPosition(int x, int y)
        {
            this.positionX = x;
            this.positionY = y;
        }

        /// <summary>
        /// Makes this MenuButton appear to be not selected
        /// </summary>
        public void Deselect()
        {
            this.hoverTransition = 0;
            this.isHovering = false;
        }

        /// <summary>
        /// Read user input
        /// </summary>
        /// <param name="elapsedTime">Time passed since last frame</param>
        public virtual void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            if (this.active == false)
            {
                return;
            }

            //Cursor is over this button
            if (inputManager.MousePos.X > (this.positionX - (this.width / 2)) &&
                inputManager.MousePos.X < (this.positionX + (this.width / 2)) &&
                inputManager.MousePos.Y > (this.positionY - (this.height / 2)) &&
                inputManager.MousePos.Y < (this.positionY + (this.height / 2)))
            {
                // The sound plays only on the frame the cursor enters, not while it stays over the
                // button.
                if (this.isHovering == false && this.playClickSound == true)
                {
                    Assets.screenManager.audiomanager.PlaySound("clicktiny");
                }
                this.isHovering = true;
                // The highlight rises and falls at different rates, 0.2 going in and 0.3 going
                // out.
                this.hoverTransition = Helpers.Clamp(this.hoverTransition + Helpers.GetDelta(elapsedTime, 0.2f));
                // The click fires on the left-button press frame, not on release.
                if (inputManager.MouseLeftClick)
                {
                    if (this.onClick != null)
                    {
                        DoClick();
                    }
                }
            }
            else
            {
                this.hoverTransition = Helpers.Clamp(this.hoverTransition - Helpers.GetDelta(elapsedTime, 0.3f));
                this.isHovering = false;
            }
        }

        /// <summary>
        /// User clicks the button (with left mouse selection only)
        /// </summary>
        public void DoClick()
        {
            if (this.onClick == null)
            {
                return;
            }
            // A new EventArgs is created per click. The sender is this button, so handlers can
            // read its parameter fields.
            this.onClick(this, new EventArgs());
        }

        /// <summary>
        /// Draws the debug outline of this button
        /// </summary>
        public virtual void DrawDebug()
        {

            Color col;
            if (this.isHovering == true)
            {
                col = new Color(255, 255, 255, 64);
            }
            else
            {
                col = new Color(255, 0, 0, 128);
            }
            Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(this.positionX - (this.width / 2), this.positionY - (this.height / 2)), col, 0, new Vector2(0, 0), new Vector2((float)this.width, this.height));
        }

        public virtual void DrawDebug(Color bgColor, Vector2 offset)
        {
            // Unlike the parameterless overload, this ignores active and draws regardless.
            Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(this.positionX - (this.width / 2), this.positionY - (this.height / 2)) + offset, bgColor, 0, new Vector2(0, 0), new Vector2((float)this.width, this.height));
        }

        public virtual void Draw()
        {
            this.Draw(new Vector2(0, 0), 1f);
        }

        public virtual void Draw(Vector2 offset, float transition)
        {
            if (this.active == false)
            {
                return;
            }

            Assets.screenManager.drawmanager.DrawFramedButton(this, offset, transition);
            DrawLabel(offset);
        }

        public void DrawTooltip()
        {
            if (this.active == false)
            {
                return;
            }
            if (this.tooltip == null)
            {
                return;
            }
            int x = Assets.screenManager.inputmanager.MousePos.X;
            int y = Assets.screenManager.inputmanager.MousePos.Y;

            // Uses the same strict bounds as UpdateInput. Any draw offset is not applied, so it
            // tests the unshifted position.
            if (x > PositionX - (Width / 2) &&
                x < PositionX + (Width / 2) &&
                y > PositionY - (Height / 2) &&
                y < PositionY + (Height / 2))
            {
                Assets.screenManager.drawmanager.DrawTooltip(this.tooltip);
            }
        }

        /// <summary>
        /// Draws the label on the left side of the button.
        /// </summary>
        protected void DrawLabel(Vector2 offset)
        {
            if (this.label == null)
            {
                return;
            }
            // Right-aligned to end 10 pixels left of the button's left edge, 7 pixels above its
            // centre line.
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, label, new Vector2(this.positionX - 10 - (this.width / 2), this.positionY - 7) + offset, new Color(0, 0, 0, 128),
                0f, TextAlign.RightCenter, 1.2f);
        }

    }
}
