/*
 * Card that sets ticker text, minimumMissionCount 9, outbreakAmount 1 and virulentExplosions to
 * true.
 */
namespace TalnoNo
{
    class EV_Virulent : Card
    {
        public EV_Virulent()
        {
            tickerName = "EXPLOSIVE VIRULENCE.";
            description = "Level-4 Zed outbreak.";
            minimumMissionCount = 9;
            outbreakAmount = 1;
            virulentExplosions = true;
        }
    }
}
