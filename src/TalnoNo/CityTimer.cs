/*
 * Runs a repeating day and night countdown for the city and exposes it as a sky colour, a sun or
 * moon icon with a clock, and a looping cricket sound. Update counts down the current phase,
 * switches phase at zero, raises the night event when night begins and plays a rooster when day
 * returns. GetSkyColor blends colours by how much of the phase remains, and it also starts the
 * crickets and stops them near each phase's end. For the crickets to start, GetSkyColor must be
 * called regularly alongside Update.
 */
using System;
using SFML.Audio;
using SFML.Window;
using SFML.Graphics;
using Tao.OpenGl;

namespace TalnoNo {
    /// <summary>
    /// Represents the day / night cycle in the city.
    /// </summary>
    public class CityTimer {

        /// <summary>
        /// Length in seconds of the dusk and dawn windows at the end of each phase. It is also
        /// passed, negated, as the cricket fade-out rate.
        /// </summary>
        private const int DAYTRANSITIONTIME = 3;
        /// <summary>
        /// Rate value passed to Helpers.Transition while the cricket volume ramps up.
        /// </summary>
        private const int CRICKETLOOP_VOLUMERAMPTIME = 10;

        private enum TimeState {
            daytime,
            nighttime
        }

        /// <summary>
        /// Seconds left in the current phase, counting down toward zero.
        /// </summary>
        private float currentTime;
        private bool isActive;
        private Sound cricketLoop;
        /// <summary>
        /// Cricket volume factor, later multiplied by the option and system volumes.
        /// </summary>
        private float cricketVolume;
        /// <summary>
        /// Whether the cricket volume should rise (true) or fade out (false).
        /// </summary>
        private bool cricketActive;

        private TimeState timeState;
        private float timeModifier;
        /// <summary>
        /// One-shot flags that keep the dusk sound and the cricket start, or the dawn cricket stop,
        /// from repeating every frame within one window.
        /// </summary>
        private bool hasPlayedNightTransition;
        private bool hasPlayedMorningTransition;

        public CityTimer(EventHandler<EventArgs> nightevent, float modifier) {
            this.timeModifier = modifier;
            // timeState still holds its default value of daytime here, so the first phase is
            // always a full day scaled by the modifier.
            this.currentTime = GetPhaseSeconds();
            this.nightEvent = nightevent;
            cricketLoop = Assets.screenManager.audiomanager.GetSound("crickets");
            if (cricketLoop != null) {
                cricketLoop.Loop = true;
            }
        }

        private event EventHandler<EventArgs> nightEvent;

        public bool IsNighttime {
            get {
                return timeState == TimeState.nighttime;
            }
        }

        /// <summary>
        /// Stops the crickets at once instead of letting Update fade them out.
        /// </summary>
        public void DoVictoryCleanup() {
            if (cricketLoop != null) {
                this.cricketActive = false;
                this.cricketLoop.Stop();
            }
        }
        
        /// <summary>
        /// Phase length scales with timeModifier and is truncated to whole seconds, for example a
        /// modifier of 0.75 on a 100-second day gives 75.
        /// </summary>
        private int GetPhaseSeconds() {
            if (timeState == TimeState.daytime) {
                return (int)(Constants.DAYTIME_SECONDS * timeModifier);
            } else {
                return (int)(Constants.NIGHTTIME_SECONDS * timeModifier);
            }
        }

        public float GetTimeFloat() {
            return currentTime;
        }

        /// <summary>
        /// Formats the seconds as minutes and seconds, for example 75.4 gives "1:15". Anything the
        /// DateTime conversion rejects, such as a negative time set through SetTime, yields an
        /// empty string.
        /// </summary>
        public string GetTime() {
            try {
                TimeSpan t = TimeSpan.FromSeconds((double)currentTime);
                DateTime d = new DateTime(t.Ticks);
                return d.ToString("m:ss");
            } catch {
                return String.Empty;
            }
        }

        public void SetTime(int time) {
            this.currentTime = (float)time;
        }

        public void Activate() {
            this.isActive = true;
        }

        public void Deactivate() {
            this.isActive = false;
        }

        /// <summary>
        /// Only arms the fade-in from silence; Update does the ramping and starts playback.
        /// </summary>
        private void PlayCrickets() {
            this.cricketVolume = 0f;
            this.cricketActive = true;
        }

        /// <summary>
        /// The cricket fade runs even while the timer is inactive, so sound can still settle during
        /// pauses.
        /// </summary>
        public void Update(float elapsedTime) {

            if (cricketLoop != null) {
                if (cricketActive) {
                    cricketVolume = Helpers.Transition(elapsedTime, cricketVolume, CRICKETLOOP_VOLUMERAMPTIME);
                    if (cricketLoop.Status != SoundStatus.Playing) {
                        cricketLoop.Play();
                    }
                } else {
                    cricketVolume = Helpers.Transition(elapsedTime, cricketVolume, -DAYTRANSITIONTIME);
                    if (cricketVolume <= 0f) {
                        if (cricketLoop.Status == SoundStatus.Playing) {
                            cricketLoop.Stop();
                        }
                    }
                }

                cricketLoop.Volume = Constants.optionsData.soundVolume * cricketVolume * Constants.systemVolumeModifier;
            }

            // Only the countdown and phase switching depend on Activate.
            if (!isActive) {
                return;
            }

            currentTime -= elapsedTime;

            if (currentTime <= 0f) {
                if (timeState == TimeState.daytime) {
                    timeState = TimeState.nighttime;
                    if (nightEvent != null) {
                        nightEvent(this, new EventArgs());
                    }
                } else {
                    timeState = TimeState.daytime;
                    Assets.screenManager.audiomanager.PlaySound("rooster1");
                    cricketActive = false;
                }
                // Any overshoot past zero is dropped, so the new phase starts at its full length.
                currentTime = GetPhaseSeconds();
            }
        }

