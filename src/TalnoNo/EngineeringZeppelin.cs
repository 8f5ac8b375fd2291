/*
 * Defines a small zeppelin that claims a hovered territory during its orders turn. UpdateInput
 * checks the capture conditions on a left-click, stores the territory index and sends the ship to
 * that territory's capital with two callbacks. OnCapture hands the territory to the human side,
 * and OnCaptureDone awards its goodie and recomputes the player's bomb limit; both read the stored
 * index. While the ship is active, the drawing methods add a dotted line from it, green towards a
 * capturable capital and otherwise error-coloured towards the mouse, plus per-territory markers
 * and a help line.
 */
using System;
using SFML.Graphics;
using Tao.OpenGl;

namespace TalnoNo
{
    class EngineeringZeppelin : Zeppelin
    {
        /// <summary>
        /// Set on the capture click and read by both callbacks, so it has to keep the target index
        /// until they have run.
        /// </summary>
        int territoryToCapture;

        /// <summary>
        /// A 0 to 1 value that wraps back to 0, advanced on every UpdateInput.
        /// </summary>
        float donutTransition;

        public EngineeringZeppelin() : base()
        {
            typeName = Resources.engineeringZeppelin;
            // Each instance gets a random numbered name.
            name = "Dang Ranger " + Helpers.RandInt(100, 999);
            drawLength = 48;
            drawWidth = 48;
            image = Sprites.geoscape.blimpSmall;
        }

        override public void Activate()
        {
            base.Activate();
            MoveCamera();
            // Activation turns territory hover drawing on, and a capture click turns it off again.
            geoscape.SetHoverDraw(true);
        }

        void MoveCamera()
        {
        }

