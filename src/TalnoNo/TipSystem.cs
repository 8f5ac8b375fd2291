/*
 * Shows a bordered panel with one word-wrapped tip and previous and next arrow buttons that cycle
 * through the tips, wrapping around at both ends. The constructor only creates the buttons.
 * Activate must then run to position them, wrap every entry of Constants.TIPS and pick a random
 * starting tip. Until Activate finds at least one tip, isActive stays false and UpdateInput and
 * Draw return immediately. Draw slides the panel in from the east or south by a transition value,
 * and DrawButtons shifts the arrow icons by the same offset.
 */
using System;
using SFML.Graphics;


namespace TalnoNo
{
    public class TipSystem
    {
        /// <summary>
        /// Side length of each square button. It is also the width held back from the tip text when
        /// wrapping.
        /// </summary>
        const int BUTTONWIDTH = 20;

        int width;
        int height;
        int posX;
        int posY;

        /// <summary>
        /// Index 0 is the previous button and index 1 is the next button; DrawButtons rotates index
        /// 0's icon to point the other way.
        /// </summary>
        MenuButton[] buttons;

        string[] tipArray; // The processed tips.

        int tipIndex;

        bool isActive;

        /// <summary>
        /// Only east and south produce a slide-in offset in Draw; any other value draws the panel
        /// in place.
        /// </summary>
        Cardinal transitionDirection;

        public TipSystem()
        {
            MenuButton prevButton = new MenuButton(0, 0, BUTTONWIDTH, BUTTONWIDTH, OnClickPrev);
            prevButton.playClickSound = true;
            MenuButton nextButton = new MenuButton(0, 0, BUTTONWIDTH, BUTTONWIDTH, OnClickNext);
            nextButton.playClickSound = true;

            buttons = new MenuButton[]
            {
                prevButton,
                nextButton
            };  
        }

        /// <summary>
        /// The buttons sit side by side at the panel's top right. With PosX 100 and Width 300, the
        /// previous button is at x 365 and the next button at x 385, both at PosY + 17. The tips
        /// are rewrapped on every call, so a new width takes effect.
        /// </summary>
        public void Activate(int PosX, int PosY, int Width, int Height, Cardinal dir)
        {
            posX = PosX;
            posY = PosY;
            width = Width;
            height = Height;
            buttons[0].SetPosition(posX + 5 + width - BUTTONWIDTH * 2, posY + BUTTONWIDTH - 3);
            buttons[1].SetPosition(posX + 5 + width - BUTTONWIDTH + 0, posY + BUTTONWIDTH - 3);

            if (Constants.TIPS != null && Constants.TIPS.Length > 0)
            {
                tipArray = new string[Constants.TIPS.Length];
                for (int i = 0; i < tipArray.Length; i++)
                {
                    tipArray[i] = Assets.screenManager.drawmanager.StringWrap(Constants.TIPS[i], width - BUTTONWIDTH, Assets.Fonts.share018, 0.6f);
                }

                isActive = true;
                transitionDirection = dir;
                tipIndex = Helpers.RandInt(0, tipArray.Length);
            }

        }

        void OnClickPrev(Object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("clickselect", 0.9f);

            // Wraps from the first tip to the last.
            if (tipIndex <= 0)
                tipIndex = tipArray.Length - 1;
            else
                tipIndex--;
        }

        void OnClickNext(Object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("clickselect", 1.1f);

            // Wraps from the last tip back to the first.
            if (tipIndex >= tipArray.Length - 1)
                tipIndex = 0;
            else
                tipIndex++;
        }

        public void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            if (!isActive)
                return;

            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].UpdateInput(elapsedTime, inputManager);
            }
        }

        public void Draw(float transition)
        {
            if (!isActive)
                return;

            Vector2 drawPos = new Vector2(posX, posY);

            Vector2 transOffset = new Vector2(0,0);

            if (transitionDirection == Cardinal.east)
            {
                // The offset is computed by Helpers.PopLerp from the distance between the panel
                // and the right screen edge, with an end value of 0.
                transOffset.X = Helpers.PopLerp(Constants.optionsData.VideoWidth - posX, -30, 0, transition);
            }
            else if (transitionDirection == Cardinal.south)
            {
                transOffset.Y = Helpers.PopLerp(Constants.optionsData.VideoHeight - posY, -30, 0, transition);
            }

            drawPos += transOffset;

            // The black fill is a blank sprite stretched to the panel size; the border is drawn
            // over it at the same shifted position.
            Assets.screenManager.drawmanager.Draw(Sprites.blank, drawPos, Color.Black, 0.0f, new Vector2(0, 0), new Vector2(width, height));
            Assets.screenManager.drawmanager.DrawBorder((int)drawPos.X, (int)drawPos.Y, width, height, Constants.UI_BUTTONIDLEGLOW);

            // Tip numbers are shown one-based.
            string tipHeading = string.Format("Asa Willingdon's Smasher Tip #{0}", tipIndex + 1);

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, tipHeading, new Vector2(drawPos.X + 10, drawPos.Y + 5), new Color(212, 212, 212), 0, TextAlign.leftTop, 0.6f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, tipArray[tipIndex], new Vector2(drawPos.X + 10, drawPos.Y + 25), new Color(160,160,160), 0, TextAlign.leftTop, 0.6f);

            DrawButtons(transOffset);
        }

        void DrawButtons(Vector2 offset)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                Color buttonColor = buttons[i].IsHovering ? Color.White : Constants.UI_BUTTONIDLE;

                float iconScale = buttons[i].IsHovering ? 0.9f : 0.8f;

                float iconRotate = 0.0f;
                
                // Rotating 3.14 radians turns the shared play icon about half a turn for the
                // previous button.
                if (i <= 0)
                    iconRotate = 3.14f;
                    
                // The button positions set by Activate do not include the slide offset, so the
                // offset is added here for drawing only.
                Vector2 buttonPos = new Vector2(buttons[i].PositionX, buttons[i].PositionY) + offset;

                Assets.screenManager.drawmanager.Draw(Sprites.helicopter.play, buttonPos, buttonColor, iconRotate, iconScale);
            }
        }
    }
}
