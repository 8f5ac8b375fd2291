/*
 * Shop entry for the artillery barrage upgrade. If another level can be bought, it fills in the
 * name, a description comparing the current and next shell counts, and the next level's price,
 * then calls SetupData; otherwise it calls NoMoreUpgradesAvailable.
 */
namespace TalnoNo
{
    class PU_Barrage : Purchaseable
    {
        public PU_Barrage()
        {
        }

        public override void Initialize()
        {
            upgradeType = UpgradeType.barrageLevel;
            costArray = Constants.BARRAGECOSTS;

            if (IsPurchaseable())
            {

                string desc = string.Format("Current shells: {0}\n\nAdd extra barrel to artillery cannon. Fires multiple shells at one time. Increase to {1} shells.",
                    Constants.BARRAGEAMOUNTS[ownerPlayer.UpgradeArray(upgradeType)],
                    Constants.BARRAGEAMOUNTS[ownerPlayer.UpgradeArray(upgradeType) + 1]);
                name = "ARTILLERY MOD";
                description = desc;
                // The price is the cost entry for the next level. For example, at owned level 0
                // the price is costArray[1].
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
