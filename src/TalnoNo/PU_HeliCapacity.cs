/*
 * Shop entry for the helicopter capacity upgrade. It fills in the name, a description comparing
 * the current and next capacities, and the next level's price, or calls NoMoreUpgradesAvailable.
 */
namespace TalnoNo
{
    class PU_HeliCapacity : Purchaseable
    {
        public PU_HeliCapacity()
        {
        }

        public override void Initialize()
        {
            upgradeType = UpgradeType.heliCarryLevel;
            costArray = Constants.HELICARRYCOSTS;

            if (IsPurchaseable())
            {

                string desc = string.Format("Current capacity: {0}\n\nUpgrade maximum amount of evacuees the helicopter can carry. Increase to {1}.",
                    Constants.HELICARRYCAPACITIES[ownerPlayer.UpgradeArray(upgradeType)],
                    Constants.HELICARRYCAPACITIES[ownerPlayer.UpgradeArray(upgradeType) + 1]);
                name = "HELI CABIN";
                description = desc;
                // The capacity tables and the price are indexed by owned level, with the next
                // level at index + 1.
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
