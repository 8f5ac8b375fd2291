/*
 * Event card with minimum mission count 5 whose only modifier turns llamaBombActive on, which
 * ForceLlama can later change.
 */
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    class EV_LlamaBomb : Card
    {
        public EV_LlamaBomb()
            : base()
        {
            tickerName = "LLAMA BOMBS.";
            description = "Extinction-level bioweapon.";
            minimumMissionCount = 5;

            llamaBombActive = true;
        }
    }
}
