namespace TalnoNo
{
    /// <summary>
    /// Briefing of a full-blown epidemic territory: an assault mission, destroy all Zed before nightfall.
    /// </summary>
    class AssaultConfirm : OperationConfirm
    {
        public AssaultConfirm(GeoScape geoscape, int territoryIndex, MissionType missionType)
            : base(geoscape, territoryIndex, missionType, "ASSAULT ORDERS",
                GetBriefing(geoscape, territoryIndex, "DANGER! Assault mission: Destroy all Zed before nightfall.",
                    new string[] {
                        string.Format("Reward: {0} victory points", Constants.GAME_ASSAULT_VP_REWARD),
                        string.Format("Reward: {0} scientists", Constants.GAME_ASSAULTSCIENTISTREWARD) },
                    string.Format("Assault {0}?", geoscape.Territories[territoryIndex].Name)))
        {
        }
    }
}
