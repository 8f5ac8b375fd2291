/*
 * Campaign modifiers; their values index the new-game telemetry flag array.
 */
namespace TalnoNo
{
	public enum CampaignModifier
	{
		hotStart = 0,
		hardcore = 1,
		casual = 2,
		partyWagon = 3,
		llamas = 4,
		triplets = 5,
		permadeath = 6,
		altspawn = 7,
		noQuarter = 8,
		combatant = 9,
		chooser = 10
	}
}
