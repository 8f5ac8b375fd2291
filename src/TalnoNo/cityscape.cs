/*
 * Runs one city battle from start to finish. The constructor builds a seeded map, civilians,
 * scientists, spawns, the control bar and ambient sound. The screen manager's per-frame calls then
 * move it through the CityScapeState phases: zoomIn, planning, action, preVictory, victory,
 * zoomOut and fadeOut. UpdateInput advances the timers, the state machine and the periodic victory
 * check, while Update simulates people and buildings only in the simulating states and only while
 * this screen is on top. Callbacks from the control box, city timer, helicopter and world move the
 * state and the counters forward. At the end, the rescue and scientist totals and the VictoryState
 * go back to the owning geoscape, and DoLog records the mission in the player's log and profile
 * stats.
 */
using System;
using System.Collections.Generic;
using Tao.OpenGl;
using SFML.Graphics;
using SFML.Audio;


namespace TalnoNo
{
    /// <summary>
    /// Derives from Screen and overrides its lifecycle hooks (Initialize, Update, UpdateInput,
    /// Draw, LostFocus, Exited); subclasses can override the virtual planning, victory, restart and
    /// draw hooks.
    /// </summary>
    public class CityScape : Screen
    {
        /// <summary>
        /// Seconds spent in preVictory, counted by previctoryTransition in UpdateStates, before
        /// GotoVictoryScreen shows the results.
        /// </summary>
        private const float PREVICTORYTIME = 2f;
        private const float SKYTRANSITIONTIME = 0.8f; 			//the amount of time it takes to transition between day and night
        private const float CONTROLTRANSITIONTIME = 0.2f; 		//how quickly the control bar appears when you are able to start manipulating your mercs
        private const float ACTIONFANFARETIME = 0.1f;
        /// <summary>
        /// Seconds between full victory checks once the first wave is out; it is protected and not
        /// const, so a subclass can change it.
        /// </summary>
        protected float VICTORYCHECKINTERVAL = 1.0f;
        /// <summary>
        /// Total zoom-out length: UpdateStates gives the zoomOut state 0.5 − 0.3 = 0.2 of it and
        /// the fadeOut whiteout the remaining 0.3.
        /// </summary>
        private const float ZOOMOUTTIME = 0.5f;
        /// <summary>
        /// Duration of the zoomIn state, after which UpdateStates calls StartPlanningPhase.
        /// </summary>
        private const float ZOOMINTIME = 0.5f;
        /// <summary>
        /// Duration passed to Helpers.GetDelta when civglowAmount ramps toward 1 in UpdateInput.
        /// </summary>
        private const int CIVGLOW_TRANSITION = 7;
        protected int CIVGLOW_THRESHOLD = 60; //the amount of people left that will trigger the "?" over them
        /// <summary>
        /// Length of the white fade, used for fading in during zoomIn and for fading out during
        /// fadeOut.
        /// </summary>
        private const float WHITEOUTTRANSITIONTIME = 0.3f;

        /// <summary>
        /// Screen phases, advanced by UpdateStates and by the callbacks; zoomIn is the first
        /// member, so a new CityScape starts in it without any assignment.
        /// </summary>
        public enum CityScapeState
        {
            zoomIn,
            planning,			//player is setting up soldiers
            action,				//assault has not started yet, but player can now communicate with merc squads
            preVictory,         //heli is moving towards goal
            victory,            //terminal conditions have been met
            zoomOut,			//transition back to geoscape
            fadeOut,
        }

        /// <summary>
        /// Outcome handed to the victory screen and back to the geoscape; VictoryCheck sets every
        /// value, and OnClickConcede also sets insufficientRescued.
        /// </summary>
        public enum VictoryState
        {
            allCiviliansGone,
            allZombiesGone,
            insufficientRescued,
            scorchedEarthFail,
            scorchedEarthVictory,
        }


        private BirdManager birdManager;

        /// <summary>
        /// Looping ambient bird sound, loaded only when no weather is active; it stays null
        /// otherwise or if loading threw, which is why every use checks for null.
        /// </summary>
        private Sound birdCue;

        private HelpSystem helpSystem;
        /// <summary>
        /// The constructor may replace this with a Tutorial_Popup when a help page is still unread.
        /// </summary>
        private TutorialSystem tutorialSystem;
        private WeatherManager weatherManager;

        /// <summary>
        /// Fade amount, where 0 is fully white and 1 is clear; it starts at 0, rises during zoomIn
        /// and falls again during fadeOut.
        /// </summary>
        private float whiteoutTransition;
        private float skyTransition;        //0 = day, 1 = night
        private float civglowAmount; //scales the "?" sprite over the people left


        #region variables
        protected Player player;
        private CityStatusbar cityStatusbar;
        protected GameMessageManager gameMessageManager;
        /// <summary>
        /// Unscaled seconds accumulated in UpdateInput since this screen started.
        /// </summary>
        private float levelTimer;
        /// <summary>
        /// Set by VictoryCheck once living humans drop below CIVGLOW_THRESHOLD and never cleared
        /// here, so after that civglowAmount only rises.
        /// </summary>
        protected bool shouldDrawCivGlow;
        /// <summary>
        /// Set by VictoryCheck when the rescue target can no longer be reached; the prompt is drawn
        /// only during action.
        /// </summary>
        private bool shouldDrawRestartPrompt;

        private FilterWindow filterWindow;

        protected CityScapeState cityScapeState;
        protected VictoryState victoryState;
        /// <summary>
        /// Progress from 0 to 1 for zoomIn, zoomOut and fadeOut; it is reset to 0 when zoomIn and
        /// zoomOut finish, so each of these phases starts from zero.
        /// </summary>
        private float stateTransition;                          //used when transitioning between states
        protected World world;                                    //this is the level's local map
        protected Camera camera;                                //the city's camera
        /// <summary>
        /// Counts down in scaled seconds; at 0 or below, the next UpdatePeopleAndBuildings
        /// refreshes zombie tiles and infection and then resets it to 0.5. It starts at 0, so the
        /// first simulated frame does a refresh.
        /// </summary>
        private float infectionTimer;                           //to keep the infection system sane

        private ControlBox controlBox;                          //self explanatory
        private CityVictoryScreen cityVictoryScreen;
        protected SpawnManager spawnManager;

        private int territoryIndex;                             //the passed-in territory index that indicates where this map is supposed to be placed
        protected GeoScape ownerGeoscape;                       //will be used to return back to the geoscape when the level is done

        /// <summary>
        /// Counts down between full victory checks; it starts at 0, so the first check runs as soon
        /// as the first-wave gate in VictoryCheck opens.
        /// </summary>
        protected float victoryCheckTimer;
        /// <summary>
        /// Running rescue total, added to by helicopter callbacks and by VictoryCheck at the end;
        /// nothing here decreases it, and the debug key overwrites it.
        /// </summary>
        private int peopleRescued;
        private int scientistsRescued;
        private int maxScientists;
        private int maxPopulation;
        protected CityTimer cityTimer;
        private MissionType missionType;
        /// <summary>
        /// Kept so RestartMap can rebuild the city from the same seed.
        /// </summary>
        private int randomSeed;
        private int rescueThreshold;
        protected int currentPopulation;        //for easy retrieval by guioverlaymanager
 
        protected HeadAnim headAnim;
        /// <summary>
        /// Progress from 0 to 1 of the preVictory wait, kept separate from stateTransition.
        /// </summary>
        private float previctoryTransition;
        /// <summary>
        /// Tile coordinates under the mouse, clamped to the map and written on every UpdateInput
        /// call.
        /// </summary>
        protected int cx;
        protected int cy;
        #endregion

