/*
 * Shows a popup that waits for the player to press a joystick button and reports it to a
 * caller-supplied handler. UpdateInput moves through three states. In orders it scans the player's
 * joystick buttons. In delay it keeps the popup open for DONEDELAY so the choice can be seen. In
 * done the popup has closed. Draw reads the same state to choose which text to show.
 */
using System;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo {
    /// <summary>
    /// Popup screen to assign joystick actions.
    /// </summary>
    class JoySetup : Screen {

        /// <summary>
        /// Length handed to Helpers.Transition in the delay state; the popup closes once
        /// stateTransition reaches 1.
        /// </summary>
        const float DONEDELAY = 0.3f;

        string title;
        int playerIndex;
        /// <summary>
        /// Zero-based index of the pressed button, set in the orders state and shown one-based by
        /// Draw.
        /// </summary>
        int newButton;
        int actionIndex;

        enum JoySetupState {
            orders,
            delay,
            done,
        }

        JoySetupState joysetupState = JoySetupState.orders;

        float stateTransition;

        /// <summary>
        /// Receives the chosen button in int01 and the action index in int02. It may be null, in
        /// which case the choice is only displayed.
        /// </summary>
        EventHandler<GenericArgs> OnJoyChange;

        /// <summary>
        /// index is the one-based player number, reduced by one to pick the joystick, so player 1
        /// reads joystick 0.
        /// </summary>
        public JoySetup(string actionName, int index, EventHandler<GenericArgs> joyEvent, int ActionIndex) {
            transitionOnTime = 0.2f;
            transitionOffTime = 0.2f;
            this.title = string.Format("Press joystick button for {0}:", actionName.ToUpper());
            playerIndex = index;
            OnJoyChange = joyEvent;
            actionIndex = ActionIndex;
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager) {
            switch (joysetupState) {
                // Wait for player to select new key.
                case JoySetupState.orders:
                    // Esc closes the popup without ever calling OnJoyChange.
                    if (inputManager.PressEsc) {
                        Assets.screenManager.audiomanager.PlaySound("minedelete");
                        ExitScreen();
                    }

                    // The loop does not stop at the first hit. If several buttons are held
                    // together, the handler runs for each one and newButton keeps the highest
                    // index.
                    for (int i = 0; i < Assets.screenManager.inputmanager.MaxJoyButtons; i++) {
                        if (Assets.screenManager.App.Input.IsJoystickButtonDown((uint)(playerIndex - 1), (uint)i)) {
                            newButton = i;

                            joysetupState = JoySetupState.delay;

                            Assets.screenManager.audiomanager.PlaySound("clickselect");
                            // Send data.
                            if (OnJoyChange != null) {
                                var gArgs = new GenericArgs();
                                gArgs.int01 = i;
                                gArgs.int02 = actionIndex;
                                OnJoyChange(this, gArgs);
                            }
                        }
                    }
                    break;
                // Brief transition to let key select register.
                case JoySetupState.delay:
                    // stateTransition starts at 0 and is advanced only here, so the delay counts
                    // from the moment a button was pressed.
                    stateTransition = Helpers.Transition(elapsedTime, stateTransition, DONEDELAY);
                    if (stateTransition >= 1)
                    {
                        joysetupState = JoySetupState.done;
                        ExitScreen();
                    }
                    break;
            }
        }
        
        public override void Draw(float elapsedTime) {
            Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 192), Transition));
            float paperScale = Helpers.PopLerp(0, 1.1f, 1, Transition);
            Assets.screenManager.drawmanager.Draw(Sprites.paper.paper448x96, Helpers.GetScreenCenter(),
                Constants.PAPERCOLOR, 0, paperScale);

            // Text waits until the popup's opening transition finishes, so it is not drawn over
            // the paper while the paper is still scaling up.
            if (Transition >= 1) {
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, title,
                    Helpers.GetScreenCenter() + new SFML.Graphics.Vector2(0, -23),
                    new Color(0, 0, 0, 128), 0,
                    TextAlign.CenterCenter, 0.9f);
                if (joysetupState == JoySetupState.delay) {
                    // Converts to one-based numbering: index 0 displays as "button 1".
                    string display = String.Format("button {0}", newButton + 1);

                    Assets.screenManager.drawmanager.DrawString(Assets.Fonts.fette027, display,
                        Helpers.GetScreenCenter() + new SFML.Graphics.Vector2(0, 14),
                        new Color(0, 0, 0, 180), 0,
                        TextAlign.CenterCenter, 0.9f);
                }
            }

            // The cancel hint shows only while waiting, since Esc is handled only in the orders
            // state.
            if (joysetupState == JoySetupState.orders) {
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, "Press ESC to cancel",
                    new SFML.Graphics.Vector2(Constants.optionsData.VideoWidth / 2, Constants.optionsData.VideoHeight - 50),
                    Helpers.fadeColor(Color.White, Transition), 0, TextAlign.CenterCenter, 0.85f);
            }
        }
    }
}
