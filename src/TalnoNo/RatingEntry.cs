/*
 * Holds a name with its up and down rating counts, exactly as passed to the constructor.
 */
namespace TalnoNo
{
    public class RatingEntry
    {
        public string name;
        public int ratingsUp;
        public int ratingsDown;

        public RatingEntry(string Name, int Up, int Down)
        {
            this.name = Name;
            
            this.ratingsUp = Up;
            this.ratingsDown = Down;
        }
    }
}
