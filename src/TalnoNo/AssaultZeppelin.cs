/*
 * Runs the assault zeppelin's order phase on the geoscape. Activate refreshes outbreak territory
 * populations, centres the camera on valid targets and runs tutorial popups. The first UpdateInput
 * afterwards either handles the case where nothing can be targeted or shows milestone popups. A
 * short left-click on a hovered territory that passes CanAssault records it, sends the zeppelin to
 * its capital and autosaves. On arrival, OnCityArrive opens either a scorched-earth assault or a
 * rescue confirmation, depending on outbreak level. CanAssault is the one test shared by input,
 * camera, markers, waypoint line and help text, and hasScorchedEarth widens it to zero-population
 * territories.
 */
using System;
using System.Collections.Generic;
using SFML.Graphics;
using Tao.OpenGl;

namespace TalnoNo
{
    class AssaultZeppelin : Zeppelin
    {
        /// <summary>
        /// Territory index set by GotoTerritory and read by OnCityArrive once the zeppelin reaches
        /// that capital.
        /// </summary>
        private int targetTerritory;

        /// <summary>
        /// Created with a null argument in the constructor, deactivated when travel begins, and
        /// drawn on every Draw2D.
        /// </summary>
        private Tutorial_Popup tutorialSystem;
        /// <summary>
        /// Cleared by Activate so that the first UpdateInput after each activation runs the
        /// availability check and milestone popups once.
        /// </summary>
        private bool hasEvaluatedTutorials;
        

        /// <summary>
        /// Seconds the left button has been held; a release only counts as a click while this is at
        /// most 0.25.
        /// </summary>
        private float mouseLeftClickTimer = 0f;
        /// <summary>
        /// When true, which is the default, CanAssault also accepts outbreak territories whose
        /// population is zero; SetScorchedEarth(false) excludes them.
        /// </summary>
        private bool hasScorchedEarth = true;

        public AssaultZeppelin()
            : base()
        {
            typeName = Resources.assaultZeppelin;

            name = Assets.screenManager.namegenerator.GenerateZeppelinName();
            drawLength = 96;
            drawWidth = 48;
            image = Sprites.geoscape.blimpBig;

            tutorialSystem = new Tutorial_Popup(null);
        }

        public void SetScorchedEarth(bool value)
        {
            hasScorchedEarth = value;
        }

        public override void Activate()
        {
            base.Activate();
            hasEvaluatedTutorials = false;

            MoveCamera();
            geoscape.SetHoverDraw(true);

            //Set the territory population.
            for (int i = 0; i < geoscape.Territories.Length; ++i)
            {
                // Every territory with an outbreak has its population overwritten from the
                // CITYPOPULATIONS table on each activation, so a level-2 territory gets
                // CITYPOPULATIONS[2]; territories at level 0 or below keep their current
                // population.
                int outbreak = geoscape.Territories[i].ZombieLevel;

                if (outbreak <= 0)
                    continue;

                geoscape.Territories[i].SetPopulation(GetPopulation(outbreak));
            }

            //Start Tutorial and set availability
            if (geoscape.DateMonth <= 0 && geoscape.DateYear <= 0)
            {
                // The first-city tutorial has no TutorialArray flag here, so it is attempted on
                // every activation that passes the date test.
                tutorialSystem.DoTut_FirstCity(geoscape.Territories);
                
            }

            // Each of these popups is guarded by its TutorialArray flag, which is set only when
            // the tutorial call returns true. That keeps it to one showing per player and also
            // adds the matching help-system entry.
            if (!geoscape.player1.TutorialArray[(int)TutorialEnum.Level2Popup] && tutorialSystem.DoTut_Level2City(geoscape.Territories))
            {
                geoscape.player1.TutorialArray[(int)TutorialEnum.Level2Popup] = true;
                geoscape.helpsystem.AddItem("Outbreak Levels", "missiontypes", geoscape.player1);
            }

            if (!geoscape.player1.TutorialArray[(int)TutorialEnum.AssaultPopup] && tutorialSystem.DoTut_Assault(geoscape.Territories))
            {
                geoscape.player1.TutorialArray[(int)TutorialEnum.AssaultPopup] = true;
                geoscape.helpsystem.AddItem("Full-blown Epidemic", "assaultmission", geoscape.player1);
            }
        }

