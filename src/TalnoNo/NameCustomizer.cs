/*
 * Asks for a line of text in a sliding paper window and hands it to the caller's handler. The
 * constructor builds a 30-character text box, optionally pre-filled, plus Cancel and OK buttons.
 * UpdateInput runs the buttons, then the text box, then the Enter and Esc keys. OK raises the
 * handler with the trimmed text and closes; Cancel closes without raising it.
 */
using SFML.Graphics;
using SFML.Window;
namespace TalnoNo
{
    /// <summary>
    /// used to rename player
    /// </summary>
    internal class NameCustomizer : MenuScreen
    {
        private string menuTitle;
        private TextBox textBox;

        public NameCustomizer(string title, System.EventHandler<GenericArgs> doneEvent, string defaultString = null)
        {
            onDone = doneEvent;
            menuTitle = title;
            Vector2 center = Helpers.GetScreenCenter();
            int boxWidth = 500;
            // The box's left edge is 250 pixels left of centre and 30 above it, so a 500-wide box
            // is centred horizontally.
            textBox = new TextBox(center + new Vector2(0 - boxWidth / 2, -30f), Assets.Fonts.accid036, 1.2f);
            textBox.maxLength = 30;
            if (defaultString != null)
            {
                textBox.SetFinalString(defaultString);
            }
            // cancel button
            int cancelWidth = 100;
            int cancelHeight = 40;
            int cancelOffset = 60;
            // Cancel and OK sit 100 pixels either side of centre and 60 pixels below it.
            MenuButton cancel = new MenuButton((int)center.X - cancelWidth, (int)center.Y + cancelOffset, cancelWidth, cancelHeight, OnCancel);
            cancel.name = "Cancel";
            // ok popup button
            MenuButton ok = new MenuButton((int)center.X + cancelWidth, (int)center.Y + cancelOffset, cancelWidth, cancelHeight, OnOK);
            ok.name = "OK";
            // assign
            menuButtons = new MenuButton[] { cancel, ok };
        }

        private event System.EventHandler<GenericArgs> onDone;

        private void OnOK(object sender, System.EventArgs e)
        {
            string finalString = textBox.FinalString;
            finalString = finalString.Trim();
            // Whitespace-only input counts as empty: the error sound plays and the screen stays
            // open for another try.
            if(finalString.Length <= 0)
            {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                return;
            }
            GenericArgs args = new GenericArgs();
            args.string01 = finalString;
            if (onDone != null)
            {
                // The handler gets the trimmed text in string01 before the screen exits.
                onDone(this, args);
            }
            ExitScreen();
        }

        private void OnCancel(object sender, System.EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("minedelete");
            ExitScreen();
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            base.UpdateInput(elapsedTime, inputManager);
            textBox.Update(elapsedTime, inputManager);
            // Keys are handled after the buttons and the text box update, with Enter acting as OK
            // and Esc as Cancel.
            if(inputManager.PressEnter)
            {
                OnOK(this, null);
            }
            else if(inputManager.PressEsc)
            {
                OnCancel(this, null);
            }
        }

        public override void Draw(float elapsedTime)
        {
            // veil effect (transparency fade screen)
            Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 192), Transition));
            Vector2 center = Helpers.GetScreenCenter();
            int windowWidth = 640;
            int windowHeight = 200;
            int boxWidth = 520;
            int boxHeight = 50;
            // like a Tim Burton skeeter closet, gotta pull it out slowly
            float distanceFromOrigin = Constants.optionsData.VideoHeight - (center.Y - windowHeight / 2);
            Vector2 displacement = new Vector2(0f, 0f);
            displacement.Y = Helpers.PopLerp(distanceFromOrigin, -40f, 0f, Transition);
            center += displacement;
            // popup window
            Vector2 windowPos = center + new Vector2(0 - windowWidth / 2, 0 - windowHeight / 2);
            Assets.screenManager.drawmanager.DrawPaper(windowPos.X, windowPos.Y, windowWidth, windowHeight, Constants.PAPERCOLOR);
            // textbox
            Vector2 textBoxPos = center + new Vector2(0 - boxWidth / 2, 0 - boxHeight / 2) + displacement;
            textBoxPos.Y -= 5f;
            Assets.screenManager.drawmanager.Draw(Sprites.blank, textBoxPos, new Color(255, 255, 255, 64), 0f, new Vector2(0f, 0f), new Vector2(boxWidth, boxHeight));
            textBox.Draw(elapsedTime, displacement, Transition);
            // title text
            Vector2 position = windowPos + new Vector2(windowWidth / 2, 30);
            string show = string.Format(menuTitle);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismoi018, show, position, Color.Black, 0f, TextAlign.CenterCenter, 0.6f);
            // draw buttons
            for (int i = 0; i < menubuttons.Length; i++)
            {
                Vector2 buttonPos = new Vector2(menuButtons[i].PositionX, menuButtons[i].PositionY);
                buttonPos += displacement;
                // The buttons are drawn as labels only, which turn RESEARCHCOLOR while hovered.
                Color color = menuButtons[i].IsHovering ? Constants.RESEARCHCOLOR : Color.Black;
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismo018, menubuttons[i].name, buttonPos, color, 0f, TextAlign.CenterCenter, 0.6f);
            }
        }
    }
}
