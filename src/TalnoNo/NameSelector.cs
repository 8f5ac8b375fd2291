/*
 * Shows a modal menu offering three generated squad names plus a "Custom name" entry for the team
 * kind given in the constructor. The caller's callback is kept in onDone. A preset pick passes the
 * hovered button's label through OnConfirm. The custom entry opens a NameCustomizer that reports
 * back through the same OnConfirm. OnConfirm raises onDone and then closes this screen, so both
 * paths end the same way.
 */
using System;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    class NameSelector : MenuScreen
    {
        /// <summary>
        /// Raised once with the chosen name in string01. If it is null, confirming neither notifies
        /// anyone nor closes the screen.
        /// </summary>
        event EventHandler<GenericArgs> onDone;
        string nameType;

        public NameSelector(string type, EventHandler<GenericArgs> doneEvent)
        {
            onDone = doneEvent;
            nameType = type;
            Vector2 screenCenter = Helpers.GetScreenCenter();

            // Buttons sit below the screen centre at Y offsets of 100, 140, 180 and 240. The extra
            // 20 pixels set the custom entry apart from the three generated names.
            int buttonWidth = 500;
            int buttonHeight = 40;
            int buttonGap = 100;

            MenuButton chooseName1 = new MenuButton ((int)screenCenter.X, (int)screenCenter.Y + buttonGap, buttonWidth, buttonHeight, OnChooseName);
            chooseName1.name = Assets.screenManager.namegenerator.GenerateSquadName();

            MenuButton chooseName2 = new MenuButton ((int)screenCenter.X, (int)screenCenter.Y + buttonGap + 40, buttonWidth, buttonHeight, OnChooseName);
            chooseName2.name = Assets.screenManager.namegenerator.GenerateSquadName();

            MenuButton chooseName3 = new MenuButton ((int)screenCenter.X, (int)screenCenter.Y + buttonGap + 80, buttonWidth, buttonHeight, OnChooseName);
            chooseName3.name = Assets.screenManager.namegenerator.GenerateSquadName();

            MenuButton customName = new MenuButton ((int)screenCenter.X, (int)screenCenter.Y + buttonGap + 140, buttonWidth, buttonHeight, OnCustomName);
            customName.name = "Custom name";

            // The order matters: OnChooseName reports a name by its index in this array.
            menuButtons = new MenuButton[] { chooseName1, chooseName2, chooseName3, customName };
        }

        /// <summary>
        /// The pick is found by scanning for the hovered button, not from sender. If several
        /// buttons report hovering, the last one wins. If none does, nothing happens.
        /// </summary>
        void OnChooseName(object sender, EventArgs e)
        {
            int selectionIndex = -1;
            for (int i = 0; i < menubuttons.Length; i++)
            {
                if (menuButtons[i].IsHovering) { selectionIndex = i; }
            }
            if (selectionIndex < 0) { return; }

            GenericArgs args = new GenericArgs ();
            args.string01 = menuButtons [selectionIndex].name;
            OnConfirm (this, args);
        }

        void OnCustomName(object sender, EventArgs e)
        {
            string title = string.Format ("Name of {0} team:", nameType);

            // Passing OnConfirm lets a typed name take the same path as a generated one: raise
            // onDone, then exit this screen.
            this.ScreenManager.AddScreen (new NameCustomizer (title, OnConfirm, null));
        }

        void OnConfirm(object sender, GenericArgs e)
        {
            // With no listener the screen stays open.
            if (onDone == null) { return; }

            onDone.Invoke (this, e);
            // Exits after the callback, so a listener runs while this screen is still on the
            // stack.
            this.ExitScreen ();
        }

        public override void Draw (float elapsedTime)
        {
            Assets.screenManager.drawmanager.DrawFade (Helpers.fadeColor (new Color (0,0,0,192), Transition));

            Vector2 screenCenter = Helpers.GetScreenCenter();

            int menuWidth = 600;
            int menuHeight = 590;

            // The panel slides up from below as Transition rises. For example, a 720-high video,
            // centre Y 360 and menuHeight 590 give a start offset of 720 - (360 - 295) = 655. That
            // offset shrinks toward 0 as the screen finishes opening.
            Vector2 slideOffset = new Vector2 (0, 0);
            slideOffset.Y = Helpers.Lerp (Constants.optionsData.VideoHeight - (screenCenter.Y - menuHeight/2), 0, Transition);
            screenCenter += slideOffset;

            Vector2 windowOrigin = screenCenter + new Vector2 (menuWidth / -2, menuHeight / -2);
            Assets.screenManager.drawmanager.DrawPaper (windowOrigin.X, windowOrigin.Y, menuWidth, menuHeight, Constants.PAPERCOLOR);

            Vector2 textPosition = windowOrigin + new Vector2 (menuWidth / 2, 350);
            string header = string.Format ("The {0} team answered to only one name:", nameType);
            Assets.screenManager.drawmanager.DrawString (Assets.Fonts.dustismoi018, header, textPosition, Color.Black, 0, TextAlign.CenterCenter, 0.65f);

            // Only the drawn text is shifted by slideOffset. The buttons' own hit positions stay
            // where the constructor put them.
            for (int i = 0; i < menubuttons.Length; i++) 
            {
                Vector2 menuPos = new Vector2(menuButtons[i].PositionX, menuButtons[i].PositionY);
                menuPos += slideOffset;

                Color c = menuButtons[i].IsHovering ? Constants.RESEARCHCOLOR : Color.Black;
                Assets.screenManager.drawmanager.DrawString (Assets.Fonts.veteran027, menubuttons[i].name, menuPos, c, 0, TextAlign.CenterCenter, 0.7f);
            }
        }
    }
}
