/*
 * Holds one civilian figure shown in a victory display, with its colour, a generated name and
 * career, and a screen position. IsHovering is meant to be called each frame: it tests the mouse
 * against a small box around the figure and builds up the hover transition. Draw and DrawToolTip
 * then read that transition to wobble the figure and to show its name and career.
 */
using SFML;
using SFML.Graphics;
using SFML.Window;
using SFML.Audio;

namespace TalnoNo
{
    class VictoryPeep
    {
        /// <summary>
        /// Name and career come from the shared name generator at creation; SetName and SetCareer
        /// can replace them later.
        /// </summary>
        public VictoryPeep(Color peepColor)
        {
            color = peepColor;
            name = Assets.screenManager.namegenerator.GeneratePersonName();
            career = Assets.screenManager.namegenerator.GenerateCareer();
        }

        private Vector2 position;
        public Vector2 Position { get { return position; } }

        Color color;
        public Color color1 { get { return color; } }

        private string name;
        public  string  Name { get { return name; } }

        private string career;
        public  string  Career { get { return career; }  }

        public void SetCareer(string txt)
        {
            career = txt;
        }

        public void SetPosition(Vector2 pos)
        {
            position = pos;
        }

        float hoverTransition;
        /// <summary>
        /// The hit box reaches 7 pixels either side and 12 above and below the position, with edges
        /// excluded. Inside it the transition ramps toward 1 using a 0.2 duration; leaving resets
        /// it to 0 at once.
        /// </summary>
        public bool IsHovering(float elapsedTime, InputManager inputManager)
        {
            int mouseX = inputManager.MousePos.X;
            int mouseY = inputManager.MousePos.Y;

            if (mouseX > position.X - 7 && mouseX < position.X + 7 &&
                mouseY > position.Y - 12 && mouseY < position.Y + 12)
            {
                hoverTransition = Helpers.Clamp(hoverTransition + Helpers.GetDelta(elapsedTime, 0.2f));
                return true;
            }

            hoverTransition = 0;
            return false;
        }

        public void SetColor(Color peepColor)
        {
            color = peepColor;
        }

        public void SetName(string txt, string careerTxt)
        {
            name   = txt;
            career = careerTxt;
        }


        /// <summary>
        /// The tooltip waits until the hover transition passes 0.4 and uses the figure's colour
        /// moved 40% toward black.
        /// </summary>
        public void DrawToolTip() {
            Color hoverColor = Helpers.Lerp(color, Color.Black, 0.4f);

            if (hoverTransition > 0.4f)
            {
                Assets.screenManager.drawmanager.DrawTooltip(new string[] { name, career }, hoverColor, hoverTransition);
            }
        }

        /// <summary>
        /// Draws four black copies offset one pixel diagonally as an outline, then the coloured
        /// fill on top, all faded by transition. While hovered, a pulse value is passed as the
        /// rotation.
        /// </summary>
        public void Draw(float transition)
        {
            float pulse      = (hoverTransition > 0) ? Helpers.Pulse(0.1f, 12) : 0;
            Color outlineCol = Helpers.fadeColor(Color.Black, transition);
            Color fillCol    = Helpers.fadeColor(color, transition);

            Assets.screenManager.drawmanager.Draw(Sprites.civilianIconFull, position + new Vector2(-1, 1), outlineCol, pulse, 0.9f);
            Assets.screenManager.drawmanager.Draw(Sprites.civilianIconFull, position + new Vector2(1, -1), outlineCol, pulse, 0.9f);
            Assets.screenManager.drawmanager.Draw(Sprites.civilianIconFull, position + new Vector2(-1, -1), outlineCol, pulse, 0.9f);
            Assets.screenManager.drawmanager.Draw(Sprites.civilianIconFull, position + new Vector2(1, 1), outlineCol, pulse, 0.9f);
            Assets.screenManager.drawmanager.Draw(Sprites.civilianIconFull, position, fillCol, pulse, 0.9f);
        }
    }
}
