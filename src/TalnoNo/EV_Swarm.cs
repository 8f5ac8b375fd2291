/*
 * Event card with minimum mission count 2 that doubles the zombie wave amount modifier and sets
 * daytimeModifier to 1.25.
 */
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    class EV_Swarm : Card
    {
        public EV_Swarm()
            : base()
        {
            tickerName = "SWARM SEASON.";
            description = "Longer daytime. More Zed.";
            minimumMissionCount = 2;

            zombieWaveAmountModifier = 2.0f;
            daytimeModifier = 1.25f;
        }
    }
}
