/*
 * Single placeable barricade on the tile grid that keeps its World occupancy mark in step with its
 * own active flag. PlaceBarricade marks a tile and Deactivate clears the stored tile, so an active
 * barricade must be deactivated before it is placed elsewhere; otherwise its old tile stays
 * marked. Positions are in tiles and are scaled by TILESIZE for drawing and smoke.
 */
using SFML.Graphics;

namespace TalnoNo
{
    class Barricade
    {
        private int posX;
        private int posY;
        private bool isActive;

        public Barricade()
        {

        }

        public int PosX
        {
            get
            {
                return posX;
            }
        }

        public int PosY
        {
            get
            {
                return posY;
            }
        }

        public bool isactive
        {
            get
            {
                return isActive;
            }
        }


        public void Deactivate(World world)
        {
            isActive = false;
            // Clears the tile recorded at placement, so it must run before posX and posY are
            // overwritten.
            world.MarkPosition(posX, posY, false);
        }

        public void PlaySmoke()
        {
            if(!isactive)
            {
                return;
            }

            // Tile coordinates are converted to pixels for the particle effect.
            Assets.screenManager.particlemanager.DoSmokeRing(posX * Constants.TILESIZE, posY * Constants.TILESIZE, 5);
        }

        public void PlaceBarricade(int x, int y, World world)
        {
            isActive = true;
            posX = x;
            posY = y;
            world.MarkPosition(posX, posY, true);
        }


        public void Draw()
        {
            if (!isActive)
            {
                return;
            }

            // Drawn as one tile-sized square at height 4.
            Assets.screenManager.drawmanager.DrawPoly(posX * Constants.TILESIZE, posY * Constants.TILESIZE, 4, 0, 0, Constants.TILESIZE, Constants.TILESIZE,
                0, Sprites.Barricade.item, Cardinal.north, Color.White);
        }
    }
}
