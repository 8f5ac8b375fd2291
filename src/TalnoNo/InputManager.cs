/*
 * Tracks keyboard, mouse and up to two joysticks as per-frame snapshots, each kept beside a copy
 * of the previous frame's values. A "press" is a control that was up in the previous snapshot and
 * is down now, and a "release" is the reverse. Each frame, Update moves the current values into
 * the last-frame arrays, polls the window for fresh ones and moves the joystick-driven cursors.
 * Callers then query the properties, and UpdateDone clears the one-frame wheel and text values.
 * InitializeEvents must be called once with the window so that wheel, text and joystick-axis
 * events reach their handlers. Joystick slots only change when more than one player is configured,
 * so each joystick can steer its own cursor beside the mouse.
 */
using System;

using SFML.Graphics;
using SFML.Window;


using Tao.OpenGl;

using System.Windows.Forms;

namespace TalnoNo
{
    /// <summary>
    /// All readers share one input snapshot, and every query reflects the last Update call; before
    /// the first Update, all keys and buttons read as released and every cursor sits at (0, 0).
    /// </summary>
    public class InputManager
    {
        private const float MOUSECLICKTOLERANCE = 0.3f;

        /// <summary>
        /// These sizes bound the state arrays, and Update polls every index below them, so key
        /// codes of 512 or more are never read.
        /// </summary>
        private const int MAXMOUSEBUTTONS = 8;
        private const int MAXKEYBOARDKEYS = 512;
        private const int MAXJOYSTICKBUTTONS = 16;
        /// <summary>
        /// Joysticks occupy slots 0 and 1; isValidJoystick and GetJoyIndex use the same two slots.
        /// </summary>
        private const int MAXJOYSTICKS = 2;

        /// <summary>
        /// The outer index is joystick slot 0 or 1, and the inner index is a button number such as
        /// the one GetJoyButton returns.
        /// </summary>
        private bool[][] lastJoyButtonState; //Joystick button state during the previous frame
        private bool[][] joyButtonState; //Joystick button state during the current frame
        private Vector2[] lastJoyAxisState;
        /// <summary>
        /// Holds the raw X and Y axis values last reported by UpdateJoyMoved; they stay until a new
        /// axis event replaces them, so a stick held off centre keeps steering its cursor on every
        /// Update.
        /// </summary>
        private Vector2[] joyAxisState;

        /// <summary>
        /// Holds the text of the last accepted TextEntered event, is set to empty by UpdateDone,
        /// and stays null until either of those first happens.
        /// </summary>
        private string textInput;

        /// <summary>
        /// Indexed by the integer value of KeyCode, as filled in Update and read by the key
        /// properties.
        /// </summary>
        private bool[] lastKeyboardState;
        private bool[] keyboardState;

        /// <summary>
        /// Counts the seconds the left button has been held in the current press; Update adds frame
        /// time while the button is down, and UpdateDone resets the timer only once the button is
        /// up, so on the release frame it still holds the full press length.
        /// </summary>
        private float mouseLeftClickTimer;

        private bool[] lastMouseButtonState; //Mouse button state during the previous frame
        private bool[] mouseButtonState; //Mouse button state during the current frame
        private Point[] lastMousePos; //Mouse position during the previous frame (to filter out duplicate events)
        /// <summary>
        /// Has one slot per ControlType: the mouse slot holds absolute window coordinates read on
        /// each Update, while joystick slots hold cursors moved by MoveJoystick and clamped to the
        /// video size.
        /// </summary>
        private Point[] mousePos; //Mouse position relative to window
        /// <summary>
        /// Holds the last wheel delta received; only its sign is read, and UpdateDone sets it back
        /// to zero.
        /// </summary>
        private int mouseWheelDelta;

        /// <summary>
        /// The order must match SFML's MouseButton values, because Update fills mouseButtonState by
        /// casting each index to MouseButton and the properties read entries back by these names.
        /// </summary>
        enum mouseButtons
        {
            LEFT,
            RIGHT,
            MIDDLE,
            BUTTON4,
            BUTTON5,
            BUTTON6,
            BUTTON7,
            BUTTON8
        }

        /// <summary>
        /// Names the five configurable joystick actions; GetJoyButton maps each one to a button
        /// number stored in the options for player one or player two.
        /// </summary>
        public enum ActionIndex
        {
            select,
            action,
            deselect,
            prev,
            next
        }

