/*
 * Event card with minimum mission count 1 that sets zombieMoveSpeedModifier to 1.5 and rain
 * weather, leaving wave amount and daytime at 1.
 */
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    class EV_SlowZombies : Card
    {
        public EV_SlowZombies()
            : base()
        {
            tickerName = "BICHO PREGUICA.";
            description = "Slower Zed movement.";
            zombieMoveSpeedModifier = 1.5f;
            minimumMissionCount = 1;
            weatherstate = Weather.rain;
        }
    }
}
