/*
 * Base type for items offered for building. It holds a name, a button colour and a word-wrapped
 * tooltip, and exposes virtual hooks for placing the item on the geoscape and drawing its cost and
 * cursor icon. In this base type the hooks do nothing and OnBuild reports false.
 */
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{    
    public class Buildable
    {
        protected string name;
        protected Color buttonColor;
        string tooltip;
        int tooltipHeight;
        int tooltipWidth = 300;
        
        public string Name
        {
            get { return name; }
        }
        public Color ButtonColor
        {
            get { return buttonColor; }
        }
        public string Tooltip
        {
            get
            {
                return tooltip;
            }
        }
        public int TooltipHeight
        {
            get
            {
                return tooltipHeight;
            }
        }
        public int TooltipWidth
        {
            get { return tooltipWidth; }
        }

        public Buildable()
        {
        }

        /// <summary>
        /// Wraps the text to the fixed tooltip width of 300 at scale 0.6, then measures the wrapped
        /// result with the same font and scale so TooltipHeight matches Tooltip. Until this is
        /// called, Tooltip is null and TooltipHeight is 0.
        /// </summary>
        public void SetTooltip(string text)
        {
            tooltip = Assets.screenManager.drawmanager.StringWrap(text, tooltipWidth, Assets.Fonts.share018, 0.6f);
            tooltipHeight = (int)Assets.screenManager.drawmanager.GetStringHeight(tooltip, Assets.Fonts.share018, 0.6f);
        }

        public virtual bool OnBuild(GeoScape geoscape, int cursorX, int cursorY)
        {
            return false;
        }

        public virtual void DrawCost(Vector2 boxPos, Player player)
        {
        }

        public virtual void DrawHoverIcon(int cursorX, int cursorY)
        {
        }

    }
}
