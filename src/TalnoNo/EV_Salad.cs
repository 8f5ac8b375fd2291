/*
 * Event card with minimum mission count 1 that raises daytimeModifier to 1.5 and changes nothing
 * else.
 */
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    class EV_Salad : Card
    {
        public EV_Salad()
            : base()
        {
            tickerName = "SOLSTICE.";
            description = "Longer daytime.";
            minimumMissionCount = 1;

            daytimeModifier = 1.5f;
        }
    }
}
