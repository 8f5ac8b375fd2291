/*
 * Shows one tutorial callout: a bouncing arrow that points at a map tile, with a titled text box
 * beside it. Each DoTut method scans the territories or the city's world for the first matching
 * target. If it finds one, it passes the tile and texts to Initialize, which stores them, measures
 * the box and sets isActive. Draw then renders that stored state each frame, and a later DoTut
 * call replaces the target. The bool-returning variants tell the caller whether a target was
 * found.
 */
using System;
using SFML.Graphics;

namespace TalnoNo
{
    public class Tutorial_Popup : TutorialSystem
    {
        /// <summary>
        /// Target tile, converted to world pixels with TILESIZE in Draw.
        /// </summary>
        int tileX;
        int tileY;
        Color textColor;

        string textTitle;
        string textDescription;

        /// <summary>
        /// Box size in pixels, computed once in Initialize from the description at scale 0.6.
        /// </summary>
        int bgWidth;
        int bgHeight;

        public Tutorial_Popup(CityScape city)
            : base(city)
        {
        }

        public void DoTut_FirstCity(Territory[] territories)
        {
            Point cityPoint = GetFirstCityPoint(territories);
            // With no infested territory there is no callout, and isActive is left unchanged.
            if (cityPoint == null)
                return;
            Initialize(cityPoint.X, cityPoint.Y, "Zed infestation", "Click here evacuate this city!", Constants.UICOLOR);
        }

        public bool DoTut_Level2City(Territory[] territories)
        {
            int zombieLevel;
            Point cityPoint = GetHeavyInfestationCity(territories, out zombieLevel);
            if (cityPoint == null)
                return false;
            string description = string.Format("Level-{0} outbreaks are much more difficult,\nbut reward more victory points.", zombieLevel);
            Initialize(cityPoint.X, cityPoint.Y, "Major outbreak", description, Constants.UICOLOR);

            return true;
        }
        public bool DoTut_Assault(Territory[] territories)
        {
            Point cityPoint = GetAssaultCityPoint(territories);
            if (cityPoint == null)
                return false;

            string description = string.Format("To clear this city, destroy\nall Zed before nightfall.");
            Initialize(cityPoint.X, cityPoint.Y, "Full-blown Epidemic", description, Constants.UICOLOR);

            return true;
        }
        /// <summary>
        /// Returns the capital of the first territory, in array order, whose level is at or above
        /// GAME_MAXZOMBIELEVEL.
        /// </summary>
        Point GetAssaultCityPoint(Territory[] territories)
        {
            for (int i = 0; i < territories.Length; i++)
                if (territories[i].ZombieLevel >= Constants.GAME_MAXZOMBIELEVEL)
                    return territories[i].CapitalPosition;
            return null;
        }

        Point GetHeavyInfestationCity(Territory[] territories, out int zombieLevel)
        {
            for (int i = 0; i < territories.Length; i++)
            {
                // The level must be strictly between 1 and GAME_MAXZOMBIELEVEL, and the maximum is
                // what GetAssaultCityPoint looks for. For example, a level-2 city qualifies and a
                // level-1 city does not.
                if (territories[i].ZombieLevel > 1 && territories[i].ZombieLevel < Constants.GAME_MAXZOMBIELEVEL)
                {
                    zombieLevel = territories[i].ZombieLevel;
                    return territories[i].CapitalPosition;
                }
            }
            // The out parameter must be assigned on every path, so 0 goes with the null result.
            zombieLevel = 0;
            return null;
        }

        Point GetFirstCityPoint(Territory[] territories)
        {
            // Any infested level counts here, so the first such territory in array order wins
            // whatever its level.
            for (int i = 0; i < territories.Length; i++)
                if (territories[i].ZombieLevel >= 1)
                    return territories[i].CapitalPosition;
            return null;
        }

        public void DoTut_Scientists()
        {
            Point scientistPoint = GetRandomScientist();
            if (scientistPoint == null)
                return;
            
            Initialize(scientistPoint.X, scientistPoint.Y, "Scientist!", "Rescue scientists to\nunlock new technology.", Constants.RESEARCHCOLOR);
        }

        public void DoTut_ExplosiveBldgs()
        {
            Point point = GetRandomExploBldg();
            if (point == null)
                return;

            Initialize(point.X, point.Y, "Explosive Gas Line", "When these buildings are destroyed,\nthey trigger massive explosions.", new Color(240, 80, 80));
        }

