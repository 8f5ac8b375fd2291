/*
 * Runs the end-of-month territory scoring sequence on the geoscape as a chain of callbacks.
 * Activate pans the camera, and UpdateInput waits for the pan and then lists the human-held
 * territories. DoHumanTrack opens a VictoryTrack screen whose animation-done event calls
 * DoneHumanTally, which adds the zombie territories to that same screen. When the track finishes,
 * OnDoneVictoryTrack writes a monthly summary to the player log and raises the done event passed
 * in by the owner. Draw fades a title banner in while the mode is active and out once the summary
 * is written.
 */
namespace TalnoNo
{
    using SFML.Graphics;
    using System;
    using System.Collections.Generic;

    internal class TerritoryScoring : GeoControlMode
    {
        public TerritoryScoring(GeoScape geoscape, EventHandler<GenericArgs> doneEvent)
        {
            this.ownerGeoscape = geoscape;
            this.onDone = doneEvent; 
        }
        /// <summary>
        /// Passed both to the camera move and to the Transition call that gates UpdateInput, so the
        /// tally waits for the same time the pan is given.
        /// </summary>
        const float CAMERAPANTIME = 0.3f;
        const float DONEWAITTIME = 0.2f;

        const float TITLETRANSITIONTIME = 0.2f;

        GeoScape ownerGeoscape;
        /// <summary>
        /// Progress of the camera-pan wait; it is reset to zero once it reaches 1, so the next
        /// activation starts the wait from the beginning.
        /// </summary>
        float stateTransition;
        TerritoryScoringState territoryScoringState;
        /// <summary>
        /// Title banner fade level, pushed up while modeIsActive is set and down after the log
        /// entry is written; Draw renders nothing while it is zero or below.
        /// </summary>
        float titleTransition;

        /// <summary>
        /// Set in Activate and cleared in OnDoneVictoryTrack; only Draw reads it, to choose the
        /// fade direction.
        /// </summary>
        bool modeIsActive;

        private event EventHandler<GenericArgs> onDone;

        /// <summary>
        /// UpdateInput handles only cameraPan; the later states are advanced by VictoryTrack
        /// callbacks rather than per frame.
        /// </summary>
        enum TerritoryScoringState
        {
            cameraPan,
            humanTally,
            zombieTally,            
            orders,
        }

        public override void Activate(int playerIndex, GenericArgs e)
        {
            // In the demo build, once the player has four missions or the month counter reaches 3,
            // a demo splash is shown and Activate returns before setting modeIsActive or moving
            // the camera.
            if (Helpers.isDemo)
            {
                if (ownerGeoscape.player1.MissionCount >= 4 || ownerGeoscape.DateMonth >= 3)
                {
                    Assets.screenManager.AddScreen(new DemoSplash(true));

                    return;
                }
            }

            modeIsActive = true;

            // The camera target is the centre of the Regions grid in pixels, raised by ten pixels
            // per grid row. Example: a 40 by 30 grid gives X = 20 * TILESIZE and Y = 15 * TILESIZE
            // - 300; integer division drops the half tile on odd sizes.
            int middleX = ownerGeoscape.Regions.GetLength(0) / 2 * Constants.TILESIZE;
            int middleY = ownerGeoscape.Regions.GetLength(1) / 2 * Constants.TILESIZE;
            middleY -= ownerGeoscape.Regions.GetLength(1) * 10;
            ownerGeoscape.camera1.ChoreoMoveTo(middleX, middleY, CAMERAPANTIME, 1.0f, true);
            territoryScoringState = TerritoryScoringState.cameraPan;

            // Turns off the geoscape's hover drawing before the tally starts.
            ownerGeoscape.SetHoverDraw(false);
        }

        protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
            switch (territoryScoringState)
            {
                // Advances toward 1 over CAMERAPANTIME; the human tally starts only once it
                // reaches 1.
                case TerritoryScoringState.cameraPan: stateTransition = Helpers.Transition(elapsedTime, stateTransition, CAMERAPANTIME);
                    if (stateTransition >= 1.0f)
                    {
                        stateTransition = 0.0f;

                        int[] tallyRegions = TallyHumanRegions();

                        // With no human-owned, zombie-free territory the human animation is
                        // skipped and DoneHumanTally is called directly with a null sender, which
                        // makes it open a fresh VictoryTrack.
                        if (tallyRegions == null || tallyRegions.Length <= 0)
                        {
                            DoneHumanTally(null, null);
                            return;
                        }

                        // From here on, progress comes from the VictoryTrack's animationDoneEvent,
                        // since UpdateInput has no case for humanTally.
                        territoryScoringState = TerritoryScoringState.humanTally;
                        DoHumanTrack(tallyRegions, 0);
                    }
                    break;
            }
        }

