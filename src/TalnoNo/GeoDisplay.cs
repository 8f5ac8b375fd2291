/*
 * Turns a grid of territory indexes into border sprites for the map. Every 2x2 window of
 * neighbouring cells is classified by which of its four corners share a region. A line, bend,
 * intersection or cross sprite with a rotation is then placed where those four cells meet.
 * GenerateGeoTiles does this once for all borders, and GenerateHovertiles does it per territory
 * for the outline shown when that territory is hovered. Both run in the constructor, with each
 * sprite variant picked at random then and kept. Draw paints all borders and DrawHover paints one
 * territory's outline.
 */
using System.Collections.Generic;
using System.Linq;
using SFML;
using SFML.Graphics;

namespace TalnoNo
{
    class GeoDisplay
    {
        GeoTile[] geoTiles;
        /// <summary>
        /// One array of outline tiles per territory index, from 0 up to territoryCount - 1.
        /// </summary>
        GeoTile[][] hoverTiles;

        public GeoDisplay(int[,] regions, int territoryCount)
        {
            GenerateGeoTiles(regions);
            GenerateHovertiles(regions, territoryCount);
        }

        private void GenerateHovertiles(int[,] regions, int territoryCount)
        {
            hoverTiles = new GeoTile[territoryCount][];

            for (int a = 0; a < territoryCount; a++)
            {
                List<GeoTile> tmpTiles = new List<GeoTile>();
                // Both loops stop one short of the grid size because each window also reads the
                // cells at x + 1 and y + 1.
                for (int y = 0; y < regions.GetLength(1) - 1; y++)
                {
                    for (int x = 0; x < regions.GetLength(0) - 1; x++)
                    {
                        // Only windows on the territory's edge are kept; windows inside it or away
                        // from it produce no outline.
                        if (!OwnerCheck(a, regions, x, y)) continue;

                        SpriteData image;
                        Cardinal direction;
                        if (!ParseHoverTile(regions, x, y, out image, out direction, a)) continue;

                        // The half-tile offset places the sprite on the corner shared by the
                        // window's four cells.
                        GeoTile geoTile = new GeoTile(x + 0.5f, y + 0.5f, direction, image, Color.White);
                        tmpTiles.Add(geoTile);
                    }
                }

                hoverTiles[a] = new GeoTile[tmpTiles.Count];
                for (int i = 0; i < tmpTiles.Count; i++)
                {
                    hoverTiles[a][i] = tmpTiles[i];
                }
            }
            
        }