        /// <summary>
        /// Maps an outbreak level to a population by clamping it into the CITYPOPULATIONS bounds:
        /// with four entries, level 7 reads index 3 and level -2 reads index 0. If the lookup
        /// throws, for example when the table is empty and the clamp leaves index -1, the result is
        /// 100.
        /// </summary>
        private int GetPopulation(int outbreakLevel)
        {
            try
            {
                int level = outbreakLevel;
                if (level < 0)
                    level = 0;
                if (level > Constants.CITYPOPULATIONS.Length - 1)
                    level = Constants.CITYPOPULATIONS.Length - 1;

                return Constants.CITYPOPULATIONS[level];
            }
            catch { }

            return 100;
        }

        /// <summary>
        /// Called when no territory passes CanAssault. If CountPopulatedTerritories also finds
        /// none, the human score is raised to MaxVictoryPoints and closing the popup calls
        /// VictoryEndGame; with a max of 1000 and a score of 850, 150 is added, and a score at or
        /// above max adds nothing. Otherwise the player gets 5 scientists and a notice popup, and
        /// OnDoneEvent is raised without any travel.
        /// </summary>
        private void HandleNoTerritoriesAvailable()
        {
            //If no populated territories remain, end the game by
            //topping up the human victory points.

            if (CountPopulatedTerritories() <= 0)
            {
                
                //EndGame

                int max = geoscape.player1.MaxVictoryPoints;
                int humanPoints = geoscape.player1.HumanScore;
                int diff = max - humanPoints;
                if (diff > 0)
                    geoscape.player1.AddHumanScore(diff);

                Popup p = new Popup("NO TERRITORIES AVAILABLE", "All territories have been evacuated or razed.\n\nOperation Atom Smasher has come to a close.");
                p.doneEvent += new EventHandler<EventArgs>(onDoneVictoryPopup);
                Assets.screenManager.AddScreen(p);

            }
            else
            {
                geoscape.player1.AddScientists(5);
                geoscape.SetHoverDraw(false);

                string message = string.Format("No rescue operations are available. All outbreak territories currently have zero population.\n\nYour search parties find and recruit {1} scientists.", name, 5);

                Assets.screenManager.AddScreen(new Popup("NO TERRITORIES AVAILABLE", message));

                OnDoneEvent();
            }

        }

        private void onDoneVictoryPopup(object sender, EventArgs e)
        {
            geoscape.player1.VictoryEndGame();
        }

        /// <summary>
        /// Counts territories that still have people and are not owned by Faction.human. Outbreak
        /// level is not considered, so this can be nonzero even when CanAssault rejects every
        /// territory.
        /// </summary>
        private int CountPopulatedTerritories()
        {
            int counter = 0;
            for (int i = 0; i < geoscape.Territories.Length; ++i)
            {
                if (geoscape.Territories[i].Population <= 0)
                    continue;

                if (geoscape.Territories[i].Owner == Faction.human)
                    continue;

                counter++;
            }

            return counter;
        }

        /// <summary>
        /// Counts territories whose ZombieLevel is at or above threshold: levels {0, 2, 3} with
        /// threshold 2 give 2.
        /// </summary>
        private int AmountOfZombieTerritories(Territory[] territories, int threshold)
        {
            int counter = 0;
            for (int i = 0; i < territories.Length; ++i)
            {
                if (territories[i].ZombieLevel >= threshold)
                    counter++;
            }
            return counter;
        }

