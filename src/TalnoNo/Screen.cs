namespace TalnoNo
{
    using System;
    using System.Linq;

    /// <summary>
    /// An enum representing the state of a screen
    /// Active is the screen you're currently using (i.e. only one screen can be active at a time)
    /// TransitionOn is a screen that's graphically becoming active ("fading in"), but only one screen can be so - the rest are either transitioningoff or just dormant
    /// TransitionOff is a screen that is being closed. Some can be transitioning off at any point in time, while the most recent one being opened up is transitioningon
    /// Hidden is a screen that's not active but still running as a background thread.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
        Deactivated
    }

    /// <summary>
    /// A screen is a single layer that has update and draw logic, and which
    /// can be combined with other layers to build up a complex menu system.
    /// For instance the main menu, the options menu, the "are you sure you
    /// want to quit" message box, and the main game itself are all implemented
    /// as screens.
    /// </summary>
    public abstract class Screen
    {
        #region Properties

        /// <summary>
        /// Indicates how long the screen takes to
        /// transition on when it is activated.
        /// </summary>
        public float transitionOnTime = 0.3f;

        /// <summary>
        /// Seconds for a full sweep from 1 down to 0 when exiting.
        /// </summary>
        public float transitionOffTime = 0.2f;

        /// <summary>
        /// Gets the current position of the screen transition, ranging
        /// from zero (fully active, no transition) to one (transitioned
        /// fully off to nothing).
        /// </summary>
        private float transition;

        /// <summary>
        /// New screens start turning on from a transition of 0, which rises toward 1 as they become
        /// Active.
        /// </summary>
        private ScreenState state = ScreenState.TransitionOn;

        public ScreenState State { get { return state; } }

        public float Transition { get { return transition; } }
        
        /// <summary>
        /// Gets or sets the screen manager that this screen belongs to.
        /// </summary>
        public ScreenManager ScreenManager
        {
            get { return screenManager; }
        }
        ScreenManager screenManager;

        #endregion        

        #region Initialization

        public virtual void Initialize()
        {
        }

        public void SetScreenManager(ScreenManager mgr)
        {
            // Replaces any manager set before.
            screenManager = mgr;
        }

        #endregion

        #region ExitScreen

        /// <summary>
        /// Tells the screen to go away. Unlike ScreenManager.RemoveScreen, which
        /// instantly kills the screen, this method respects the transition timings
        /// and will give the screen a chance to gradually transition off.
        /// </summary>
        public virtual void ExitScreen()
        {
            state = ScreenState.TransitionOff;
        }

        public virtual void KillScreen()
        {
            // Skips the off-transition and leaves the transition value unchanged.
            state = ScreenState.Deactivated;
        }

        /// <summary>
        /// Virtual function that is overriden by LevelScreen
        /// (Called after the screen has transitioned off)
        /// </summary>
        public virtual void Exited()
        {
        }

        #endregion

        #region Update

        public virtual void PositionMenuItems()
        {
        }

        public virtual void LostFocus()
        {
        }

        public virtual void Update(float elapsedTime)
        {
            // Overrides must call this base method, or the screen never leaves its transition
            // states.
            UpdateTransition(elapsedTime);
        }

        public virtual void UpdateInput(float elapsedTime, InputManager inputManager)
        {
        }

        /// <summary>
        /// Helper for updating the screen transition position.
        /// </summary>
        private void UpdateTransition(float elapsedTime)
        {
            // Update the transition position.
            switch (state)
            {
                case ScreenState.TransitionOn:
                    {
                        // Progress is the elapsed share of the on-time. With 0.3 seconds and 0.1
                        // seconds per update, each call adds about 0.333, so the screen reaches 1
                        // and turns Active on the third update.
                        float transitionDelta = (float)(elapsedTime / TimeSpan.FromSeconds((double)transitionOnTime).TotalSeconds);
                        transition = Helpers.Clamp(transition + transitionDelta, 0, 1);

                        // screen no longer transitioning
                        if (transition >= 1.0f)
                            state = ScreenState.Active;
                    }
                    break;

                // Only the two transitioning states move the value. Active, Hidden and Deactivated
                // leave it where it is.
                case ScreenState.TransitionOff:
                    {
                        // Counts back down from wherever the transition stands. A screen exited
                        // halfway through turning on (0.5) needs only half the off-time to reach
                        // 0.
                        float transitionDelta = (float)(elapsedTime / TimeSpan.FromSeconds(transitionOffTime).TotalSeconds);
                        transition = Helpers.Clamp(transition - transitionDelta, 0, 1);

                        if (transition <= 0.0f)
                            state = ScreenState.Deactivated;
                    }
                    break;
            }
        }

        #endregion

        #region Draw

        public virtual void Draw(float elapsedTime)
        {
        }

        public virtual void DrawMouseCursor(float elapsedTime)
        {
        }

        #endregion
    }
}