        #region constructor
        public CityScape(GeoScape geoscape, int territoryindex, MissionType missiontype, int seed, int rescuethreshold)
        {

            headAnim = new HeadAnim();

            //populate some params
            filterWindow = new FilterWindow(geoscape.player1, new EventHandler<EventArgs>(geoscape.SaveGameAndQuit), new EventHandler<EventArgs>(OnClickRestart), new EventHandler<EventArgs>(OnClickConcede));
            this.rescueThreshold = rescuethreshold;
            this.randomSeed = seed;
            // Day-length factor taken from the active card and scaled by one constant for casual
            // and another for hardcore; if both flags are set, both scalings apply.
            float daytimeModifier = geoscape.player1.ActiveCard.DaytimeModifier;
            if(Helpers.GameFlag(CampaignModifier.casual, geoscape.player1.GameModifiers))
                daytimeModifier *= Constants.DAYTIME_MODIFIER_CASUAL;
            if (Helpers.GameFlag(CampaignModifier.hardcore, geoscape.player1.GameModifiers))
                daytimeModifier *= Constants.DAYTIME_MODIFIER_HARDCORE;

            // The city timer calls OnNighttime, which launches the night spawn waves.
            cityTimer = new CityTimer(new EventHandler<EventArgs>(OnNighttime), daytimeModifier );
            this.missionType = missiontype;
            this.cityVictoryScreen = new CityVictoryScreen(geoscape.player1);
            cityStatusbar = new CityStatusbar(rescuethreshold);

            gameMessageManager = new GameMessageManager();

            //remember stuff..
            this.ownerGeoscape = geoscape;
            this.territoryIndex = territoryindex;

            int pop = geoscape.Territories[territoryindex].Population;      //this essentially determines the size of the city
            // The initial population sets both the live count and the maximum that DoLog reports
            // and uses to pick the mission type.
            currentPopulation = pop;
            this.maxPopulation = pop;

            //create new city
            int width, height;
            // Map size follows the population, and the seed feeds the generator; RestartMap passes
            // the same seed again.
            CityGenerator.GenerateSize(pop, out width, out height);
            this.world = CityGenerator.GenerateCity(width, height, seed, geoscape.player1);
            world.SetBuildingDestroyedEvent(new EventHandler<GenericArgs>(OnBuildingDestroyed));

            // Camera bounds come from the generated size, and the camera starts centred on the
            // map.
            this.camera = new Camera(width, height, Constants.CAM_CITYMAXCAMDIST, Constants.CAM_CITYMINCAMDIST);
            this.camera.SetPosition(world.Width / 2, world.Height / 2);

            //create persons
            world.persons = new List<Person>();
            player = geoscape.player1;  //store pointer to current player

            // The control box must exist before GeneratePlanningButtons and SetupHeliEvent, since
            // both act on it.
            controlBox = new ControlBox(this, geoscape);
            controlBox.SetModes(player.controlmodes);
            
            GeneratePlanningButtons();

            //build some zeds
            this.spawnManager = new SpawnManager(geoscape.Territories[territoryindex].ZombieLevel, world, ownerGeoscape.player1);
            // The spawn label is shown only when both geoscape date counters are zero or below.
            if (ownerGeoscape.DateMonth <= 0 && ownerGeoscape.DateYear <= 0)
            {
                spawnManager.showLabel = true;
            }

            this.maxScientists = geoscape.Territories[territoryindex].ScientistCount;

            // Creates one Person per population unit, each placed from the world's road tiles;
            // scientists are chosen among them afterwards.
            for (int i = 0; i < pop; i++)
            {
                //add persons
                world.persons.Add(new Person(world.roadTiles));

            }

            // Runs after every person exists and pushes each one away from the map borders before
            // PopulateScientists checks their tiles.
            for (int i = 0; i < world.persons.Count; i++)
            {
                world.persons[i].MoveAwayFromMapBorders(world);
            }
            // Helicopter deliveries feed OnPeopleRescued and OnScientistRescued.
            controlBox.SetupHeliEvent(new EventHandler<GenericArgs>(OnPeopleRescued), new EventHandler<GenericArgs>(OnScientistRescued));

            // Has an effect only on scorched-earth missions.
            DestroyRandomBuildings();
            helpSystem = new HelpSystem();

            PopulateScientists();

            // All music stops here; level music starts only when planning ends, and then only
            // without active weather.
            Assets.screenManager.audiomanager.StopAllMusic();

            // Birds are centred on the map in pixel units, which are tile counts times TILESIZE.
            birdManager = new BirdManager(world.Width / 2 * Constants.TILESIZE, world.Height / 2 * Constants.TILESIZE);
            weatherManager = new WeatherManager(world.Width, world.Height);

            // A month counter of 10 or more forces snow; otherwise the active card's weather state
            // is used.
            if (ownerGeoscape.DateMonth >= 10)  //YES ITS HARD-CODED!
                weatherManager.Activate(Weather.snow);
            else
                weatherManager.Activate(player.ActiveCard.WeatherState);

            // Bird ambience plays only when no weather effect is active; any exception while
            // loading or starting it is swallowed, and the screen continues without it.
            if (!weatherManager.IsActive)
            {
                try
                {
                    birdCue = Assets.screenManager.audiomanager.GetSound("birds"); ;
                    if (birdCue != null)
                    {
                        birdCue.Loop = true;
                        birdCue.Play();
                    }
                }
                catch { }
            }

            tutorialSystem = new TutorialSystem(this);

            // Hot-start campaigns, or a positive FORCE_ALLMERCS constant, skip the first-mission
            // tutorial.
            bool chap2screen = Helpers.GameFlag(CampaignModifier.hotStart, ownerGeoscape.player1.GameModifiers) || Constants.FORCE_ALLMERCS > 0;
            if (player.MissionCount <= 0 && !chap2screen)
            {
                tutorialSystem.Activate(true);
            }

            // Each popup check assigns a fresh Tutorial_Popup to tutorialSystem. When both pages
            // are unread, the scientists popup replaces the gas-lines one, and either one replaces
            // the standard tutorial.
            if (!player.HasZedpediaPage("gaslines") && player.MilestoneFlag(MilestoneTypes.VM_ExplosiveBuildings))
            {
                tutorialSystem = new Tutorial_Popup(this);
                ((Tutorial_Popup)tutorialSystem).DoTut_ExplosiveBldgs();
            }
            if (!player.HasZedpediaPage("scientists") && player.MilestoneFlag(MilestoneTypes.VM_Research))
            {
                tutorialSystem = new Tutorial_Popup(this);
                ((Tutorial_Popup)tutorialSystem).DoTut_Scientists();
            }

            // Incremented on every construction, including each restart through RestartMap;
            // ReusePopup reads it to decide whether to offer saved positions.
            player.missionAttempt++;

            if (player.missionAttempt <= 0)
            {
                controlbox.ClearMercStates();
            }
           

        }
        #endregion

        #region properties

        public GameMessageManager gamemessagemanager 
        { 
            get {
                return gameMessageManager;

            } 
        }

        public float LevelTimer
        {
            get { return levelTimer; }
        }

        public FilterWindow filterwindow
        {
            get { return filterWindow; }
        }

        public CityScapeState cityState
        {
            get { return cityScapeState; }
        }
        
        public World gameworld
        {   get
            {
                return world;
            }
        }

        public Camera camera1
        {
            get
            {
                return camera;
            }
        }

