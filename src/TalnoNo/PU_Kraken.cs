/*
 * Shop entry for the Kraken explosive-damage upgrade, locked until the owner has the
 * VM_Superzombies milestone. Initialize fills in the name, description and next-level price, or
 * calls NoMoreUpgradesAvailable.
 */
namespace TalnoNo
{
    class PU_Kraken : Purchaseable
    {
        public PU_Kraken()
        {
        }

        public override void Initialize()
        {
            upgradeType = UpgradeType.krakenLevel;
            costArray = Constants.KRAKENCOSTS;

            if (IsPurchaseable())
            {

                // Damage values are fractions multiplied by 100 for display, so 1.5 is shown as
                // 150%.
                string desc = string.Format("Current damage: {0}%\n\nBoosts all explosive weapons damage to Mega Zeds. Increase damage to {1}%.",

                    Constants.KRAKENAMOUNTS[ownerPlayer.UpgradeArray(upgradeType)] * 100.0f,
                    Constants.KRAKENAMOUNTS[ownerPlayer.UpgradeArray(upgradeType) + 1] * 100.0f);
                name = "KRAKEN BOMB";
                description = desc;
                price = costArray[ownerPlayer.UpgradeArray(upgradeType) + 1];

                SetupData();
            }
            else
            {
                NoMoreUpgradesAvailable();
            }
        }

        protected override bool IsLocked()
        {
            if (ownerPlayer.MilestoneFlag(MilestoneTypes.VM_Superzombies))
                return false;

            return true;
        }
    }
}