        /// <summary>
        /// Stops at the first territory that passes CanAssault; returns false for an empty
        /// territory array.
        /// </summary>
        private bool IsCapturableAvailable()
        {
            for (int i = 0; i < geoscape.Territories.Length; ++i)
            {
                if (CanAssault(i))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Pans to the centre of all assaultable territories, as computed by
        /// Helpers.GetTerritoriesCenter and scaled from tiles to world units by TILESIZE. With no
        /// targets it pans to the middle of the region grid, where integer division puts a
        /// 101-tile-wide map at tile 50.
        /// </summary>
        private void MoveCamera()
        {
            List<int> cities = new List<int>();
            for (int i = 0; i < geoscape.Territories.Length; ++i)
            {
                if (CanAssault(i))
                    cities.Add(i);
            }

            int[] array = cities.ToArray();

            if (array.Length > 0)
            {
                Point p = Helpers.GetTerritoriesCenter(array, geoscape);
                geoscape.camera1.ChoreoMoveTo(p.X * Constants.TILESIZE, p.Y * Constants.TILESIZE, 1f, 1f, false);
            }
            else
            {
                geoscape.camera1.ChoreoMoveTo((geoscape.Regions.GetLength(0) / 2) * Constants.TILESIZE, (geoscape.Regions.GetLength(1) / 2) * Constants.TILESIZE, 1f, 1f, false);
            }
        }

        /// <summary>
        /// Eligibility rule: the territory needs an outbreak level above zero, and also a
        /// population above zero unless hasScorchedEarth is set. With the default of true, any
        /// territory with an outbreak qualifies even when it is empty.
        /// </summary>
        private bool CanAssault(int territoryIndex)
        {
            float outbreak = geoscape.Territories[territoryIndex].ZombieLevel;
            if (outbreak <= 0) //Check for at least the minimum level
                return false;

            if (geoscape.Territories[territoryIndex].Population <= 0
                && !hasScorchedEarth)
                return false; //Don't do rescues on zero'd territories.

            return true;
        }
        
        public override void UpdateInput(float elapsedTime, InputManager inputManager, bool isActive)
        {
            //Tutorial text
            if (!hasEvaluatedTutorials)
            {
                // Set before the checks so this block runs once per activation, even when
                // HandleNoTerritoriesAvailable pushes screens.
                hasEvaluatedTutorials = true;
                if (!IsCapturableAvailable())
                {
                    HandleNoTerritoriesAvailable();
                }

                // Each milestone popup checks and then sets its own TutorialArray flag so it plays
                // once. The research and Elephantbird popups are suppressed under the hotStart
                // modifier. The point-lag hint needs the zombie score to exceed the human score by
                // more than 200 and is skipped in the demo.
                if (!geoscape.player1.TutorialArray[(int)TutorialEnum.researchLabPopup] && geoscape.player1.MilestoneFlag(MilestoneTypes.VM_Research)
                    && !Helpers.GameFlag(CampaignModifier.hotStart, geoscape.player1.GameModifiers))
                {
                    Assets.screenManager.audiomanager.PlaySound("lab");
                    geoscape.player1.TutorialArray[(int)TutorialEnum.researchLabPopup] = true;
                    Assets.screenManager.AddScreen(new Popup("RESEARCH LABS AVAILABLE", "Prepare to drop some science.\n\nClick on the RESEARCH LAB button to develop upgrades. Earn upgrades by rescuing scientists."));
                }

                if (!geoscape.player1.TutorialArray[(int)TutorialEnum.elephantbird] && geoscape.player1.MilestoneFlag(MilestoneTypes.VM_Elephantbird)
                    && !Helpers.GameFlag(CampaignModifier.hotStart, geoscape.player1.GameModifiers))
                {
                    Assets.screenManager.audiomanager.PlaySound("elephantready");
                    geoscape.player1.TutorialArray[(int)TutorialEnum.elephantbird] = true;
                    Assets.screenManager.AddScreen(new Popup("ELEPHANTBIRD ONLINE", "This month, the orbital ELEPHANTBIRD doomsday cannon is yours to control. Prepare to rain righteousness from the heavens above.\n\nOrbital Command suggests you tackle a heavy outbreak zone. Try to destroy all Zed before nightfall!"));
                }

                if (!geoscape.player1.TutorialArray[(int)TutorialEnum.pointLag] && geoscape.player1.MilestoneFlag(MilestoneTypes.VM_BigOutbreaks)
                    && geoscape.player1.ZombieScore > geoscape.player1.HumanScore + 200 && !Helpers.isDemo)
                {
                    Assets.screenManager.audiomanager.PlaySound("chime");

                    geoscape.player1.TutorialArray[(int)TutorialEnum.pointLag] = true;
                    Assets.screenManager.AddScreen(new Popup("NEED VICTORY POINTS?", "You're currently trailing behind Zed in Victory Points.\n\nOne way to catch up is to tackle territories with high Zed Outbreak levels. Try evacuating a Level-2 or Level-3 territory.\n\nAlso, try slowing the game down. Press - and + to control the speed. Press Spacebar to pause."));
                }

            }

            //Update Input
            if (inputManager.MouseLeftHeld)
            {
                mouseLeftClickTimer += elapsedTime; //Wait until they let go of the mouse to commit to a task.
            }
            else if (inputManager.MouseLeftJustReleased && mouseLeftClickTimer <= 0.25f)
            {

                // A release after a hold of 0.25 s or less counts as a click, and longer holds are
                // ignored. Returning here skips the timer reset below, which then happens on the
                // next frame while the button stays up.
                if (geoscape.HoverTerritory < 0)
                    return;

                if (!CanAssault(geoscape.HoverTerritory))
                    return;

                // The chosen index is stored on the geoscape before travel begins, and the game is
                // autosaved right after the order is given.
                geoscape.currentAssaultTerritory = geoscape.HoverTerritory;
                GotoTerritory(geoscape.HoverTerritory);

                //Auto save game!
                geoscape.AutosaveGame(null, null);
            }

            // The reset comes after the click test so that the release frame still sees the
            // accumulated hold time.
            if (!inputManager.MouseLeftHeld && mouseLeftClickTimer > 0f)
                mouseLeftClickTimer = 0;
        }



        /// <summary>
        /// Starts travel to the territory's capital with OnCityArrive as the arrival callback, and
        /// switches hover highlighting off for the trip.
        /// </summary>
        public void GotoTerritory(int index)
        {
            tutorialSystem.Activate(false);

            Vector2 dest = new Vector2(geoscape.Territories[index].CapitalPosition.X, geoscape.Territories[index].CapitalPosition.Y);
            GotoDestination(dest, OnCityArrive, null);
            targetTerritory = index;

            geoscape.SetHoverDraw(false);
        }

        /// <summary>
        /// True for the top GAME_ASSAULTTHRESHOLD outbreak levels: with a maximum of 5 and a
        /// threshold of 2, levels 4 and 5 qualify, since 5 + 1 - 2 = 4.
        /// </summary>
        private bool IsScorchMission(int index)
        {
            if (geoscape.Territories[index].ZombieLevel >= Constants.GAME_MAXZOMBIELEVEL + 1 - Constants.GAME_ASSAULTTHRESHOLD)
                return true;

            return false;
        }

        /// <summary>
        /// Reads targetTerritory at arrival: high outbreak levels open AssaultConfirm as
        /// scorchedEarth, and every other level opens OperationConfirm as a rescue.
        /// </summary>
        private void OnCityArrive(object sender, EventArgs e)
        {
            bool scorch = IsScorchMission(targetTerritory);


            if (scorch)
            {
                Assets.screenManager.AddScreen(new AssaultConfirm(geoscape, targetTerritory, MissionType.scorchedEarth));
            }
            else
            {
                Assets.screenManager.AddScreen(new OperationConfirm(geoscape, targetTerritory, MissionType.rescue));
            }
        }
        
        
        /// <summary>
        /// Markers are drawn only while active and in the Orders state. Each territory gets either
        /// an available marker at its capital's screen position (CapitalPosition times TILESIZE) or
        /// a negative sign at the mouse centre, faded by that territory's HoverTransition.
        /// </summary>
        public override void Draw(bool isActive)
        {
            if (!isActive)
                return;

            base.Draw(isActive);

            if (ZepState != ZeppelinState.Orders)
                return;

            for (int i = 0; i < geoscape.Territories.Length; ++i)
            {
                float transition = geoscape.Territories[i].HoverTransition;
                float x = geoscape.Territories[i].CapitalPosition.X * Constants.TILESIZE;
                float y = geoscape.Territories[i].CapitalPosition.Y * Constants.TILESIZE;
                Vector2 coordTerritory = Helpers.GetCoordsFromWorld(x, y);

                if (CanAssault(i))
                    Assets.screenManager.drawmanager.DrawAvailableTerritory(coordTerritory, transition);
                else
                    Assets.screenManager.drawmanager.DrawNegativeSign(Helpers.GetMouseCenter(), transition);
            }

            
        }


        /// <summary>
        /// The base lines are drawn even when inactive; only the waypoint line requires isActive.
        /// </summary>
        public override void DrawLines(bool isActive)
        {
            base.DrawLines(isActive);

            if (!isActive)
                return;

            DrawWaypointLine();
            
        }
        #region Drawing     
        /// <summary>
        /// Draws a dotted line from the zeppelin to the hovered territory. It is green with density
        /// 5 and two-tile segments for an assaultable capital; otherwise it uses the error colour
        /// with density 2 and four-tile segments, and points to the mouse's world position.
        /// </summary>
        private void DrawWaypointLine()
        {
            if (ZepState != ZeppelinState.Orders)
                return;

            if (geoscape.HoverTerritory < 0)
                return;

            float x1 = Position.X;
            float y1 = Position.Y;
            float x2, y2;

            Color col = new Color(0, 192, 0);
            int segmentDensity = 5;
            int segmentLength = Constants.TILESIZE * 2;

            if (!CanAssault(geoscape.HoverTerritory))
            {
                // The open primitive batch is closed so that the mouse-to-world lookup runs
                // outside glBegin/glEnd, where OpenGL allows only vertex-type calls. A GL_LINES
                // batch is then reopened.
                Gl.glEnd();

                double wx, wy;
                //Get mouse world
                Helpers.GetWorldFromMouse(Assets.screenManager.inputmanager.MousePos.X, Assets.screenManager.inputmanager.MousePos.Y, out wx, out wy);
                
                Gl.glBegin(Gl.GL_LINES);
                x2 = (float)wx;
                y2 = (float)wy;

                col = Constants.GEOERRORLINECOLOR;
                segmentDensity = 2;
                segmentLength = Constants.TILESIZE * 4;
            }
            else
            {
                x2 = geoscape.Territories[geoscape.HoverTerritory].CapitalPosition.X * Constants.TILESIZE;
                y2 = geoscape.Territories[geoscape.HoverTerritory].CapitalPosition.Y * Constants.TILESIZE;
            }

            Assets.screenManager.drawmanager.DrawDottedLine(x1, y1, 3f, x2, y2, 3f, segmentLength, segmentDensity, col);
        }

        public override void Draw2D()
        {
            DrawHelpLine();
            tutorialSystem.Draw();
        }

        /// <summary>
        /// Builds a tooltip only for an assaultable hovered territory during Orders. The lines and
        /// colors lists are filled in pairs because both arrays are passed together to
        /// DrawMiniHelpLine.
        /// </summary>
        public void DrawHelpLine()
        {
            if (geoscape.HoverTerritory < 0)
                return;

            if (ZepState != ZeppelinState.Orders)
                return;

            string message;

            if (CanAssault(geoscape.HoverTerritory))
            {
                int index = geoscape.HoverTerritory;
                List<string> lines = new List<string>();
                List<Color> colors = new List<Color>();

                // One star per outbreak level, so level 3 yields "Difficulty: ***".
                string s = "Difficulty: ";
                for (int i = 0; i < geoscape.Territories[index].ZombieLevel; ++i)
                {
                    s += "*";
                }
                lines.Add(s);
                colors.Add(new Color(255, 100, 100));


                if (IsScorchMission(index))
                {
                    lines.Add(string.Format("Reward: {0} victory points", Constants.GAME_ASSAULT_VP_REWARD));
                    colors.Add(new Color(0, 210, 32));

                    lines.Add(string.Format("Reward: {0} scientists", Constants.GAME_ASSAULTSCIENTISTREWARD));
                    colors.Add(new Color(0, 210, 32));
                }
                else if (geoscape.Territories[index].ZombieLevel > 1 && !IsScorchMission(index))
                {
                    // Rescues above level 1 show a victory-point multiplier of level times
                    // GAME_OUTBREAK_POINTMOD; level-1 rescues show no point reward line.
                    float mod = (float)geoscape.Territories[index].ZombieLevel * Constants.GAME_OUTBREAK_POINTMOD;

                    lines.Add(string.Format("Reward: {0}x victory points", mod));
                    colors.Add(new Color(0, 210, 32));
                }

                if (geoscape.player1.IsGoodieAvailable())
                {
                    lines.Add("Reward: Mercenaries");
                    colors.Add(new Color(0, 210, 32));
                }

                lines.Add(string.Format("Population: {0}", geoscape.Territories[index].Population));
                colors.Add(new Color(255, 200, 0));

                if (geoscape.Territories[index].ScientistCount > 0) //Known Scientist count
                {
                    lines.Add(string.Format("Scientists: {0}", geoscape.Territories[index].ScientistCount));
                    colors.Add(Constants.RESEARCHCOLOR);
                }

                // Tooltip rows are positioned up from the bottom of the video height, and the
                // assault warning is drawn on its own separate row.
                Assets.screenManager.drawmanager.DrawMiniHelpLine(lines.ToArray(), colors.ToArray(), (Constants.optionsData.VideoHeight - Constants.UI_TOOLTIP3_Y), geoscape.Territories[index].HoverTransition);

                if (IsScorchMission(geoscape.HoverTerritory))
                {
                    message = string.Format("Left-click to assault {0}", geoscape.Territories[index].Name);
                    Assets.screenManager.drawmanager.DrawMiniHelpLine("DANGER! Assault mission: Destroy all Zed before nightfall.", new Color(255, 120, 120), (Constants.optionsData.VideoHeight - Constants.UI_TOOLTIP2_Y), geoscape.Territories[index].HoverTransition);
                }
                else //Use a territory designation because this one is rescuable.
                {
                    message = string.Format("Left-click to evacuate {0}", geoscape.Territories[index].Name);
                    
                }

            }
            else return;

            // Reached only for assaultable territories, because the other branch returns before
            // message is used.
            Assets.screenManager.drawmanager.DrawHelpline(message, geoscape.Territories[geoscape.HoverTerritory].HoverTransition);
        }

        #endregion
    }
}
