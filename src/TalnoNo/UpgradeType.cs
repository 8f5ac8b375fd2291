/*
 * Upgrade kinds numbered zero to seven; speedBoots is the last.
 */
namespace TalnoNo
{
	public enum UpgradeType
	{
		heliCarryLevel = 0,
		barrageLevel = 1,
		elephantbirdLevel = 2,
		llamabombLevel = 3,
		xpBonusLevel = 4,
		catbirdLevel = 5,
		krakenLevel = 6,
		speedBoots = 7,
	}
}
