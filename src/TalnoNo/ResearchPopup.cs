/*
 * Popup variant that draws a black scientist icon instead of the crest, and shows its text
 * centred, larger and half-transparent, 10 pixels higher.
 */
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    class ResearchPopup : Popup
    {
        public ResearchPopup (string title, string text)  : base(title, text)
        {
        }

        public override void DrawLogo(Vector2 titlePos)
        {
            ScreenManager.drawmanager.Draw (Sprites.scientistIcon, titlePos, Color.Black, 0, 1.2f);
        }

        public override void DrawText(Vector2 centerPos)
        {
            ScreenManager.drawmanager.DrawString (Assets.Fonts.accid036, DisplayString, new Vector2(centerPos.X , centerPos.Y + TEXT_OFFSET_Y -10 -(+textBoxHeight / 2)), new Color (0, 0, 0, 128), 0, TextAlign.CenterCenter, 1.2f);
        }
    }
}
