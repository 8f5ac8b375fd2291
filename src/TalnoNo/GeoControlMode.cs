/*
 * Base for geoscape control modes, giving them a timed title card (the fanfare) and an overlay
 * that shades chosen map tiles. The fanfare moves through intro, idle, outro and done as
 * UpdateFanfare is called each frame. Activate resets it to the intro, and when the outro ends
 * StartOrders is called so a subclass can begin its own work. DrawFanfare reads the same state to
 * slide and fade a panel with a title and subtitle, then hands the panel position to
 * DrawCustomFanfare for extras. Shaded tiles are built into darkenedTiles by one of the two
 * generators and drawn by DrawDarkenedTiles until ClearDarkTiles empties it.
 */
using System.Collections.Generic;
using System.Linq;
using SFML;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    public class GeoControlMode : ControlMode
    {
        enum FanfareState
        {
            fanfareIntro, fanfareIdle, fanfareOutro, fanfareDone
        }

        protected float fanfareFontSize = 4.4f;
        protected Point[] darkenedTiles; //All the tiles we will darken

        /// <summary>
        /// Progress within the current fanfare phase; it is reset to 0 at every phase change, and
        /// reaching 1 ends the phase.
        /// </summary>
        float fanfareStateTransition;
        /// <summary>
        /// Overall visibility of the fanfare, used for every fade in DrawFanfare: it rises during
        /// the intro, holds through idle and falls during the outro.
        /// </summary>
        float fanfareTransition;
        GeoControlMode.FanfareState fanfareState;

        public GeoControlMode()
        {
            
        }

        /// <summary>
        /// Restarts the fanfare from the intro with both progress values at 0; an override that
        /// does not call this keeps the previous state, so a finished fanfare would not play again.
        /// </summary>
        public override void Activate(int playerIndex, GenericArgs e)
        {
            fanfareStateTransition = 0;
            fanfareTransition = 0;
            fanfareState = FanfareState.fanfareIntro;
        }

        public void ClearDarkTiles()
        {
            darkenedTiles = null;
        }

        //Darken tiles owned by the AI
        public void GenerateDarkTiles_Indexes(GeoScape geoscape, int[] territoryIndexes)
        {
            darkenedTiles = GenerateDarkTiles(geoscape, territoryIndexes);
        }

        /// <summary>
        /// Collects every cell of the Regions grid whose territory index appears in
        /// territoryIndexes; an empty index list gives an empty array, so nothing is drawn.
        /// </summary>
        private Point[] GenerateDarkTiles(GeoScape ownerGeoscape, int[] territoryIndexes)
        {
            List<Point> tmpDarkTiles = new List<Point>();
            int width = ownerGeoscape.Regions.GetLength(0);
            int height = ownerGeoscape.Regions.GetLength(1);

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (IsTerritoryIndex(ownerGeoscape, x, y, territoryIndexes))
                    {
                        tmpDarkTiles.Add(new Point(x, y));
                    }
                }
            }
            return tmpDarkTiles.ToArray();
        }

        private bool IsTerritoryIndex(GeoScape ownerGeoscape, int x, int y, int[] territoryIndexes)
        {
            for (int i = 0; i < territoryIndexes.Length; i++)
            {
                if (ownerGeoscape.Regions[x, y] == territoryIndexes[i])
                {
                    return true;
                }
            }

            return false;
        }

        //Darken tiles owned by the AI
        public void GenerateDarkTiles_Friendly(GeoScape geoscape)
        {
            darkenedTiles = GenerateDarkTiles(geoscape);
        }

        /// <summary>
        /// Darkens the inverse of human territory: it first lists the indexes of territories whose
        /// Owner is Faction.human, then keeps every cell whose region is not among them, so with no
        /// human territories the whole map is darkened.
        /// </summary>
        private Point[] GenerateDarkTiles(GeoScape ownerGeoscape)
        {
            List<Point> tmpDarkTiles = new List<Point>();
            List<int> tmpFriendlyTerritories = new List<int>();
            int width = ownerGeoscape.Regions.GetLength(0);
            int height = ownerGeoscape.Regions.GetLength(1);

            for (int i = 0; i < ownerGeoscape.Territories.Length; i++)
            {
                if (ownerGeoscape.Territories[i].Owner == Faction.human)
                {
                    tmpFriendlyTerritories.Add(i);
                }
            }

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (!IsTerritoryFriendly(x, y, tmpFriendlyTerritories, ownerGeoscape))
                    {
                        tmpDarkTiles.Add(new Point(x, y));
                    }
                }
            }
            return tmpDarkTiles.ToArray();
        }

        private bool IsTerritoryFriendly(int x, int y, List<int> tmpFriendlyTerritories, GeoScape ownerGeoscape)
        {
            for (int i = 0; i < tmpFriendlyTerritories.Count; i++)
            {
                if (ownerGeoscape.Regions[x, y] == tmpFriendlyTerritories[i])
                {
                    return true;
                }
            }
            return false;
        }

        public virtual void StartOrders()
        {

        }

        public void UpdateFanfare(float elapsedTime, InputManager inputManager)
        {
            // Done stays done until Activate resets it, so StartOrders runs once per activation.
            if (fanfareState == FanfareState.fanfareDone) return;

            if (fanfareState == FanfareState.fanfareIntro)
            {
                // Intro: both values grow at the fade rate together, so the panel fades in while
                // this phase fills.
                fanfareStateTransition = Helpers.Clamp(
                    fanfareStateTransition 
                    + Helpers.GetDelta(elapsedTime, Constants.FANFARE_FADETIME));

                fanfareTransition = Helpers.Clamp(
                    fanfareTransition 
                    + Helpers.GetDelta(elapsedTime, Constants.FANFARE_FADETIME));

                if (fanfareStateTransition >= 1)
                {
                    fanfareState = FanfareState.fanfareIdle;
                    fanfareStateTransition = 0;
                }
            }
            else if (fanfareState == FanfareState.fanfareIdle)
            {
                fanfareStateTransition = Helpers.Clamp(
                    fanfareStateTransition
                    + Helpers.GetDelta(elapsedTime, Constants.FANFARE_IDLETIME));

                // A click, Enter or Escape cuts the idle wait short by completing its progress at
                // once; the outro still plays.
                if (inputManager.MouseLeftClick || inputManager.PressEnter || inputManager.PressEsc)
                {
                    fanfareStateTransition = 1;
                }

                if (fanfareStateTransition >= 1)
                {
                    fanfareState = FanfareState.fanfareOutro;
                    fanfareStateTransition = 0;
                }
            }
            else if (fanfareState == FanfareState.fanfareOutro)
            {
                fanfareStateTransition = Helpers.Clamp(
                    fanfareStateTransition
                    + Helpers.GetDelta(elapsedTime, Constants.FANFARE_FADETIME));

                // Here fanfareTransition falls while phase progress rises, so the panel fades out
                // as it slides away.
                fanfareTransition = Helpers.Clamp(
                    fanfareTransition
                    - Helpers.GetDelta(elapsedTime, Constants.FANFARE_FADETIME));

                if (fanfareStateTransition >= 1)
                {
                    fanfareState = FanfareState.fanfareDone;
                    fanfareStateTransition = 0;
                    StartOrders();
                }
            }

            
        }

        public void DrawFanfare(string title, string subtitle, SFML.Graphics.Color bgColor)
        {
            if (fanfareState == FanfareState.fanfareDone) return;

            // The screen dimmer moves from the faded form of half-transparent black to the full
            // one as fanfareTransition goes from 0 to 1.
            Color fadeBackColor = new Color(0, 0, 0, 128);
            fadeBackColor = Helpers.Lerp(Helpers.fadeColor(fadeBackColor), fadeBackColor, fanfareTransition);
            Assets.screenManager.drawmanager.DrawFade(fadeBackColor);

            //Base info
            Vector2 centerPos = Helpers.GetScreenCenter();
            // The panel is 430 pixels wide and as tall as the video mode; offScreen is the screen
            // width plus half a panel, e.g. 1280 + 215 = 1495, so a centre shifted by it puts the
            // whole panel past the right edge.
            int width = 430;
            int height = Constants.optionsData.VideoHeight;
            Color mainColor = Helpers.fadeColor(bgColor, fanfareTransition); ;
            int offScreen = Constants.optionsData.VideoWidth + (width / 2);

            //Slide backdrop transition
            if (fanfareState == FanfareState.fanfareIntro)
            {
                // The intro X offset comes from PopLerp over offScreen, -60 and 0, driven by
                // fanfareTransition, so the panel enters from the right.
                centerPos.X += Helpers.PopLerp(offScreen, -60, 0, fanfareTransition);
            }
            else if (fanfareState == FanfareState.fanfareOutro)
            {
                // The outro slides left with smoothstep easing; at phase progress 0.5 the offset
                // is half of -offScreen.
                centerPos.X += Helpers.Lerp(0, -offScreen, Helpers.smoothstep(fanfareStateTransition));
            }

            //Backdrop
            Vector2 backdropPos = new Vector2(centerPos.X - (width / 2), centerPos.Y - (height / 2));
            Assets.screenManager.drawmanager.DrawPaper(backdropPos.X, backdropPos.Y, width, height, mainColor);

            //Logo
            Color fadedColor = Helpers.fadeColor(Color.White, fanfareTransition);
            Assets.screenManager.drawmanager.Draw(Sprites.menu.nuevosCrest, centerPos + new Vector2(0, -100), fadedColor, 0, 1f);

            //Text box
            centerPos.Y -= 40;
            Color blackFade = Helpers.fadeColor(Color.Black, fanfareTransition);

            //Text box
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid099, title,
                centerPos, fadedColor, 0, TextAlign.CenterCenter, fanfareFontSize);

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismoi018, subtitle,
                centerPos + new Vector2(0, 80), blackFade, 0, TextAlign.CenterCenter, 0.6f);

            // Receives the slid and raised centre, so anything drawn from it moves with the panel.
            DrawCustomFanfare(centerPos, fanfareTransition);
        }

        public virtual void DrawCustomFanfare(Vector2 centerPos, float fanfareTransition)
        {

        }

        public void DrawDarkenedTiles()
        {
            if (darkenedTiles == null) return;

            for (int i = 0; i < darkenedTiles.Length; i++)
            {
                // Each darkened cell gets two overlays at its world position: a blank sprite
                // tinted black at alpha 80 on layer 2, and a stripe pattern at alpha 96 on layer
                // 3.
                Assets.screenManager.drawmanager.DrawTile(
                        darkenedTiles[i].X * Constants.TILESIZE,
                        darkenedTiles[i].Y * Constants.TILESIZE,
                        2, Sprites.blank, Cardinal.north, new Color(0, 0, 0, 80));

                Assets.screenManager.drawmanager.DrawTile(
                        darkenedTiles[i].X * Constants.TILESIZE,
                        darkenedTiles[i].Y * Constants.TILESIZE,
                        3, Sprites.stripes16, Cardinal.north, new Color(0, 0, 0, 96));
            }
        }
    }
}
