/*
 * Event card with minimum mission count 3 whose only modifier turns the superArty flag on.
 */
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    class EV_SuperArty : Card
    {
        public EV_SuperArty()
            : base()
        {
            tickerName = "CHANTICO INDUSTRIAL COMPLEX.";
            description = "Test ELEPHANTBIRD Cannon.";
            minimumMissionCount = 3;

            superArty = true;
            
        }
    }
}
