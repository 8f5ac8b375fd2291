/*
 * Shows one clickable line per joystick action, each with the button currently assigned to it for
 * this panel's player. Clicking a line opens a JoySetup screen and passes OnJoyChange as its
 * callback. OnJoyChange writes the chosen button into the options data. DrawIcon reads every
 * button back through InputManager.GetJoyButton, so a change shows on the next draw. The buttons
 * are created at 0,0 and only reach their place in the column once SetPosition is called.
 */
using System;
using SFML.Window;
using SFML.Graphics;

namespace TalnoNo
{
    /// <summary>
    /// A joystick player's column in ADD/REMOVE PLAYERS: the button of each action. Click a line to assign a new button.
    /// </summary>
    class JoystickPanel : ControlPanel
    {
        /// <summary>
        /// DrawIcon casts each index of this array to InputManager.ActionIndex to look up its
        /// button, so this order has to follow that enum's order or the labels show the wrong
        /// buttons.
        /// </summary>
        static readonly string[] ACTIONNAMES = { "Select", "Action", "Deselect", "Prev squad", "Next squad" };
        MenuButton[] actionButtons;
        public JoystickPanel()
        {
            actionButtons = new MenuButton[ACTIONNAMES.Length];
            for (int i = 0; i < actionButtons.Length; i++)
            {
                // Every line shares OnClickAction; parameter1 carries the index that tells the
                // handler which action was clicked.
                actionButtons[i] = new MenuButton(0, 0, LINEWIDTH, LINEHEIGHT, OnClickAction);
                actionButtons[i].name = ACTIONNAMES[i];
                actionButtons[i].parameter1 = i;
                actionButtons[i].playClickSound = true;
            }
        }
        public override void SetPosition(int PosX, int PosY)
        {
            base.SetPosition(PosX, PosY);
            // The first line sits ENTRYOFFSET below the panel top and each next one LINEHEIGHT
            // lower. For example, the third button (i = 2) goes to posY + ENTRYOFFSET + 2 *
            // LINEHEIGHT - 5, the same y - 5 that DrawIcon uses for its hover highlight.
            int y = posY + ENTRYOFFSET;
            for (int i = 0; i < actionButtons.Length; i++)
            {
                actionButtons[i].SetPosition(posX, y - 5);
                y += LINEHEIGHT;
            }
        }
        /// <summary>
        /// Only the buttons take input here; the hover state they update is what DrawIcon reads to
        /// highlight a line.
        /// </summary>
        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            for (int i = 0; i < actionButtons.Length; i++)
            {
                actionButtons[i].UpdateInput(elapsedTime, inputManager);
            }
        }
        void OnClickAction(object sender, EventArgs e)
        {
            // The sender is the clicked line, so its name and parameter1 give the action's label
            // and index for JoySetup, together with this panel's playerIndex.
            MenuButton actionButton = (MenuButton)sender;
            Assets.screenManager.AddScreen(new JoySetup(actionButton.name, playerIndex, OnJoyChange, actionButton.parameter1));
        }
        void OnJoyChange(object sender, GenericArgs e)
        {
            // As read here, int01 holds the chosen button and int02 the action index.
            int button = e.int01;
            InputManager.ActionIndex action = (InputManager.ActionIndex)e.int02;
            // joystick player 1 and 2 keep their buttons apart, as InputManager.GetJoyButton reads them
            if (playerIndex <= 1)
            {
                // A playerIndex of 0 or 1 writes the p1 fields and anything higher writes the p2
                // fields; an action that matches none of the five branches stores nothing.
                if (action == InputManager.ActionIndex.select)
                    Constants.optionsData.p1_select = button;
                else if (action == InputManager.ActionIndex.action)
                    Constants.optionsData.p1_action = button;
                else if (action == InputManager.ActionIndex.deselect)
                    Constants.optionsData.p1_deselect = button;
                else if (action == InputManager.ActionIndex.prev)
                    Constants.optionsData.p1_prev = button;
                else if (action == InputManager.ActionIndex.next)
                    Constants.optionsData.p1_next = button;
            }
            else
            {
                if (action == InputManager.ActionIndex.select)
                    Constants.optionsData.p2_select = button;
                else if (action == InputManager.ActionIndex.action)
                    Constants.optionsData.p2_action = button;
                else if (action == InputManager.ActionIndex.deselect)
                    Constants.optionsData.p2_deselect = button;
                else if (action == InputManager.ActionIndex.prev)
                    Constants.optionsData.p2_prev = button;
                else if (action == InputManager.ActionIndex.next)
                    Constants.optionsData.p2_next = button;
            }
        }
        public override void DrawIcon(Vector2 offset)
        {
            string name = String.Format("JOYSTICK {0}", playerIndex);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, name,
                new Vector2(posX, posY + 48) + offset, new Color(0, 0, 0, 96),
                0f, TextAlign.CenterCenter, 1.2f);

            Vector2 drawpoint = new Vector2(posX, posY + ENTRYOFFSET);
            for (int i = 0; i < actionButtons.Length; i++)
            {
                if (actionButtons[i].IsHovering)
                {
                    // The translucent highlight is a LINEWIDTH by LINEHEIGHT rectangle, centred
                    // horizontally on posX and vertically on drawpoint.Y - 5.
                    Assets.screenManager.drawmanager.Draw(Sprites.blank,
                        new Vector2(posX - LINEWIDTH / 2, drawpoint.Y - 5 - LINEHEIGHT / 2) + offset, new Color(255, 255, 255, 96),
                        0f, new Vector2(0, 0), new Vector2(LINEWIDTH, LINEHEIGHT));
                }
                int button = Assets.screenManager.inputmanager.GetJoyButton(playerIndex, (InputManager.ActionIndex)i);
                // Buttons are stored zero-based but shown one-based, so a stored 0 reads "button
                // 1".
                DrawLineEntry(drawpoint + offset, ACTIONNAMES[i], "button " + (button + 1));
                drawpoint.Y += LINEHEIGHT;
            }
        }
    }
}
