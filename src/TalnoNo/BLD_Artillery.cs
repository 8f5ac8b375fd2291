/*
 * Defines the artillery entry in the build menu. OnBuild checks and places a cannon in the hovered
 * territory, DrawHoverIcon previews the placement under the cursor, and DrawCost draws the supply
 * price. OnBuild is the only member that changes game state; the two draw methods only read it.
 */
using SFML.Graphics;
using SFML.Window;
namespace TalnoNo
{
    class BLD_Artillery : Buildable
    {
        public BLD_Artillery()
        {
            name = "Artillery";
            buttonColor = Constants.BOMBCOLOR;
            SetTooltip("Ranged cannon used during evacuation and assault operations.");
        }

        public override bool OnBuild(GeoScape geoscape, int cursorX, int cursorY)
        {
            // Checks run in the order supplies, zed presence, then existing cannon. The first
            // failure shows its popup and returns false before anything is spent.
            if (geoscape.player1.Supplies < Constants.GAME_ARTYCOST)
            {
                string description = string.Format("In order to build artillery, you need {0} supplies. You currently have {1} supplies.", Constants.GAME_ARTYCOST, geoscape.player1.Supplies);
                Assets.screenManager.AddScreen(new Popup("INSUFFICIENT SUPPLIES", description));
                return false;
            }

            if (geoscape.Territories[geoscape.HoverTerritory].ZombieLevel > 0f)
            {
                Assets.screenManager.AddScreen(new Popup("ZED IN PROXIMITY", "Buildings cannot be constructed in zed-infested territories."));
                return false;
            }

            // A non-null ArtyLocations marks a territory that already holds a cannon.
            if (geoscape.Territories[geoscape.HoverTerritory].ArtyLocations != null)
            {
                Assets.screenManager.AddScreen(new Popup("ARTILLERY ALREADY EXISTS", "A territory can support only one artillery cannon."));
                return false;
            }

            // The territory comes from HoverTerritory, while the cannon's tile comes from the
            // cursor arguments.
            geoscape.player1.AddSupplies(-Constants.GAME_ARTYCOST);
            geoscape.Territories[geoscape.HoverTerritory].SetArtyLocation(cursorX, cursorY);
            // Called after SetArtyLocation, so it sees the territory's new cannon.
            geoscape.player1.SetMaxBombs(geoscape);
            Assets.screenManager.audiomanager.PlaySound("artyplace");
            return true;
        }

        public override void DrawHoverIcon(int cursorX, int cursorY)
        {
            // Cursor tile coordinates are scaled by TILESIZE to get world pixels.
            Assets.screenManager.drawmanager.DrawPoly(cursorX * Constants.TILESIZE, cursorY * Constants.TILESIZE, 4f, 0f, 0f, 80, 80, 0f, Sprites.menu.circle24, Cardinal.north, Constants.BOMBCOLOR);
        }

        public override void DrawCost(Vector2 boxPos, Player player)
        {
            // The price turns INSUFFICIENTCOSTCOLOR when supplies fall short; OnBuild uses the
            // same threshold.
            Color clr = (player.Supplies >= Constants.GAME_ARTYCOST) ? Color.White : Constants.INSUFFICIENTCOSTCOLOR;
            Assets.screenManager.drawmanager.DrawSupplyIcon(boxPos + new Vector2(10f, 0f));
            string text = string.Format("{0}", Constants.GAME_ARTYCOST);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, text, boxPos + new Vector2(24f, -3f), clr, 0f, TalnoNo.TextAlign.leftCenter, 0.6f);
        }
    }
}
