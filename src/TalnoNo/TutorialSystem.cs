/*
 * Shows first-time hints on the CityScape. While active, Update picks one of three stages from
 * control box mode 0: placing the landing zone, clicking the helicopter button, or clicking Done.
 * On each stage change it swaps the text segments and colours and restarts the fade, and it
 * switches itself off once the city enters the action state. Draw renders a dark bar with the
 * coloured text in the middle of the screen, plus a bobbing pointer arrow for the two click
 * stages. It draws nothing when inactive, when cityState is 0, or when the zedtips option is off.
 */
using System.Linq;
using SFML.Graphics;

namespace TalnoNo
{
    public class TutorialSystem
    {
        private enum TutorialState
        {
            none = 0,
            clickHeli = 1,
            placeHeli = 2,
            clickDone = 3,
        }

        /// <summary>
        /// Size in pixels of the dark text bar; Draw centres it using half these values.
        /// </summary>
        private const int BARHEIGHT = 52;
        private const int BARWIDTH = 600;

        protected CityScape cityscape;
        private string[] tutorialString;

        private Color[] textColors;

        /// <summary>
        /// Set through Activate and cleared by Update once the action phase starts.
        /// </summary>
        protected bool isActive;
        float fadeTransition;

        private TutorialState tutorialState;

        public TutorialSystem(CityScape city)
        {
            cityscape = city;
        }

        public void Activate(bool value)
        {
            isActive = value;
        }

        public virtual void Update(float elapsedTime)
        {
            if (!isActive)
            {
                return;
            }

            // Drives the pop-in animation for both the bar and the arrow.
            fadeTransition = Helpers.Transition(elapsedTime, fadeTransition, 0.3f);

            if (cityscape.cityState == CityScape.CityScapeState.action)
            {
                isActive = false;
                return;
            }

            // Checked in order: mode 0 active means placing, otherwise not ready means clicking
            // the helicopter, otherwise ready means clicking Done.
            if (cityscape.controlbox.isModeActive(0))
            {
                // The guard keeps the arrays from being rebuilt and the fade from restarting every
                // frame while the stage holds.
                if (tutorialState != TutorialState.placeHeli)
                {
                    tutorialState = TutorialState.placeHeli;
                    fadeTransition = 0f;
                    // The text and colour arrays are parallel, one colour per segment.
                    tutorialString = new string[4] { "Place the ", "landing zone ", "away from ", "Zed" };
                    textColors = new Color[4] { Color.White, Constants.UICOLOR, Color.White, Constants.ZOMBIECOLOR };
                }
                
            }
            else if (!cityscape.controlbox.ReadyForAction(0))
            {
                if (tutorialState != TutorialState.clickHeli)
                {
                    tutorialState = TutorialState.clickHeli;
                    fadeTransition = 0f;
                    tutorialString = new string[3] { "Click the ", "Evac Helicopter ", "button" };
                    textColors = new Color[3] { Color.White, Constants.UICOLOR, Color.White };
                }
            }
            else if (cityscape.controlbox.ReadyForAction(0))
            {
                if (tutorialState != TutorialState.clickDone)
                {
                    tutorialState = TutorialState.clickDone;
                    fadeTransition = 0f;
                    tutorialString = new string[3] { "Good! Click the ", "Done ", "button" };
                    textColors = new Color[3] { Color.White, new Color(255, 70, 70), Color.White };
                }
            }
            else
            {
                tutorialString = null;
            }


        }

        public virtual void Draw()
        {
            if (!isActive)
            {
                return;
            }

            if (cityscape.cityState == 0)
            {
                return;
            }
            if (!Constants.optionsData.zedtips)
            {
                return;
            }

            Vector2 offset = new Vector2(0, 0);
            // The vertical pop offset applies only while fading in; after that the bar rests at
            // its base position.
            if (fadeTransition < 1f)
            {
                offset.Y = Helpers.PopLerp(40, -20, 0, fadeTransition);
            }

            // At 1280x720 this gives a top-left corner of (340, 334), since 1280 / 2 - 300 = 340
            // and 720 / 2 - 26 = 334.
            Vector2 bgPoint = new Vector2(Constants.optionsData.VideoWidth / 2 - BARWIDTH / 2, Constants.optionsData.VideoHeight / 2 - 26);

            Assets.screenManager.drawmanager.Draw(
                            Sprites.tutorialBG,
                            bgPoint + offset,
                            new Color(0, 0, 0, 192), 0, new Vector2(0, 0), new Vector2(BARWIDTH, BARHEIGHT));

            if (tutorialString != null)
            {
                // Text is centred on screen, raised 7 pixels to sit inside the bar.
                Assets.screenManager.drawmanager.DrawColoredText(Helpers.GetScreenCenter() + new Vector2(0, -7) + offset, tutorialString, textColors, Assets.Fonts.accid036, 1.2f);
            }

            if (tutorialState == TutorialState.clickHeli)
            {
                float yOffset = Helpers.Pulse(12f, 8f);
                float rotOffsett = Helpers.Pulse(0.05f, 8f);

                // Positions the pointer from Constants.BARHEIGHT (the bottom UI bar), not from
                // this class's own BARHEIGHT, with its scale popping in on the same fade.
                Assets.screenManager.drawmanager.Draw(
                         Sprites.tut_arrow1,
                         new Vector2(Constants.optionsData.VideoWidth / 2 - 320, Constants.optionsData.VideoHeight - Constants.BARHEIGHT + yOffset - 35),
                         Color.White, rotOffsett, Helpers.PopLerp(0f, 3f, 2f, fadeTransition), TextAlign.leftBottom, new Vector2(0f, 0f));
            }
            else if (tutorialState == TutorialState.clickDone)
            {
                float yOffset = Helpers.Pulse(16f, 8f);
                // The negated sway makes this arrow rock opposite to the first one.
                float rotOffsett = -Helpers.Pulse(0.05f, 8f);

                Assets.screenManager.drawmanager.Draw(
                         Sprites.tut_arrow2,
                         new Vector2(Constants.optionsData.VideoWidth - 70, Constants.optionsData.VideoHeight - Constants.BARHEIGHT + yOffset - 12),
                         Color.White, rotOffsett, Helpers.PopLerp(0f, 3f, 2f, fadeTransition), TextAlign.RightBottom, new Vector2(0f, 0f));
            }
        }
    }
}
