/*
 * Shows the new month as a full-screen interlude. Activate advances the geoscape's time and
 * recentres the camera, then UpdateInput steps a state machine through fade-in, a short delay, the
 * date display and fade-out. Draw dims the screen by backFadeTransition and draws the crest and
 * the month and year text, scaled by fontSizeOffset. The done event supplied at construction is
 * raised once, when fade-out completes, and the mode then stays in its done state.
 */
using System;
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    class CalendarMode : ControlMode
    {
        /// <summary>
        /// Raised at the end of fade-out; it may be null, which the raise checks before calling.
        /// </summary>
        private event EventHandler<GenericArgs> onDone;

        private GeoScape ownerGeoscape;

        private const float FADETIME = 0.30f;
        private const float DELAYTIME = 0.15f;
        private const float SHOWTIME = 6f;
        private const float FONTGROWSPEED = 0.15f;
        private const float DATEFADEINTIME = 0.20f;
        /// <summary>
        /// Eases the black backdrop in during fadeIn and back out during fadeOut.
        /// </summary>
        private float backFadeTransition;
        /// <summary>
        /// Per-state progress, restarted at 0 on each state change; reaching 1 moves to the next
        /// state.
        /// </summary>
        private float stateTransition;
        private float fontSizeOffset;
        private float dateTransition;
        private CalendarModeState calendarModeState;

        public CalendarMode(GeoScape geoscape, EventHandler<GenericArgs> doneEvent)
        {
            ownerGeoscape = geoscape;
            onDone = doneEvent;

        }


        /// <summary>
        /// dateTransition is not reset here. In a completed run, fadeOut lowers it at the same rate
        /// that stateTransition rises, so it ends at zero.
        /// </summary>
        public override void Activate(int playerIndex, GenericArgs e)
        {
            ownerGeoscape.SetHoverDraw(false);

            calendarModeState = CalendarModeState.fadeIn;
            backFadeTransition = 0f;
            stateTransition = 0f;
            fontSizeOffset = 0f;
            ownerGeoscape.TimeAdvance();
            ownerGeoscape.camera1.ChoreoMoveTo((ownerGeoscape.Regions.GetLength(0) / 2) * Constants.TILESIZE, (ownerGeoscape.Regions.GetLength(1) / 2) * Constants.TILESIZE, 1f, 1f, false);
        }

        protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
            #region State: FadeIn
            // fadeIn is tested with a plain if, so on the frame it finishes, dateDelay also
            // advances. The later states are chained with else-if, so a state entered from
            // dateDelay or showDate starts updating on the next frame.
            if (calendarModeState == CalendarModeState.fadeIn)
            {
                backFadeTransition = Helpers.Clamp(backFadeTransition + Helpers.GetDelta(elapsedTime, FADETIME));
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, FADETIME));

                if (stateTransition >= 1f)
                {
                    stateTransition = 0f;
                    calendarModeState = CalendarModeState.dateDelay;
                }
            }
            #endregion

            #region State: DateDelay
            if (calendarModeState == CalendarModeState.dateDelay)
            {
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, DELAYTIME));

                if (stateTransition >= 1f)
                {
                    stateTransition = 0f;
                    calendarModeState = CalendarModeState.showDate;
                }
            }
            #endregion

            #region State: ShowDate
            else if (calendarModeState == CalendarModeState.showDate)
            {
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, SHOWTIME));
                dateTransition = Helpers.Clamp(dateTransition + Helpers.GetDelta(elapsedTime, DATEFADEINTIME));
                // The text keeps growing through showDate and fadeOut. After 6 seconds in these
                // states the offset is 0.15 × 6 = 0.9, which gives a text scale of 4.9 and a crest
                // scale of 1.16.
                fontSizeOffset += FONTGROWSPEED * elapsedTime;

                // A left click cuts the display short and moves straight to fadeOut.
                if (inputManager.MouseLeftClick)
                    stateTransition = 1f;

                if (stateTransition >= 1f)
                {
                    stateTransition = 0f;
                    calendarModeState = CalendarModeState.fadeOut;
                }
            }
            #endregion

            #region State: FadeOut
            else if (calendarModeState == CalendarModeState.fadeOut)
            {
                backFadeTransition = Helpers.Clamp(backFadeTransition - Helpers.GetDelta(elapsedTime, FADETIME));
                dateTransition = Helpers.Clamp(dateTransition - Helpers.GetDelta(elapsedTime, FADETIME));
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, FADETIME));

                fontSizeOffset += FONTGROWSPEED * elapsedTime;

                if (stateTransition >= 1f)
                {
                    stateTransition = 0f;
                    calendarModeState = CalendarModeState.done;
                    // No branch handles the done state, so once this fires, further updates change
                    // nothing.
                    if (onDone != null)
                        onDone(this, new GenericArgs());
                }
            }
            #endregion
        }

        /// <summary>
        /// The backdrop's alpha of 192 is scaled by backFadeTransition before the date is drawn
        /// over it.
        /// </summary>
        public override void Draw(float elapsedTime)
        {
            //Draw Black Fade
            Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 192), backFadeTransition));

            DrawDate();
        }

        /// <summary>
        /// The text sits 50 above the screen centre and the crest 60 above that. The crest rises
        /// another 20 per unit of fontSizeOffset while its scale grows from 0.8, and both fade with
        /// dateTransition.
        /// </summary>
        private void DrawDate()
        {
            string s = string.Format("{0} {1}", Helpers.GetMonthName(ownerGeoscape.DateMonth).ToUpper(), ownerGeoscape.DateYear);

            Vector2 basePos = Helpers.GetScreenCenter();
            basePos.Y -= 50f;

            Color c = Helpers.fadeColor(Color.White, dateTransition);
            Vector2 crestPos = basePos + new Vector2(0f, -60f);
            crestPos.Y -= fontSizeOffset * 20f;
            Assets.screenManager.drawmanager.Draw(Sprites.menu.nuevosCrest, crestPos, c, 0f, 0.8f + fontSizeOffset * 0.4f);

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid099, s, basePos, c, 0f, TextAlign.CenterCenter, 4f + fontSizeOffset);
        }

        private enum CalendarModeState
        {
            fadeIn,
            dateDelay,
            showDate,
            fadeOut,
            done
        }

    }
}
