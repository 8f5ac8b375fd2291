/*
 * Event card with minimum mission count 4 that sets both zombieMoveSpeedModifier and
 * zombieWaveAmountModifier to 0.5.
 */
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    class EV_SuperFastZombies : Card
    {
        public EV_SuperFastZombies()
            : base()
        {
            tickerName = "RAPIDAMENTE.";
            description = "Extremely fast Zed.";
            minimumMissionCount = 4;

            zombieMoveSpeedModifier = 0.5f;
            zombieWaveAmountModifier = 0.5f;
        }
    }
}
