/*
 * Card that sets its ticker text and a heliSpeed of 0.5.
 */
namespace TalnoNo
{
    class EV_Petroleum : Card
    {
        public EV_Petroleum()
        {
            tickerName = "SEVEN SISTERS PETROLEUM.";
            description = "Increased helicopter speed.";
            heliSpeed = 0.5f;
        }
    }
}
