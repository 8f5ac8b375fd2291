/*
 * Holds one border sprite placed in tile units, with its rotation and colour, and draws it on
 * layer 3 at that position scaled by TILESIZE. The overload that takes a colour ignores the stored
 * one, which is how hover outlines are tinted.
 */
using SFML;
using SFML.Graphics;
using SFML.Audio;
using SFML.Window;

namespace TalnoNo
{
    class GeoTile
    {
        SpriteData tileImage;
        Cardinal direction;
        float positionX;
        float positionY;
        Color tilecolor;

        public GeoTile(float posX, float posY, Cardinal dir, SpriteData img, Color color)
        {
            positionX = posX;
            positionY = posY;
            direction = dir;
            tileImage = img;
            tilecolor = color;
        }

        public void Draw()
        {
            Assets.screenManager.drawmanager.DrawTile(positionX * Constants.TILESIZE, positionY * Constants.TILESIZE, 3, tileImage, direction, tilecolor);
        }

        public void Draw(Color color)
        {
            Assets.screenManager.drawmanager.DrawTile(positionX * Constants.TILESIZE, positionY * Constants.TILESIZE, 3, tileImage, direction, color);
        }
    }
}
