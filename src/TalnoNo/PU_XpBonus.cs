/*
 * Shop entry for the mercenary XP gain upgrade. It fills in the name, description and next-level
 * price, or calls NoMoreUpgradesAvailable.
 */
namespace TalnoNo
{
    class PU_XpBonus : Purchaseable
    {
        public PU_XpBonus()
        {
        }

        public override void Initialize()
        {
            upgradeType = UpgradeType.xpBonusLevel;
            costArray = Constants.XPBONUSCOSTS;

            if (IsPurchaseable())
            {

                // XP rates are fractions multiplied by 100 for display, so 1.1 is shown as 110%.
                string desc = string.Format("Current XP gain: {0}%\n\nFocused practice. Improves XP earn rate of all mercenary teams. Increase to {1}%.",
                    Constants.XPBONUSAMOUNTS[ownerPlayer.UpgradeArray(upgradeType)] * 100.0f,
                    Constants.XPBONUSAMOUNTS[ownerPlayer.UpgradeArray(upgradeType) + 1] * 100.0f);
                name = "MERC TRAINING";
                description = desc;
                price = costArray[ownerPlayer.UpgradeArray(upgradeType) + 1];

                SetupData();
            }
            else
            {
                NoMoreUpgradesAvailable();
            }
        }
    }
}
