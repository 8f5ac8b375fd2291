/*
 * Event card with minimum mission count 4 that sets zombieMoveSpeedModifier to 0.7 and leaves
 * other modifiers at their defaults.
 */
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    class EV_FastZombies : Card
    {
        public EV_FastZombies()
            : base()
        {
            tickerName = "FIRECANE.";
            description = "Faster Zed.";
            minimumMissionCount = 4;
            zombieMoveSpeedModifier = 0.7f;
        }
    }
}
