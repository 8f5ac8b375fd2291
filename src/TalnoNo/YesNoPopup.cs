/*
 * A two-button confirmation popup that calls one of two callbacks. The constructor places the
 * buttons below the text, key presses map to the same handlers, and each handler closes the popup
 * before raising its callback with null arguments.
 */
using System;


using SFML.Graphics;

namespace TalnoNo {
    class YesNoPopup : Popup
    {
        public string paramStr1;
        public string paramStr2;
        public CampaignData campaignData1;

        event EventHandler<EventArgs> noEvent;
        event EventHandler<EventArgs> yesEvent;

        public YesNoPopup(String title, String text, EventHandler<EventArgs> NoEvent,EventHandler<EventArgs> YesEvent)
            : base(title, text)
        {
            this.noEvent = NoEvent;
            this.yesEvent = YesEvent;

            Vector2 center = Helpers.GetScreenCenter();
            int posX = (int)center.X;
            // The button row sits half the text box height plus 30 and TEXT_OFFSET_Y below the
            // screen center. OK is 80 pixels right of center and NO 80 pixels left.
            int posY = (int)center.Y + this.textBoxHeight / 2 + 30 + TEXT_OFFSET_Y;

            MenuButton okButton = new MenuButton(posX + 80, posY, 60, 60, OnOK);
            okButton.name = "OK";

            MenuButton noButton = new MenuButton(posX - 80, posY, 60, 60, OnNo);
            noButton.name = "NO";

            this.buttons = new MenuButton[] { okButton, noButton };
            this.InitializeButtons();
        }

        protected override void UpdateKeyPresses(InputManager inputManager)
        {
            // O, Y or Enter confirm, and only N declines. If both kinds of key are pressed in the
            // same frame, confirm wins.
            if (inputManager.PressO == true || inputManager.PressY == true || inputManager.PressEnter == true)
            {
                this.OnOK(null, null);
            }
            else if (inputManager.PressN == true)
            {
                this.OnNo(null, null);
            }
        }

        /// <summary>
        /// Plays the click and closes the popup before raising yesEvent.
        /// </summary>
        protected override void OnOK(object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("clickselect");
            this.ExitScreen();
            if (yesEvent != null)
            {
                yesEvent.Invoke(this, null);
            }
        }

        /// <summary>
        /// Mirrors OnOK, but raises noEvent.
        /// </summary>
        protected void OnNo(object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("clickselect");
            this.ExitScreen();

            if (noEvent != null)
            {
                noEvent.Invoke(this, null);
            }
            
        }
    }
}