        public ControlBox controlbox
        {
            get { return controlBox; }
        }

        public int TerritoryIndex
        {
            get
            {
                return territoryIndex;
            }
        }

        public GeoScape OwnerGeoscape
        {
            get
            {
                return ownerGeoscape;
            }
        }

        public int PeopleRescued
        {
            get
            {
                return peopleRescued;
            }
        }

        public int MaxScientists
        {
            get { return maxScientists; }
        }

        public int MaxPopulation
        {
            get { return maxPopulation; }
        }

        public bool levelIsDone     //indicates that this city is done and it may possibly return to the geoscape
        {
            get { 
                // True only in victory and zoomOut; every other state, including fadeOut, returns
                // false.
                if (cityScapeState == CityScapeState.victory || cityScapeState == CityScapeState.zoomOut)
                    return true;
                else
                    return false;
            }
        }

        public MissionType missiontype
        {
            get { return missionType; }
        }

        public int RescueThreshold
        {
            get { return rescueThreshold; }
        }
        #endregion

        /// <summary>
        /// Walks the persons in list order and turns the first maxScientists whose tile lies
        /// strictly inside a 5-tile margin into scientists; on a 40-tile-wide map, X must be
        /// between 6 and 34. If too few persons qualify, fewer than maxScientists scientists exist.
        /// </summary>
        private void PopulateScientists()
        {
            if (maxScientists <= 0)
                return;

            int mintilepos = 5;     //ensure scientists aren't spawned too close to the edge so they can retreat properly

            int scientistsleft = maxScientists;

            for (int i = 0; i < world.persons.Count; i++)
            {
                //find somewhere and make them a scientist
                if (world.persons[i].TilePosition.X > mintilepos && world.persons[i].TilePosition.X < world.Width - mintilepos &&
                    world.persons[i].TilePosition.Y > mintilepos && world.persons[i].TilePosition.Y < world.Height - mintilepos)
                {
                    scientistsleft--;
                    world.persons[i].SetScientist(true);
                    // Stats are set after the scientist flag and come from the player.
                    world.persons[i].SetStats(player);
                }
               
                if (scientistsleft <= 0)
                    return;
            }
        }

        /// <summary>
        /// Helicopter callback for a delivered scientist: it plays a glow and a sound and adds one
        /// to the count that GotoVictoryScreen later adds the survivors to.
        /// </summary>
        private void OnScientistRescued(object sender, EventArgs e)
        {
            this.filterwindow.DoScientistGlow();
            Assets.screenManager.audiomanager.PlaySound("scientistding");
            scientistsRescued++;
        }

        /// <summary>
        /// The control buttons are laid out one way in planning and another way in every other
        /// state.
        /// </summary>
        public override void PositionMenuItems()
        {
            bool planning = (cityScapeState == CityScapeState.planning);
            controlBox.PositionControlButtons(planning);
        }

        /// <summary>
        /// Removes a random number of buildings, taken from Helpers.RandInt(4, 9), before play
        /// starts.
        /// </summary>
        private void DestroyRandomBuildings()
        {

            if (missionType != MissionType.scorchedEarth)
                return;

            int buildingstodestroy = Helpers.RandInt(4, 9);
            for (int i = 0; i < buildingstodestroy; i++)
            {
                // Picks can repeat; a pick that lands on an already destroyed building is skipped,
                // so fewer buildings than the drawn count may go.
                int index = Helpers.RandInt(0, world.Buildings.Count);
                if(world.Buildings[index].IsAlive)
                    world.Buildings[index].Delete(world);
            }

        }

        /// <summary>
        /// Called by the city timer at nightfall. Spawn points are generated on all four map sides
        /// before the waves start. Scorched-earth missions fail at the next victory check if
        /// zombies remain at night.
        /// </summary>
        private void OnNighttime(object sender, EventArgs e)
        {
            this.spawnManager.GenerateSpawnPositions(Cardinal.north | Cardinal.east | Cardinal.west | Cardinal.south, this.world, 8);

            this.spawnManager.StartWaves(this.gameworld);
            Assets.screenManager.audiomanager.PlaySound("howl");
        }

        private void OnBuildingDestroyed(object sender, GenericArgs e)
        {
            // The camera shakes for every reported destruction, even when no argument comes with
            // it; only a non-null argument's int01 is forwarded to the control box.
            this.camera.Shake();

            if(e == null)
                return;

            controlBox.BuildingDestroyed(e.int01);
        }

        /// <summary>
        /// Planning shows the fortification-type controls plus a Done button wired to
        /// OnDonePlanning.
        /// </summary>
        private void GeneratePlanningButtons()
        {
            controlBox.GenerateButtons(ControlMode.ModeType.Fortification, this.missionType, false);

            //add done button
            controlBox.AddDoneButton(new EventHandler<EventArgs>(OnDonePlanning));
        }

        /// <summary>
        /// The action phase swaps in the usable controls; whether the catbird is included comes
        /// from the player's milestone.
        /// </summary>
        private void GenerateActionButtons()
        {
            controlBox.GenerateButtons(ControlMode.ModeType.Useable, this.missionType, player.MilestoneFlag(MilestoneTypes.VM_Catbird));
        }

        /// <summary>
        /// Called by the Done button, or by the Enter key during planning. ReadyForAction returns
        /// null when every merc is placed and otherwise returns the names still unplaced; those
        /// names are listed in a popup, and planning continues.
        /// </summary>
        protected virtual void OnDonePlanning(object sender, EventArgs e)
        {
            string[] unplacedUnits = controlBox.ReadyForAction();
            if (unplacedUnits != null)   //some merc isn't placed
            {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                string thestring = "Before commencing evacuation operation, please place the following units:\n\n";
                for (int i = 0; i < unplacedUnits.Length; i++)
                {
                    thestring += string.Format("- {0}\n", unplacedUnits[i]);
                }
                thestring += "\n";

                Popup p = new Popup("UNITS NEED PLACEMENT", thestring);
                Assets.screenManager.AddScreen(p);
                controlBox.DeselectAll();
                return;
            }

            headAnim.StartAnim("LET'S GO!");

            // These saved positions are what OnRestorePositions brings back when a later attempt
            // accepts the reuse popup.
            controlBox.SaveMercStates();

            //start the assault!
            Assets.screenManager.audiomanager.PlaySound("klaxon");
            // The first callback switches to action and swaps the buttons; the second runs, per
            // its own comment, once the bar has fully left and starts the waves.
            controlBox.LowerControlbox(new EventHandler<EventArgs>(OnPlanbarLowered), new EventHandler<EventArgs>(OnPlanbarCompleted));

            this.tutorialSystem.Activate(false);

            if (!weatherManager.IsActive)
            {
                Assets.screenManager.audiomanager.PlayLevelMusic();
            }
        }

        /// <summary>
        /// Ignores null or negative counts and any delivery after the result is decided, so the
        /// totals stop changing from these callbacks once preVictory begins.
        /// </summary>
        private void OnPeopleRescued(object sender, GenericArgs e)
        {
            if (e == null) return;
            
            if (e.int01 < 0) //invalid response; shouldn't really happen
                return;

            if (cityScapeState == CityScapeState.victory) return;
            if (cityScapeState == CityScapeState.preVictory) return;

            int amount = e.int01;
            
            peopleRescued += amount;
            // The status bar gets the running total, not the amount: drops of 8 and then 5 send 8
            // and then 13, while catbird points get 8 and then 5.
            cityStatusbar.AddRescued(peopleRescued);

            //GIVE CATBIRD POINTS
            controlBox.AddCatbirdPoints(amount);
        }

