/*
 * Shop entry for the scientist movement speed upgrade. It fills in the name, description and
 * next-level price, or calls NoMoreUpgradesAvailable.
 */
namespace TalnoNo
{
    class PU_SpeedBoots : Purchaseable
    {
        public PU_SpeedBoots()
        {
        }

        public override void Initialize()
        {
            upgradeType = UpgradeType.speedBoots;
            costArray = Constants.SPEEDBOOTCOSTS;

            if (IsPurchaseable())
            {

                // Speed is shown as the one-based level, so an owned level of 0 is displayed as 1,
                // with 2 next.
                string desc = string.Format("Current speed: {0}\n\nAdminister autoinjectors. Improves scientist movement speed. Increase to: {1}.",
                    ownerPlayer.UpgradeArray(upgradeType) + 1,
                    ownerPlayer.UpgradeArray(upgradeType) + 2);
                name = "EPINEPHRINE";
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
