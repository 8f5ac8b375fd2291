/*
 * Runs the short sequence that follows a refugee rescue: it pays supplies, clears the rescued
 * territory's zombies, then steps a private state machine once per UpdateInput call until it hands
 * control back through geoscape.RefugeemodeDone. SetupData must run before any update, because it
 * resets every timer, builds the list of reachable destinations and sets the start state. Each
 * state advances the shared stateTransition toward 1, and most states reset it to 0 when they move
 * on. The orders state accepts a click on a listed territory; the states after it zoom the camera
 * in, move the refugees there, count its population up and zoom back out. Draw and DrawLines read
 * the same state to show a mercenary reward banner and a targeting line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace TalnoNo
{
    class RefugeeMode : ControlMode
    {
        /// <summary>
        /// From preOrders the code moves straight to zoomingOut once the contract delay passes. The
        /// orders state leads through zoomingIn, premoveWait, boxMoving, tickingUp and waiting to
        /// zoomingOut, and done ends the mode.
        /// </summary>
        private enum RefugeeModeState
        {
            preOrders,
            orders,
            zoomingIn,
            premoveWait,
            boxMoving,
            tickingUp,
            waiting,
            zoomingOut,
            done
        }

        private GeoScape geoscape;
        private const float ZOOMINTIME = 0.5f;
        private const float PREMOVEWAITTIME = 0.5f;
        private const float BOXMOVETIME = 0.5f;
        private const float TICKUPTIME = 1f;
        private const float WAITTIME = 0.1f;

        /// <summary>
        /// Progress of whichever state is current, passed through Helpers.Clamp and compared
        /// against 1 to decide when to leave that state.
        /// </summary>
        private float stateTransition = 0f;
        /// <summary>
        /// Advances alongside stateTransition only in boxMoving and is not reset when that state
        /// ends; only SetupData sets it back to 0.
        /// </summary>
        private float boxMoveTransition = 0f;
        /// <summary>
        /// Rises while orders is active and falls in every other state, with 1 and .2 passed to
        /// GetDelta for the two directions.
        /// </summary>
        private float titleTransition = 0f;

        /// <summary>
        /// Both start at 1, which makes Draw return before showing the banner. SetupData zeroes
        /// them only when the player has a goodie available, and UpdateInput then advances them
        /// until the life value reaches 1.
        /// </summary>
        private float mercfanfareSpawnTransition = 1f;
        private float mercfanfareLifeTransition = 1f;
        private const float MERCFANFARESPAWNTIME = 0.4f;
        private const float MERCFANFARELIFETIME = 1.5f;
        const float MERCCONTRACTDELAY = 1.5f;

        /// <summary>
        /// Counts down between tick sounds in tickingUp. Because it starts at 0, the first sound
        /// plays on the first tickingUp frame.
        /// </summary>
        private float ticksoundTimer = 0f;

        private RefugeeModeState refugeeModeState;

        /// <summary>
        /// Territory indices the refugees may be sent to, built by FindNeighborsOfNeighbors;
        /// territoryIsValid treats a null array as allowing none.
        /// </summary>
        private int[] neighborTerritories;
        private int originTerritory;
        private int refugeeAmount;
        private int targetTerritory;
        /// <summary>
        /// The target's population at the moment it is chosen, and that value plus refugeeAmount;
        /// tickingUp interpolates between the two.
        /// </summary>
        private int startPopulation;
        private int endPopulation;
        /// <summary>
        /// When true, the origin territory is captured for the humans at the end of preOrders, not
        /// during SetupData.
        /// </summary>
        private bool shouldGiveTerritory;
        
        private const float ZOOMOUTTIME = 2f;

        public RefugeeMode(GeoScape geo)
        {
            geoscape = geo;
        }

        /// <summary>
        /// Prepares one rescue of amountOfPeople from territoryIndex. The game-state effects
        /// (supplies and zombie clearing) happen here immediately, before any of the animation
        /// runs.
        /// </summary>
        public void SetupData(int territoryIndex, int amountOfPeople, bool giveTerritory)
        {
            if (geoscape.player1.IsGoodieAvailable())
            {
                mercfanfareSpawnTransition = 0f;
                mercfanfareLifeTransition = 0f;
            }

            // The rescued head count goes straight to AddSupplies, so 40 people pass 40.
            geoscape.player1.AddSupplies(amountOfPeople);

            // Human bases get SetZombieLevel(0) while other territories go through
            // ClearZombieLevel. Both run before FindNeighborsOfNeighbors below reads zombie
            // levels.
            if (geoscape.Territories[territoryIndex].IsHumanBase)
            {
                geoscape.Territories[territoryIndex].SetZombieLevel(0);
            }
            else
            {
                geoscape.Territories[territoryIndex].ClearZombieLevel();
            }

            stateTransition = 0f;
            shouldGiveTerritory = giveTerritory;
            ticksoundTimer = 0f;

            boxMoveTransition = 0f;

            refugeeModeState = RefugeeModeState.preOrders;

            refugeeAmount = amountOfPeople;
            originTerritory = territoryIndex;

            titleTransition = 0f;

            // With no destination, RefugeemodeDone is called at once; the camera move below still
            // runs afterwards.
            neighborTerritories = FindNeighborsOfNeighbors(territoryIndex);
            if (neighborTerritories == null || neighborTerritories.Length <= 0)
            {
                geoscape.RefugeemodeDone();
            }

            // GetLength returns an int, so the halving is integer division before scaling: 11
            // columns along dimension 0 give 11 / 2 = 5, and the camera then targets 5 * TILESIZE.
            geoscape.camera1.ChoreoMoveTo(
                geoscape.Regions.GetLength(0) / 2 * Constants.TILESIZE, 
                geoscape.Regions.GetLength(1) / 2 * Constants.TILESIZE,
                ZOOMOUTTIME, 1f, false);
        }

        /// <summary>
        /// Collects the free neighbours of territoryIndex, then their own free neighbours (queried
        /// with Faction.zombie passed as the filter). Second-ring entries that have zombies or are
        /// already listed are skipped, so each index appears at most once.
        /// </summary>
        private int[] FindNeighborsOfNeighbors(int territoryIndex)
        {
            int[] basicNeighbors = Helpers.GetAllFreeNeighbors(geoscape, territoryIndex, null);
            List<int> returnable = new List<int>();

            for (int i = 0; i < basicNeighbors.Length; i++)
            {
                returnable.Add(basicNeighbors[i]);
            }

            for (int i = 0; i < basicNeighbors.Length; i++)
            {
                int[] neighbors = Helpers.GetAllFreeNeighbors(geoscape, basicNeighbors[i], new Faction[] { Faction.zombie });
                for (int j = 0; j < neighbors.Length; j++)
                {
                    if (geoscape.Territories[neighbors[j]].ZombieLevel > 0)
                    {
                        continue;
                    }

                    if (returnable.Contains(neighbors[j]))
                    {
                        continue;
                    }

                    returnable.Add(neighbors[j]);
                }
            }

            // Walks backwards so RemoveAt does not shift entries that are still to be checked.
            // This pass also drops first-ring neighbours that have zombies or are owned by
            // zombies, since the first loop added those without any check.
            for (int i = returnable.Count - 1; i >= 0; i--)
            {
                if (geoscape.Territories[returnable[i]].ZombieLevel > 0 || geoscape.Territories[returnable[i]].Owner == Faction.zombie)
                {
                    returnable.RemoveAt(i);
                }
            }

            return returnable.ToArray();
        }

        /// <summary>
        /// Advances the timers every frame, then runs exactly one branch for the current state. A
        /// state change made in one branch is only acted on at the next call.
        /// </summary>
        protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
            if (refugeeModeState == RefugeeModeState.orders)
            {
                titleTransition = Helpers.Clamp(titleTransition + Helpers.GetDelta(elapsedTime, 1f));
            }
            else
            {
                titleTransition = Helpers.Clamp(titleTransition - Helpers.GetDelta(elapsedTime, .2f));
            }
            
            // Both fanfare timers move only while the life timer is below 1, so once it reaches 1
            // the banner stays hidden until SetupData zeroes them again.
            if (mercfanfareLifeTransition < 1)
            {
                mercfanfareSpawnTransition = Helpers.Transition(elapsedTime, mercfanfareSpawnTransition, MERCFANFARESPAWNTIME);
                mercfanfareLifeTransition = Helpers.Transition(elapsedTime, mercfanfareLifeTransition, MERCFANFARELIFETIME);
            }

            // preOrders waits out MERCCONTRACTDELAY and then goes straight to zoomingOut;
            // SetupData has already sent the camera to the map centre.
            if (refugeeModeState == RefugeeModeState.preOrders)
            {
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, MERCCONTRACTDELAY));
                if (stateTransition >= 1f)
                {
                    stateTransition = 0f;
                    refugeeModeState = RefugeeModeState.zoomingOut;

                    if (shouldGiveTerritory)
                    {
                        geoscape.Territories[originTerritory].HumanCapture();
                    }
                    
                    // A MercContract screen is added only when GetRandomGoodie returns something.
                    Goodie goodie = geoscape.player1.GetRandomGoodie();
                    if (goodie != null)
                    {
                        Assets.screenManager.AddScreen(new MercContract(goodie, geoscape.player1));
                    }
                }
            }
            else if (refugeeModeState == RefugeeModeState.orders)
            {
                UpdateOrders(elapsedTime, inputManager);
            }
            else if (refugeeModeState == RefugeeModeState.zoomingIn)
            {
                // Waits out the camera zoom that SelectedTerritory started with ZOOMINTIME.
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, ZOOMINTIME));

                if (stateTransition >= 1f)
                {
                    stateTransition = 0f;
                    refugeeModeState = RefugeeModeState.premoveWait;
                }
            }
            else if (refugeeModeState == RefugeeModeState.premoveWait)
            {
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, PREMOVEWAITTIME));

                if (stateTransition >= 1f)
                {
                    stateTransition = 0f;
                    refugeeModeState = RefugeeModeState.boxMoving;
                    // The whoosh sound marks the start of boxMoving.
                    Assets.screenManager.audiomanager.PlaySound("whoosh");
                }
            }
            else if (refugeeModeState == RefugeeModeState.boxMoving)
            {
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, BOXMOVETIME));
                boxMoveTransition = Helpers.Clamp(boxMoveTransition + Helpers.GetDelta(elapsedTime, BOXMOVETIME));

                if (stateTransition >= 1f)
                {
                    stateTransition = 0f;
                    refugeeModeState = RefugeeModeState.tickingUp;
                    // The target is captured when the move finishes, and only if the humans do not
                    // already own it.
                    if (geoscape.Territories[targetTerritory].Owner != Faction.human)
                    {
                        geoscape.Territories[targetTerritory].HumanCapture();
                    }
                }
            }
            else if (refugeeModeState == RefugeeModeState.tickingUp)
            {
                // After each sound the timer is set back to 1, and it drains at the .2 rate until
                // the next sound.
                ticksoundTimer = Helpers.Clamp(ticksoundTimer - Helpers.GetDelta(elapsedTime, .2f));
                if (ticksoundTimer <= 0f)
                {
                    ticksoundTimer = 1f;
                    // Lerp from 1 to 2 by progress raises the pitch across the count, for example
                    // 1.5 at halfway.
                    float addPitch = Helpers.Lerp(1f, 2, stateTransition);
                    Assets.screenManager.audiomanager.PlaySound("heliload", addPitch);
                }

                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, TICKUPTIME));
                // The cast truncates, so a count from 100 to 150 at 0.25 gives 112.5 and stores
                // 112. At a progress of 1 the target holds endPopulation.
                int tickPopulation = (int)Helpers.Lerp(startPopulation, endPopulation, stateTransition);
                geoscape.Territories[targetTerritory].SetPopulation(tickPopulation);

                if (stateTransition >= 1f)
                {
                    stateTransition = 0f;
                    refugeeModeState = RefugeeModeState.waiting;
                }
            }
            else if (refugeeModeState == RefugeeModeState.waiting)
            {
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, WAITTIME));
                if (stateTransition >= 1f)
                {
                    stateTransition = 0f;
                    refugeeModeState = RefugeeModeState.zoomingOut;
                    // Uses the same integer-division centring as SetupData.
                    float middleX = geoscape.Regions.GetLength(0) / 2 * Constants.TILESIZE;
                    float middleY = geoscape.Regions.GetLength(1) / 2 * Constants.TILESIZE;
                    geoscape.camera1.ChoreoMoveTo(middleX, middleY, ZOOMOUTTIME, 1f, false);
                }
            }
            else if (refugeeModeState == RefugeeModeState.zoomingOut)
            {
                // The .3 passed to GetDelta paces this state; ZOOMOUTTIME is only given to the
                // camera.
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, .3f));

                if (stateTransition >= 1f)
                {
                    // stateTransition is left at 1 on done; SetupData resets it before the next
                    // rescue.
                    refugeeModeState = RefugeeModeState.done;
                    geoscape.RefugeemodeDone();
                }
            }
        }

        /// <summary>
        /// Once the target's population reaches GAME_EMINENTDOMAINPOPULATION and it has no
        /// artillery yet, this places artillery at its capital and has the player recompute its
        /// bomb limit. Below the threshold, or with artillery already present, nothing changes.
        /// </summary>
        private void CheckEminentDomain()
        {
            if (geoscape.Territories[targetTerritory].Population < Constants.GAME_EMINENTDOMAINPOPULATION)
            {
                return;
            }
            if (geoscape.Territories[targetTerritory].ArtyLocations == null)
            {
                geoscape.Territories[targetTerritory].SetArtyLocation(
                    geoscape.Territories[targetTerritory].CapitalPosition.X,
                    geoscape.Territories[targetTerritory].CapitalPosition.Y);

                geoscape.player1.SetMaxBombs(geoscape);
            }
        }

        /// <summary>
        /// Acts only when the hovered territory is one of neighborTerritories; a left click on such
        /// a territory picks it.
        /// </summary>
        private void UpdateOrders(float elapsedTime, InputManager inputManager)
        {
            if (geoscape.HoverTerritory < 0)
            {
                return;
            }
            if (!territoryIsValid(geoscape.HoverTerritory))
            {
                return;
            }

            if (inputManager.MouseLeftClick)
            {
                SelectedTerritory(geoscape.HoverTerritory);
            }
        }

        /// <summary>
        /// Reads the target's current population before anything changes it, then zooms onto its
        /// capital and starts zoomingIn. For example, a population of 100 with refugeeAmount 50
        /// gives a start of 100 and an end of 150.
        /// </summary>
        private void SelectedTerritory(int index)
        {
            startPopulation = geoscape.Territories[index].Population;
            endPopulation = geoscape.Territories[index].Population + refugeeAmount;

            // Capital positions are in tiles and are scaled by TILESIZE into world units for the
            // camera.
            float posX = geoscape.Territories[index].CapitalPosition.X * Constants.TILESIZE;
            float posY = geoscape.Territories[index].CapitalPosition.Y * Constants.TILESIZE;
            geoscape.camera1.ChoreoMoveTo(posX, posY, ZOOMINTIME, .1f, true);
            stateTransition = 0f;
            targetTerritory = index;
            refugeeModeState = RefugeeModeState.zoomingIn;
        }

        /// <summary>
        /// A linear membership test against neighborTerritories; a null array or a negative index
        /// always counts as invalid.
        /// </summary>
        private bool territoryIsValid(int index)
        {
            if (neighborTerritories == null)
            {
                return false;
            }
            if (index < 0)
            {
                return false;
            }

            for (int i = 0; i < neighborTerritories.Length; i++)
            {
                if (index == neighborTerritories[i])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Draws a dotted line from the origin's capital to the hovered territory. It draws only
        /// during orders and never while the origin itself is hovered.
        /// </summary>
        public override void DrawLines()
        {
            if (geoscape.HoverTerritory < 0)
            {
                return;
            }
            if (geoscape.HoverTerritory == originTerritory)
            {
                return;
            }
            if (refugeeModeState != RefugeeModeState.orders)
            {
                return;
            }

            float originX = geoscape.Territories[originTerritory].CapitalPosition.X * Constants.TILESIZE;
            float originY = geoscape.Territories[originTerritory].CapitalPosition.Y * Constants.TILESIZE;

            float targetX;
            float targetY;
            SFML.Graphics.Color lineColor;
            if (!territoryIsValid(geoscape.HoverTerritory))
            {
                // DrawLines runs inside an open GL_LINES batch. The batch is closed before the
                // mouse-to-world conversion and reopened afterwards, because OpenGL allows only
                // vertex-level calls between glBegin and glEnd.
                Tao.OpenGl.Gl.glEnd();

                double mouseX;
                double mouseY;
                Helpers.GetWorldFromMouse(Assets.screenManager.inputmanager.MousePos.X, Assets.screenManager.inputmanager.MousePos.Y, out mouseX, out mouseY);
                
                Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_LINES);

                targetX = (float)mouseX;
                targetY = (float)mouseY;
                // An invalid target gets the error colour, and the line follows the mouse instead
                // of snapping to a capital.
                lineColor = Constants.GEOERRORLINECOLOR;

            }
            else
            {
                targetX = geoscape.Territories[geoscape.HoverTerritory].CapitalPosition.X * Constants.TILESIZE;
                targetY = geoscape.Territories[geoscape.HoverTerritory].CapitalPosition.Y * Constants.TILESIZE;
                lineColor = new SFML.Graphics.Color(255, 200, 0);
            }

            Assets.screenManager.drawmanager.DrawDottedLine(originX, originY, 2f, targetX, targetY, 2f, Constants.TILESIZE * 2, 4f, lineColor);
        }

        /// <summary>
        /// Shows the mercenary banner only while the life timer is below 1. PopLerp scales each
        /// word by the spawn timer, and the second word uses larger values (2.3 and 1.8 against 1.7
        /// and 1.2).
        /// </summary>
        public override void Draw(float elapsedTime)
        {
            if (mercfanfareLifeTransition >= 1f)
            {
                return;
            }
            float mercFanfareTransition1 = Helpers.PopLerp(
                0f, 
                1.7f, 
                1.2f,
                mercfanfareSpawnTransition);
            float mercFanfareTransition2 = Helpers.PopLerp(
                0f,
                2.3f,
                1.8f,
                mercfanfareSpawnTransition);

            // Each word is drawn twice: first a black copy offset by (5, 5) as a drop shadow, then
            // the outlined coloured text on top. Both words anchor 20 px above the screen centre,
            // REWARD by its bottom and MERCENARY by its top, so they stack.
            Assets.screenManager.drawmanager.DrawString(
                Assets.Fonts.fette036,
                "REWARD:",
                Helpers.GetScreenCenter() + new SFML.Graphics.Vector2(0f, -20f) + new SFML.Graphics.Vector2(5, 5),
                SFML.Graphics.Color.Black,
                0f,
                TextAlign.CenterBottom,
                mercFanfareTransition1);

            Assets.screenManager.drawmanager.DrawStringOutline(
                Assets.Fonts.fette036,
                "REWARD:",
                Helpers.GetScreenCenter() + new SFML.Graphics.Vector2(0f, -20f),
                Constants.GOODIECOLOR,
                SFML.Graphics.Color.Black,
                0f,
                TextAlign.CenterBottom,
                mercFanfareTransition1);

            Assets.screenManager.drawmanager.DrawString(
                Assets.Fonts.fette054,
                "MERCENARY",
                Helpers.GetScreenCenter() + new SFML.Graphics.Vector2(0f, -20f) + new SFML.Graphics.Vector2(5, 5),
                SFML.Graphics.Color.Black,
                0f,
                TextAlign.CenterTop,
                mercFanfareTransition2);

            Assets.screenManager.drawmanager.DrawStringOutline(
                Assets.Fonts.fette054,
                "MERCENARY",
                Helpers.GetScreenCenter() + new SFML.Graphics.Vector2(0f, -20f),
                Constants.GOODIECOLOR,
                SFML.Graphics.Color.Black,
                0f,
                TextAlign.CenterTop,
                mercFanfareTransition2);
        }

        /// <summary>
        /// Always draws the reward caption at the screen centre. The click hint is added only
        /// during orders, and only when the hovered territory is valid.
        /// </summary>
        private void DrawHelpline()
        {
            Assets.screenManager.drawmanager.DrawString(
                Assets.Fonts.fette027,
                "Reward:\nMercenary",
                Helpers.GetScreenCenter(),
                new SFML.Graphics.Color(50, 220, 70),
                0f,
                TextAlign.CenterCenter,
                .9f);
            
            if (refugeeModeState != RefugeeModeState.orders)
            {
                return;
            }
            if (geoscape.HoverTerritory < 0)
            {
                return;
            }
            if (!territoryIsValid(geoscape.HoverTerritory))
            {
                return;
            }

            string message = string.Format("Left-click to send refugees to {0}",
                geoscape.Territories[geoscape.HoverTerritory].Name);
            Assets.screenManager.drawmanager.DrawHelpline(message,
                geoscape.Territories[geoscape.HoverTerritory].HoverTransition);
        }

        /// <summary>
        /// A valid destination gets a green marker at its capital's screen position. Any other
        /// territory draws a negative sign at the mouse, scaled by that territory's own hover
        /// transition.
        /// </summary>
        private void DrawTerritoryMarkers()
        {
            for (int i = 0; i < geoscape.Territories.Length; i++)
            {
                float hoverTransition = geoscape.Territories[i].HoverTransition;

                float posX = geoscape.Territories[i].CapitalPosition.X * Constants.TILESIZE;
                float posY = geoscape.Territories[i].CapitalPosition.Y * Constants.TILESIZE;
                SFML.Graphics.Vector2 drawPos = Helpers.GetCoordsFromWorld(posX, posY);

                if (territoryIsValid(i))
                {
                    Assets.screenManager.drawmanager.DrawAvailableTerritory(drawPos, hoverTransition, SFML.Graphics.Color.Green);
                }
                else
                {
                    Assets.screenManager.drawmanager.DrawNegativeSign(Helpers.GetMouseCenter(), hoverTransition);
                }
            }
        }

        /// <summary>
        /// Tells whether adding the refugees would lift a territory to the eminent domain
        /// threshold, except for a human territory that already has artillery. For example, a
        /// population of 80 plus 30 refugees gives 110, which is checked as 110 &gt;=
        /// GAME_EMINENTDOMAINPOPULATION.
        /// </summary>
        private bool TerritoryNearThreshold(int index)
        {
            if (geoscape.Territories[index].Owner == Faction.human && geoscape.Territories[index].ArtyLocations != null)
            {
                return false;
            }
            if (geoscape.Territories[index].Population + refugeeAmount >= Constants.GAME_EMINENTDOMAINPOPULATION)
            {
                return true;
            }
            return false;
        }
    }
}
