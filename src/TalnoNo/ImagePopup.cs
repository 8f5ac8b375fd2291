/*
 * Shows a popup that cannot be dragged, with an optional image at the top of its paper window and
 * the title, body text and buttons below it. SetImage stores the image, grows the window to fit it
 * and moves the first button down to the new bottom edge. Draw then reads the image and window
 * height each frame, so SetImage must run before drawing for the popup to change size.
 */
using SFML.Graphics;
namespace TalnoNo
{
    internal class ImagePopup : Popup
    {
        private SpriteData image;

        public ImagePopup(string title, string text)
            : base(title, text)
        {
            BaseConstructor(title, text);
            draggable = false;
        }

        public void SetImage(SpriteData img)
        {
            image = img;
            // The window grows by the image height less 60 pixels; a 200-pixel image turns a
            // 300-pixel window into a 440-pixel one.
            windowHeight += img.rectangle.Height;
            windowHeight -= 60;
            // Only the first button moves, and its X is kept. Its Y becomes 50 pixels above the
            // bottom of a window centred on the screen height, e.g. 768/2 + 440/2 - 50 = 554.
            buttons[0].SetPosition(buttons[0].PositionX, Constants.optionsData.VideoHeight / 2 + windowHeight / 2 - 50);
        }

        public override void Draw(float elapsedTime)
        {
            // vertical animation offset
            Vector2 center = Helpers.GetScreenCenter();
            Vector2 displacement = new Vector2(0f, 0f);
            // The slide starts at -center.Y - windowHeight/2, which puts the window's bottom edge
            // at the top of the screen. It passes 40 on its way to 0 as Transition reaches 1.
            displacement.Y += Helpers.PopLerp((0 - center.Y) - windowHeight / 2, 40f, 0f, Transition);
            center += displacement;
            // mouse drag offset
            center.X += dragOffset.X;
            center.Y += dragOffset.Y;
            // veil effect (transparency fade screen)
            this.ScreenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 128), Transition));
            // glow around popup window
            int glowOffset = 48;
            this.ScreenManager.drawmanager.Draw(Sprites.menu.glowBox, new Vector2(center.X - windowWidth / 2 - glowOffset, center.Y - windowHeight / 2 - glowOffset), new Color(0, 0, 0, 160), 0f, new Vector2(0f, 0f), new Vector2(windowWidth + glowOffset * 2, windowHeight + glowOffset * 2));
            // draw beige window background
            this.ScreenManager.drawmanager.DrawPaper(center.X - windowWidth / 2, center.Y - windowHeight / 2, windowWidth, windowHeight, Constants.PAPERCOLOR);
            Vector2 texPos = new Vector2(0f, 0f);
            if (image != null)
            {
                // The image centre sits half its height below the window top, so the image starts
                // flush with the top edge. texPos then moves to the image's bottom so the title
                // follows it.
                texPos = center + new Vector2(0f, (float)(windowHeight / -2)) + new Vector2(0f, image.rectangle.Height / 2);
                Assets.screenManager.drawmanager.Draw(image, texPos, Color.White, 0f, 1f);
                texPos.Y += (image.rectangle.Height / 2);
            }
            texPos.Y += 10f;
            // title
            this.ScreenManager.drawmanager.DrawString(Assets.Fonts.din018, displayTitle, texPos, Color.Black, 0f, TextAlign.CenterCenter, 0.6f);
            // text
            texPos.Y += 60f;
            DrawText(texPos);
            // buttons
            for (int i = 0; i < buttons.Length; i++)
            {
                Vector2 buttonPos = new Vector2(buttons[i].PositionX, buttons[i].PositionY);
                Color bColor = Helpers.Lerp(new Color(0, 0, 0, 128), Color.White, buttons[i].HoverTransition);
                // The hover circle appears only once Transition has reached 1; before that only
                // the label is drawn.
                if (Transition >= 1f)
                {
                    float circleScale = Helpers.PopLerp(0f, 1.4f, 1f, buttons[i].HoverTransition);
                    this.ScreenManager.drawmanager.Draw(Sprites.menu.circle40, buttonPos, Color.Black, 0f, circleScale);
                }
                this.ScreenManager.drawmanager.DrawString(Assets.Fonts.din018, buttons[i].name, buttonPos + new Vector2(0f, -3f) + displacement, bColor, 0f, TextAlign.CenterCenter, 0.6f);
            }
        }
    }
}
