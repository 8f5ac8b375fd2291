/*
 * Shows an animated rescued-civilians counter against a target threshold in the top-right corner
 * of the screen. AddRescued sets a new target, Update eases the shown number toward it, and Draw
 * renders the text, an icon to its left and a hover tooltip.
 */
using SFML.Graphics;

namespace TalnoNo
{
    public class CityStatusbar
    {
        const float RESCUETRANSITIONTIME = 1.0f;

        int startRescued;
        int targetRescued;
        int rescued;
        /// <summary>
        /// Progress from startRescued to targetRescued, 0 to 1.
        /// </summary>
        float rescueTransition;
        int rescuethreshold;

        public CityStatusbar(int rescueThreshold)
        {
            rescuethreshold = rescueThreshold;
        }


        public void Update(float elapsedTime)
        {
            if(rescueTransition < 1.0f) { rescueTransition = Helpers.Clamp(rescueTransition + Helpers.GetDelta(elapsedTime, RESCUETRANSITIONTIME)); }
            // The eased value is truncated: going from 10 to 20 at transition 0.55 gives 15.5,
            // shown as 15.
            rescued = (int)Helpers.Lerp(startRescued, targetRescued, rescueTransition);
        }

        public void AddRescued(int newValue)
        {
            // Restarts from the previous target, not from the number shown, so a new value during
            // an animation makes the display jump to the old target first.
            startRescued = targetRescued;
            targetRescued = newValue;
            rescueTransition = 0.0f;
        }

        public void Draw(bool drawCivTally)
        {
            int screenWidth = Constants.optionsData.VideoWidth;
            // Text is right-aligned 20 pixels from the screen edge, and the icon is placed left of
            // the measured text width plus 16 pixels.
            float posX = screenWidth - 20;

            //Civilian tally
            if (drawCivTally)
            {
                //Amount rescued text
                string totalText = string.Format("{0} OF {1} RESCUED", rescued, rescuethreshold);
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, totalText, new Vector2(posX, 14), new Color(255, 200, 0), 0.0f, TextAlign.RightCenter, 0.6f);
                int totalTextWidth = (int)Assets.screenManager.drawmanager.GetStringWidth(totalText, Assets.Fonts.din018, 0.6f);
                posX -= totalTextWidth;

                //CIV ICON PEEKING UP FROM UNDER STATUSBAR
                //Civ icon
                posX -= 16;
                Assets.screenManager.drawmanager.Draw(Sprites.civilianIcon, new Vector2(posX, 16), new Color(255, 200, 0), 0.0f, 0.75f);

                // The hover area runs from 12 pixels left of the icon to 210 pixels right of it,
                // and from the top of the screen to 5 pixels above the supply bar's bottom.
                if (Helpers.IsPointInBox((int)posX - 12, (int)posX + 210, 0, Constants.SUPPLYBAR_HEIGHT - 5, Assets.screenManager.inputmanager.MousePos.X, Assets.screenManager.inputmanager.MousePos.Y))
                {
                    Assets.screenManager.drawmanager.DrawTooltip(new string[]{
                        string.Format("Rescue at least {0} civilians.", rescuethreshold), 
                        string.Empty,
                        "Or, destroy all Zed before",
                        "nightfall to immediately",
                        "rescue everybody."
                        });
                }

            }
        }
    }
}
