/*
 * Event card with minimum mission count 2 that sets outbreakAmount to 5; every other modifier
 * keeps its Card default.
 */
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    class EV_Levee : Card
    {
        public EV_Levee()
            : base()
        {
            tickerName = "LEVEE BREAKS.";
            description = "Multiple Zed outbreaks.";
            minimumMissionCount = 2;

            outbreakAmount = 5;
            
        }
    }
}