        /// <summary>
        /// Allocates every state array once and never reallocates them later, so the array handed
        /// out by LastMousePos stays the live one for the object's lifetime.
        /// </summary>
        public InputManager()
        {
            //initialize all our arrays
            lastMousePos = new Point[Enum.GetValues(typeof(ControlType)).Length];
            for (int i = 0; i < lastMousePos.Length; i++)
            {
                lastMousePos[i] = new Point(0, 0);
            }
            // The length follows the number of ControlType values; in Update, any slot other than
            // the mouse and joystick1 is moved with joystick2's axes.
            mousePos = new Point[Enum.GetValues(typeof(ControlType)).Length];       //mouse, p1 joystick, p2 joystick
            for (int i = 0; i < mousePos.Length; i++)
            {
                mousePos[i] = new Point(0, 0);
            }

            this.keyboardState = new bool[MAXKEYBOARDKEYS];
            this.lastKeyboardState = new bool[MAXKEYBOARDKEYS];

            this.mouseButtonState = new bool[MAXMOUSEBUTTONS];
            this.lastMouseButtonState = new bool[MAXMOUSEBUTTONS];

            this.lastJoyButtonState = new bool[MAXJOYSTICKS][];
            this.joyButtonState = new bool[MAXJOYSTICKS][];
            this.joyAxisState = new Vector2[MAXJOYSTICKBUTTONS];
            this.lastJoyAxisState = new Vector2[MAXJOYSTICKBUTTONS];
            for (int t1 = 0; t1 < MAXJOYSTICKS; t1++)
            {
                this.lastJoyButtonState[t1] = new bool[MAXJOYSTICKBUTTONS];
                this.joyButtonState[t1] = new bool[MAXJOYSTICKBUTTONS];
                this.joyAxisState[t1] = new Vector2();
                this.lastJoyAxisState[t1] = new Vector2();
            }
        }

        /// <summary>
        /// Gives the button count of 16; configured joystick button numbers must stay below it to
        /// index joyButtonState.
        /// </summary>
        public int MaxJoyButtons
        {
            get
            {
                return MAXJOYSTICKBUTTONS;
            }
        }

        /// <summary>
        /// Clamps the configured player count into 1..MAXPLAYERS; a stored count of 0 yields 1, and
        /// a count above the maximum yields the maximum.
        /// </summary>
        public int GetControltypeCount
        {
            get
            {
                int count = Constants.optionsData.playerCount;
                if (count < 1)
                {
                    count = 1;
                }
                if (count > Constants.MAXPLAYERS)
                {
                    count = Constants.MAXPLAYERS;
                }
                return count;
            }
        }

        /// <summary>
        /// Only the last accepted event since the previous UpdateDone is kept, so a reader that
        /// needs every character must read this on each frame.
        /// </summary>
        public string TextInput
        {
            get
            {
                return this.textInput;
            }
        }

        /// <summary>
        /// Returns the internal array itself, so its contents change on the next Update, and
        /// writing into it changes the stored previous positions.
        /// </summary>
        public Point[] LastMousePos
        {
            get
            {
                return this.lastMousePos;
            }
        }
        
        public Point MousePos
        {
            get
            {
                return this.mousePos[0];
            }
        }
        /// <summary>
        /// Gives joystick1's on-screen cursor, not its raw axis values; JoyPosition gives those.
        /// </summary>
        public Point Joystick1Pos
        {
            get
            {
                return this.mousePos[(int)ControlType.joystick1];
            }
        }
        /// <summary>
        /// Gives joystick2's on-screen cursor, which MoveJoystick keeps inside the video bounds.
        /// </summary>
        public Point Joystick2Pos
        {
            get
            {
                return this.mousePos[(int)ControlType.joystick2];
            }
        }

        /// <summary>
        /// A negative index yields (-1, -1) as a no-cursor marker; otherwise a new Point is built
        /// from the stored coordinates, so changing the result does not move the cursor.
        /// </summary>
        public Point GetMousePos(int playerIndex)
        {
            if (playerIndex < 0)
            {
                return new Point(-1, -1); //nothing
            }
            return new Point(this.mousePos[playerIndex].X, this.mousePos[playerIndex].Y);
        }

        /// <summary>
        /// The joystick handler is attached only if joysticks are enabled at the moment of this
        /// call; enabling them later does not attach it, and UpdateJoyMoved checks the flag again
        /// on every event.
        /// </summary>
        public void InitializeEvents(RenderWindow app)
        {
            app.MouseWheelMoved += new EventHandler<MouseWheelEventArgs>(this.UpdateMouseWheelMoved);
            app.TextEntered += new EventHandler<TextEventArgs>(this.UpdateTextEvent);
            if (Constants.joystickEnabled == true)
            {
                app.JoyMoved += new EventHandler<JoyMoveEventArgs>(this.UpdateJoyMoved);
            }
        }

        /// <summary>
        /// Stores the raw position of the X or Y axis for joystick 0 or 1. Events for other axes,
        /// for ids above 1, or arriving while only one player is configured are dropped.
        /// MoveJoystick consumes the stored value on each Update.
        /// </summary>
        private void UpdateJoyMoved(object sender, JoyMoveEventArgs e)
        {
            if (Constants.joystickEnabled == false)
            {
                return;
            }
            if (Constants.optionsData.playerCount <= 1)
            {
                return;
            }
            if (isValidJoystick(e.JoystickId) == false)
            {
                return;
            }
            if(e.Axis == JoyAxis.AxisX)
            {
                this.joyAxisState[(int)e.JoystickId].X = e.Position;
            }
            if (e.Axis == JoyAxis.AxisY)
            {
                this.joyAxisState[(int)e.JoystickId].Y = e.Position;
            }
        }