        /// <summary>
        /// Checks, in order, for a hovered territory, no zombies there, the orders state, an owner
        /// that is neither human nor zombie, and adjacency through territoryIsNeighbor; any failed
        /// check returns false.
        /// </summary>
        bool CanCaptureTerritory()
        {
            if (geoscape.HoverTerritory < 0) {
                return false;
            }
            if (geoscape.Territories[geoscape.HoverTerritory].ZombieLevel > 0) {
                return false;
            }
            if (ZepState != ZeppelinState.Orders) {
                return false;
            }
            Faction owner = geoscape.Territories[geoscape.HoverTerritory].Owner;
            if (owner == Faction.human || owner == Faction.zombie) {
                return false;
            }
            if (!territoryIsNeighbor(geoscape.HoverTerritory)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A turret needs a hovered, human-owned territory that has no ArtyLocations array yet,
        /// during orders.
        /// </summary>
        bool canPlaceTurret()
        {
            if (geoscape.HoverTerritory < 0) {
                return false;
            }
            if (ZepState != ZeppelinState.Orders) {
                return false;
            }
            if (geoscape.Territories[geoscape.HoverTerritory].ArtyLocations != null) {
                return false;
            }
            Faction owner = geoscape.Territories[geoscape.HoverTerritory].Owner;
            if (owner == Faction.human) {
                return true;
            }
            return false;
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager, bool isActive)
        {
            // The value wraps to 0 on reaching 1 instead of staying clamped, so it cycles.
            donutTransition = Helpers.Clamp(donutTransition + Helpers.GetDelta(elapsedTime, 0.7f));
            if (donutTransition >= 1.0f) {
                donutTransition = 0.0f;
            }
            if (geoscape.HoverTerritory < 0) {
                return;
            }
            // The capital position is passed unscaled here, while the drawing code multiplies it
            // by TILESIZE.
            if (CanCaptureTerritory() && inputManager.MouseLeftClick) {
                Vector2 newDest = new Vector2(geoscape.Territories[geoscape.HoverTerritory].CapitalPosition.X, geoscape.Territories[geoscape.HoverTerritory].CapitalPosition.Y);
                GotoDestination(newDest, OnCapture, OnCaptureDone);
                territoryToCapture = geoscape.HoverTerritory;
                // Hover drawing is turned off once the ship is committed to a target.
                geoscape.SetHoverDraw(false);
            }
        }

        void OnCapture(object sender, EventArgs e)
        {
            // Hands the stored territory to the human side.
            geoscape.Territories[territoryToCapture].HumanCapture();
        }

        void OnCaptureDone(object sender, EventArgs e)
        {
            // The goodie is given first, then the bomb limit is recomputed from the updated
            // geoscape.
            geoscape.GiveGoodie(territoryToCapture);
            geoscape.player1.SetMaxBombs(geoscape);
        }

        public override void DrawLines(bool isActive)
        {
            // The waypoint line is drawn only for the active ship, after the base lines.
            base.DrawLines(isActive);
            if (!isActive) {
                return;
            }
            DrawWaypointLine();
        }

        void DrawWaypointLine()
        {
            if (ZepState != ZeppelinState.Orders) {
                return;
            }
            if (geoscape.HoverTerritory < 0) {
                return;
            }
            // Towards a capturable capital the line is green, faster and uses shorter dashes.
            // Otherwise it is error-coloured, slower, with dashes twice as long, and runs to the
            // mouse in world space.
            float sx = Position.X;
            float sy = Position.Y;
            float destX, destY;
            Color c = new Color(0, 160, 0);
            int speedMultiplier = 5;
            int segmentLength = Constants.TILESIZE*2;
            if (CanCaptureTerritory()) {
                // Capital positions are in tiles; multiplying by TILESIZE gives world units for
                // the line.
                destX = geoscape.Territories[geoscape.HoverTerritory].CapitalPosition.X * Constants.TILESIZE;
                destY = geoscape.Territories[geoscape.HoverTerritory].CapitalPosition.Y * Constants.TILESIZE;
            } else {
                // Between glBegin and glEnd OpenGL accepts only vertex-level calls, so the open
                // batch is ended, the mouse is converted to world space, and a new GL_LINES batch
                // is begun for the drawing that follows.
                Gl.glEnd();
                double goalx, goaly;
                Helpers.GetWorldFromMouse(Assets.screenManager.inputmanager.MousePos.X, Assets.screenManager.inputmanager.MousePos.Y, out goalx, out goaly);
                Gl.glBegin(Gl.GL_LINES);
                destX = (float)goalx;
                destY = (float)goaly;
                c = Constants.GEOERRORLINECOLOR;
                speedMultiplier = 2;
                segmentLength = Constants.TILESIZE*4;
            }
            Assets.screenManager.drawmanager.DrawDottedLine(sx, sy, 3, destX, destY, 3, segmentLength, speedMultiplier, c);
        }

        bool territoryIsNeighbor(int index)
        {
            return false;
        }

        public override void Draw(bool isActive)
        {
            // An inactive ship draws nothing, not even the base sprite.
            if (!isActive) {
                return;
            }
            base.Draw(isActive);
            DrawAvailableTerritoryMarkers();
            DrawHelpLine();
        }

        void DrawHelpLine()
        {
            if (geoscape.HoverTerritory < 0) {
                return;
            }
            if (ZepState != ZeppelinState.Orders) {
                return;
            }
            string helpString;
            // A help line naming the territory appears only when it is a neighbour; other
            // territories get none.
            if (territoryIsNeighbor(geoscape.HoverTerritory)) {
                helpString = string.Format("Left-click to capture {0}", geoscape.Territories[geoscape.HoverTerritory].Name);
            } else {
                return;
            }
            Assets.screenManager.drawmanager.DrawHelpline(helpString, geoscape.Territories[geoscape.HoverTerritory].HoverTransition);
        }

        void DrawAvailableTerritoryMarkers()
        {
            if (ZepState != ZeppelinState.Orders) {
                return;
            }
            // Each territory's hover fade sets its marker strength. Neighbours get an available
            // marker at their capital's screen position, and the others get a negative sign at the
            // mouse position.
            for (int i = 0; i < geoscape.Territories.Length; i++) {
                float intensity = (geoscape.Territories[i].HoverTransition);
                float terrX = geoscape.Territories[i].CapitalPosition.X * Constants.TILESIZE;
                float terrY = geoscape.Territories[i].CapitalPosition.Y * Constants.TILESIZE;
                Vector2 terrCoord = Helpers.GetCoordsFromWorld(terrX, terrY);

                if (territoryIsNeighbor(i)) {
                    Assets.screenManager.drawmanager.DrawAvailableTerritory(terrCoord, intensity);
                }else{
                    Assets.screenManager.drawmanager.DrawNegativeSign(Helpers.GetMouseCenter(), intensity);
                }
            }
        }
    }
}
