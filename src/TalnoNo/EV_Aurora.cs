/*
 * Event card that sets daytimeModifier to 0.5 and leaves the minimum mission count at -1.
 */
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    class EV_Aurora : Card
    {
        public EV_Aurora()
            : base()
        {
            tickerName = "AURORA AUSTRALIS.";
            description = "Shorter daytime.";

            daytimeModifier = 0.5f;
        }
    }
}
