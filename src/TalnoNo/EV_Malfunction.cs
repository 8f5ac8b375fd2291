/*
 * Card whose constructor sets ticker text, heliSpeed 1.5, rain weather and minimumMissionCount 4.
 */
namespace TalnoNo
{
    class EV_Malfunction : Card
    {
        public EV_Malfunction()
        {
            tickerName = "MALFUNCTION JUNCTION.";
            description = "Reduced helicopter speed.";
            minimumMissionCount = 4;
            heliSpeed = 1.5f;
            weatherstate = Weather.rain;
        }
    }
}
