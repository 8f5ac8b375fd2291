/*
 * A BombMode whose Reset sets up a stronger cannon from the player's elephantbirdLevel upgrade.
 * The level picks the shot limit from ELEPHANTBIRDAMOUNTS, and fixed stats are forced.
 */
namespace TalnoNo {
    class SuperBombMode: BombMode {
      public SuperBombMode(){
      }

      public override void Reset(){
        base.Reset();

        int elephantlevel = OwnerGeoscape.player1.UpgradeArray(UpgradeType.elephantbirdLevel);
        int barrage = elephantlevel > 0 ? Constants.BARRAGEAMOUNTS.Length - 1 : Constants.BARRAGEAMOUNTS[1];
        int maxbombs = Constants.ELEPHANTBIRDAMOUNTS[elephantlevel];

        SetMaxBombs(maxbombs);
        ForceStats(2.5f, 2f, barrage);
        SetHovertip("ELEPHANTBIRD Cannon", "MOCO Bombard", "Planetkiller cannon array.");
      }

      // confirm this can be activated
      public override string ReadyForAction(){
        if(!isAvailable){return null;}

        // Returns a message when no building is set; null means ready or unavailable.
        if(bldIndex < 0){return "Elephantbird crew";}

        return null;
      }
    }
}
