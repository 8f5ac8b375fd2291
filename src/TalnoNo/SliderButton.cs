/*
 * A horizontal slider button: a left press inside its box starts a drag, and while dragging, the
 * mouse X within an inset track sets a 0–1 fraction that Draw uses to place the bar sprite. Each
 * change plays a pitch-scaled click and calls DoClick, so the owner can read SliderTransition.
 * SetSliderTransition seeds the fraction from a current/maximum pair.
 */
using System.Drawing;
using SFML.Window;
using SFML.Graphics;

namespace TalnoNo
{
    public class SliderButton : MenuButton
    {
        // Transition amount (0-1f)
        float sliderTransition;
        /// <summary>
        /// Holds the fraction from the last change, so clicks fire only on frames where the value
        /// actually moves.
        /// </summary>
        float lastSliderTransition;

        /// <summary>
        /// Set by a press inside the box and cleared on release, so the drag continues after the
        /// mouse leaves the box.
        /// </summary>
        bool isActive;
        float chimeTimer;

        public SliderButton(int centerX, int centerY, int Width, int Height, System.EventHandler<System.EventArgs> clickEvent)
            : base(centerX, centerY, Width, Height, clickEvent)
        {

        }

        public float SliderTransition
        {
            get
            {
                return sliderTransition;
            }
        }


        public void SetSliderTransition(float curAmount, float maxAmount)
        {
            // For example, 30 of 100 gives 0.3, which puts the bar 30% of the way along the track.
            this.sliderTransition = curAmount / maxAmount;
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            System.Drawing.Rectangle sliderBounds = GetSliderBoundary();

            bool containsPos = false;

            // The hit test uses the whole button box, not the inset track, and its strict
            // comparisons exclude the border pixels.
            if (inputManager.MousePos.X > positionX - width / 2 &&
                inputManager.MousePos.X < positionX + width / 2 &&
                inputManager.MousePos.Y > positionY - height / 2 &&
                inputManager.MousePos.Y < positionY + height / 2)
            {

                containsPos = true;
            }

            // only accept input when mouse down then picked, not dragging
            if (containsPos && inputManager.MouseLeftClick)
            {
                this.isActive = true;
            }
            else if (inputManager.MouseLeftJustReleased)
            {
                this.isActive = false;
            }


            if (containsPos)
                this.hoverTransition = Helpers.Transition(elapsedTime, hoverTransition, 0.2f);
            else
                this.hoverTransition = Helpers.Transition(elapsedTime, hoverTransition, -0.2f);

            if (!isActive)
                return;

            // For example, a track at X=114 that is 200 wide, with the mouse at 214, gives 100/200
            // = 0.5; positions left or right of the track clamp to 0 or 1.
            float relativePos = (float)(inputManager.MousePos.X - sliderBounds.X);
            if (relativePos < 0)
                relativePos = 0;

            sliderTransition = Helpers.Clamp(relativePos / (float)sliderBounds.Width, 0, 1f);

            if (lastSliderTransition != sliderTransition)
            {
                // The countdown runs only on frames where the value changes, so a steady drag
                // chimes at most about every 0.1 seconds.
                chimeTimer -= elapsedTime;
                if (chimeTimer <= 0f)
                {
                    chimeTimer = 0.1f;
                    // Pitch runs from 0.75 when empty to 1.5 when full; 0.5 gives 1.125.
                    float pitch = Helpers.Lerp(0.75f, 1.5f, sliderTransition);
                    Assets.screenManager.audiomanager.PlaySound("clickselect", pitch);
                }
                lastSliderTransition = sliderTransition;
                // DoClick runs on every change, even when the chime is skipped.
                DoClick();
            }
        }

        public System.Drawing.Rectangle GetSliderBoundary()
        {
            System.Drawing.Rectangle result = new System.Drawing.Rectangle(positionX - width / 2,
                                             positionY - height / 2,
                                             width,
                                             height);
            // Narrows the width by 28 and moves X right by 14, so a 228-wide button gets a
            // 200-wide track.
            result.Inflate(-14, 0); // take out 14 px on each side

            return result;
        }

        public override void Draw(Vector2 offset, float transition)
        {
            Assets.screenManager.drawmanager.DrawFramedButton(this, offset, false, Constants.UI_BUTTONIDLE, Constants.UI_BUTTONIDLEGLOW, 1f);

            System.Drawing.Rectangle sliderBounds = GetSliderBoundary();
            int sliderLeft = sliderBounds.X;
            int sliderRight = sliderBounds.X + sliderBounds.Width;
            float sliderPos = Helpers.Lerp((float)sliderLeft, (float)sliderRight, sliderTransition);

            Assets.screenManager.drawmanager.Draw(Sprites.menu.sliderBar,
                new Vector2(sliderPos, positionY) + offset,
                new SFML.Graphics.Color(255, 210, 0),
                0f,
                Helpers.Lerp(0.9f, 1f, HoverTransition));

            DrawLabel(offset);
        }

    }
}
