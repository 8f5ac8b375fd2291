/*
 * Draws a draggable message box with a title, a crest, word-wrapped text and a single OK button.
 * Pressing Esc, Enter, Space or Right does the same as clicking OK. The box is sized from the
 * wrapped text when it is built. InitializeButtons records each button's starting point so
 * dragging can move the buttons by the current dragOffset. Draw then places the box at screen
 * centre plus the slide-in and drag offsets. Derived types can change the logo and text drawing,
 * the key handling and what OK does.
 */
using System;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    class Popup : Screen
    {
        /// <summary>
        /// Raised after the popup has begun exiting, with empty EventArgs.
        /// </summary>
        public event EventHandler<EventArgs> doneEvent;

        /// <summary>
        /// MARGIN is the horizontal text inset on each side. 80 in the wrap width equals MARGIN *
        /// 2.
        /// </summary>
        protected const int MARGIN = 40;
        protected const int TOPMARGIN = 100;
        protected const int TEXT_OFFSET_Y = 23;

        protected string displayTitle;
        string displayString;
        /// <summary>
        /// 400 unless the width constructor overrides it. Long lines can widen it further in
        /// BaseConstructor.
        /// </summary>
        protected int windowWidth = 400;
        protected int windowHeight;
        protected int textBoxHeight;

        protected MenuButton[] buttons;
        /// <summary>
        /// The unmoved positions of buttons, kept in the same order as buttons. Drag offsets are
        /// always applied to these, never added on top of the current position.
        /// </summary>
        Point[] buttonPositions;

        /// <summary>
        /// The mouse position minus the drag offset at the moment the drag began. It keeps the
        /// grabbed point under the cursor.
        /// </summary>
        Point dragLastPos;
        protected Point dragOffset;
        bool isDragging;

        public bool draggable = true;

        public string DisplayString { get { return displayString; } }

        public Popup(string title, string text, int width)
        {
            windowWidth = width;
            BaseConstructor (title, text);
        }

        public Popup(string title, string text)
        {
            BaseConstructor (title, text);
        }

        /// <summary>
        /// Wraps the text, sizes the window, builds the OK button and fixes the final width. Both
        /// constructors set windowWidth before calling it, because the wrap width depends on it.
        /// </summary>
        public void BaseConstructor(string title, string text)
        {
            displayTitle = title;
            displayString = Assets.screenManager.drawmanager.StringWrap (text, windowWidth - 80, Assets.Fonts.share018, 0.6f);

            textBoxHeight = (int)Assets.screenManager.drawmanager.GetStringHeight (displayString, Assets.Fonts.share018, 0.6f);
            // 200 pixels on top of the text height leave room for the title, logo and OK button.
            // For example, 100 pixels of text gives a 300-high window.
            windowHeight = textBoxHeight + 200;

            Vector2 buttonCenter = Helpers.GetScreenCenter ();
            int originX = (int)buttonCenter.X;
            // Puts OK 53 pixels below the text's lower half (30 + TEXT_OFFSET_Y). With
            // textBoxHeight 100 that is screen centre Y + 103.
            int originY = (int)buttonCenter.Y + textBoxHeight / 2 + 30 + TEXT_OFFSET_Y;

            MenuButton okButton = new MenuButton (originX, originY, 60, 60, OnOK);
            okButton.name = "OK";

            buttons = new MenuButton[] { okButton };

            // Must run after buttons is assigned. A derived type that replaces buttons needs to
            // call it again, or dragging will index stale positions.
            InitializeButtons ();

            dragOffset = new Point (0, 0);

            //Determine width of the window:
            string[] splitString = displayString.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < splitString.Length; i++)
            {
                int length = (int)Assets.screenManager.drawmanager.GetStringWidth (splitString[i], Assets.Fonts.share018, 0.6f);

                // Grows the window when a wrapped line is wider than the inner area. For example,
                // a 360-pixel line in a 400 window becomes 360 + 80 = 440.
                if (length > windowWidth - MARGIN * 2) {
                    windowWidth = length + MARGIN * 2;
                }
            }

            // Keeps the box 4 pixels smaller than the video in each direction. The text is not
            // rewrapped after this clamp.
            windowWidth = Math.Min (windowWidth, Constants.optionsData.VideoWidth -4);
            windowHeight = Math.Min (windowHeight, Constants.optionsData.VideoHeight -4);
        }

        protected void InitializeButtons()
        {
            buttonPositions = new Point[buttons.Length];

            for (int i = 0; i < buttonPositions.Length; i++) {
                buttonPositions [i] = new Point (buttons [i].PositionX, buttons [i].PositionY);
            }
        }

        protected virtual void OnOK(object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound ("clickselect");
            // Exits first and raises doneEvent afterwards, so listeners see a screen that is
            // already leaving.
            this.ExitScreen ();

            if (doneEvent != null)
            {
                doneEvent.Invoke (this, new EventArgs ());
            }
        }

        protected virtual void UpdateKeyPresses(InputManager inputManager)
        {
            // Right arrow also confirms, alongside Esc, Enter and Space. The call passes null
            // sender and args, so overrides of OnOK must tolerate nulls.
            if (inputManager.PressEsc || inputManager.PressEnter || inputManager.PressSpacebar || inputManager.PressRight)
            {
                OnOK(null, null);
            }
        }

        public override void UpdateInput (float elapsedTime, InputManager inputManager)
        {
            bool anyButtonHover = false;

            // Buttons get no input while a drag is running, so releasing over OK does not also
            // click it.
            if (!isDragging && buttons != null)
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons [i].UpdateInput (elapsedTime, inputManager);

                    if (buttons [i].IsHovering) { anyButtonHover = true; }
                }
            }

            // A left click starts a drag only when no button is hovered and the cursor is strictly
            // inside the window's current dragged rectangle. The draggable flag must also be true.
            if (!anyButtonHover && inputManager.MouseLeftClick)
            {
                Vector2 screenCenter = Helpers.GetScreenCenter ();

                if (inputManager.MousePos.X > (screenCenter.X + dragOffset.X) - windowWidth / 2 && inputManager.MousePos.X < (screenCenter.X + dragOffset.X) + windowWidth / 2 &&
                    inputManager.MousePos.Y > (screenCenter.Y + dragOffset.Y) - windowHeight / 2 && inputManager.MousePos.Y < (screenCenter.Y + dragOffset.Y) + windowHeight / 2 && draggable)
                {
                    dragLastPos = new Point (inputManager.MousePos.X - dragOffset.X, inputManager.MousePos.Y - dragOffset.Y);

                    isDragging = true;
                }
            }

            // Runs every frame, even mid-drag, so a key can close the popup while it is being
            // dragged.
            UpdateKeyPresses (inputManager);

            if (isDragging)
            {
                if (inputManager.MouseLeftHeld)
                {
                    // Offset equals current mouse minus grab anchor. For example, grabbing at 700
                    // with offset 0 and moving to 750 gives offset 50.
                    dragOffset.X = inputManager.MousePos.X - dragLastPos.X;
                    dragOffset.Y = inputManager.MousePos.Y - dragLastPos.Y;

                    int maxWidth = Constants.optionsData.VideoWidth;
                    int maxHeight = Constants.optionsData.VideoHeight;

                    // Clamps the offset so the window stays on screen. With a 1280 video and a 400
                    // window, X is limited to -440..440.
                    int dragMax = maxWidth / 2 - windowWidth / 2;
                    if (dragOffset.X > dragMax) { dragOffset.X = dragMax; }

                    int dragMin = maxWidth / -2 + windowWidth / 2;
                    if (dragOffset.X < dragMin) { dragOffset.X = dragMin; }

                    int dragMaxY = maxHeight / 2 - windowHeight / 2;
                    if (dragOffset.Y > dragMaxY) { dragOffset.Y = dragMaxY; }

                    int dragMinY = maxHeight / -2 + windowHeight / 2;
                    if (dragOffset.Y < dragMinY) { dragOffset.Y = dragMinY; }

                    if (buttons != null) {
                        for (int i = 0; i < buttons.Length; i++) {
                            // Buttons are rebuilt from their stored base positions, so repeated
                            // frames never accumulate offsets.
                            buttons [i].SetPosition (buttonPositions [i].X + dragOffset.X, buttonPositions [i].Y + dragOffset.Y);
                        }
                    }
                }
                else
                {
                    // Releasing the mouse ends the drag. The offset stays where it was left.
                    isDragging = false;
                }
            }
        }

        public virtual void DrawLogo(Vector2 titlePos)
        {
            ScreenManager.drawmanager.Draw (Sprites.menu.nuevosCrest, titlePos, Color.White, 0, 0.8f);
        }

        public virtual void DrawText(Vector2 centerPos)
        {
            // Left-aligned at the inner margin, vertically centred TEXT_OFFSET_Y below the window
            // centre minus half the text height.
            ScreenManager.drawmanager.DrawString (Assets.Fonts.share018, displayString, new Vector2(centerPos.X - windowWidth/2 + MARGIN, centerPos.Y + TEXT_OFFSET_Y -(+textBoxHeight / 2)), Color.Black, 0, TextAlign.leftCenter, 0.6f);
        }

        public override void Draw (float elapsedTime)
        {
            Vector2 screenCenter = Helpers.GetScreenCenter();

            Vector2 slideOffset = new Vector2 (0, 0);
            // The slide-in offset is combined with the drag offset, so the box animates in at its
            // dragged position.
            slideOffset.Y += Helpers.PopLerp (-screenCenter.Y - windowHeight / 2, (float)MARGIN, 0, Transition);
            screenCenter += slideOffset;
            screenCenter.X += dragOffset.X;
            screenCenter.Y += dragOffset.Y;

            ScreenManager.drawmanager.DrawFade (Helpers.fadeColor (new Color(0, 0, 0, 128), Transition));

            int glowMargin = 48;
            // The shadow sprite is stretched to the window size plus 48 pixels on every side.
            ScreenManager.drawmanager.Draw (Sprites.menu.glowBox, new Vector2 (screenCenter.X - windowWidth / 2 - glowMargin, screenCenter.Y - windowHeight / 2 - glowMargin), new Color(0,0,0,160), 0, new Vector2(0, 0), new Vector2(windowWidth + glowMargin*2, windowHeight + glowMargin*2));

            ScreenManager.drawmanager.DrawPaper (screenCenter.X - windowWidth / 2, screenCenter.Y - windowHeight / 2, windowWidth, windowHeight, Constants.PAPERCOLOR);

            DrawText (screenCenter);

            // The title sits 20 pixels above the top of the text block. The logo goes a further 35
            // above that.
            Vector2 drawPos = new Vector2 (screenCenter.X, screenCenter.Y - textBoxHeight / 2 - 20);
            ScreenManager.drawmanager.DrawString (Assets.Fonts.din018, displayTitle, drawPos, Color.Black, 0, TextAlign.CenterCenter, 0.6f);

            drawPos.Y -= 35;
            DrawLogo (drawPos);

            if (buttons != null) {
                for (int i = 0; i < buttons.Length; i++) {
                    Vector2 menuPos = new Vector2 (buttons [i].PositionX, buttons [i].PositionY);

                    Color c = Helpers.Lerp (new Color (0,0,0,128), Color.White, buttons [i].HoverTransition);

                    // The hover circle appears only once the popup is fully open, that is, when
                    // Transition is at least 1.
                    if (Transition >= 1f)
                    {
                        float circleScale = Helpers.PopLerp (0f, 1.4f, 1, buttons [i].HoverTransition);
                        ScreenManager.drawmanager.Draw (Sprites.menu.circle40, menuPos, Color.Black, 0, circleScale);
                    }

                    // Button positions already include dragOffset through SetPosition, so only
                    // slideOffset is added here. The label is raised 3 pixels.
                    ScreenManager.drawmanager.DrawString (Assets.Fonts.din018, buttons [i].name, menuPos + new Vector2(0, -3) + slideOffset, c, 0, TextAlign.CenterCenter, 0.6f);
                }
            }
        }
    }
}