        /// <summary>
        /// Stops the bird ambience, enters action and replaces the planning buttons with action
        /// ones.
        /// </summary>
        private void OnPlanbarLowered(object sender, EventArgs e)
        {
            if (birdCue != null && birdCue.Status == SoundStatus.Playing)
            {
                birdCue.Stop();
            }
            cityScapeState = CityScapeState.action;

            GenerateActionButtons();
        }

        private void OnPlanbarCompleted(object sender, EventArgs e)
        {
            //lower menu has fully exited, which indicates that the game should start
            //show first horde immediately
            birdManager.Kill();
            // The first wave starts immediately, and the city timer starts counting toward
            // nightfall.
            this.spawnManager.StartWaves(this.gameworld);
            this.cityTimer.Activate();

            // The catbird popup appears once per player, marked in slot 3 of TutorialArray, and
            // never in hot-start campaigns.
            if (!player.TutorialArray[3] && player.MilestoneFlag(MilestoneTypes.VM_Catbird) && !Helpers.GameFlag(CampaignModifier.hotStart, ownerGeoscape.player1.GameModifiers))
            {
                player.TutorialArray[3] = true;
                Assets.screenManager.audiomanager.PlaySound("elephantready");
                Popup p = new Popup("CATBIRD CANNON", "The orbital CATBIRD cannon is now available.\n\nRescue civilians and destroy Zed to activate this superweapon.");
                Assets.screenManager.AddScreen(p);
            }
        }

        /// <summary>
        /// Links the filter window back to this screen, clears leftover particles and starts a
        /// scripted camera move to a point centred horizontally and two tiles short of the vertical
        /// centre.
        /// </summary>
        public override void Initialize()
        {
            filterWindow.SetCityscape(this);// must do this so filterwindow can have easy access to overlay

            this.ScreenManager.particlemanager.Reset(); //gets rid of now particles

            int cx = (this.world.Width / 2) * Constants.TILESIZE;
            int cy = ((this.world.Height / 2) - 2) * Constants.TILESIZE;

            this.camera.ChoreoManualMoveTo(cx, cy, -30000, cx, cy, Constants.CAM_CITYMAXCAMDIST, 1.0f, false);
            
            
        }

        /// <summary>
        /// Counts the mission, enters zoomOut and starts the camera pulling back over the map
        /// centre; UpdateStates then runs zoomOut and fadeOut before handing the results to the
        /// geoscape. Saved merc states are cleared here.
        /// </summary>
        public void ReturnToGeoscape()
        {
            ownerGeoscape.player1.IncreaseMissionCount();
            cityScapeState = CityScapeState.zoomOut;
            this.ScreenManager.audiomanager.PlaySound("camzoomout");
            int pcx = (this.world.Width / 2) * Constants.TILESIZE;
            int pcy = (this.world.Height / 2) * Constants.TILESIZE;


            this.camera.ChoreoManualMoveTo(pcx, pcy, -25000, 0.5f, true);
            this.controlbox.ClearMercStates();
        }

        
        /// <summary>
        /// Bird volume follows the options every frame, even while another screen is on top;
        /// everything after the top-screen check pauses while a popup or another screen covers this
        /// one.
        /// </summary>
        public override void Update(float elapsedTime)
        {


            if (birdCue != null && birdCue.Status == SoundStatus.Playing)
            {
                birdCue.Volume = Constants.optionsData.soundVolume * Constants.systemVolumeModifier;
                
            }

            if (!this.ScreenManager.IsTopScreen(this)) return;
            cityVictoryScreen.Update(elapsedTime);
            cityStatusbar.Update(elapsedTime);
            this.camera.Update(elapsedTime);
            this.world.Update(elapsedTime);


            // World time is frame time multiplied by the player's time scale; weather stops
            // updating once levelIsDone is true.
            float worldtimer = elapsedTime * player.TimeScale;
            if(!this.levelIsDone)
                this.weatherManager.Update(worldtimer, camera);

            // People, buildings and the control box update only in planning, action and
            // preVictory.
            if (WorldIsSimulating())
            {
                UpdatePeopleAndBuildings(worldtimer);
                controlBox.Update(elapsedTime, worldtimer, world, cityScapeState);
            }
            //**************************
            //		UPDATE TUTORIALS
            //**************************
            this.tutorialSystem.Update(elapsedTime);

            base.Update(elapsedTime);
        }

        /// <summary>
        /// Every frame, the person tile map is cleared and refilled. Every 0.5 scaled seconds, the
        /// zombie tile map is also rebuilt from all persons before infection advances, so the
        /// infection pass reads zombie positions from this frame.
        /// </summary>
        private void UpdatePeopleAndBuildings(float gameTime)
        {
            infectionTimer -= gameTime;

            world.ClearPersonTile();

            if (infectionTimer <= 0)   //update tile-specific stuff!
            {
                world.ClearZombieTile();

                //make sure all tiles know where zombies are
                for (int i = 0; i < world.persons.Count; i++)
                {
                    world.persons[i].UpdateZombieInfo(world, i);
                }
            }

            //update stufff
            for (int i = 0; i < world.persons.Count; i++)
            {
                // People move only in action and preVictory; during planning they hold still,
                // while infection and tile positions still update.
                if (this.cityScapeState == CityScapeState.action || cityScapeState == CityScapeState.preVictory)
                    world.persons[i].Update(gameTime, world);

                //UPDATE INFECTION SLOWLY (as cpu time permits)
                if (infectionTimer <= 0)
                    world.persons[i].UpdateInfection(gameTime, world, i, ownerGeoscape.player1.GameModifiers);

                // Puts the person back on the tile map that was cleared at the top of this method.
                world.persons[i].UpdateTilePosition(world, i);
            }

            //perform updates on buildings
            for(int i = 0; i < world.Buildings.Count; i++)
            {
                world.Buildings[i].Update(gameTime, this, gameMessageManager);
            }

            // Reset only after the whole pass, so every person in this frame sees the same refresh
            // decision.
            if (infectionTimer <= 0) infectionTimer = 0.5f;
        }

        /// <summary>
        /// indicates when a city's objects should be updated
        /// </summary>
        /// <returns>True if stuff should be updated, false if no updates should occur</returns>
        private bool WorldIsSimulating()
        {
            if (cityScapeState == CityScapeState.action || cityScapeState == CityScapeState.planning || cityScapeState == CityScapeState.preVictory)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The checks run in sequence, so zoomOut reaching 1 becomes fadeOut and advances again in
        /// the same call. stateTransition is 0 on entering zoomOut because zoomIn reset it.
        /// </summary>
        private void UpdateStates(float elapsedTime)
        {
            //see if we can transition to next state
            if (cityScapeState == CityScapeState.zoomOut)
            {
                // The duration here is 0.5 − 0.3 = 0.2 seconds, so zoomOut plus the 0.3-second
                // fade add up to ZOOMOUTTIME.
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, ZOOMOUTTIME - WHITEOUTTRANSITIONTIME));
                if (stateTransition >= 1f)
                {
                    stateTransition = 0f;
                    cityScapeState = CityScapeState.fadeOut;
                }
            }

