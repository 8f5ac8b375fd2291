/*
 * Serializable data holders: DataFormat is an empty base, and CampaignData gathers the mod name,
 * save file, year and month, territories, region grid, player and currentAssaultTerritory number.
 */
using System;
using SFML.Audio;
using SFML;

namespace TalnoNo
{
    [Serializable()]
    public class DataFormat
    {
        public DataFormat()
        {

        }
    }
    [Serializable()]
    public class CampaignData : DataFormat
    {
        public string modName;
        public string savefile;

        //date/time
        public int dateYear;
        public int dateMonth;

        //items of interest
        public Territory[] territories;
        public int[,] regions;
        public Player player;

        public int currentAssaultTerritory;

        public CampaignData()
        {
            
        }
    }
}
