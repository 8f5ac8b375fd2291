/*
 * Shop entry for the Elephantbird upgrade, locked until the VM_Elephantbird milestone is set.
 * Initialize fills in the name, description and next-level price, or calls NoMoreUpgradesAvailable
 * once no level is left.
 */
namespace TalnoNo
{
    class PU_Elephantbird : Purchaseable
    {
        public PU_Elephantbird()
        {
        }

        public override void Initialize()
        {
            upgradeType = UpgradeType.elephantbirdLevel;
            costArray = Constants.ELEPHANTBIRDCOSTS;

            if (IsPurchaseable())
            {
                // Levels are shown one-based: an owned level of 0 is displayed as level 1, with
                // level 2 next.
                string desc = string.Format("Current level: {0}\n\nUpgrade clip size and shells per barrage. Increase to level {1}.",
                    ownerPlayer.UpgradeArray(upgradeType) + 1,
                    ownerPlayer.UpgradeArray(upgradeType) + 2);
                name = "ELEPHANTBIRD";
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
            if (ownerPlayer.MilestoneFlag(MilestoneTypes.VM_Elephantbird))
                return false;

            return true;
        }
    }
}
