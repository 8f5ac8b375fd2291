/*
 * Shop entry for the Llama Bomb capacity upgrade, locked until the VM_LlamaBomb milestone is set.
 * Initialize fills in the name, description and next-level price, or calls
 * NoMoreUpgradesAvailable.
 */
namespace TalnoNo
{
    class PU_LlamaCapacity : Purchaseable
    {
        public PU_LlamaCapacity()
        {
        }

        public override void Initialize()
        {
            upgradeType = UpgradeType.llamabombLevel;
            costArray = Constants.LLAMA_UPG_COSTS;

            if (IsPurchaseable())
            {
                // Bomb counts come from LLAMA_UPG_AMOUNTS, indexed by the owned level, with the
                // next count at index + 1.
                string desc = string.Format("Current capacity: {0}\n\nImprove maximum amount of bombs you can drop. Increase Llama Bombs to {1}.",
                    Constants.LLAMA_UPG_AMOUNTS[ownerPlayer.UpgradeArray(upgradeType)], 
                    Constants.LLAMA_UPG_AMOUNTS[ownerPlayer.UpgradeArray(upgradeType) + 1]);
                name = "LLAMA MOD";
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
            if (ownerPlayer.MilestoneFlag(MilestoneTypes.VM_LlamaBomb))
                return false;

            return true;
        }
    }
}