        Point GetRandomExploBldg()
        {
            // Takes the first explosive building in list order, not a random one, and divides its
            // pixel centre by TILESIZE to get a tile.
            for (int i = 0; i < cityscape.gameworld.Buildings.Count; i++)
                if(cityscape.gameworld.Buildings[i].isExplosive)
                    return new Point(
                        cityscape.gameworld.Buildings[i].CenterPoint.X / Constants.TILESIZE,
                        cityscape.gameworld.Buildings[i].CenterPoint.Y / Constants.TILESIZE);
            return null;
        }

        Point GetRandomScientist()
        {
            // Also returns the first scientist found; TilePosition is already in tiles.
            for (int i = 0; i < cityscape.gameworld.persons.Count; i++)
                if (cityscape.gameworld.persons[i].IsScientist)
                    return cityscape.gameworld.persons[i].TilePosition;
            return null;
        }

        void Initialize(int tilex, int tiley, string texttitle, string textdescription, Color textcolor)
        {
            this.tileX = tilex;
            this.tileY = tiley;
            this.textTitle = texttitle;
            this.textDescription = textdescription;
            this.textColor = textcolor;
            this.isActive = true;

            // Width is the widest measured piece of the description, with a floor of 10 pixels;
            // height measures the whole description at once.
            string[] lines = this.textDescription.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            int widestLine = 10;
            for (int i = 0; i < lines.Length; i++)
            {
                int lineWidth = (int)Assets.screenManager.drawmanager.GetStringWidth(lines[i], Assets.Fonts.share018, 0.6f);
                if (lineWidth > widestLine)
                    widestLine = lineWidth;
            }
            bgWidth = widestLine;
            bgHeight = (int)Assets.screenManager.drawmanager.GetStringHeight(textDescription, Assets.Fonts.share018, 0.6f);
        }

        /// <summary>
        /// Skipped when inactive, while the city view is zoomed out, or when the zedtips option is
        /// off. The stored target is kept, so the callout reappears once those conditions clear.
        /// </summary>
        public override void Draw()
        {
            if(!isActive)
                return;

            if(cityscape != null && cityscape.cityState == CityScape.CityScapeState.zoomOut)
                return;

            if (!Constants.optionsData.zedtips)
                return;

            // Converts tile to world pixels, then world to screen, then nudges 18 pixels right and
            // up so the arrow sits beside the tile.
            Vector2 startpos = Helpers.GetCoordsFromWorld(tileX * Constants.TILESIZE, tileY * Constants.TILESIZE);
            startpos += new Vector2(18, -18);

            // Pulse offsets make the arrow bounce. The black copy shifted by 2 pixels is drawn
            // first as a drop shadow.
            Vector2 bouncepos = startpos + new Vector2(Helpers.Pulse(3f, 8f), Helpers.Pulse(-3f, 8f));
            Assets.screenManager.drawmanager.Draw(Sprites.menu.arrow, bouncepos + new Vector2(2, 2), Color.Black, 0.75f, 1f);
            Assets.screenManager.drawmanager.Draw(Sprites.menu.arrow, bouncepos, Color.White, 0.75f, 1f);

            startpos.X += 18;
            startpos.Y -= 23;

            int pad = 3;
            // The box starts pad pixels above and left of the text. It adds 15 to the height to
            // hold the title line above the description.
            Vector2 bgpos = startpos + new Vector2(0, 5) + new Vector2(-pad, -pad);
            Vector2 bgdim = new Vector2(bgWidth + 3 + pad, bgHeight + 15 + pad);
            bool hover = false;
            // While the mouse is over the box, the background and text drop to low alpha so the
            // map underneath stays visible.
            if (Helpers.IsPointInBox((int)bgpos.X, (int)bgpos.X + (int)bgdim.X, (int)bgpos.Y, (int)bgpos.Y + (int)bgdim.Y,
                Assets.screenManager.inputmanager.MousePos.X, Assets.screenManager.inputmanager.MousePos.Y))
                hover = true;
            Assets.screenManager.drawmanager.Draw(Sprites.blank, bgpos, hover ? new Color(0, 0, 0, 48) : new Color(0, 0, 0, 192), 0f, new Vector2(0f, 0f), bgdim);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, textTitle, new Vector2((int)startpos.X, (int)startpos.Y), hover ? new Color(255, 255, 255, 48) : Color.White, 0, TextAlign.leftTop, 0.6f);
            startpos.Y += 17;
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, textDescription, new Vector2((int)startpos.X, (int)startpos.Y), hover ? Helpers.fadeColor(textColor, 0.3f) : textColor, 0, TextAlign.leftTop, 0.6f);
        }
    }
}
