/*
 * Shop entry for the Catbird unlock-rate upgrade, locked until the owner has the VM_Catbird
 * milestone. Initialize fills in the name, description and next-level price if a further level can
 * be bought, or calls NoMoreUpgradesAvailable.
 */
namespace TalnoNo
{
    class PU_Catbird : Purchaseable
    {
        public PU_Catbird()
        {
        }

        public override void Initialize()
        {
            upgradeType = UpgradeType.catbirdLevel;
            costArray = Constants.CATBIRDCOSTS;

            if (IsPurchaseable())
            {
                // Rates are stored as fractions and multiplied by 100 for display, so 0.25 is
                // shown as 25%.
                string desc = string.Format("Current rate: {0}%\n\nImprove rate at which Catbird cannon unlocks. Increase rate to {1}%.",
                    Constants.CATBIRDAMOUNTS[ownerPlayer.UpgradeArray(upgradeType)] * 100.0f,
                    Constants.CATBIRDAMOUNTS[ownerPlayer.UpgradeArray(upgradeType) + 1] * 100.0f);
                name = "CATBIRD";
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
            if (ownerPlayer.MilestoneFlag(MilestoneTypes.VM_Catbird))
                return false;

            return true;
        }


    }
}