        private void DoneHumanTally(object sender, GenericArgs e)
        {                                     
            // TallyZombieRegions returns an empty array rather than null, so the Length check
            // below is what decides whether zombie icons are shown.
            int[] zombieTally = TallyZombieRegions();

            VictoryTrack victoryTrack = null;

            // A new track screen is created when this is called directly (null sender) or by
            // anything other than a VictoryTrack; otherwise the screen that just finished the
            // human icons is reused, so both tallies play on one screen.
            if (sender == null || sender.GetType() != typeof(VictoryTrack) || zombieTally == null)
            {
                Screen screen = new VictoryTrack(new EventHandler<GenericArgs>(OnDoneVictoryTrack), ownerGeoscape.player1);
                Assets.screenManager.AddScreen(screen);

                victoryTrack = (VictoryTrack)screen;
            }
            else
            {
                victoryTrack = (VictoryTrack)sender;
            }
            
            // DoHumanTrack attached this method to the track's animation-done event; that event is
            // cleared before zombie icons are added to the same screen.
            victoryTrack.ClearAnimationDoneEvent();

            // Zombie icons are sent to destination 1, human icons to destination 0.
            if (zombieTally.Length > 0)
            {
                territoryScoringState = TerritoryScoringState.zombieTally;
                DoZombieTrack(zombieTally, 1, victoryTrack);
            }
            else
            {
                DoneZombieTally(null, null);
            }
        }

        /// <summary>
        /// Reached only when there are no zombie territories; the zombie animation path does not
        /// call it.
        /// </summary>
        private void DoneZombieTally(object sender, GenericArgs e)
        {
            territoryScoringState = TerritoryScoringState.orders;
        }
        
        /// <summary>
        /// Builds three parallel arrays with one entry per territory (screen start point, points
        /// awarded and destination) and hands them to the existing track screen.
        /// </summary>
        private void DoZombieTrack(int[] territoryArray, int destination, VictoryTrack victoryTrackScreen)
        {            
            Vector2 [] startPositions = new Vector2[territoryArray.Length];
            for (int i = 0; i < startPositions.Length; i++)
            {
                int idx = territoryArray[i];
                // Capital tile coordinates are scaled to world pixels, passed through
                // Helpers.GetCoordsFromWorld, then nudged 24 pixels right and 8 up.
                startPositions[i] = Helpers.GetCoordsFromWorld(ownerGeoscape.Territories[idx].CapitalPosition.X * Constants.TILESIZE, ownerGeoscape.Territories[idx].CapitalPosition.Y * Constants.TILESIZE, false);
                startPositions[i] += new Vector2(24, -8);
            }

            int[] victoryAmount = new int[territoryArray.Length];
            for (int i = 0; i < victoryAmount.Length; i++)
            {
                int idx = territoryArray[i];
                // Points scale with infestation: a territory at ZombieLevel 3 awards three times
                // GAME_ZOMBIETERRITORY_MULTIPLIER.
                victoryAmount[i] = ownerGeoscape.Territories[idx].ZombieLevel * Constants.GAME_ZOMBIETERRITORY_MULTIPLIER;
            }

            int [] destinationArray = new int[territoryArray.Length];
            for (int i = 0; i < destinationArray.Length; i ++)
            {
                destinationArray[i] = destination;
            }
            
            victoryTrackScreen.GenerateVictoryIcons(startPositions, victoryAmount, destinationArray);                            
        }
        
        /// <summary>
        /// Lists every territory with ZombieLevel above zero, ordered by capital X from left to
        /// right. Array.Sort reorders resultArray using sortArray as keys; territories sharing an X
        /// come out in no guaranteed order. Example: capitals at X 5, 2, 9 for indices 0, 1, 2 give
        /// [1, 0, 2]. No matches give an empty array.
        /// </summary>
        private int[] TallyZombieRegions()
        {
            //this code assumes that x and y are treated the same
            List<int> territoryIndices = new List<int>();

            for (int t = 0; t < ownerGeoscape.Territories.Length; t++)
            {
                if (ownerGeoscape.Territories[t].ZombieLevel > 0)
                {
                    territoryIndices.Add(t);
                }
            }

            int[] sortArray = new int[territoryIndices.Count];
            for (int i = 0; i < sortArray.Length; i ++)
            {
                sortArray[i] = ownerGeoscape.Territories[territoryIndices[i]].CapitalPosition.X;
            }

            int[] resultArray = territoryIndices.ToArray();
            Array.Sort(sortArray, resultArray);

            return resultArray;
        }

        /// <summary>
        /// Selects human-owned territories with no zombies. Unlike the zombie tally, it returns
        /// null when none match and orders them right to left: capitals at X 5, 2, 9 for indices 0,
        /// 1, 2 give [2, 0, 1].
        /// </summary>
        private int[] TallyHumanRegions()
        {
            //this code assumes that x and y are treated the same
            List<int> territoryIndices = new List<int>();

            for (int t = 0; t < ownerGeoscape.Territories.Length; t++)
            {
                if (ownerGeoscape.Territories[t].Owner == Faction.human && ownerGeoscape.Territories[t].ZombieLevel <= 0)
                {
                    territoryIndices.Add(t);
                }
            }

            if (territoryIndices.Count <= 0)
            {
                return null;
            }

            int[] sortArray = new int[territoryIndices.Count];
            for (int i = 0; i < sortArray.Length; i++)
            {
                sortArray[i] = ownerGeoscape.Territories[territoryIndices[i]].CapitalPosition.X;
            }

            int[] resultArray = territoryIndices.ToArray();
            Array.Sort(sortArray, resultArray);

            Array.Reverse(resultArray);            //its reverse you're looking for!

            return resultArray;
        }
        
