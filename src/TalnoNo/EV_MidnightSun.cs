/*
 * Event card with minimum mission count 1 that sets the zombie wave amount and daytime modifiers
 * to 0.5 and the weather to rain.
 */
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    class EV_MidnightSun : Card
    {
        public EV_MidnightSun()
            : base()
        {
            tickerName = "MIDNIGHT SUN.";
            description = "Shorter daytime. Less Zed.";
            minimumMissionCount = 1;

            zombieWaveAmountModifier = 0.5f;
            daytimeModifier = 0.5f;
            weatherstate = Weather.rain;
        }
    }
}
