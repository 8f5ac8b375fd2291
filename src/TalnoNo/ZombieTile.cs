/*
 * Holds, for one tile, a maxIndex value and parallel arrays of character indices and positions,
 * each with MAXPERSONSPERTILE slots.
 */
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    public class ZombieTile
    {
        public int maxIndex;
        public int[] characterIndex;
        public Vector2[] characterPosition;

        public ZombieTile()
        {

            characterPosition = new Vector2[Constants.MAXPERSONSPERTILE];
            characterIndex = new int[Constants.MAXPERSONSPERTILE];
        }
    }
}