        /// <summary>
        /// Every human territory earns the same HUMAN_TERRITORYSCORE. The new screen gets
        /// OnDoneVictoryTrack through its constructor and DoneHumanTally on its animationDoneEvent,
        /// which continues the chain with the zombie tally.
        /// </summary>
        private void DoHumanTrack(int[] territoryArray, int destination)
        {
            Vector2[] startPositions = new Vector2[territoryArray.Length];
            for (int i = 0; i < startPositions.Length; i++)
            {
                int idx = territoryArray[i];
                startPositions[i] = Helpers.GetCoordsFromWorld(ownerGeoscape.Territories[idx].CapitalPosition.X * Constants.TILESIZE, ownerGeoscape.Territories[idx].CapitalPosition.Y * Constants.TILESIZE, false);
                startPositions[i] += new Vector2(24, -8);
            }

            int[] victoryAmount = new int[territoryArray.Length];
            for (int i = 0; i < victoryAmount.Length; i++)
            {
                victoryAmount[i] = Constants.HUMAN_TERRITORYSCORE;
            }

            int[] destinationArray = new int[territoryArray.Length];
            for (int i = 0; i < destinationArray.Length; i++)
            {
                destinationArray[i] = destination;
            }

            Screen screen = new VictoryTrack(new EventHandler<GenericArgs>(OnDoneVictoryTrack), ownerGeoscape.player1, startPositions, victoryAmount, destinationArray);
            ((VictoryTrack)screen).animationDoneEvent += new EventHandler<GenericArgs>(DoneHumanTally);
            Assets.screenManager.AddScreen(screen);
        }

        /// <summary>
        /// Constructor-supplied handler of every VictoryTrack opened here, so it runs when the
        /// track screen invokes its done handler. The percentages are truncated toward zero: 45 of
        /// 150 maximum points gives 30, and 44 of 150 gives 29.
        /// </summary>
        private void OnDoneVictoryTrack(object sender, GenericArgs e)
        {
            //append note to player log
            int currentHuman = ownerGeoscape.player1.HumanScore; 
            int currentZombie = ownerGeoscape.player1.ZombieScore;
            int currentScientists = ownerGeoscape.player1.Scientists;

            int percentHuman = (int)(((float)currentHuman / (float)ownerGeoscape.player1.MaxVictoryPoints) * 100.0f);
            int percentZombie = (int)(((float)currentZombie / (float)ownerGeoscape.player1.MaxVictoryPoints) * 100.0f);


            string note = string.Format("END OF {0}\nScientist tally: {1}\nNuevos Aires victory points: {2} ({3}%)\nZed victory points: {4} ({5}%)\n\n",
                                        Helpers.GetMonthName(ownerGeoscape.DateMonth).ToUpper(),
                                        currentScientists,
                                        currentHuman,
                                        percentHuman,
                                        currentZombie,
                                        percentZombie);

            ownerGeoscape.player1.AddLog(note);

            // Clearing the flag lets Draw fade the title out. ExitMode then raises onDone, which
            // must have been supplied to the constructor.
            modeIsActive = false;
            
            ExitMode(null, null);
        }

        private void ExitMode(object sender, GenericArgs e)
        {
            onDone(this, new GenericArgs());
        }

        public override void Draw(float elapsedTime)
        {
            if (modeIsActive)
            {
                // Fades in while active and out afterwards, at the same rate in both directions.
                titleTransition = Helpers.Transition(elapsedTime, titleTransition, TITLETRANSITIONTIME);
            }
            else
            {
                titleTransition = Helpers.Transition(elapsedTime, titleTransition, -TITLETRANSITIONTIME);
            }

            if (titleTransition > 0.0f)
            {                
                // The background glow's alpha rises from 0 to 96 with the title fade. The black
                // string drawn 3 pixels right of and below the outlined white one acts as a drop
                // shadow.
                Color bgColor = Helpers.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 96), titleTransition);
                Assets.screenManager.drawmanager.Draw(Sprites.menu.glowRectangle, new Vector2(Helpers.GetScreenCenter().X, 110), bgColor, 0, 3.5f);
                
                float crestSize = Helpers.PopLerp(0.0f, 1.3f, 1.0f, titleTransition);
                Assets.screenManager.drawmanager.Draw(Sprites.menu.nuevosCrest, new Vector2(Helpers.GetScreenCenter().X, 60), Color.White, 0, crestSize);

                float fontSize = Helpers.PopLerp(0.0f, 2.1f, 1.8f, titleTransition);
                string titleString = "Territory Scoring";
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid063, titleString, new Vector2(Helpers.GetScreenCenter().X + 3, 101), Color.Black, 0, TextAlign.CenterCenter, fontSize);
                Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid063, titleString, new Vector2(Helpers.GetScreenCenter().X, 98), Color.White, Color.Black, 0, TextAlign.CenterCenter, fontSize);
            }
        }
    }
}
