using System;
using System.Collections.Generic;

namespace TalnoNo
{
    /// <summary>
    /// Briefing of the territory the Combat Zeppelin has reached. OK starts the city mission, NO returns to the
    /// world map to choose a territory again.
    /// </summary>
    class OperationConfirm : YesNoPopup
    {
        GeoScape geoscape;
        int territoryIndex;
        MissionType missionType;

        bool isConfirmed;

        public OperationConfirm(GeoScape geoscape, int territoryIndex, MissionType missionType)
            : this(geoscape, territoryIndex, missionType, "EVACUATION ORDERS",
                GetBriefing(geoscape, territoryIndex, null, GetRescueRewards(geoscape, territoryIndex),
                    string.Format("Evacuate {0}?", geoscape.Territories[territoryIndex].Name)))
        {
        }

        protected OperationConfirm(GeoScape geoscape, int territoryIndex, MissionType missionType, string title, string briefing)
            : base(title, briefing, null, null)
        {
            this.geoscape = geoscape;
            this.territoryIndex = territoryIndex;
            this.missionType = missionType;
        }

        static string[] GetRescueRewards(GeoScape geoscape, int index)
        {
            if (geoscape.Territories[index].ZombieLevel <= 1)
                return new string[] { };

            float mod = (float)geoscape.Territories[index].ZombieLevel * Constants.GAME_OUTBREAK_POINTMOD;
            return new string[] { string.Format("Reward: {0}x victory points", mod) };
        }

        /// <summary>
        /// The lines AssaultZeppelin.DrawHelpLine shows for a territory, then the order to confirm.
        /// </summary>
        protected static string GetBriefing(GeoScape geoscape, int index, string warning, string[] rewards, string order)
        {
            Territory territory = geoscape.Territories[index];
            List<string> lines = new List<string>();

            if (warning != null)
            {
                lines.Add(warning);
                lines.Add(string.Empty);
            }

            lines.Add("Difficulty: " + new string('*', territory.ZombieLevel));
            lines.AddRange(rewards);

            if (geoscape.player1.IsGoodieAvailable())
                lines.Add("Reward: Mercenaries");

            lines.Add(string.Format("Population: {0}", territory.Population));

            if (territory.ScientistCount > 0) //Known Scientist count
                lines.Add(string.Format("Scientists: {0}", territory.ScientistCount));

            lines.Add(string.Empty);
            lines.Add(order);

            return string.Join("\n", lines.ToArray());
        }

        protected override void UpdateKeyPresses(InputManager inputManager)
        {
            if (inputManager.PressEsc)
            {
                OnNo(null, null);
                return;
            }

            base.UpdateKeyPresses(inputManager);
        }

        /// <summary>
        /// Start the city mission. The world map sleeps under it until CityScape calls ReturnToGeoscape, then the
        /// zeppelin, still waiting at the territory, flies home.
        /// </summary>
        protected override void OnOK(object sender, EventArgs e)
        {
            isConfirmed = true;
            base.OnOK(sender, e);

            geoscape.SetDormant(true);
            geoscape.player1.SetMissionAttempt(-1); //first attempt: CityScape counts it up to 0

            Assets.screenManager.AddScreen(new CityScape(geoscape, territoryIndex, missionType,
                geoscape.Territories[territoryIndex].TerritorySeed, Constants.RESCUEAMOUNT_DEFAULT));
        }

        /// <summary>
        /// Cancelled: back to the zeppelin's orders, as a campaign continued with no territory chosen.
        /// </summary>
        public override void ExitScreen()
        {
            if (!isConfirmed)
            {
                geoscape.currentAssaultTerritory = -1;
                geoscape.player1.Zeppelins[0].geoControlMode.Activate(-1, null);
            }

            base.ExitScreen();
        }
    }
}
