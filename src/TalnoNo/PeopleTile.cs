/*
 * Holds, for one tile, a maxIndex value and MAXPERSONSPERTILE slots for character indices.
 */
using SFML.Graphics;

namespace TalnoNo
{
    public class PeopleTile
    {
        public int maxIndex;
        public int[] characterIndex;

        public PeopleTile()
        {
            characterIndex = new int[Constants.MAXPERSONSPERTILE];
        }
    }
}