        /// <summary>
        /// Accepts ids 0 and 1, the two slots the joystick arrays hold; because the id is unsigned,
        /// it cannot be negative.
        /// </summary>
        private bool isValidJoystick(uint joystickID)
        {
            if (joystickID > 1)
            {
                return false; //invalid joystick id
            }
            return true;
        }

        /// <summary>
        /// Returns true only on the frame the button goes from up to down, so holding it down
        /// reports true once; joyIndex is slot 0 or 1, and iKey must be below MAXJOYSTICKBUTTONS.
        /// </summary>
        private bool JoyButtonPressed(int joyIndex, int iKey)
        {
            if (this.lastJoyButtonState[joyIndex][iKey] == false && this.joyButtonState[joyIndex][iKey] == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports the current level rather than an edge, so it stays true on every frame the
        /// button is down.
        /// </summary>
        public bool JoyButtonHeld(ControlType joyIndex, int iKey)
        {
            if (isValidJoystick((uint)GetJoyIndex(joyIndex)) == false)
            {
                return false;
            }
            return this.joyButtonState[GetJoyIndex(joyIndex)][iKey];
        }

        /// <summary>
        /// Returns the raw axis values, not the cursor position; Update passes these to
        /// MoveJoystick.
        /// </summary>
        public Vector2 JoyPosition(ControlType joyIndex)
        {
            return this.joyAxisState[GetJoyIndex(joyIndex)];
        }

        /// <summary>
        /// Maps joystick1 to slot 0 and every other ControlType, the mouse included, to slot 1.
        /// </summary>
        private int GetJoyIndex(ControlType joyIndex)
        {
            if (joyIndex == ControlType.joystick1)
            {
                return 0;
            }
            return 1;
        }

        //Add the characters that the user entered. Called by SFML function
        private void UpdateTextEvent(object sender, TextEventArgs e)
        {
            //Check to see if the string contains any invalid characters.
            //File names can't contain most of these.
            //If we found one, drop the whole thing and don't record the text.
            for (int i = 0; i < e.Unicode.Length; i++)
            {
                char c = e.Unicode[i];
                if (charIsValid(c) == false)
                {
                    return;
                }
            }
            // Replaces the stored text rather than appending to it, so if several text events
            // arrive before UpdateDone, only the last accepted one remains.
            textInput = e.Unicode;
        }

        /// <summary>
        /// Tests '?' and '"' first, so they pass even where the platform's invalid file-name list
        /// contains them. Any other character found in either the file-name list or the path list
        /// is rejected, and everything else is accepted.
        /// </summary>
        private bool charIsValid(char x)
        {
            if (x == ('?'))
            {
                return true; //always allow
            }
            if (x == ('\"'))
            {
                return true; //always allow
            }

            for (int i = 0; i < System.IO.Path.GetInvalidFileNameChars().Length; i++)
            {
                if (x == (System.IO.Path.GetInvalidFileNameChars()[i]))
                {
                    return false; //Found a banned char
                }
            }

            for (int i = 0; i < System.IO.Path.GetInvalidPathChars().Length; i++)
            {
                if (x == (System.IO.Path.GetInvalidPathChars()[i]))
                {
                    return false; //Found a banned char
                }
            }

            return true;
        }

        //record scroll wheel input. Is called by SFML function
        private void UpdateMouseWheelMoved(object sender, MouseWheelEventArgs e)
        {
            // Overwrites rather than accumulates, so when several wheel events arrive in one
            // frame, only the last delta's sign is seen.
            this.mouseWheelDelta = e.Delta;
        }

        /// <summary>
        /// Must run once per frame, before any query. It first copies every current state into its
        /// last-frame array and only then polls fresh values, so edge queries compare two
        /// consecutive Update calls; reversing the two phases would make the previous and current
        /// states always equal.
        /// </summary>
        public void Update(float elapsedTime, ScreenManager mgr)
        {
            for (int i = 0; i < this.lastMousePos.Length; i++)
            {
                // Copies X and Y into the existing entry rather than assigning the object, so the
                // two arrays never share an entry.
                lastMousePos[i].X = mousePos[i].X;
                lastMousePos[i].Y = mousePos[i].Y;
            }

            for (int i = 0; i < MAXMOUSEBUTTONS; i++)
            {
                this.lastMouseButtonState[i] = this.mouseButtonState[i];
            }

            for (int i = 0; i < MAXKEYBOARDKEYS; i++)
            {
                this.lastKeyboardState[i] = this.keyboardState[i];
            }

            // Joystick history is copied only when more than one player is configured, matching
            // the polling below; with one player, the joystick arrays keep whatever values they
            // had.
            if (Constants.optionsData.playerCount > 1)
            {
                for (int t1 = 0; t1 < MAXJOYSTICKS; t1++)
                {
                    for (int t = 0; t < MAXJOYSTICKBUTTONS; t++)
                    {
                        this.lastJoyButtonState[t1][t] = this.joyButtonState[t1][t];
                    }
                    this.lastJoyAxisState[t1] = this.joyAxisState[t1];
                }
            }

            // Polls all 512 codes by casting the index to KeyCode, so keyboardState is indexed by
            // KeyCode value and read back the same way.
            for (int i = 0; i < MAXKEYBOARDKEYS; i++)
            {
                if (mgr.App.Input.IsKeyDown((KeyCode)i))
                {
                    this.keyboardState[i] = true;
                }
                else
                {
                    this.keyboardState[i] = false;
                }
            }

            // Reads the eight buttons by casting each index to SFML's MouseButton, so the
            // mouseButtons enum order decides which entry is which button.
            for (int i = 0; i < MAXMOUSEBUTTONS; i++)
            {
                if (mgr.App.Input.IsMouseButtonDown((MouseButton)i))
                {
                    this.mouseButtonState[i] = true;
                }
                else
                {
                    this.mouseButtonState[i] = false;
                }
            }

            // Runs after the new button state is read, so the first frame of a press already adds
            // its elapsed time; nothing here clears the timer on release.
            if (this.MouseLeftHeld)
            {
                this.mouseLeftClickTimer += elapsedTime;
            }

            // Polls through Assets.screenManager rather than mgr. Button polling needs both more
            // than one player and joysticks enabled, while the history copy above needs only the
            // player count.
            if (Constants.optionsData.playerCount > 1 && Constants.joystickEnabled == true)
            {
                for (int t1 = 0; t1 < MAXJOYSTICKS; t1++)
                {
                    for (int t = 0; t < MAXJOYSTICKBUTTONS; t++)
                    {
                        if (Assets.screenManager.App.Input.IsJoystickButtonDown((uint)t1, (uint)t))
                        {
                            this.joyButtonState[t1][t] = true;
                        }
                        else
                        {
                            this.joyButtonState[t1][t] = false;
                        }
                    }
                }
            }

            //calculate what the mouse or joystick vectors are.
            for (int i = 0; i < this.mousePos.Length; i++)
            {
                //mouse
                if (i == (int)ControlType.mouse)
                {
                    // The mouse slot takes absolute window coordinates, whereas the joystick slots
                    // below are moved relative to where they already were.
                    this.mousePos[(int)ControlType.mouse].X = mgr.App.Input.GetMouseX();
                    this.mousePos[(int)ControlType.mouse].Y = mgr.App.Input.GetMouseY();
                    continue;
                }
                //joystick1
                if (i == (int)ControlType.joystick1)
                {
                    // The joystick cursor moves from its current position by a step derived from
                    // the stored axis values, so an off-centre stick moves it on every frame even
                    // without new events.
                    MoveJoystick(i, (int)this.JoyPosition(ControlType.joystick1).X, (int)this.JoyPosition(ControlType.joystick1).Y);
                    continue;
                }
                //joystick 2
                MoveJoystick(i, (int)this.JoyPosition(ControlType.joystick2).X, (int)this.JoyPosition(ControlType.joystick2).Y);
            }
        }

        /// <summary>
        /// Turns a stick deflection into a cursor step. When both axes are under 40, the stick is
        /// in a dead zone and nothing moves. Otherwise the direction comes from the normalized (x,
        /// y), and the speed from where the larger axis lies between 40 and 100. The result is
        /// added to the slot and clamped to the screen.
        /// </summary>
        private void MoveJoystick(int controlIndex, int x, int y)
        {
            //ignore movement vector if there's only one player
            if (Constants.optionsData.playerCount <= 1)
            {
                return;
            }

            const int minJoy = 40;
            const int maxJoy = 100;
            const int maximumMouseSpeed = 14;
            // This 60-unit span runs from the dead-zone edge to full deflection and turns the
            // deflection into a 0..1 fraction.
            int speedInterval = maxJoy - minJoy;

            // Movement is skipped only when both axes are inside the dead zone; x = 50 with y = 0
            // still moves the cursor.
            if ((Math.Abs(x) < minJoy) && (Math.Abs(y) < minJoy))
            {
                return; //deadzone, not enough input to warrant pos update
            }

            Vector2 normalizedVelocity = Helpers.MathHelpers.normalize(new Vector2(x, y));

            //get strength of joystick
            float mousemovepercent = (float)(Math.Max(Math.Abs(x), Math.Abs(y)));
            // For x = 70 and y = -20, the larger magnitude is 70, giving (70 - 40) / 60 = 0.5; a
            // magnitude of 40 gives 0, 100 gives 1, and anything past 100 gives more than 1.
            mousemovepercent -= minJoy;
            mousemovepercent /= speedInterval;
            // The fraction goes to Helpers.Lerp with 1 and maximumMouseSpeed (14) as the two ends
            // of the speed range.
            float finalMovementSpeed = Helpers.Lerp(1, maximumMouseSpeed, mousemovepercent);

            //move mouse "slightly.". val varies based on joystick percentage
            this.mousePos[controlIndex].X += (int)(normalizedVelocity.X * finalMovementSpeed);
            // Each product is cast to int, which truncates toward zero, so a small component such
            // as 0.1 times a speed of 3 gives 0, and that axis does not move this frame.
            this.mousePos[controlIndex].Y += (int)(normalizedVelocity.Y * finalMovementSpeed);

            //mouse out of bounds correction
            if (this.mousePos[controlIndex].X < 0)
            {
                this.mousePos[controlIndex].X = 0;
            }
            // Limits run from 0 to VideoWidth and from 0 to VideoHeight, both inclusive, so a
            // cursor can rest exactly at the width or height value.
            if (this.mousePos[controlIndex].X > Constants.optionsData.VideoWidth)
            {
                this.mousePos[controlIndex].X = Constants.optionsData.VideoWidth;
            }
            if (this.mousePos[controlIndex].Y < 0)
            {
                this.mousePos[controlIndex].Y = 0;
            }
            if (this.mousePos[controlIndex].Y > Constants.optionsData.VideoHeight)
            {
                this.mousePos[controlIndex].Y = Constants.optionsData.VideoHeight;
            }
        }

        /// <summary>
        /// Must run after every consumer has read this frame's input. It clears the wheel delta and
        /// the text so they last one frame, and it resets the click timer only while the left
        /// button is up, so a held button keeps accumulating time.
        /// </summary>
        public void UpdateDone()
        {
            this.mouseWheelDelta = 0; //clear this every frame
            this.textInput = string.Empty;

            if (this.MouseLeftHeld == false)
            {
                this.mouseLeftClickTimer = 0;
            }
        }

        /// <summary>
        /// Detects the rising edge of a key indexed by KeyCode value; the Press properties use
        /// this, while the Hold properties read keyboardState directly.
        /// </summary>
        private bool KeyPressed(int iKey)
        {
            if (this.lastKeyboardState[iKey] == false && this.keyboardState[iKey] == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Detects a rising edge indexed in mouseButtons order, true only on the first frame the
        /// button is down.
        /// </summary>
        private bool MouseButtonPressed(int iButton)
        {
            if (this.lastMouseButtonState[iButton] == false && this.mouseButtonState[iButton] == true)
            {
                return true;
            }
            return false;
        }

        #region joystick helper functions
        /// <summary>
        /// Any player index of 1 or less, including 0 and negative values, reads the player-one
        /// mapping, and anything higher reads the player-two mapping. Callers pass either a
        /// ControlType value or the literals 1 and 2. The final 0 is reached only for an
        /// ActionIndex outside the five names.
        /// </summary>
        public int GetJoyButton(int playerIndex, ActionIndex action)
        {
            if (playerIndex <= 1)
            {
                if (action == ActionIndex.select)
                {
                    return Constants.optionsData.p1_select;
                }
                if (action == ActionIndex.action)
                {
                    return Constants.optionsData.p1_action;
                }
                if (action == ActionIndex.deselect)
                {
                    return Constants.optionsData.p1_deselect;
                }
                if (action == ActionIndex.prev)
                {
                    return Constants.optionsData.p1_prev;
                }
                if (action == ActionIndex.next)
                {
                    return Constants.optionsData.p1_next;
                }
            }
            else
            {
                if (action == ActionIndex.select)
                {
                    return Constants.optionsData.p2_select;
                }
                if (action == ActionIndex.action)
                {
                    return Constants.optionsData.p2_action;
                }
                if (action == ActionIndex.deselect)
                {
                    return Constants.optionsData.p2_deselect;
                }
                if (action == ActionIndex.prev)
                {
                    return Constants.optionsData.p2_prev;
                }
                if (action == ActionIndex.next)
                {
                    return Constants.optionsData.p2_next;
                }
            }
            return 0;
        }
        #endregion

        /// <summary>
        /// Compares only the real mouse slot between the last two Update calls; joystick cursors
        /// moving does not count.
        /// </summary>
        public bool MouseHasMoved
        {
            get
            {
                return (lastMousePos[(int)ControlType.mouse].X != mousePos[(int)ControlType.mouse].X || lastMousePos[(int)ControlType.mouse].Y != mousePos[(int)ControlType.mouse].Y);
            }
        }
        public bool MouseLeftHeld
        {
            get
            {
                return this.mouseButtonState[(int)mouseButtons.LEFT];
            }
        }
        public bool MouseLeftClick
        {
            get
            {
                return this.MouseButtonPressed((int)mouseButtons.LEFT);
            }
        }

        /// <summary>
        /// Detects a falling edge, true only on the first frame after the left button goes up.
        /// </summary>
        public bool MouseLeftJustReleased
        {
            get
            {
                return (this.mouseButtonState[(int)mouseButtons.LEFT] == false && this.lastMouseButtonState[(int)mouseButtons.LEFT] == true);
            }
        }

        /// <summary>
        /// Returns true on the release frame when the press lasted under 0.25 seconds of
        /// accumulated frame time. For example, ten frames of 0.016 s add up to 0.16 s and count as
        /// a click, while twenty frames add up to 0.32 s and do not.
        /// </summary>
        public bool MouseLeftClickRelease
        {
            get
            {
                if (this.MouseLeftJustReleased == false)
                {
                    return false;
                }
                return this.mouseLeftClickTimer < 0.25f;
            }
        }

        /// <summary>
        /// For the mouse, select fires on the release of a short left click, whereas joysticks fire
        /// on the press edge of their configured select button; any other index returns false.
        /// </summary>
        public bool OnSelectPress(int playerIndex)
        {
            if (playerIndex == (int)ControlType.mouse)
            {
                return this.MouseLeftClickRelease;
            }
            if (playerIndex == (int)ControlType.joystick1)
            {
                return this.JoyButtonPressed(0, this.GetJoyButton(playerIndex, ActionIndex.select));
            }
            if (playerIndex == (int)ControlType.joystick2)
            {
                return this.JoyButtonPressed(1, this.GetJoyButton(playerIndex, ActionIndex.select));
            }
            
            return false;
        }

        /// <summary>
        /// Joysticks only: the mouse has no previous action and always yields false here.
        /// </summary>
        public bool PreviousPress(int playerIndex)
        {
            if (playerIndex == (int)ControlType.joystick1)
            {
                return this.JoyButtonPressed(0, this.GetJoyButton(playerIndex, ActionIndex.prev));
            }
            if (playerIndex == (int)ControlType.joystick2)
            {
                return this.JoyButtonPressed(1, this.GetJoyButton(playerIndex, ActionIndex.prev));
            }

            return false;
        }

        /// <summary>
        /// Like PreviousPress, but uses the configured next button; the mouse and any other index
        /// give false.
        /// </summary>
        public bool NextPress(int playerIndex)
        {
            if (playerIndex == (int)ControlType.joystick1)
            {
                return this.JoyButtonPressed(0, this.GetJoyButton(playerIndex, ActionIndex.next));
            }
            if (playerIndex == (int)ControlType.joystick2)
            {
                return this.JoyButtonPressed(1, this.GetJoyButton(playerIndex, ActionIndex.next));
            }

            return false;
        }

        /// <summary>
        /// For the mouse, deselect is the press edge of the middle button; for joysticks, it is the
        /// configured deselect button.
        /// </summary>
        public bool DeselectPress(int playerIndex)
        {
            if (playerIndex == (int)ControlType.mouse)
            {
                return this.MouseMiddleClick;
            }
            if (playerIndex == (int)ControlType.joystick1)
            {
                return this.JoyButtonPressed(0, this.GetJoyButton(playerIndex, ActionIndex.deselect));
            }
            if (playerIndex == (int)ControlType.joystick2)
            {
                return this.JoyButtonPressed(1, this.GetJoyButton(playerIndex, ActionIndex.deselect));
            }

            return false;
        }
        /// <summary>
        /// For the mouse, action is the press edge of the right button; for joysticks, it is each
        /// player's configured action button.
        /// </summary>
        public bool ActionPress(int playerIndex)
        {
            if (playerIndex == (int)ControlType.mouse)
            {
                return this.MouseButtonPressed((int)mouseButtons.RIGHT);
            }
            if (playerIndex == (int)ControlType.joystick1)
            {
                return this.JoyButtonPressed(0, this.GetJoyButton(playerIndex, ActionIndex.action));
            }
            if (playerIndex == (int)ControlType.joystick2)
            {
                return this.JoyButtonPressed(1, this.GetJoyButton(playerIndex, ActionIndex.action));
            }

            return false;
        }
        
        /// <summary>
        /// Checks sources in a fixed order and returns the first one that pressed action this
        /// frame, so the mouse wins over a joystick pressing on the same frame; -1 means nothing
        /// was pressed. The literals 1 and 2 select the player-one and player-two mappings in
        /// GetJoyButton.
        /// </summary>
        public int GetActionPress
        {
            get
            {
                if (this.MouseButtonPressed((int)mouseButtons.RIGHT))
                {
                    return (int)ControlType.mouse;
                }
                if (this.JoyButtonPressed(0, this.GetJoyButton(1, ActionIndex.action)))
                {
                    return (int)ControlType.joystick1;
                }
                if (this.JoyButtonPressed(1, this.GetJoyButton(2, ActionIndex.action)))
                {
                    return (int)ControlType.joystick2;
                }
                return -1;
            }
        }

        /// <summary>
        /// Unlike OnSelectPress, the mouse counts here on the left button's press edge, not on a
        /// short release; the order of checks and the -1 result match GetActionPress.
        /// </summary>
        public int SelectPress
        {
            get
            {
                if (this.MouseButtonPressed((int)mouseButtons.LEFT))
                {
                    return (int)ControlType.mouse;
                }
                if (this.JoyButtonPressed(0, this.GetJoyButton(1, ActionIndex.select)))
                {
                    return (int)ControlType.joystick1;
                }
                if (this.JoyButtonPressed(1, this.GetJoyButton(2, ActionIndex.select)))
                {
                    return (int)ControlType.joystick2;
                }
                return -1;
            }
        }

        /// <summary>
        /// Reads the level rather than an edge, so it stays true on every frame the right button is
        /// down.
        /// </summary>
        public bool MouseRightHeld
        {
            get
            {
                return this.mouseButtonState[(int)mouseButtons.RIGHT];
            }
        }
        /// <summary>
        /// Detects a falling edge, true only on the first frame after the right button goes up.
        /// </summary>
        public bool MouseRightJustReleased
        {
            get
            {
                return (this.mouseButtonState[(int)mouseButtons.RIGHT] == false && this.lastMouseButtonState[(int)mouseButtons.RIGHT] == true);
            }
        }

        public bool MouseRightClick
        {
            get
            {
                return this.MouseButtonPressed((int)mouseButtons.RIGHT);
            }
        }

        public bool MouseMiddleHeld
        {
            get
            {
                return this.mouseButtonState[(int)mouseButtons.MIDDLE];
            }
        }

        public bool MouseMiddleClick
        {
            get
            {
                return this.MouseButtonPressed((int)mouseButtons.MIDDLE);
            }
        }
        public bool MouseMiddleJustReleased
        {
            get
            {
                return (this.mouseButtonState[(int)mouseButtons.MIDDLE] == false && this.lastMouseButtonState[(int)mouseButtons.MIDDLE] == true);
            }
        }

        /// <summary>
        /// A positive delta means up and a negative one means down; a zero delta, after UpdateDone
        /// or when no wheel event arrived, makes both properties false.
        /// </summary>
        public bool MouseWheelUp
        {
            get
            {
                return (this.mouseWheelDelta > 0);
            }
        }

        public bool MouseWheelDown
        {
            get
            {
                return (this.mouseWheelDelta < 0);
            }
        }

        /// <summary>
        /// Hold properties read the current level and stay true while the key is down, while Press
        /// properties go through KeyPressed and are true only on the first frame.
        /// </summary>
        public bool HoldF9
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.F9)]);
            }
        }
        public bool HoldF10
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.F10)]);
            }
        }
        public bool PressF1
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.F1));
            }
        }
        public bool PressF2
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.F2));
            }
        }
        public bool PressF3
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.F3));
            }
        }
        public bool PressF4
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.F4));
            }
        }
        public bool PressF5
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.F5));
            }
        }
        public bool PressF6
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.F6));
            }
        }
        public bool PressF8
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.F8));
            }
        }
        public bool PressF9
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.F9));
            }
        }
        public bool PressF10
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.F10));
            }
        }
        public bool PressF11
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.F11));
            }
        }
        public bool PressF12
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.F12));
            }
        }

        public bool PressBackslash
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.BackSlash));
            }
        }

        public bool PressSpacebar
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Space));
            }
        }
        public bool PressEnter
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Return));
            }
        }
        /// <summary>
        /// Returns true if either key rises this frame; pressing both keys on the same frame still
        /// gives a single true.
        /// </summary>
        public bool PressPlus
        {
            get
            {
                //Regular key or numpad key
                return this.KeyPressed((int)KeyCode.Add) || this.KeyPressed((int)KeyCode.Equal);
            }
        }
        /// <summary>
        /// Stays true while either key is down, including when one is released while the other is
        /// still held.
        /// </summary>
        public bool HoldPlus
        {
            get
            {
                //Regular key or numpad key
                return this.keyboardState[(int)KeyCode.Add] || this.keyboardState[(int)KeyCode.Equal];
            }
        }
        public bool PressMinus
        {
            get
            {
                //Regular key or numpad key
                return this.KeyPressed((int)KeyCode.Subtract) || this.KeyPressed((int)KeyCode.Dash);
            }
        }
        public bool HoldMinus
        {
            get
            {
                //Regular key or numpad key
                return this.keyboardState[(int)KeyCode.Subtract] || this.keyboardState[(int)KeyCode.Dash];
            }
        }
        public bool PressPgdn
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.PageDown));
            }
        }
        public bool PressPgup
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.PageUp));
            }
        }
        public bool PressBackspace
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Back));
            }
        }
        public bool HoldBackspace
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Back)]);
            }
        }
        public bool PressPause
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Pause));
            }
        }
        public bool PressBracketLeft
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.LBracket));
            }
        }
        public bool PressBracketRight
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.RBracket));
            }
        }
        public bool HoldTab
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Tab)]);
            }
        }
        public bool HoldBracketLeft
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.LBracket)]);
            }
        }
        public bool HoldBracketRight
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.RBracket)]);
            }
        }
        /// <summary>
        /// Uses the rising edge of each Alt key separately, so pressing one Alt while the other is
        /// already held still reports a press.
        /// </summary>
        public bool PressAlt
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.LAlt) || this.KeyPressed((int)KeyCode.RAlt));
            }
        }
        public bool HoldAlt
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.LAlt)] || this.keyboardState[((int)KeyCode.RAlt)]);
            }
        }
        /// <summary>
        /// Stays true while either Control key is down; the left and right keys are not told apart.
        /// </summary>
        public bool HoldControl
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.LControl)] || this.keyboardState[((int)KeyCode.RControl)]);
            }
        }
        public bool HoldShift
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.LShift)] || this.keyboardState[((int)KeyCode.RShift)]);
            }
        }
        public bool PressDelete
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Delete));
            }
        }
        public bool HoldDelete
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Delete)]);
            }
        }
        public bool PressTab
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Tab));
            }
        }
        public bool PressE
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.E));
            }
        }
        public bool PressC
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.C));
            }
        }
        public bool PressV
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.V));
            }
        }
        public bool PressX
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.X));
            }
        }
        public bool PressZ
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Z));
            }
        }
        public bool PressF
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.F));
            }
        }
        public bool PressU
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.U));
            }
        }
        public bool PressP
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.P));
            }
        }
        public bool PressR
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.R));
            }
        }
        public bool PressT
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.T));
            }
        }
        public bool PressL
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.L));
            }
        }
        public bool PressK
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.K));
            }
        }
        public bool PressO
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.O));
            }
        }
        public bool PressN
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.N));
            }
        }
        public bool PressY
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Y));
            }
        }
        /// <summary>
        /// W, A, S and D are read as levels, so they report on every frame they are held.
        /// </summary>
        public bool HoldW
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.W)]);
            }
        }
        public bool HoldS
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.S)]);
            }
        }
        public bool HoldA
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.A)]);
            }
        }
        public bool HoldD
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.D)]);
            }
        }
        /// <summary>
        /// The Num keys are the digit row above the letters, separate from the Numpad keys read by
        /// PressNum2 and its neighbours.
        /// </summary>
        public bool Hold1
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Num1)]);
            }
        }
        public bool Hold2
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Num2)]);
            }
        }
        public bool Hold3
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Num3)]);
            }
        }
        public bool Hold4
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Num4)]);
            }
        }
        public bool Hold5
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Num5)]);
            }
        }
        public bool Hold6
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Num6)]);
            }
        }
        public bool Hold7
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Num7)]);
            }
        }
        public bool Hold8
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Num8)]);
            }
        }
        public bool Hold9
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Num9)]);
            }
        }
        public bool Hold0
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Num0)]);
            }
        }
        public bool Press1
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Num1));
            }
        }
        public bool Press2
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Num2));
            }
        }
        public bool Press3
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Num3));
            }
        }
        public bool Press4
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Num4));
            }
        }
        public bool Press5
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Num5));
            }
        }
        public bool Press6
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Num6));
            }
        }
        public bool Press7
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Num7));
            }
        }
        public bool Press8
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Num8));
            }
        }
        public bool Press9
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Num9));
            }
        }
        public bool Press0
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Num0));
            }
        }

        /// <summary>
        /// Numeric keypad keys with press-edge semantics; only 2, 4, 5, 6 and 8 are exposed.
        /// </summary>
        public bool PressNum2
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Numpad2));
            }
        }
        public bool PressNum4
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Numpad4));
            }
        }
        public bool PressNum5
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Numpad5));
            }
        }
        public bool PressNum6
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Numpad6));
            }
        }
        public bool PressNum8
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Numpad8));
            }
        }

        public bool PressHome
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Home));
            }
        }
        public bool PressEnd
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.End));
            }
        }
        public bool PressEsc
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Escape));
            }
        }
        /// <summary>
        /// The arrow keys with press-edge semantics, true once per press; the Hold variants below
        /// report on every frame the key is down.
        /// </summary>
        public bool PressLeft
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Left));
            }
        }
        public bool PressRight
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Right));
            }
        }
        public bool PressUp
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Up));
            }
        }
        public bool PressDown
        {
            get
            {
                return (this.KeyPressed((int)KeyCode.Down));
            }
        }
        /// <summary>
        /// Arrow keys read as levels, for input that should repeat while the key is held.
        /// </summary>
        public bool HoldUp
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Up)]);
            }
        }
        public bool HoldDown
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Down)]);
            }
        }
        public bool HoldLeft
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Left)]);
            }
        }
        public bool HoldRight
        {
            get
            {
                return (this.keyboardState[((int)KeyCode.Right)]);
            }
        }
    }
}
