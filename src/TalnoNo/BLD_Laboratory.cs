/*
 * Defines the laboratory entry in the build menu. OnBuild spends scientists to place a lab in the
 * hovered territory after three checks, DrawHoverIcon previews it at the cursor tile, and DrawCost
 * shows the scientist price, coloured by whether the player can afford it.
 */
using SFML.Graphics;
using SFML.Window;
namespace TalnoNo
{
    class BLD_Laboratory : Buildable
    {
        public BLD_Laboratory()
        {
            name = "Laboratory";
            buttonColor = Constants.RESEARCHCOLOR;
            SetTooltip("Labs research the Zed threat and develop new technologies.\n\nA territory with a high Research Bonus grants increased research speed.");
        }

        public override bool OnBuild(GeoScape geoscape, int cursorX, int cursorY)
        {
            // The scientist count is checked first. Each failed check opens a popup and returns
            // false with nothing spent.
            if (geoscape.player1.Scientists < Constants.GAME_RESEARCHLAB_SCIENTISTCOST)
            {
                string description = string.Format("In order to build a laboratory, you need {0} scientists. You currently have {1} scientists.", Constants.GAME_RESEARCHLAB_SCIENTISTCOST, geoscape.player1.Scientists);
                Assets.screenManager.AddScreen(new Popup("INSUFFICIENT SCIENTISTS", description));
                return false;
            }
            if (geoscape.Territories[geoscape.HoverTerritory].ZombieLevel > 0f)
            {
                Assets.screenManager.AddScreen(new Popup("ZED PROXIMITY ALERT", "Buildings cannot be constructed in zed-infested territories."));
                return false;
            }

            // A non-null LabLocations means the territory already has a lab, which limits each
            // territory to one.
            if (geoscape.Territories[geoscape.HoverTerritory].LabLocations != null)
            {
                Assets.screenManager.AddScreen(new Popup("LAB ALREADY EXISTS", "A territory can support only one laboratory."));
                return false;
            }

            // Only reached after every check passes, so the deduction and the placement happen
            // together.
            geoscape.player1.AddScientists(-Constants.GAME_RESEARCHLAB_SCIENTISTCOST);
            // The territory is picked by HoverTerritory, while the lab's tile position comes from
            // cursorX and cursorY.
            geoscape.Territories[geoscape.HoverTerritory].SetResearchLab(cursorX, cursorY);
            Assets.screenManager.audiomanager.PlaySound("lab");
            return true;
        }

        public override void DrawHoverIcon(int cursorX, int cursorY)
        {
            // Same preview as artillery apart from RESEARCHCOLOR; tile coordinates are multiplied
            // by TILESIZE.
            Assets.screenManager.drawmanager.DrawPoly(cursorX * Constants.TILESIZE, cursorY * Constants.TILESIZE, 4f, 0f, 0f, 80, 80, 0f, Sprites.menu.circle24, Cardinal.north, Constants.RESEARCHCOLOR);
        }

        public override void DrawCost(Vector2 boxPos, Player player)
        {
            // White when the player has at least GAME_RESEARCHLAB_SCIENTISTCOST scientists, the
            // same threshold OnBuild checks.
            Color clr = (player.Scientists >= Constants.GAME_RESEARCHLAB_SCIENTISTCOST) ? Color.White : Constants.INSUFFICIENTCOSTCOLOR;
            Assets.screenManager.drawmanager.DrawScientistIcon(boxPos + new Vector2(10f, 0f));
            string text = string.Format("{0}", Constants.GAME_RESEARCHLAB_SCIENTISTCOST);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, text, boxPos + new Vector2(24f, -3f), clr, 0f, TalnoNo.TextAlign.leftCenter, 0.6f);
        }
    }
}