            if (cityScapeState == CityScapeState.fadeOut)
            {
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, WHITEOUTTRANSITIONTIME));
                // The negative duration runs whiteoutTransition back toward 0, which is full
                // white, while the fade completes.
                whiteoutTransition = Helpers.Transition(elapsedTime, whiteoutTransition, -WHITEOUTTRANSITIONTIME);
                if (stateTransition >= 1f)
                {
                    // After the fade, the screen exits and passes rescued people, scientists, the
                    // territory and the outcome to the geoscape.
                    ExitScreen();
                    ownerGeoscape.ReturnToGeoscape(peopleRescued, scientistsRescued, territoryIndex, victoryState);
                }
            }

            if (cityScapeState == CityScapeState.preVictory)
            {
                // With PREVICTORYTIME at 2, about two seconds pass before the results screen
                // appears.
                previctoryTransition = Helpers.Transition(elapsedTime, previctoryTransition, PREVICTORYTIME);
                if (previctoryTransition >= 1f)
                {
                    GotoVictoryScreen();
                }
            }

            if (cityScapeState == CityScapeState.zoomIn)
            {
                stateTransition = Helpers.Transition(elapsedTime, stateTransition, ZOOMINTIME);
                // The whiteout clears over 0.3 seconds while the zoom-in takes 0.5.
                whiteoutTransition = Helpers.Transition(elapsedTime, whiteoutTransition, WHITEOUTTRANSITIONTIME);
                if (stateTransition >= 1f)
                {
                    StartPlanningPhase();
                    stateTransition = 0f;
                }
            }

            //handle skytransitions
            if (cityScapeState == CityScapeState.zoomOut || cityScapeState == CityScapeState.fadeOut)   //after lose a fade to black
                skyTransition = Helpers.Transition(elapsedTime, skyTransition, -WHITEOUTTRANSITIONTIME);
            else if (cityScapeState != CityScapeState.zoomIn)
                skyTransition = Helpers.Transition(elapsedTime, skyTransition, SKYTRANSITIONTIME);
        }

        /// <summary>
        /// Called when zoomIn finishes. A first mission adds the basic help entries, milestone
        /// flags add the gas-lines and scientists entries, and the method ends by offering to reuse
        /// saved positions.
        /// </summary>
        public virtual void StartPlanningPhase()
        {
            Assets.screenManager.audiomanager.PlaySound("whoosh",0.7f);
            cityScapeState = CityScapeState.planning;
            controlBox.Activate();  //will reccess the control bar to front view
            filterWindow.Activate();

            if (ownerGeoscape.player1.MissionCount <= 0)
            {
                this.helpSystem.AddItem("Rescue Mission", "rescuemission", ownerGeoscape.player1);
                this.helpSystem.AddItem("Controls", "controls", ownerGeoscape.player1);
            }

            if (player.MilestoneFlag(MilestoneTypes.VM_ExplosiveBuildings))
                helpSystem.AddItem("Gas Lines", "gaslines", ownerGeoscape.player1);

            if (player.MilestoneFlag(MilestoneTypes.VM_Research))
                helpSystem.AddItem("Scientists", "scientists", ownerGeoscape.player1);

            ReusePopup();
        }

        /// <summary>
        /// Shows the popup only when missionAttempt is positive; confirming calls
        /// OnRestorePositions, and declining does nothing.
        /// </summary>
        public virtual void ReusePopup()
        {
            if (player.missionAttempt > 0)
            {
                Assets.screenManager.audiomanager.PlaySound("chime");
                YesNoPopup p = new YesNoPopup("RE-USE LAST POSITIONS?", "Do you want to re-use the last saved mercenary positions?", null, new EventHandler<EventArgs>(OnRestorePositions));
                Assets.screenManager.AddScreen(p);
            }
        }

        private void OnRestorePositions(object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("sniperplace");
            controlbox.RestoreMercStates();
        }

        /// <summary>
        /// Called on every UpdateInput with unscaled time and does nothing once a result is
        /// decided. Population is refreshed on every call, but the outcome is judged only after the
        /// first wave appears, and at most once per VICTORYCHECKINTERVAL.
        /// </summary>
        public virtual void VictoryCheck(float gameTime)
        {
            int humans;
            int zombies;

            if (cityScapeState == CityScapeState.victory) return;
            if (cityScapeState == CityScapeState.preVictory) return;
            if (cityScapeState == CityScapeState.zoomOut) return;

            //kind of inefficient but is probably fine given how often it's checking
            GetPersonsTally(out humans, out zombies);

            this.currentPopulation = humans; //so guioverlaymanager has easy access to it

            // Returns while spawning continues and the wave index is still 1 or less.
            if (!spawnManager.IsDoneSpawning && spawnManager.WaveIndex <= 1) return; //first zeds haven't even appeared yet

            victoryCheckTimer -= gameTime;
            if (victoryCheckTimer > 0)
                return;
            victoryCheckTimer = VICTORYCHECKINTERVAL; //can't perform victory check every iteration cuz rescued people are added then removed


            // The glow flag is set once and remains set, even if the count rises again.
            if (humans < CIVGLOW_THRESHOLD)
                shouldDrawCivGlow = true;
            //MISSION TYPE 0: RESCUE
            if (missionType == MissionType.rescue)
            {
                // Shows the restart prompt when saving every remaining human cannot reach the
                // target: 10 alive plus 5 in the helicopter plus 20 rescued makes 35, which is
                // below 40.
                if (humans + controlBox.HeliCurrentPassengers() + peopleRescued < rescueThreshold)
                {
                    this.shouldDrawRestartPrompt = true;
                }

                // A rescue mission ends only when all humans or all zombies are gone.
                if (humans > 0 && zombies > 0)
                    return;

                //check if someone was rescued
                if (zombies <= 0)
                {   //heck, add the remaining humans to the saved value
                    // With no zombies left, every surviving human counts as rescued.
                    peopleRescued += humans;
                }

                // Passengers of a grounded helicopter also count; an airborne helicopter's
                // passengers are not added here.
                if (!controlBox.HeliIsAirborne()) //but dunno heli is on the ground then alas
                {
                    //get remaining passengers and add those as well
                    peopleRescued += controlBox.HeliCurrentPassengers();
                }

                this.cityStatusbar.AddRescued(peopleRescued);
                
                // With 30 rescued and 5 aboard a grounded helicopter, 35 against a threshold of 40
                // gives insufficientRescued. Reaching the threshold with zombies still present
                // means no humans remain, which gives allCiviliansGone.
                if(peopleRescued >= rescueThreshold)
                {
                    if (zombies <= 0)
                    {
                        victoryState = VictoryState.allZombiesGone;
                    }
                    else
                    {
                        victoryState = VictoryState.allCiviliansGone;
                    }

                    headAnim.StartAnim("VICTORY!");
                }
                else
                {
                    victoryState = VictoryState.insufficientRescued;
                }
                OnVictory();
            }
            else if(missionType == MissionType.scorchedEarth)
            {
                // Scorched earth is won only when every zombie is gone; zombies remaining while
                // the city timer reports night means failure, and otherwise the checks continue.
                if (zombies <= 0) //all zombies are dead, blow everything up
                {
                    victoryState = VictoryState.scorchedEarthVictory;
                    OnVictory();
                    headAnim.StartAnim("VICTORY!");
                }
                else if (zombies > 0 && cityTimer.IsNighttime)
                {
                    victoryState = VictoryState.scorchedEarthFail;
                    OnVictory();
                }
                    
                
            }
        }

        /// <summary>
        /// Dead persons are skipped, and the human and zombie flags are counted independently.
        /// </summary>
        protected void GetPersonsTally(out int humansAmount, out int zombiesAmount)
        {
            humansAmount = 0;
            zombiesAmount = 0;

            for (int i = 0; i < world.persons.Count; i++)
            {
                if (world.persons[i].IsDead)
                    continue;
                if (world.persons[i].IsHuman)
                    humansAmount++;
                if (world.persons[i].IsZombie)
                    zombiesAmount++;
            }
        }

        /// <summary>
        /// Ends play: a successful outcome plays victory music and any other plays a sound. It then
        /// enters preVictory, lowers the bar, forces the helicopter to take off, stops spawning and
        /// deactivates the day timer.
        /// </summary>
        private void OnVictory()
        {
            if (victoryState == VictoryState.allCiviliansGone || victoryState == VictoryState.allZombiesGone || victoryState == VictoryState.scorchedEarthVictory)
                Assets.screenManager.audiomanager.PlayMusic(MusicTypes.victory);
            else
                Assets.screenManager.audiomanager.PlaySound("aww");

            cityScapeState = CityScapeState.preVictory;
            controlBox.LowerControlbox(new EventHandler<EventArgs>(OnActionbarLowered), new EventHandler<EventArgs>(OnActionbarCompleted));
            controlBox.ForceHeliTakeoff();
            spawnManager.Kill();
            cityTimer.Deactivate();
        }

        private void OnActionbarLowered(object sender, EventArgs e)
        {
            controlBox.Kill();  //gets rid of buttons like restart, settings, etc..
        }

        private void OnActionbarCompleted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Hides the results and starts the zoom back out to the geoscape.
        /// </summary>
        public void OnClickAfteractionReport()
        {
            cityVictoryScreen.Hide();
            ReturnToGeoscape();
        }

        private void OnDoneAfteractionReport(object sender, GenericArgs e)
        {
            this.ScreenManager.AddScreen(new UpgradeScreen(ownerGeoscape.player1, -1));
        }

        private void OnDoneUpgrades(object sender, GenericArgs e)
        {
            ReturnToGeoscape();
        }

        /// <summary>
        /// Runs the same cleanup as victory, stopping weather, the control box, the timer and the
        /// birds.
        /// </summary>
        public override void Exited()
        {
            BaseVictoryCleanup();
        }

        /// <summary>
        /// Cleans up, kills this screen and pushes a fresh CityScape with the same territory,
        /// mission type, seed and threshold; the new constructor increments missionAttempt again.
        /// </summary>
        public void RestartMap()
        {
            //victory stuff isn't called in demo mode, so call it here to "clean" up things
            BaseVictoryCleanup();

            KillScreen();

            this.ScreenManager.AddScreen(new CityScape(ownerGeoscape, territoryIndex, missionType, randomSeed, rescueThreshold));
        }

        /// <summary>
        /// Shared by Exited, RestartMap and GotoVictoryScreen, so it can run more than once for one
        /// screen.
        /// </summary>
        private void BaseVictoryCleanup()
        {
            weatherManager.VictoryCleanup();
            controlBox.DoVictoryCleanup();
            cityTimer.DoVictoryCleanup();
            if (birdCue != null && birdCue.Status == SoundStatus.Playing)
            {
                birdCue.Stop();
            }
        }

        /// <summary>
        /// Weather and the control box are always notified; the save through the filter window's
        /// main-menu handler runs only when this screen is on top.
        /// </summary>
        public override void LostFocus()
        {

            weatherManager.OnLostFocus();
            controlbox.OnLostFocus();

            if (!Assets.screenManager.IsTopScreen(this))
                return;

            filterWindow.OnClickMainMenu(null, null); //do pre-emptive save
        }

        public void DeselectAllUnits()
        {
            controlBox.DeselectAll();
        }

        /// <summary>
        /// Reached after the preVictory wait or through the debug key. Scientists still alive and
        /// not turned in the city are added to those flown out before the results screen gets the
        /// totals.
        /// </summary>
        private void GotoVictoryScreen()
        {
            filterWindow.HideFilterWindow(true);
            helpSystem.ClearAll();
            BaseVictoryCleanup();
            cityScapeState = CityScapeState.victory;
            this.scientistsRescued += GetActiveScientists();
            cityVictoryScreen.Activate(peopleRescued, scientistsRescued, victoryState, rescueThreshold, this);
        }

        /// <summary>
        /// Counts scientists that are neither dead nor turned.
        /// </summary>
        private int GetActiveScientists()
        {
            int amount = 0;
            for (int i = 0; i < world.persons.Count; i++)
            {
                if (world.persons[i].IsScientist && !world.persons[i].IsDead && !world.persons[i].IsZombie)
                    amount++;
            }
            return amount;

        }

        /// <summary>
        /// Main per-frame driver. Birds, the city timer and spawns use scaled world time, while the
        /// head animation, level timer, victory check and state machine use real frame time.
        /// </summary>
        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            headAnim.Update(elapsedTime);
            levelTimer += elapsedTime; //timer for measuring how long it took to complete the level
            float worldtimer = elapsedTime * player.TimeScale;

            if(cityScapeState != CityScapeState.zoomIn)
                birdManager.Update(worldtimer);
            this.cityTimer.Update(worldtimer);
            this.filterWindow.UpdateInput(elapsedTime, inputManager);
            VictoryCheck(elapsedTime);
            helpSystem.UpdateInput(elapsedTime, inputManager, ownerGeoscape.player1);

            // The civilian "?" fades in over CIVGLOW_TRANSITION once VictoryCheck has set the
            // flag.
            if (shouldDrawCivGlow)
                civglowAmount = Helpers.Clamp(civglowAmount + Helpers.GetDelta(elapsedTime, CIVGLOW_TRANSITION));

            //****************
            //  MOUSEPOSITION
            //****************

            double mouseworldx;
            double mouseworldy;

            Helpers.GetWorldFromMouse(this.ScreenManager.inputmanager.MousePos.X, this.ScreenManager.inputmanager.MousePos.Y, out mouseworldx, out mouseworldy);
            // Adds half a tile before dividing so the result rounds to the nearest tile, then
            // clamps it to the map; with a tile size of 32, world x 47 gives (47 + 16) / 32 = 1.
            int tilex = Helpers.Clamp((int)(mouseworldx + (Constants.TILESIZE / 2)) / Constants.TILESIZE, 0, world.Width - 1);
            int tiley = Helpers.Clamp((int)(mouseworldy + (Constants.TILESIZE / 2)) / Constants.TILESIZE, 0, world.Height - 1);

            this.cx = tilex;
            this.cy = tiley;

            UpdateStates(elapsedTime);
            cityVictoryScreen.UpdateInput(elapsedTime, inputManager);

            //****************
            //  OTHER STUFF
            //****************
            this.spawnManager.Update(elapsedTime, worldtimer, world);

            //*************************
            //		CAMERA
            //*************************
            camera.UpdateInput(elapsedTime, inputManager, tilex, tiley);

            //**************************
            //		CONTROL BAR
            //**************************
            controlBox.UpdateInput(elapsedTime, inputManager, world, cityScapeState);



            //**************************
            //		PARTICLES
            //**************************
            //if any cities are up, activate their particle system; else inactive it to save cpu time            
            if(!this.levelIsDone)
                this.ScreenManager.particlemanager.Update(elapsedTime);
            //**************************
            //		MESSAGE QUEUE
            //**************************
            Assets.screenManager.messagequeue.Update(elapsedTime);

            gameMessageManager.Update(elapsedTime);

            // F9 goes through OnClickRestart, so the permadeath and upgrade checks still apply.
            if (inputManager.PressF9)
            {
                this.OnClickRestart(null, null);
            }

            // Enter works like the Done button, but only during planning.
            if(inputManager.PressEnter && cityScapeState == CityScapeState.planning)
            {
                OnDonePlanning(null, null);
            }

            // With console messages shown, Ctrl+X calls DoDebugKills on each action mode, sets the
            // rescue total and jumps straight to the victory screen without going through
            // OnVictory.
            if (Assets.screenManager.console.ShowMessages && inputManager.HoldControl && inputManager.PressX)
            {
                //make game think that all humans have been killed and the mission is over
                for(int i = 0; i < ownerGeoscape.player1.actionmodes.Length; i++)
                {
                    ownerGeoscape.player1.actionmodes[i].DoDebugKills();
                }

                //make the city think that it has gotten to a good victory scenario
                peopleRescued = 60;
                GotoVictoryScreen();
            }

            base.UpdateInput(elapsedTime, inputManager);
        }

        /// <summary>
        /// Blocked once the victory screen's upgrade button has been clicked.
        /// </summary>
        private void OnClickConcede(object sender, EventArgs e)
        {
              if (cityVictoryScreen.HasClickedUpgrade)
                return;

              Assets.screenManager.audiomanager.PlaySound("klaxonshort");
              // The outcome is set before the confirm popup, so it stays insufficientRescued even
              // if the player declines.
              victoryState = VictoryState.insufficientRescued;
              YesNoPopup p = new YesNoPopup("ABANDON MISSION", "Oh the humanity!\n\nAbandon this city and return to the world map?", null, new EventHandler<EventArgs>(OnConfirmConcede));
              Assets.screenManager.AddScreen(p);
        }

        /// <summary>
        /// Logs a conceded mission with a bronze medal and then zooms back out.
        /// </summary>
        private void OnConfirmConcede(object sender, EventArgs e)
        {
            DoLog(false, 0, Medal.Bronze);
            this.ReturnToGeoscape();
        
        }

        /// <summary>
        /// Blocked on the victory screen after the upgrade button is clicked; permadeath campaigns
        /// get an explanation popup instead of a restart.
        /// </summary>
        public virtual void OnClickRestart(object sender, EventArgs e)
        {
            if (cityVictoryScreen.HasClickedUpgrade)    //don't allow restart if standing on the victory screen goal
                return;

            if (Helpers.GameFlag(CampaignModifier.permadeath, player.GameModifiers))
            {
                Assets.screenManager.audiomanager.PlaySound("chime");
                Popup p1 = new Popup(Resources.permatitle, Resources.permatext);
                Assets.screenManager.AddScreen(p1);
             }
            else
            {
                Assets.screenManager.audiomanager.PlaySound("clickselect");
                this.RestartMap();
            }
        }

        /// <summary>
        /// Empty hooks for subclasses; Draw calls Draw2D after the civilian glow and before the
        /// vignette.
        /// </summary>
        public virtual void Draw3D(float elapsedTime)
        { }
        public virtual void DrawLines(float elapsedTime)
        { }
        public virtual void Draw2D(float elapsedTime)
        { }

        /// <summary>
        /// A 3D pass is followed by 2D overlays, and later draws land on top, so DrawTransitionFade
        /// covers everything else.
        /// </summary>
        public override void Draw(float elapsedTime)
        {

             this.ScreenManager.drawmanager.Start3D();

            Gl.glTranslatef(camera.finalCameraX, camera.finalCameraY, camera.Height);
            // A slight 2° tilt around the X axis is applied after the camera translation.
            Gl.glRotatef(-2.0f, 1.0f, 0.0f, 0.0f);

            // The world is drawn with the timer's sky colour and skyTransition, which rises toward
            // 1 outside the zoom states and falls during zoomOut and fadeOut.
            this.world.Draw(elapsedTime, controlBox, cityScapeState, cityTimer.GetSkyColor(), skyTransition, birdManager, weatherManager, this);

            this.ScreenManager.drawmanager.Start2D();
            if (!String.IsNullOrEmpty(Constants.loadedModName) && !String.IsNullOrEmpty(Constants.loadedModPath))
            {
                DrawModName();
            }
            this.DrawCardData();
            this.DrawCityName();
            
            if (this.cityScapeState == CityScapeState.action || this.cityScapeState == CityScapeState.planning)
                this.spawnManager.Draw(this.world);

            DrawCivGlow();
            
            Draw2D(elapsedTime);

            Assets.screenManager.drawmanager.DrawVignette();

            weatherManager.Draw2D();

            this.tutorialSystem.Draw();

            headAnim.Draw();
            if (this.cityScapeState == CityScapeState.action || this.cityScapeState == CityScapeState.planning)
            {
                controlBox.Draw(elapsedTime);
                
            }
            gameMessageManager.Draw();

          
            Assets.screenManager.messagequeue.Draw();

            cityVictoryScreen.Draw();

            filterWindow.Draw(cityScapeState);
            if (shouldDrawRestartPrompt && cityScapeState == CityScapeState.action)
                filterWindow.DrawRestartPrompt();

            if (player.MilestoneFlag(MilestoneTypes.VM_Research))
            {
                if(cityScapeState == CityScapeState.action || cityScapeState == CityScapeState.planning)
                    filterWindow.DrawScientistsRescued(scientistsRescued);
            }
            
            // The civilian tally shows only while the level runs, the filter bar is active and the
            // mission is not scorched earth.
            this.cityStatusbar.Draw(ShouldDrawCivTally());

            if (cityScapeState == CityScapeState.action)
                cityTimer.Draw();

            helpSystem.Draw();
            this.DrawTransitionFade();
        }

        /// <summary>
        /// Called only when both a mod name and a mod path are loaded.
        /// </summary>
        private void DrawModName() //draws a watermarky name at the bottom of a city
        {
            // Hidden while the planning bar is still sliding in, and outside planning, action,
            // preVictory and victory.
            if (cityState == CityScapeState.planning && controlbox.BarTransition < 1.0f)
                return;

            if(cityState != CityScapeState.planning && cityState != CityScapeState.action &&
                cityState != CityScapeState.preVictory && cityState != CityScapeState.victory)
                return;
            
            // Placed near the map's bottom-left corner in world units, then converted to screen
            // coordinates.
            Vector2 pos = Helpers.GetCoordsFromWorld(Constants.TILESIZE * -2.5f, gameworld.Height * (Constants.TILESIZE + 4.5f));
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din015, Constants.loadedModName, pos, new Color(0, 0, 0, 160), 0, TextAlign.leftBottom, 0.5f);
        }

        /// <summary>
        /// Uses the same visibility rules as DrawModName and also returns early if the control box
        /// or timer is null.
        /// </summary>
        private void DrawCityName()  //draws city name somewhere
        {
            if (controlbox == null)
                return;

            if (cityState == CityScapeState.planning && controlbox.BarTransition < 1.0f)
                return;

            if (cityState != CityScapeState.planning && cityState != CityScapeState.action &&
                cityState != CityScapeState.preVictory && cityState != CityScapeState.victory)
                return;
            

            Vector2 pos = Helpers.GetCoordsFromWorld(Constants.TILESIZE * -3, Constants.TILESIZE * -2);

            if (cityTimer == null)
                return;

            // Black text by day and white at night; the name uses alpha 96 and the population line
            // uses 128.
            Color txtcolor = cityTimer.IsNighttime == false ? Color.Black : Color.White;

            if (!string.IsNullOrEmpty(ownerGeoscape.Territories[territoryIndex].Name))
            {
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, ownerGeoscape.Territories[territoryIndex].Name, pos,
                new Color(txtcolor.R, txtcolor.G, txtcolor.B, 96), 0, TextAlign.leftTop, 0.6f);
                
            }

            string s = string.Format("Population {0}", currentPopulation);

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, s, pos + new Vector2(0, 18), new Color(txtcolor.R, txtcolor.G, txtcolor.B, 128),
                0, TextAlign.leftTop, 0.75f);
          
        }

        private void DrawCardData()
        {
            if (cityState == CityScapeState.planning && controlbox.BarTransition < 1.0f)
                return;

            if (cityState != CityScapeState.planning && cityState != CityScapeState.action &&
                cityState != CityScapeState.preVictory && cityState != CityScapeState.victory)
                return;


            Color txtcolor = cityTimer.IsNighttime == false ? Color.Black : Color.White;

            // Right-aligned two tiles beyond the map's right edge, with the description 18 pixels
            // below the card name.
            Vector2 pos = Helpers.GetCoordsFromWorld((world.Width + 2) * Constants.TILESIZE, Constants.TILESIZE * -2);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, player.ActiveCard.Name, pos,
                new Color(txtcolor.R, txtcolor.G, txtcolor.B, 96), 0, TextAlign.RightTop, 0.6f);
            
            pos.Y += 18;
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, player.ActiveCard.Description, pos,
                new Color(txtcolor.R, txtcolor.G, txtcolor.B, 128), 0, TextAlign.RightTop, 0.75f);
           
        }

        private bool ShouldDrawCivTally()
        {
            if (levelIsDone || !filterWindow.filterbarActive)
                return false;

            if (missionType == MissionType.scorchedEarth)
                return false;

            return true;
        }

        /// <summary>
        /// Skipped in netbook mode and during both zooms; each person draws its own "?" scaled by
        /// civglowAmount.
        /// </summary>
        private void DrawCivGlow()
        {
            if (Constants.optionsData.isNetbookMode)
                return;

            if (cityScapeState == CityScapeState.zoomIn || cityScapeState == CityScapeState.zoomOut)
                return;

            for (int i = 0; i < world.persons.Count; i++)
            {
                world.persons[i].DrawCivilianGlow(civglowAmount);
            }

            // Colorblind mode adds pulsing yellow markers, one rotating, over living explosive
            // buildings.
            if (Constants.optionsData.colorblind)
            {
                for (int i = 0; i < world.Buildings.Count; i++)
                {
                    if (world.Buildings[i].IsAlive && world.Buildings[i].isExplosive)
                    {
                        Vector2 pos = Helpers.GetCoordsFromWorld(world.Buildings[i].CenterPoint.X, world.Buildings[i].CenterPoint.Y);
                        Assets.screenManager.drawmanager.Draw(Sprites.menu.hoverCircle32, pos, new Color(255, 255, 0, 160), Constants.worldTimer * -1, 0.9f + Helpers.Pulse(0.03f, 8), blendMode: BlendMode.Add);
                        Assets.screenManager.drawmanager.Draw(Sprites.exclamation, pos, new Color(255, 255, 0, 160), 0, 0.7f + Helpers.Pulse(0.03f, 8), blendMode: BlendMode.Add);
                    }
                }
            }

        }

        /// <summary>
        /// At 0 the fade is plain white; as whiteoutTransition rises, the colour lerps toward
        /// fadeColor(White), and from 1 upward nothing is drawn.
        /// </summary>
        private void DrawTransitionFade()
        {
            if (whiteoutTransition >= 1f)
                return;

            Color fade = Helpers.Lerp(Color.White, Helpers.fadeColor(Color.White), whiteoutTransition);
            this.ScreenManager.drawmanager.DrawFade(fade);
        }

        public override void DrawMouseCursor(float elapsedTime)
        {
            if (!Assets.screenManager.IsTopScreen(this)) return;
            controlBox.DrawMouseCursor(elapsedTime);
        }
        
        /// <summary>
        /// Builds a text entry with the date, card, mission, roster and result, appends it to the
        /// player's log, then updates and saves the profile stats.
        /// </summary>
        public void DoLog(bool isVictory, float levelCompletionTime, Medal medalAwarded)
        {

            string thestring = string.Format("----------------------------------\n{0} {1}: {2}\n{3}\n\n",
                Helpers.GetMonthName(ownerGeoscape.DateMonth).ToUpper(),
                ownerGeoscape.DateYear + Constants.START_YEAR, ownerGeoscape.player1.ActiveCard.Name,
            ownerGeoscape.player1.ActiveCard.Description);

            // The mission label and the stat branch are chosen by MaxPopulation being 0 or less,
            // not by missionType.
            bool scorchedearth = (MaxPopulation <= 0);

            //what mission is this?
            int index = ownerGeoscape.currentAssaultTerritory;
            // A negative assault territory returns before anything is logged, counted or saved.
            if (index < 0)
                return;

            thestring += string.Format("{0} MISSION:\n{1} (level {2} outbreak)\n\nMission roster:\n",
                scorchedearth ? "SCORCHED EARTH" : "RESCUE", 
                ownerGeoscape.Territories[index].Name,
                ownerGeoscape.Territories[index].ZombieLevel);

            // Only available control modes are listed, numbered by array position plus 1, so the
            // numbers can skip.
            for (int i = 0; i < ownerGeoscape.player1.controlmodes.Length; i++)
            {
                if (!ownerGeoscape.player1.controlmodes[i].IsAvailable)
                    continue;

                thestring += string.Format("{0}. {1} ({2})\n", i + 1, ownerGeoscape.player1.controlmodes[i].SquadName, ownerGeoscape.player1.controlmodes[i].Name);
            }
            thestring += "\n";

            if (isVictory)
            {
                // Seconds are turned into a DateTime through ticks only to format m:ss; 125
                // seconds prints 2:05.
                TimeSpan ts = TimeSpan.FromSeconds(levelCompletionTime);
                DateTime extime = new DateTime(ts.Ticks);
                string s = extime.ToString("m:ss");

                if (!scorchedearth)
                {                    
                    thestring += string.Format("Completion time: {0}\nCivilians rescued: {1} (out of {2})\n", s, peopleRescued, MaxPopulation);
                    if (ownerGeoscape.player1.MilestoneFlag(MilestoneTypes.VM_Research))
                        thestring += string.Format("Scientists rescued: {0} (out of {1})\n", scientistsRescued, MaxScientists);

                    thestring += string.Format("Zed infections: {0}\nMedal rating: {1}\n\n", gameworld.InfectionCounter, medalAwarded);
                    // Rescue wins add the civilians and scientists saved to the profile totals.
                    Constants.profileData.stat_rescues += peopleRescued;
                    Constants.profileData.stat_scientists += scientistsRescued;
                }
                else
                {
                    thestring += string.Format("Completion time: {0}\nMedal rating: {1}\n", s, medalAwarded);
                    // Scorched-earth wins add a fixed scientist reward instead.
                    Constants.profileData.stat_scientists += Constants.GAME_ASSAULTSCIENTISTREWARD;
                }
                Constants.profileData.stat_missions++;

            }
            else
            {
                thestring += string.Format("MISSION CONCEDED.\n{0} abandoned.\n\n", ownerGeoscape.Territories[index].Name);
            }

            this.ownerGeoscape.player1.AddLog(thestring);
            // The medal count also increments on concession, because OnConfirmConcede passes
            // Bronze.
            Constants.profileData.stat_medals[(int)medalAwarded]++;
            StorageManager.SaveProfile(Constants.profileData);
        }
    }
}
