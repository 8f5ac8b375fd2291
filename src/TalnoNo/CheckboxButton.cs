/*
 * A menu button with an on/off state and an animated check mark. Each frame UpdateInput hit-tests
 * the mouse, eases the hover and check animation values, and on a left click plays a sound, flips
 * the state and calls DoClick. Draw reads those values to tint the button and to scale and turn
 * the mark.
 */
using System;

using SFML;
using SFML.Window;
using SFML.Audio;
using SFML.Graphics;

namespace TalnoNo
{
    public class CheckboxButton : MenuButton
    {
        /// <summary>
        /// Logical state; checkTransition follows it over later frames.
        /// </summary>
        bool isChecked;
        /// <summary>
        /// Mark animation value; the mark is drawn only while it is above zero.
        /// </summary>
        float checkTransition;

        public CheckboxButton(int centerX, int centerY, int Width, int Height, EventHandler<EventArgs> clickEvent)
            : base(centerX,centerY,Width,Height,clickEvent)
        {

        }

        public bool IsChecked
        {
            get { return this.isChecked; }
        }
        /// <summary>
        /// Sets the state with no sound and no DoClick; the mark then animates to match during
        /// later UpdateInput calls.
        /// </summary>
        public void SetCheck(bool value)
        {
            this.isChecked = value;
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            if (!this.active)
                return;

            // Box centred on the position with strict bounds: positionX 100 with width 40 accepts
            // X strictly between 80 and 120, so a point exactly on the edge counts as outside.
            if (inputManager.MousePos.X > this.positionX - this.width / 2 && inputManager.MousePos.X < this.positionX + this.width / 2 && inputManager.MousePos.Y > this.positionY - this.height / 2 && inputManager.MousePos.Y < this.positionY + this.height / 2)
            {
                this.isHovering = true;
                // Rises with rate argument 0.2 and falls with 0.3, clamped in both directions.
                this.hoverTransition = Helpers.Clamp(this.hoverTransition + Helpers.GetDelta(elapsedTime, 0.2f));
            }
            else
            {
                this.hoverTransition = Helpers.Clamp(this.hoverTransition - Helpers.GetDelta(elapsedTime, 0.3f));
                this.isHovering = false;
            }

            if (isChecked)
            {
                this.checkTransition = Helpers.Transition(elapsedTime, this.checkTransition, 1.0f / 4f);
            }
            else
            {
                this.checkTransition = Helpers.Transition(elapsedTime, this.checkTransition, -1.0f / 5f);
            }

            if (this.isHovering && inputManager.MouseLeftClick)
            {
                // The sound follows the state before the toggle, and the toggle comes before
                // DoClick, so the click handler reads the new IsChecked.
                if ( this.isChecked )
                    Assets.screenManager.audiomanager.PlaySound("minedelete");
                else
                    Assets.screenManager.audiomanager.PlaySound("clickselect");

                this.isChecked = !this.isChecked;
                this.DoClick();
            }
        }

        public override void Draw(Vector2 offset, float transition)
        {
            const float CHECKZOOM = 1.4f;

            if (!this.active)
                return;

            Assets.screenManager.drawmanager.Draw(
                Sprites.menu.checkboxFrame,
                new Vector2(this.positionX, this.positionY) + offset,
                Color.White,
                0.0f, 1.0f);

            Color c = Helpers.Lerp(Constants.UI_BUTTONIDLE, Constants.UI_BUTTONIDLEGLOW, this.hoverTransition);
            Assets.screenManager.drawmanager.Draw(
                Sprites.menu.checkboxButton,
                new Vector2(this.positionX, this.positionY) + offset,
                c,
                0.0f, 1.0f);

            const int diameter = 48;

            // Shadow and highlight sit at opposite corners of a 48-pixel square around the centre,
            // pulled 3 pixels in: 48 / 2 - 3 gives 21 pixels each way.
            Assets.screenManager.drawmanager.Draw(Sprites.menu.buttonShadow,
                new Vector2(this.PositionX - diameter / 2 + 3, this.PositionY + diameter / 2 - 3) + offset,
                new Color(0, 0, 0, 128), 0.0f, 0.8f, TextAlign.leftBottom, new Vector2(0f, 0f));
            Assets.screenManager.drawmanager.Draw(Sprites.menu.buttonHighlight,
                new Vector2(this.PositionX + diameter / 2 - 3, this.PositionY - diameter / 2 + 3) + offset,
                new Color(255, 255, 255, 160), 0.0f, 0.8f, TextAlign.RightTop, new Vector2(0f, 0f));


            // PopLerp grows the mark from 0 through CHECKZOOM to 1 while the rotation goes from
            // 0.5 to 0 as checkTransition rises.
            if (this.checkTransition > 0f)
            {
                //pop
                float zoom = Helpers.PopLerp(0f, CHECKZOOM, 1f, this.checkTransition);

                float rotation = Helpers.Lerp(0.5f, 0f, this.checkTransition);

                Assets.screenManager.drawmanager.Draw(
                    Sprites.menu.checkboxMark,
                    new Vector2(this.positionX, this.positionY) + offset,
                    Constants.UICOLOR,
                    rotation, zoom);
            }

            this.DrawLabel(offset);
        }
    }
}