        /// <summary>
        /// Each phase is split into a main span and a final window of DAYTRANSITIONTIME seconds.
        /// Each part blends between two colours as its remaining time falls.
        /// </summary>
        public Color GetSkyColor() {
            Color day = new Color(170, 224, 255);
            Color sunset = new Color(255, 160, 0);
            Color night = new Color(0, 20, 35);
            Color dawn = new Color(0, 48, 80);

            if (!IsNighttime) {
                //daytime
                if (currentTime > (float)DAYTRANSITIONTIME) {
                    //full day
                    float progress = currentTime - ((float)DAYTRANSITIONTIME);
                    // Example: with a 100-second day and 51.5 seconds left, this gives (51.5 - 3)
                    // / 97 = 0.5, so after inverting, the sky is halfway from day to sunset.
                    progress = progress / (((float)GetPhaseSeconds()) - (float)DAYTRANSITIONTIME);
                    progress = Helpers.Clamp(1f - progress);
                    this.hasPlayedNightTransition = false;
                    return Helpers.Lerp(day, sunset, progress);
                } else {
                    //early night, dusk transition
                    if (!this.hasPlayedNightTransition) {
                        // Entering dusk plays the transition sound and starts the crickets. It
                        // also re-arms the dawn flag for the next night.
                        this.hasPlayedNightTransition = true;
                        Assets.screenManager.audiomanager.PlaySound("nighttransition");
                        this.PlayCrickets();
                        this.hasPlayedMorningTransition = false;
                    }
                    
                    // Example: with 1.5 seconds left the progress is 0.5, midway between sunset
                    // and night.
                    float progress = currentTime / ((float)DAYTRANSITIONTIME);
                    progress = Helpers.Clamp(1f - progress);
                    return Helpers.Lerp(sunset, night, progress);
                }
            } else {
                //nighttime
                if (currentTime > (float)DAYTRANSITIONTIME) {
                    //full night
                    float progress = currentTime - ((float)DAYTRANSITIONTIME);
                    progress = progress / (((float)GetPhaseSeconds()) - (float)DAYTRANSITIONTIME);
                    progress = Helpers.Clamp(1f - progress);
                    return Helpers.Lerp(night, dawn, progress);
                } else {
                    //early morning, dawn transition
                    if (!this.hasPlayedMorningTransition) {
                        // Crickets begin fading during the last seconds of night. Update also
                        // clears cricketActive when the day starts.
                        this.hasPlayedMorningTransition = true;
                        this.cricketActive = false;
                    }

                    float progress = currentTime / ((float)DAYTRANSITIONTIME);
                    progress = Helpers.Clamp(1f - progress);
                    return Helpers.Lerp(dawn, day, progress);
                }
            }
        }

        public void Draw() {
            // The icon and clock are anchored at the horizontal centre of the screen, 15 pixels
            // from the top.
            Vector2 pos = new Vector2((float)(Constants.optionsData.VideoWidth / 2), 15f);

            if (timeState == TimeState.daytime) {
                // The night glow uses a slightly larger base scale (2.5 against 2) with the same
                // pulse.
                float pulse = 2f + Helpers.Pulse(0.5f, 4f);
                Assets.screenManager.drawmanager.Draw(Sprites.particles.glow16,
                    pos + new Vector2(-35f, 0f),
                    new Color(255, 200, 0, 160),
                    0f, pulse
                    );

                Assets.screenManager.drawmanager.Draw(Sprites.menu.sun,
                    pos + new Vector2(-35f, 0f),
                    Color.White,
                    0f, 1f
                    );
            } else {

                float pulse = 2.5f + Helpers.Pulse(0.5f, 4f);
                Assets.screenManager.drawmanager.Draw(Sprites.particles.glow16,
                    pos + new Vector2(-35f, 0f),
                    new Color(0, 160, 255, 192),
                    0f, pulse
                    );

                Assets.screenManager.drawmanager.Draw(Sprites.menu.moon,
                    pos + new Vector2(-35f, 0f),
                    Color.White,
                    0f, 1f
                    );
            }


            // Uses the same conversion as GetTime. On failure the clock text is skipped while the
            // icon stays drawn.
            try {
                TimeSpan t = TimeSpan.FromSeconds((double)currentTime);
                DateTime d = new DateTime(t.Ticks);
                string time = d.ToString("m:ss");
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, time,
                    pos + new Vector2(-18f, -5f),
                    Color.White,
                    0f,
                    TextAlign.leftCenter,
                    0.9f
                    );
            } catch {
            }
        }

    }

}