        /// <summary>
        /// Chooses the outline sprite for territory ownerIndex by testing corners against the owner
        /// rather than only against each other. Example: top pair 2, 2 and bottom pair 5, 5 with
        /// owner 5 match the first half of the first rule and give a horizontal line (east); with
        /// owner 2 they match its second half instead.
        /// </summary>
        private bool ParseHoverTile(int[,] regions, int x, int y, out SpriteData image, out Cardinal direction, int ownerIndex)
        {
            image = null;
            direction = Cardinal.north;

            int topL = regions[x, y];      //TOP LEFT
            int topR = regions[x + 1, y];  //TOP RIGHT
            int bottomL = regions[x, y + 1]; //BOTTOM LEFT
            int bottomR = regions[x + 1, y + 1]; //BOTTOM RIGHT

            if ((bottomL == bottomR && topL != ownerIndex && topR != ownerIndex) ||
                (topL == topR && bottomL != ownerIndex && bottomR != ownerIndex))
            {
                image = GetLineTexture();
                direction = Cardinal.east;
                return true;
            }

            // Vertical line when one column is uniform and the other column holds none of the
            // owner's cells.
            if ((bottomL == topL && bottomR != ownerIndex && topR != ownerIndex) || 
                (bottomR == topR && bottomL != ownerIndex && topL != ownerIndex))
            {
                image = GetLineTexture();
                direction = Cardinal.north;
                return true;
            }

            // Bends use one mapping from the odd corner to a rotation: top right gives north, top
            // left east, bottom right west, bottom left south.
            if (bottomL == bottomR && bottomL == topL && bottomL != topR)
            {
                image = GetBendTexture();
                direction = Cardinal.north;
                return true;
            }

            if (bottomL == bottomR && bottomL == topR && bottomL != topL)
            {
                image = GetBendTexture();
                direction = Cardinal.east;
                return true;
            }

            if (bottomL == topL && bottomL == topR && bottomL != bottomR)
            {
                image = GetBendTexture();
                direction = Cardinal.west;
                return true;
            }

            if (bottomR == topL && bottomR == topR && bottomR != bottomL)
            {
                image = GetBendTexture();
                direction = Cardinal.south;
                return true;
            }

            //Rest
            if (topR == ownerIndex)
            {
                if (bottomL != ownerIndex || bottomR != ownerIndex || topL != ownerIndex)
                {
                    image = GetBendTexture();
                    direction = Cardinal.north;
                    return true;
                }
            }

            if (topL == ownerIndex)
            {
                if (bottomL != ownerIndex || bottomR != ownerIndex || topR != ownerIndex)
                {
                    image = GetBendTexture();
                    direction = Cardinal.east;
                    return true;
                }
            }

            if (bottomR == ownerIndex)
            {
                if (bottomL != ownerIndex || topL != ownerIndex || topR != ownerIndex)
                {
                    image = GetBendTexture();
                    direction = Cardinal.west;
                    return true;
                }
            }

            if (bottomL == ownerIndex)
            {
                if (bottomR != ownerIndex || topL != ownerIndex || topR != ownerIndex)
                {
                    image = GetBendTexture();
                    direction = Cardinal.south;
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// True when one, two or three of the window's corners belong to ownerIndex; all four
        /// (interior) or none gives false.
        /// </summary>
        private bool OwnerCheck(int ownerIndex, int[,] regions, int x, int y)
        {
            if (regions[x, y] == ownerIndex && regions[x + 1, y] == ownerIndex
                    && regions[x, y + 1] == ownerIndex && regions[x + 1, y + 1] == ownerIndex)
            {
                return false;
            }

            if (regions[x, y] == ownerIndex || regions[x + 1, y] == ownerIndex
                    || regions[x, y + 1] == ownerIndex || regions[x + 1, y + 1] == ownerIndex)
            {
                return true;
            }

            return false;
        }

        private void GenerateGeoTiles(int[,] regions)
        {
            List<GeoTile> tmpTiles = new List<GeoTile>();

            int width = regions.GetLength(0);
            int height = regions.GetLength(1);

            for (int y = 0; y < height - 1; y++)
            {
                for (int x = 0; x < width - 1; x++)
                {
                    if (x + 1 > width || y + 1 > height) continue;

                    SpriteData image;
                    Cardinal direction;
                    if (!ParseTile(regions, x, y, out image, out direction)) continue;

                    GeoTile geoTile = new GeoTile(x + 0.5f, y + 0.5f, direction, image, Constants.GEOBORDERCOLOR);
                    tmpTiles.Add(geoTile);
                }
            }

            geoTiles = tmpTiles.ToArray();
        }

        /// <summary>
        /// Chooses the general border sprite from region equality alone, and the order of the tests
        /// matters because each one assumes the earlier ones failed. Example: bottom left, bottom
        /// right and top left all 1 with top right 2 fail both line tests and reach the first bend,
        /// rotated north.
        /// </summary>
        private bool ParseTile(int[,] regions, int x, int y, out SpriteData image, out Cardinal direction)
        {
            image = null;
            direction = Cardinal.north;

            int topL = regions[x, y];      //TOP LEFT
            int topR = regions[x + 1, y];  //TOP RIGHT
            int bottomL = regions[x, y + 1]; //BOTTOM LEFT
            int bottomR = regions[x + 1, y + 1]; //BOTTOM RIGHT

            //First case scenario, no matter at all
            if (bottomL == bottomR && topL == topR && bottomL == topL)
            {
                return false;
            }
            else if (bottomL == bottomR && topL == topR) //Easiest case scenario
            {
                image = GetLineTexture();
                direction = Cardinal.east;
                return true;
            }
            else if (bottomL == topL && bottomR == topR) //Easiest case scenario
            {
                image = GetLineTexture();
                direction = Cardinal.north;
                return true;
            }
            else if (bottomL == bottomR && bottomL == topL && bottomL != topR)
            {
                image = GetBendTexture();
                direction = Cardinal.north;
                return true;
            }
            else if (bottomL == bottomR && bottomL == topR && bottomL != topL)
            {
                image = GetBendTexture();
                direction = Cardinal.east;
                return true;
            }
            else if (bottomL == topL && bottomL == topR && bottomL != bottomR)
            {
                image = GetBendTexture();
                direction = Cardinal.west;
                return true;
            }
            else if (bottomR == topL && bottomR == topR && bottomR != bottomL)
            {
                image = GetBendTexture();
                direction = Cardinal.south;
                return true;
            }
            //------------------------
            //--BEGIN NEW CONDITIONS--
            //------------------------
            else if (bottomL != bottomR && bottomL != topR && bottomL != topL && bottomR != topL && bottomR != topR && topL != topR)
            {
                //All corners are different from each other
                //Use +
                image = Sprites.geoscape.cross;
                direction = Cardinal.north;
                return true;
            }
            else if (bottomL != topL && bottomR == topR)
            {
                image = GetIntersectionTexture();
                direction = Cardinal.west;
                return true;
            }
            else if (bottomL != bottomR && topL == topR)
            {
                image = GetIntersectionTexture();
                direction = Cardinal.north;
                return true;
            }
            else if (bottomL == topL && bottomR != topR)
            {
                image = GetIntersectionTexture();
                direction = Cardinal.east;
                return true;
            }
            else if (bottomL == bottomR && topL != topR)
            {
                image = GetIntersectionTexture();
                direction = Cardinal.south;
                return true;
            }

            // A diagonal split, such as top left and bottom right 1 with top right and bottom left
            // 2, passes none of the tests and gets no sprite.
            return false;
        }

        /// <summary>
        /// Picks one of three variants; the default arm covers any value RandInt returns other than
        /// 0 and 1, so a sprite is always returned.
        /// </summary>
        private SpriteData GetIntersectionTexture()
        {
            int rand = Helpers.RandInt(0, 3);
            switch (rand)
            {
                case 0: return Sprites.geoscape.intersection1;
                case 1: return Sprites.geoscape.intersection2;
                default: return Sprites.geoscape.intersection3;
            }
        }

        /// <summary>
        /// Same pattern with four variants, as GetLineTexture also uses.
        /// </summary>
        private SpriteData GetBendTexture()
        {
            int rand = Helpers.RandInt(0, 4);
            switch (rand)
            {
                case 0: return Sprites.geoscape.bend1;
                case 1: return Sprites.geoscape.bend2;
                case 2: return Sprites.geoscape.bend3;
                default: return Sprites.geoscape.bend4;
            }
        }

        private SpriteData GetLineTexture()
        {
            int rand = Helpers.RandInt(0, 4);
            switch (rand)
            {
                case 0: return Sprites.geoscape.line1;
                case 1: return Sprites.geoscape.line2;
                case 2: return Sprites.geoscape.line3;
                default: return Sprites.geoscape.line4;
            }
        }

        public void Draw()
        {
            for (int i = 0; i < geoTiles.Length; i++)
            {
                geoTiles[i].Draw();
            }
        }

        /// <summary>
        /// hoverIndex must be below the territoryCount given to the constructor; a negative index
        /// means no territory is hovered.
        /// </summary>
        public void DrawHover(int hoverIndex)
        {
            if (hoverIndex < 0) return; //Nothing to draw

            // All outline tiles share one pulsing colour this frame, blended from grey 160 toward
            // white by 0.5 plus Helpers.Pulse(0.49f, 16).
            Color tileColor = Helpers.Lerp(new Color(160, 160, 160), Color.White, 0.5f + Helpers.Pulse(0.49f, 16));

            if (hoverTiles == null) return;


            for (int i = 0; i < hoverTiles[hoverIndex].Length; i++)
            {
                hoverTiles[hoverIndex][i].Draw(tileColor);
            }
        }
    }
}
