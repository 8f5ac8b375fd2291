using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace TalnoNo
{
    //*************************************************************************************************
    //=================================================================================================
    /// <summary>
    /// PLAYER - holds player data and info
    /// </summary>
    //=================================================================================================
    //*************************************************************************************************
    
    // Player data (campaign)
    [Serializable]
    public class Player : ISerializable
    {
        /// <summary>
        /// The class is saved through GetObjectData and restored by the (SerializationInfo,
        /// StreamingContext) constructor. Fields that neither of them handles, such as supplies and
        /// missionAttempt, start from their defaults after loading.
        /// </summary>
        string zeppelinName;							// Name of the player's zeppelin (e.g. Atom Smasher X).
        public bool[] milestoneArray;                   // A bool array for storing flags regarding the achievement of milestones in the game (e.g. miniboss killed, etc).

        private Card activeCard;                        // The card currently in play.
        private string campaignLog;                     // The campaign log, recording victories and defeats.
        private int humanScore;                         // The number of victory points the player has, affecting their end game summary.
        private int zombieScore;                        // The number of victory points the zombies have affecting their end game summary.
        /// <summary>
        /// This is a default only. SetVictoryPoints and loading a save can replace it, and
        /// VictoryEndGame uses it as the display cap.
        /// </summary>
        private int maxVictoryPoints = 5000;            // The max score, victory or defeat, is 5000.
        private int missionCount = 0;                   // The number of missions completed.
        private string name = "Tomas Ferrante";         // Player's name.
        private int startSupply = 0;                    // The amount of supplies at the start of the transition.
        private int targetSupply = 0;					// The amount of supplies at the end of the transition.
        private int supplies;							// The amount of money the player has.
        private int displaySupplies;                    // The amount of money the displayed.
        private int scientists = 0;                     // Number of new scientists the player has.

        private List<string> zedpedia_unlocks;          // Stores which zedpedia entries the play has unlocked.
        private List<Zeppelin> zeppelins; 				// The player's zeppelins.
        private List<ControlMode> controlModes;         // The player's units.
        private List<Goodie> goodiePool;                // The list of goodies.

        private bool[] tutorialArray;                   // A bool array what dedscribes which tutorial pages we've viewed.

        public List<UpgradeType> newUpgradeAlert;       // A list describing which new "upgrade" cards the player has unlocked.
        public int missionAttempt;                      // How many times the player has tried a mission - currently unused.

        public Card[] cards;                            // The player's card list.
        public int cardIndex;                           // Index describing how far through the player's deck we are.

        private bool[] gameModifiers;                   // A bool array describing which game modifiers are active.

        private int[] upgradeArray;						// Holds the tracked upgrades.
        private const float SUPPLYTRANSITION = .4f;
        private SFML.Audio.Sound eisenhower = null;     // The sound of Eisenhower.
        /// <summary>
        /// A value of 1 means no supply animation is running.
        /// </summary>
        private float supplyTransition = 1.0f;          // How far along the displayed supply transition we are.
        private float timeScale = Constants.TIMESCALE_DEFAULT;

        
        // Constructs the player object.
        public Player(bool[] gamemods)
        {
            // This must come first, because PopulateGoodiePool below reads gameModifiers for
            // hotStart, and GenerateMercPool reads it for triplets.
            SetGameModifiers(gamemods);
            
            controlModes = new List<ControlMode>();
            // HeliMode must stay at index 0. SetUnitAvailability always picks index 0 and removes
            // it from the random draw.
            controlModes.Add(new HeliMode());             // We start with the helicopter.
            // The name is generated before BaseConstructor so the first zeppelin gets it.
            zeppelinName = Assets.screenManager.namegenerator.GenerateZeppelinName();           // Pick a shiny.

            BaseConstructor();
            // Initialize the game with the zedpedia unlocked in some cases.
            zedpedia_unlocks = new List<string>();
            zedpedia_unlocks.Add("zedpedia");                          // Start with default menu.
            zedpedia_unlocks.Add("mercenaries");
            zedpedia_unlocks.Add("research");
            zedpedia_unlocks.Add("history");
            zedpedia_unlocks.Add("his_references");

            milestoneArray = new bool[Constants.MAXMILESTONES];
            // This is null under the hotStart modifier. Every goodie accessor treats null as an
            // empty pool.
            goodiePool = PopulateGoodiePool();              // The goodie pool allows mercenaries to appear.

            tutorialArray = new bool[Constants.MAXTUTORIALS];
            
            upgradeArray = new int[Constants.MAXUPGRADES];

            // The log starts empty because AddLog only appends to it.
            campaignLog = string.Empty;
        }


        // SERIALIZATION - loads the save file from disk.
        public Player(SerializationInfo info, StreamingContext ctxt)
        {
            // Keys must match the names GetObjectData writes. A key that is missing or renamed on
            // one side makes GetValue throw a SerializationException, and only "cards" is guarded
            // against that.
            upgradeArray = (int[])info.GetValue("upgradeArray", typeof(int[]));                     // A array holding info on which upgrades the player has.

            tutorialArray = (bool[])info.GetValue("tutorialArray", typeof(bool[]));                 // Holds data describing if the player has viewed a tutorial.

            gameModifiers = (bool[])info.GetValue("gameModifiers", typeof(bool[]));                 // What modifiers the game is playing (expert mode, etc)

            maxVictoryPoints = (int)info.GetValue("maxVictoryPoints", typeof(int));                 // Max victory points before the player "loses".

            zeppelinName = (string)info.GetValue("zeppelinName", typeof(string));                   // Name of the zeppelin.
            
            // BaseConstructor must run after zeppelinName is read, because it names the new
            // AssaultZeppelin from that field. It also creates newUpgradeAlert, which is not
            // saved.
            BaseConstructor();      // Load in the default units, etc.

            timeScale = (float)info.GetValue("timeScale", typeof(float));                           // Scales the geoscape time up and down.

            milestoneArray = (bool[])info.GetValue("milestoneArray", typeof(bool[]));               // Array describing what milestones the player has completed.

            // Mercenaries are stored by class name. Renaming a ControlMode subclass, or leaving it
            // out of GetControlmodeViaName, stops it from loading.
            string[] controlmodelist = (string[])info.GetValue("controlmodes", typeof(string[]));  // Retrieve the string of control modes (persons, not the methods of control in this case).
            controlModes = new List<ControlMode>();                                                 // Populate the array of control modes from the actual control modes just retrieved.
            for (int w = 0; w < controlmodelist.Length; w++)
            {
                // An unknown name is reported and skipped rather than aborting the load.
                ControlMode w_Mode = GetControlmodeViaName(controlmodelist[w]);
                if (w_Mode == null)
                {
                    string errString = string.Format("Save/load error - problem loading mercenary: {0}", controlmodelist[w]);
                    Helpers.ErrorReport(errString);
                    continue;
                }
                controlModes.Add(w_Mode);
            }


            // This array and the per-merc arrays after it were written in controlModes order, so
            // entry w belongs to controlModes[w].
            string[] squadnames = (string[])info.GetValue("squadnames", typeof(string[]));          // The control modes are currently about a list of squad names.
            for (int w = 0; w < controlModes.Count; w++)                                            // So add them to the mercenaries list.
            {
                controlModes[w].SetSquadName(squadnames[w]);
            }

            int[] missioncounts = (int[])info.GetValue("missionCounts", typeof(int[]));             // Grab the data regarding how much each mercenary has played.
            for (int w = 0; w < controlModes.Count; w++)                                            // Add mission count to each mercenary.
            {
                controlModes[w].SetMissionCount(missioncounts[w]);
            }

            // Each merc has its own inner array, sized by that merc's Upgradeables when it was
            // saved. x is the upgrade slot.
            int[][] upgradeables = (int[][])info.GetValue("upgradeables",typeof(int[][]));          // Retrieve the amount of "points" for each merc - Basic, Advanced & Expert upgrades respectively to each merc.
            for (int w = 0; w < controlModes.Count; w++)                                            // Add upgrade ranks to each mercenary.
            {
                for (int x = 0; x < upgradeables[w].Length; x++)
                {
                    controlModes[w].SetUpgradeablePoints(x, upgradeables[w][x]);
                }
            }

            bool[] mercAvailability = (bool[])info.GetValue("mercavailability", typeof(bool[]));    // Grab which mercenaries are currently available in the geoscape.
            for (int w = 0; w < controlModes.Count; w++)
            {
                controlModes[w].SetAvailable(mercAvailability[w]);
            }

            int[] mercExp = (int[])info.GetValue("xp", typeof(int[]));                              // Grab how much experience each mercenary has.
            for (int w = 0; w < controlModes.Count; w++)
            {
                controlModes[w].SetXP(mercExp[w]);
            }

            string[] savedZedpediaPages = (string[])info.GetValue("zedpedia_unlocks", typeof(string[]));
            zedpedia_unlocks = new List<string>();
            for (int w = 0; w < savedZedpediaPages.Length; w++)
            {
                zedpedia_unlocks.Add(savedZedpediaPages[w]);
            }

            campaignLog = (string)info.GetValue("campaignLog", typeof(string));                     // Campaign log - detailing past victories & defeats.
            humanScore = (int)info.GetValue("humanScore", typeof(int));                             // Grab how many victory points the player has.
            zombieScore = (int)info.GetValue("zombieScore", typeof(int));                           // Grab how many victory points the zombies have.
            missionCount = (int)info.GetValue("missionCount", typeof(int));                         // Grab how many missions the player has completed.
            name = (string)info.GetValue("name", typeof(string));                                   // Grab the name of the player character.
            scientists = (int)info.GetValue("scientists", typeof(int));                             // Get how many new scientists the player has recruited.

            // GetObjectData writes an empty array for a null pool, so a loaded pool is always a
            // list. It is never the hot-start null.
            goodiePool = new List<Goodie>();
            string[] goodies = (string[])info.GetValue("goodiePool", typeof(string[]));             // Fetch any mercenaries stored in the goodie pool (mercenaries which can be randomly dropped after a mission).
            if (goodies != null)
            {
                for (int w = 0; w < goodies.Length; w++)
                {
                    // A goodie with an unknown name is reported to the console and dropped.
                    Goodie newgoodie = GetGoodieViaName(goodies[w]);
                    if (newgoodie != null)
                    {
                        goodiePool.Add(newgoodie);
                    }
                    else
                    {
                        string errString = string.Format("Save/load error - problem loading goodie pool: {0}", goodies[w]);
                        Assets.screenManager.console.AddMessage(errString);
                    }
                }
            }


            // GetObjectData writes no "cards" key when the deck is null, so GetValue throws for
            // such saves. The exception is swallowed and loading ends here with cards null,
            // cardIndex 0 and no active card.
            string[] cardArray = null;
            try
            {
                cardArray = (string[])info.GetValue("cards", typeof(string[]));                     // For each card stored in the save file...
            }
            catch (SerializationException) { }
            if (cardArray == null)
            {
                return;
            }
            // Unknown card names load as EV_Salad, so the deck keeps its saved length and
            // cardIndex stays in step with it.
            cards = new Card[cardArray.Length];
            for (int w = 0; w < cards.Length; w++)                                                  // ... create a card and store it in the "cards" array...
            {
                cards[w] = GetCardViaName(cardArray[w]);
            }
            cardIndex = (int)info.GetValue("cardIndex", typeof(int));                               // ... track how far through the players deck they've progressed...
            // cardIndex and activeCard are read only when a deck was saved, matching how they are
            // written.
            string cardname = (string)info.GetValue("activeCard", typeof(string));                  // ... and fetch any cards the player currently has in play (from defending against another's card, etc).
            SetActiveCard(GetCardViaName(cardname));
        }


        #region Properties
        public string ZeppelinName
        {
            get { return zeppelinName; }
        }
        public int MaxVictoryPoints
        {
            get { return maxVictoryPoints; }
        }
        public Card ActiveCard
        {
            get { return activeCard; }
        }
        public string CampaignLog
        {
            get { return campaignLog; }
        }
        public int HumanScore
        {
            get { return humanScore; }
        }
        public int ZombieScore
        {
            get { return zombieScore; }
        }
        public int MissionCount
        {
            get { return missionCount; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public int Supplies
        {
            get { return supplies; }
        }
        public int DisplaySupplies
        {
            get { return displaySupplies; }
        }
        public int Scientists
        {
            get { return scientists; }
        }
        public float TimeScale
        {
            get { return timeScale; }
        }
        /// <summary>
        /// This returns a fresh array on each access, so adding to it does not unlock a page.
        /// </summary>
        public string[] zedpedia_Pages
        {
            get { return zedpedia_unlocks.ToArray(); }
        }
        public Zeppelin[] Zeppelins
        {
            get { return zeppelins.ToArray(); }
        }
        /// <summary>
        /// The array is a copy, but the ControlMode objects are shared. SetAvailable or BenchTime
        /// changes made through it reach the player's own modes. Adding or removing modes must go
        /// through controlModes.
        /// </summary>
        public ControlMode[] controlmodes
        {
            get { return controlModes.ToArray(); }
        }
        /// <summary>
        /// This returns the live array, so callers can mark tutorials as viewed by writing into it.
        /// </summary>
        public bool[] TutorialArray
        {
            get { return tutorialArray; }
        }

        // Set how many times we've attempted the current mission (use is currently limited).
        public void SetMissionAttempt(int value)
        {
            missionAttempt = value;
        }


        // Get the game mode (e.g. if we're in expert mode, hard mode, etc).
        public bool[] GameModifiers
        {
            get { return gameModifiers; }
        }
        // Set the game modifiers on or off.
        public void SetGameModifiers(bool[] mods)
        {
            // The caller's array itself is stored, not a copy, so later writes by either side are
            // shared.
            gameModifiers = mods;
        }
        public void SetGameModifiers(CampaignModifier modType, bool value)
        {
            // modType is cast to an index and must be below the length of the stored array.
            gameModifiers[(int)modType] = value;
        }


        // Return what the upgrade level of the requested contignency is (e.g. how many times we've spent SP on that upgrade type).
        public int UpgradeArray(UpgradeType type)
        {
            return upgradeArray[(int)type];
        }


        // The control modes used in the planning phase.
        public ControlMode[] planningmodes
        {
            // This is a filtered copy in controlModes order. Its indexes do not match controlModes
            // indexes.
            get
            {
                List<ControlMode> modes = new List<ControlMode>();
                for (int w = 0; w < controlModes.Count; w++)
                {
                    if (controlModes[w].isPlanningMode)
                    {
                        modes.Add(controlModes[w]);
                    }
                }
                return modes.ToArray();
            }
        }


        // The control modes used in the action phase.
        public ControlMode[] actionmodes
        {
            get
            {
                List<ControlMode> modes = new List<ControlMode>();
                for (int w = 0; w < controlModes.Count; w++)
                {
                    if (controlModes[w].isActionMode)
                    {
                        modes.Add(controlModes[w]);
                    }
                }
                return modes.ToArray();
            }
        }
        #endregion


        // Construct our zeppelins and units.
        private void BaseConstructor()
        {
            // Initialize our zeppelins
            zeppelins = new List<Zeppelin>();
            // Every new or loaded player gets exactly one AssaultZeppelin. Zeppelins themselves
            // are not saved, only their shared name.
            Zeppelin z = new AssaultZeppelin();
            z.SetName(zeppelinName);
            zeppelins.Add(z);

            newUpgradeAlert = new List<UpgradeType>();
        }


        // Flags - public interface to checking if a particular milestone has been achieved or not.
        public bool MilestoneFlag(MilestoneTypes milestone)
        {
            return milestoneArray[(int)milestone];
        }
        public void SetMilestone(MilestoneTypes milestone, bool value)
        {
            milestoneArray[(int)milestone] = value;
        }


        // Set the amount of victory points required to win.
        public void SetVictoryPoints(int value)
        {
            maxVictoryPoints = value;
        }


        // Called by serializer, encodes important player object variables.
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("upgradeArray", upgradeArray);                                    // Grab which upgrades the player has unlocked.

            info.AddValue("tutorialArray", tutorialArray);                                  // Which tutorials the player has viewed.

            info.AddValue("gameModifiers", gameModifiers);                                  // Active game modifiers.

            info.AddValue("maxVictoryPoints", maxVictoryPoints);                            // Total victory points required.

            info.AddValue("zeppelinName", zeppelinName);                                    // Zeppelin name.

            info.AddValue("timeScale", timeScale);                                          // Scale of geoscape time.




            info.AddValue("milestoneArray", milestoneArray);                                // Which milestones the player has cleared.

            // Type names are the save keys, and the GetXViaName lookups match them
            // case-insensitively on load. controlmodes is a copy of controlModes in the same
            // order, so using both here keeps every per-merc array aligned by index.
            string[] controlmodelist = new string[controlmodes.Length];                     // Add in the control modes (persons, not ways of control...) to a string array...
            for (int w = 0; w < controlmodelist.Length; w++)
            {
                controlmodelist[w] = controlModes[w].GetType().Name;
            }
            info.AddValue("controlmodes", controlmodelist);                                 // ... and tie it to the save file.

            string[] squadnames = new string[controlmodes.Length];                          // For each control mode...
            for (int w = 0; w < squadnames.Length; w++)
            {
                squadnames[w] = controlmodes[w].SquadName;                                  // ...transfer the name to the save file...
            }                                                                               // ... by tying it to the save file...
            info.AddValue("squadnames", squadnames);


            int[] missioncounts = new int[controlmodes.Length];                             // ...track how many missions they've played in.
            for (int w = 0; w < missioncounts.Length; w++)
            {
                missioncounts[w] = controlmodes[w].MissionCount;
            }
            info.AddValue("missionCounts", missioncounts);                                  // Add the mission count data to the save file for later retrieval.

            bool[] mercAvailability = new bool[controlmodes.Length];                        // Gets past availability data from the save file for each merc...
            for (int w = 0; w < mercAvailability.Length; w++)                               // ...for all units we have in the list...
            {
                mercAvailability[w] = controlmodes[w].IsAvailable;                          // ...and queries if they were available the last time this was stored in the save file.
            }                                                                               
            info.AddValue("mercavailability", mercAvailability);                            // ... finally it adds this to the save file for later retrieval.


            int[] mercExp = new int[controlmodes.Length];                                   // Track how much experience each mercenary has.
            for (int w = 0; w < mercExp.Length; w++)
            {
                mercExp[w] = controlmodes[w].Xp;
            }                                                                               // ... and attaches it to the save file.
            info.AddValue("xp", mercExp);


            // The array is jagged because mercs can have different numbers of upgradeables. The
            // load loop uses each inner length.
            int[][] upgradeables = new int[controlmodes.Length][];                          // Attach the contingency level to each upgrade for a certain mercenary (e.g. how many times the player has spent SP on each merc).
            for (int w = 0; w < controlmodes.Length; w++)
            {
                upgradeables[w] = new int[controlmodes[w].Upgradeables.Length];
                for (int x = 0; x < upgradeables[w].Length; x++)
                {
                    upgradeables[w][x] = controlmodes[w].Upgradeables[x].CurrentLevel;
                }
            }                                                                               // Add this information to the save file for later retrieval.
            info.AddValue("upgradeables", upgradeables);

            info.AddValue("zedpedia_unlocks", zedpedia_unlocks.ToArray());                          // Which zedpedia entries the player has unlocked.

            info.AddValue("campaignLog", campaignLog);                                      // Store the campaign log.
            info.AddValue("humanScore", humanScore);                                        // Store the player's victory points.
            info.AddValue("zombieScore", zombieScore);                                      // Store the zed victory points.
            info.AddValue("missionCount", missionCount);                                    // Store how many missions the player has played.
            info.AddValue("name", name);                                                    // Store the player's name.
            info.AddValue("scientists", scientists);                                        // Store how many new scientists the player has recruited.
            string[] goodielist;                                                            // For each goodie...
            if (goodiePool != null)                                                         // ... check the goodie pool is still populated ...
            {                                                                               // ... and if so...
                goodielist = new string[goodiePool.Count];                                  // ...transfer the goodie pool to a string for storage...
                for (int w = 0; w < goodielist.Length; w++)
                {
                    goodielist[w] = goodiePool[w].GetType().Name;                           // ... by storing the unit name in a string form...
                }
            }
            else
            {                                                 
                // An empty array is written rather than null, so loading always rebuilds a list.
                goodielist = new string[0];                                                 // If we don't have a goodie pool, make an empty goodie pool for storage...
            }
            info.AddValue("goodiePool", goodielist);                                        // ...and tie it to the save file as a string.

            // If there's no deck associated, why bother!
            if (cards == null)
            {
                // Returning here leaves "cards", "cardIndex" and "activeCard" out of the save. The
                // loading constructor copes with the missing "cards" key.
                return;
            }

            string[] cardArray = new string[cards.Length];                                  // For each card in the player's deck...
            for (int w = 0; w < cardArray.Length; w++)
            {
                cardArray[w] = cards[w].GetType().Name;                                     // ... transfer it's name to a string for storage...
            }
            info.AddValue("cards", cardArray);                                              // ... and save it to the file.
            info.AddValue("cardIndex", cardIndex);                                          // Track how far through the player's deck we've progressed.
            // activeCard must be set whenever a deck exists, since GetType is called on it.
            info.AddValue("activeCard", activeCard.GetType().Name);                        // If we're involved in an encounter, store the name of the enemy's card that's involved with us.
        }


        /// <summary>
        /// A fresh set of cards is built on every call, so loaded cards share no state. Matching is
        /// case-insensitive on class name. A name that matches nothing yields EV_Salad, so this
        /// method never returns null.
        /// </summary>
        private Card GetCardViaName(string modeName)
        {
            // Loads a saved card into a card object.
            Card[] cardDeck = new Card[] { 
                new EV_Aurora(),
                new EV_Malfunction(),
                new EV_SuperArty(),
                new EV_Virulent(),
                new EV_Petroleum(),
                new EV_Salad(),
                new EV_MidnightSun(),
                new EV_SlowZombies(),
                new EV_FastZombies(),
                new EV_Swarm(),
                new EV_LlamaBomb(),
                new EV_SuperFastZombies()
            };
            for (int w = 0; w < cardDeck.Length; w++)
            {
                string name = cardDeck[w].GetType().Name;
                if (string.Compare(name, modeName, true) == 0)
                {
                    return cardDeck[w];
                }
            }

            return new EV_Salad();            // If we messed things up, make a EV_Salad card (fun and meaningless) instead.
        }


        // Loads a saved mercenary into a control mode object.
        private ControlMode GetControlmodeViaName(string modeName)
        {
            ControlMode[] controlModeList = new ControlMode[] { new HeliMode(),
                                                                new DynamiteMode(),
                                                                new LandmineMode(),
                                                                new BombMode(),
                                                                new NectarMode(),
                                                                new BarricadeMode(),
                                                                new InfantryMode(),
                                                                new SniperMode() };
            for (int w = 0; w < controlModeList.Length; w++)
            {
                string name = controlModeList[w].GetType().Name;
                if (string.Compare(name, modeName, true) == 0)
                {
                    return controlModeList[w];
                }
            }

            // Null tells the loading constructor to skip this merc.
            return null;
        }


        // Loads a saved goodie into a goodie object.
        private Goodie GetGoodieViaName(string modeName)
        {
            Goodie[] gdList = new Goodie[] {
                                                                new GdBarricade(),
                                                                new GdBomb(),
                                                                new GdDynamite(),
                                                                new GdHeli(),
                                                                new GdInfantry(),
                                                                new GdLandmine(),
                                                                new GdNectar(),
                                                                new GdSnipers() };
            for (int w = 0; w < gdList.Length; w++)
            {
                string name = gdList[w].GetType().Name;
                if (string.Compare(name, modeName, true) == 0)
                {
                    return gdList[w];
                }
            }

            // Null tells the loading constructor to drop this goodie.
            return null;
        }


        // Quick string comparison.
        private bool StrCompare(string a, string b)
        {
            if (string.Compare(a, b, true) == 0)
            {
                return true;
            }

            return false;
        }

        // Increment the upgrade cycle for various things.
        public void UpgradeIncrease(UpgradeType type, int[] associatedArray)
        {
            // The level is capped at the last index of associatedArray, so it can always index
            // that array. Example: with a 4-entry table the level can reach 3, after which further
            // calls do nothing.
            if (upgradeArray[(int)type] < (associatedArray.Length - 1))
            {
                upgradeArray[(int)type]++;
            }
        }


        // Record an addition to the campaign log.
        public void AddLog(string textToAdd)
        {
            campaignLog += textToAdd;
        }


        // Decipher what card we should be playing.
        public void SetActiveCard(Card card)
        {
            activeCard = card;
        }


        // When loading, set the name of our zeppelin from the save file.
        public void LoadPlayerData()
        {
            if (zeppelins == null)
            {
                return;
            }

            for (int w = 0; w < zeppelins.Count; w++)
            {
                zeppelins[w].SetName(zeppelinName); 
            }
        }


        // Add victory points to the player.
        public void AddHumanScore(int amount)
        {
            humanScore += amount;
        }


        // Add victory points to the zombies.
        public void AddZombieScore(int amount)
        {
            zombieScore += amount;
        }


        // Is a goodie available to the player? ("goodie" = "generic mercenary").
        public bool IsGoodieAvailable()
        {
            if (goodiePool == null)
            {
                return false;
            }
            if (goodiePool.Count <= 0)
            {
                return false;
            }

            return true;
        }


        // Goodie pool access.
        public int GetGoodieAmount()
        {
            if (goodiePool == null)
            {
                return 0;
            }
            return goodiePool.Count;
        }
        public Goodie GetRandomGoodie()
        {
            if (goodiePool == null)
            {
                return null;
            }
            if (goodiePool.Count <= 0)
            {
                return null;
            }
            // The goodie is taken from the front rather than at random. A newly built pool is
            // shuffled, and GuaranteeOffensiveMerc moves an offensive merc to slot 0, so that merc
            // is handed out first.
            Goodie goodietogive = goodiePool[0];
            goodiePool.RemoveAt(0);

            return goodietogive;
        }
        public void ClearGoodiePool()
        {
            if (goodiePool == null)
            {
                // A hot-start null pool is replaced with an empty list, so later code sees Count 0
                // instead of null.
                goodiePool = new List<Goodie>();
                return;
            }

            goodiePool.Clear();
        }


        // Create a random set of mercenaries from which the player will have to select to bring into play.
        private List<Goodie> PopulateGoodiePool()
        {
            // In hot start, the player has no goodies, ergo we have a 100% "one true strategy", ie, the player WILL spend his starting money on a single mercenary as early as possible.
            if (Helpers.GameFlag(CampaignModifier.hotStart, gameModifiers))
            {
                // The method returns null here, not an empty list. The goodie accessors check for
                // both.
                return null;
            }

            List<Goodie> goodies = new List<Goodie>();

            // Provide a smaller, guaranteed set of mercenaries to the demo player so he doesn't overspend.
            if (Helpers.isDemo)
            {
                // The demo pool is fixed, unshuffled, and skips the offensive guarantee.
                goodies.Add(new GdBomb());
                goodies.Add(new GdInfantry());
                goodies.Add(new GdDynamite());
                return goodies;
            }

            // Create a pool of mercenaries to select from.
            goodies = GenerateMercPool();

            // Then using that pool, create a goodie pool (list).
            List<Goodie> shuffledPool = new List<Goodie>();
            while (goodies.Count > 0)
            {
                // This is a draw-and-remove shuffle. Each pass moves one random entry, so every
                // goodie appears exactly once.
                int rand = Helpers.RandInt(0, goodies.Count);
                shuffledPool.Add(goodies[rand]);
                goodies.RemoveAt(rand);
            }

            // Make sure an offensive merc comes first in the pool, if one is available.
            shuffledPool = GuaranteeOffensiveMerc(shuffledPool);

            return shuffledPool;
        }


        // Turn the merc list in the settings file into actual mercenaries.
        public List<Goodie> GenerateMercPool()
        {
            List<Goodie> goodies = new List<Goodie>();

            // With the triplets modifier, there are three of each merc.
            bool triplets = Helpers.GameFlag(CampaignModifier.triplets, GameModifiers);
            // triplets replaces each per-merc constant with 3, giving 21 goodies across the seven
            // types.
            for (int w = 0; w < (triplets ? 3 : Constants.MERCS_AMT_ARTILLERY); w++)
            {
                goodies.Add(new GdBomb());
            }
            for (int w = 0; w < (triplets ? 3 : Constants.MERCS_AMT_INFANTRY); w++)
            {
                goodies.Add(new GdInfantry());
            }
            for (int w = 0; w < (triplets ? 3 : Constants.MERCS_AMT_LANDMINE); w++)
            {
                goodies.Add(new GdLandmine());
            }
            for (int w = 0; w < (triplets ? 3 : Constants.MERCS_AMT_SNIPERS); w++)
            {
                goodies.Add(new GdSnipers());
            }
            for (int w = 0; w < (triplets ? 3 : Constants.MERCS_AMT_DYNAMITE); w++)
            {
                goodies.Add(new GdDynamite());
            }
            for (int w = 0; w < (triplets ? 3 : Constants.MERCS_AMT_BARRICADE); w++)
            {
                goodies.Add(new GdBarricade());
            }
            for (int w = 0; w < (triplets ? 3 : Constants.MERCS_AMT_NECTAR); w++)
            {
                goodies.Add(new GdNectar());
            }

            return goodies;
        }


        // How many units the player has that could be on the battlefield right now.
        private int GetAvailableUnits()
        {
            int numAvailable = 0;
            for (int w = 0; w < controlmodes.Length; w++)
            {
                if (controlmodes[w].IsAvailable)
                {
                    numAvailable++;
                }
            }
            return numAvailable;
        }


        // In Sergeant Chooser mode, the overall set of mercenaries gets switched between missions, so make sure we have the right number available and ready to deploy.
        public bool ShouldRandomizeChooserMercs()
        {
            // The first mission always re-rolls.
            if (missionCount <= 0)
            {
                return true;
            }
            int amtAvailable = GetAvailableUnits();

            int unitMax = GetUnitMax();
            // With no merc available the previous selection is unusable, so it re-rolls.
            if (amtAvailable <= 0)
            {
                return true;
            }
            // With too many mercs available, modes are cleared from the end of the list until the
            // count fits, and the rest are kept without a re-roll. Example: with 6 available and a
            // cap of 4, trailing modes are cleared until 4 remain. Clearing an already unavailable
            // mode changes nothing, and the loop continues.
            if (amtAvailable > unitMax)
            {
                for (int w = controlmodes.Length - 1; w >= 0; w--)
                {
                    controlmodes[w].SetAvailable(false);
                    if (GetAvailableUnits() <= unitMax)
                    {
                        return false;
                    }
                }
                return false;
            }
            // With fewer than the cap available, it re-rolls to fill the lineup.
            if (amtAvailable < unitMax)
            {
                return true;
            }

            return false;
        }


        // Get the maximum amount of mercenaries the player can bring into battle.
        private int GetUnitMax()
        {
            int unitMax = MilestoneFlag(MilestoneTypes.VM_Cabin) ? Constants.MERCS_MAX_PLUS : Constants.MERCS_MAX;
            // partyWagon overrides the VM_Cabin milestone bonus.
            if (Helpers.GameFlag(CampaignModifier.partyWagon, gameModifiers))
            {
                unitMax = Constants.PARTYWAGON_MERCS;
            }

            return unitMax;
        }


        // Getting the max amount of units into play - for each mission we re-randomise which mercs the player gets without getting bored due to lack of variety.
        public void SetUnitAvailability()
        {
            // Super arty means only the artillery merc is available.
            if (activeCard.SuperArty)
            {
                // With the super-arty card, every mode is cleared and only index 0 is made
                // available. activeCard must be non-null here. Bench times are not touched on this
                // path.
                for (int w = 0; w < controlmodes.Length; w++)
                {
                    controlmodes[w].SetAvailable(false);
                }
                controlmodes[0].SetAvailable(true);
                return;
            }

            // Our max units is defined in settings in most cases, so first check if the chooser modifier is online.
            int unitMax = GetUnitMax();
            // In chooser mode the same set is kept until ShouldRandomizeChooserMercs asks for a
            // re-roll. Bench times are not updated on this path.
            if (Helpers.GameFlag(CampaignModifier.chooser, gameModifiers))
            {
                // Decide whether the chooser mercs need to be swapped.
                bool randomize = ShouldRandomizeChooserMercs();

                // If we need to sub in some new mercenaries, make sure none of the existing ones are available.
                if (randomize)
                {
                    for (int w = 0; w < controlmodes.Length; w++)
                    {
                        controlmodes[w].SetAvailable(false);
                    }

                    // Then, ensure the max amount of mercs are available and ready to deploy.
                    for (int w = 0; w < controlmodes.Length; w++)
                    {
                        // After a re-roll a mode is available exactly when its index is below
                        // unitMax, so it is always the first unitMax modes in list order.
                        if (w < unitMax)
                        {
                            controlmodes[w].SetAvailable(true);
                        }
                        else
                        {
                            controlmodes[w].SetAvailable(false);
                        }
                    }
                }
                return;
            }

            // Simple case - if all mercs are available, just provide them all...
            if (controlmodes.Length <= unitMax)
            {
                // Everyone fits, so bench times stay as they were.
                for (int w = 0; w < controlmodes.Length; w++)
                {
                    controlmodes[w].SetAvailable(true);
                }
                return;
            }
            // ... otherwise, parse out the mercenaries we don't need in this mission as being unavailable.
            else
            {
                for (int w = 0; w < controlmodes.Length; w++)
                {
                    controlmodes[w].SetAvailable(false);
                }
            }

            // If we've survived the gauntlet above, we need to mix and match our mercenaries up to the limit.
            List<int> baseList = new List<int>();
            // From here on controlmodes.Length > unitMax, so baseList still holds at least unitMax
            // entries after the heli is removed, and the fill below cannot run dry. Example: 7
            // modes with a cap of 4 leave baseList as 1..6, with the heli in currentList and three
            // more picked.
            for (int w = 0; w < controlmodes.Length; w++)
            {
                baseList.Add(w);
            }

            // The heli is guaranteed each time, so we must add that in.
            List<int> currentList = new List<int>();
            // Index 0 is the heli, because of the order modes are added in the constructor.
            currentList.Add(0);

            // Also, remove the heli from the ones left available to the player (as it's guaranteed anyway).
            baseList.RemoveAt(0);

            // Do the mixing here.
            baseList = ShuffleMercs(baseList);

            // With the combatant modifier, introduce an offensive mercenary if one exists.
            // This provides you something to fight the bosses with!
            if (currentList.Count < unitMax)
            {
                if (Helpers.GameFlag(CampaignModifier.combatant, gameModifiers))
                {
                    // This is a controlmodes index taken from baseList, or -1. Remove then drops
                    // it by value.
                    int offensiveMercIndex = GuaranteeOffensiveMerc(baseList);
                    if (offensiveMercIndex >= 0)
                    {
                        currentList.Add(offensiveMercIndex);
                        baseList.Remove(offensiveMercIndex);
                    }
                }
            }

            // If a mercenary has been benched for 2 or more consecutive missions, make sure we bring them onto the field...
            // ... mercenaries should not benefit from strategically benching themselves over a trio of battles to avoid playing!
            for (int w = baseList.Count - 1; w >= 0; w--)
            {
                // The list is walked backwards so RemoveAt does not skip the next entry. A merc
                // that sat out two randomized missions is forced in, and so is one given BenchTime
                // 999 by AddMercBase.
                if (currentList.Count >= unitMax)
                {
                    break;
                }
                int unitIndex = baseList[w];
                int benchTime = controlmodes[unitIndex].BenchTime;
                if (benchTime >= 2)
                {
                    currentList.Add(baseList[w]);
                    baseList.RemoveAt(w);
                }
            }

            // The remainder of the slots are filled with random mercs from baseList.
            for (int w = 0; w < unitMax; w++)
            {
                // The loop stops once the lineup is full. The bound of unitMax is enough, since
                // every pass adds one merc.
                if (currentList.Count >= unitMax)
                {
                    break;
                }
                int rand = Helpers.RandInt(0, baseList.Count);

                currentList.Add(baseList[rand]);
                baseList.RemoveAt(rand);
            }

            // Make the selected mercs available.
            for (int w = 0; w < currentList.Count; w++)
            {
                controlmodes[currentList[w]].SetAvailable(true);
            }


            // At this point, track if we've been benched (and by how much).
            for (int w = 0; w < controlmodes.Length; w++)
            {
                // This runs only on the randomized path. Chosen mercs reset to 0, and benched ones
                // count up by one.
                if (controlmodes[w].IsAvailable)
                {
                    controlmodes[w].BenchTime = 0;
                    continue;
                }
                controlmodes[w].BenchTime++;
            }
        }


        // Pick a random offensive merc from the given list of indexes, or -1 if there is none.
        private int GuaranteeOffensiveMerc(List<int> baseList)
        {
            // Which mercs are currently classified as offensive?
            string[] offensiveMercs = GetOffensiveMercList();
            if (offensiveMercs.Length <= 0)
            {
                return -1;
            }

            // The result is a value stored in baseList (a controlmodes index), not a position in
            // baseList.
            int[] candidates = GetOffensiveCandidates(baseList, offensiveMercs);
            if (candidates.Length <= 0)
            {
                return -1;
            }

            // Pick a random survivor from the above list.

            // Send it back to the calling function.
            return candidates[Helpers.RandInt(0, candidates.Length)];
        }


        // Get the offensive candidates from our list.
        private int[] GetOffensiveCandidates(List<int> baseList, string[] offensiveMercs)
        {
            // Provide a list of said candidates in the form of indexes.
            List<int> candidates = new List<int>();
            for (int w = 0; w < baseList.Count; w++)
            {
                for (int v = 0; v < offensiveMercs.Length; v++)
                {
                    // Mercs are matched by ControlMode.Name against the Resources names, not by
                    // class name. A merc that matches several entries is added more than once,
                    // which weights the random pick.
                    if (string.Compare(controlmodes[baseList[w]].Name, offensiveMercs[v], true) == 0)
                    {
                        candidates.Add(baseList[w]);
                    }
                    else
                    { }
                }
            }

            return candidates.ToArray();
        }
        private List<Goodie> GuaranteeOffensiveMerc(List<Goodie> baseList)
        {
            // Just repeat the same logic as for the mercenary version.
            string[] offensiveMercs = GetOffensiveMercList();
            if (offensiveMercs.Length <= 0)
            {
                return baseList;
            }
            int[] candidates = GetOffensiveCandidates(baseList, offensiveMercs);
            if (candidates.Length <= 0)
            {
                return baseList;
            }
            // Here candidates are positions in baseList.
            int itemToBring = candidates[Helpers.RandInt(0, candidates.Length)];
            int first = 0;
            int second = itemToBring;
            // The chosen merc is already at the front, so there is nothing to swap.
            if (first == second)
            {
                return baseList;
            }
            // Swap the index merc and the "needs to be index 0" merc in the deck so during selection it comes first!
            Goodie tempHolder = baseList[first];
            baseList[first] = baseList[second];
            baseList[second] = tempHolder;
            return baseList;
        }
        private int[] GetOffensiveCandidates(List<Goodie> baseList, string[] offensiveMercs)
        {
            // Basic checks - if we have offensive settings, set us up this list...
            List<int> candidates = new List<int>();
            for (int w = 0; w < baseList.Count; w++)
            {
                for (int v = 0; v < offensiveMercs.Length; v++)
                {
                    // This overload returns positions w in baseList, unlike the index overload,
                    // which returns the stored values.
                    if (string.Compare(baseList[w].Name, offensiveMercs[v], true) == 0)
                    {
                        candidates.Add(w);
                    }
                    else
                    { }
                }
            }

            return candidates.ToArray();
        }


        // Another variant of the offensive mercenary checks based on campaign settings.
        private string[] GetOffensiveMercList()
        {
            // An offensive type is listed only when its constant is above zero. An empty result
            // makes both GuaranteeOffensiveMerc overloads do nothing.
            List<string> allMercs = new List<string>();
            if (Constants.MERCS_OFFENSIVE_ARTILLERY > 0)
            {
                allMercs.Add(Resources.bombName);
            }
            if (Constants.MERCS_OFFENSIVE_BARRICADE > 0)
            {
                allMercs.Add(Resources.barricadeName);
            }
            if (Constants.MERCS_OFFENSIVE_DYNAMITE > 0)
            {
                allMercs.Add(Resources.dynamiteName);
            }
            if (Constants.MERCS_OFFENSIVE_INFANTRY > 0)
            {
                allMercs.Add(Resources.infantryName);
            }
            if (Constants.MERCS_OFFENSIVE_LANDMINE > 0)
            {
                allMercs.Add(Resources.landmine);
            }
            if (Constants.MERCS_OFFENSIVE_NECTAR > 0)
            {
                allMercs.Add(Resources.nectarName);
            }
            if (Constants.MERCS_OFFENSIVE_SNIPERS > 0)
            {
                allMercs.Add(Resources.sniperName);
            }

            return allMercs.ToArray();
        }


        // Mixes up our mercenary list.
        private List<int> ShuffleMercs(List<int> baseList)
        {
            List<int> newList = new List<int>();
            while (baseList.Count > 0)
            {
                // This consumes baseList and leaves the caller's list empty, which is why
                // SetUnitAvailability reassigns from the return value.
                int index = Helpers.RandInt(0, baseList.Count);
                newList.Add(baseList[index]);
                baseList.RemoveAt(index);
            }

            return newList;
        }


        // Simple flags.
        public void IncreaseMissionCount()
        {
            missionCount++;
        }
        public void AddMode(ControlMode mode)
        {
            controlModes.Add(mode);
        }
        public bool HasLandmines()
        {
            for (int w = 0; w < controlModes.Count; w++)
            {
                if (controlModes[w].GetType() == typeof(LandmineMode))
                {
                    return true;
                }
            }
            return false;
        }


        // Add a new entry to the zeppedie listing.
        public bool AddZedpediaPage(string name)
        {
            // Contains compares names exactly, while HasZedpediaPage ignores case.
            if (zedpedia_unlocks.Contains(name))
            {
                return false;
            }
            zedpedia_unlocks.Add(name);

            return true;
        }


        // Is this zedpedia entry unlocked in this game?
        public bool HasZedpediaPage(string entryName)
        {
            // Lookup ignores case.
            for (int w = 0; w < zedpedia_Pages.Length; w++)
            {
                if (string.Compare(zedpedia_Pages[w], entryName, true) == 0)
                {
                    return true;
                }
            }

            return false;
        }


        // Sets a new mercenary into play - as they really just sit on a timer in battle at base, give them a massive amt of base time so they're ready (i know this seems stupid, it's a compromise I've had to make for historical reasons to manage certain exceptions in battle).
        public void AddMercBase(ControlMode mode)
        {
            // A bench time this large passes the benchTime >= 2 check in SetUnitAvailability, so
            // the new merc is forced into the next randomized lineup.
            mode.BenchTime = 999;
        }


        // Adding a nectar bomb to the arsenalle!
        public void AddNectarBomb(string squadName)
        {
            // At most one NectarMode is added. A second call leaves the existing one untouched and
            // ignores squadName.
            for (int w = 0; w < controlModes.Count; w++)
            {
                if (controlModes[w].GetType() == typeof(NectarMode))
                {
                    return;
                }
            }
            ControlMode newMode = new NectarMode();
            newMode.SetSquadName(squadName);
            AddMercBase(newMode);
            controlModes.Add(newMode);
        }
        // Eat this landmine!
        public bool AddLandmines(string squadName, int amount)
        {
            // Unlike nectar, each call adds another LandmineMode. The method always returns true.
            ControlMode newMode = new LandmineMode();
            newMode.SetSquadName(squadName);
            LandmineMode newMine = (LandmineMode)newMode;
            newMine.AddMaxMines(amount);
            AddMercBase(newMode);
            controlModes.Add(newMode);
            return true;
        }


        // Add new mercenaries.
        public void AddInfantry()
        {
            controlModes.Add(new InfantryMode());
        }
        public void AddMaxBombs(int amount, string squadName)
        {
            ControlMode newMode = new BombMode();
            newMode.SetSquadName(squadName);
            BombMode newBomb = (BombMode)newMode;
            newBomb.SetMaxBombs(amount);
            AddMercBase(newMode);
            controlModes.Add(newMode);
        }
        public bool AddMaxDynamite(int amount, string squadName)
        {
            ControlMode newMode = new DynamiteMode();
            newMode.SetSquadName(squadName);
            DynamiteMode newDynamite = (DynamiteMode)newMode;
            newDynamite.AddMaxDynamite(amount);
            AddMercBase(newMode);
            controlModes.Add(newMode);
            return true;
        }

        public bool AddMaxBarricades(int amount, string squadName)
        {
            ControlMode newMode = new BarricadeMode();
            newMode.SetSquadName(squadName);
            BarricadeMode newBarricade = (BarricadeMode)newMode;
            newBarricade.AddMaxBarricade(amount);
            AddMercBase(newMode);
            controlModes.Add(newMode);
            return true;
        }

        // Set the player's bombs based on the territories they hold.
        public void SetMaxBombs(GeoScape geoscape)
        {
            // Count the human-held territories with artillery locations.
            int bombMax = 0;
            for (int w = 0; w < geoscape.Territories.Length; w++)
            {
                if ((geoscape.Territories[w].ArtyLocations != null) && (geoscape.Territories[w].Owner == Faction.human))
                {
                    bombMax++;
                }
            }

            // With no qualifying territory, the bomb count is left as it was and no BombMode is
            // created.
            if (bombMax <= 0)
            {
                return;
            }
            for (int w = 0; w < controlModes.Count; w++)
            {
                // Only the first BombMode gets the new count. Example: three human-held
                // territories with artillery locations set max bombs to 3.
                if (controlModes[w].GetType() == typeof(BombMode))
                {
                    BombMode incrementBomb = (BombMode)controlModes[w];
                    incrementBomb.SetMaxBombs(bombMax);
                    return;
                }
            }

            // If not found, we need to create a bombmode mercenary.
            controlModes.Add(new BombMode());
            // The new mode is the last entry. It gets no squad name and no AddMercBase bench time.
            BombMode newBomb = (BombMode)controlModes[controlModes.Count - 1];
            newBomb.SetMaxBombs(bombMax);
        }

        // Insert a card into the deck.
        public void AddCardToDeck(Card cardToAdd)
        {
            // If no deck, or deck is empty, stop.
            if ((cards == null) || (cards.Length <= 0))
            {
                // A missing or empty deck ignores the card.
                return;
            }

            // Create a new deck and add the card to it.
            List<Card> newCards = new List<Card>();
            for (int w = 0; w < cards.Length; w++)
            {
                newCards.Add(cards[w]);
            }

            // Insert the new card at the current deck position.
            try
            {
                // Inserting at cardIndex makes the new card the next one drawn. Insert throws when
                // cardIndex is past the end of the deck; the exception is swallowed and the copied
                // deck is kept without the card.
                newCards.Insert(cardIndex, cardToAdd);
            }
            catch { }

            // As a final step, let's add this card into the player's active deck.
            cards = newCards.ToArray();
        }


        // Select our deck of cards.
        public Card[] GenerateCards()
        {
            List<Card> tempCards = new List<Card>();
            List<Card> returnList = new List<Card>();

            // Build in deck of cards.
            for (int w = 0; w < 11; w++)
            {
                Card newCard = new Card();
                // Eleven cards are drawn. When the shuffled pool runs out a fresh one is shuffled,
                // so a card can repeat. Example: a 6-card demo pool gives all 6, then 5 from a
                // second shuffle.
                if ((tempCards == null) || (tempCards.Count <= 0))
                {
                    tempCards = PopulateCardPool();
                }
                newCard = tempCards[0];
                tempCards.RemoveAt(0);
                returnList.Add(newCard);
            }
            return returnList.ToArray();
        }


        // Gives us a shuffled deck of cards.
        private List<Card> PopulateCardPool()
        {
            List<Card> cards = new List<Card>();

            // Set the dealer the demo cards.
            if (Helpers.isDemo)
            {
                cards.Add(new EV_Aurora());
                cards.Add(new EV_Malfunction());
                cards.Add(new EV_Virulent());
                cards.Add(new EV_Salad());
                cards.Add(new EV_FastZombies());
                cards.Add(new EV_Swarm());
            }
            else
            {
                // Otherwise set deck of cards - this is not fair on the defender, who gets SOL all the way! :)
                cards.Add(new EV_Aurora());                 // Artillery damaged.
                cards.Add(new EV_Malfunction());            // Heli damaged.
                cards.Add(new EV_Virulent());               // Spit damage.
                cards.Add(new EV_Salad());                  // NO ATTACK!
                cards.Add(new EV_FastZombies());            // More zed to deal with.
                cards.Add(new EV_Swarm());                  // Mass attack with low HP.

                cards.Add(new EV_SlowZombies());            // Zed do less damage to player artillery but are more resilient.
                cards.Add(new EV_Petroleum());              // Faster zed and +1 spawns.
                cards.Add(new EV_MidnightSun());            // Zed attack more frequently and have high HP.
            }


            // Add upgrades as an option, if relevant.
            if (MilestoneFlag(MilestoneTypes.VM_Elephantbird))
            {
                // Adding two copies doubles the chance of drawing this card.
                cards.Add(new EV_SuperArty());
                cards.Add(new EV_SuperArty());
            }

            // Recruit cards as an option if relevant.
            if (MilestoneFlag(MilestoneTypes.VM_LlamaBomb))
            {
                cards.Add(new EV_LlamaBomb());
                cards.Add(new EV_LlamaBomb());
            }

            // Randomly shuffle the deck.
            List<Card> tempCards = new List<Card>();
            while (cards.Count > 0)
            {
                int randomCard = Helpers.RandInt(0, cards.Count);
                tempCards.Add(cards[randomCard]);
                cards.RemoveAt(randomCard);
            }

            return tempCards;
        }


        // Call all our timed updates.
        public void Update(float elapsedTime)
        {
            if (supplyTransition < 1.0f)
            {
                // The transition advances only while below 1. After that the display stays on
                // targetSupply.
                supplyTransition = Helpers.Clamp(supplyTransition + Helpers.GetDelta(elapsedTime, SUPPLYTRANSITION));
            }

            // This is recomputed every frame. Example: start 100, target 150 and transition 0.5
            // show 125.
            displaySupplies = (int)Helpers.Lerp(startSupply, targetSupply    , supplyTransition);

        }


        // Add new scientists to the team, based on front end resources.
        public void AddScientists(int amountToAdd)
        {
            scientists += amountToAdd;
        }


        // Add the supplies (money) collected in battle.
        public void AddSupplies(int amount)
        {
            // The animation starts from the displayed value rather than supplies, so a second gain
            // mid-animation continues without a jump. Example: while 120 is showing on the way to
            // 150, adding 20 animates from 120 to 170.
            startSupply = displaySupplies;
            targetSupply = supplies + amount;
            supplyTransition = 0.0f;

            supplies += amount;
        }


        // Set time scale - for accelerated play in the main menu.
        public void SetTimescale(float amt)
        {
            timeScale = Helpers.Clamp(amt, Constants.TIMESCALE_MIN, Constants.TIMESCALE_MAX);
            // The value is rounded to one decimal after clamping, so repeated steps do not build
            // up float error. Steps of 0.1 from 1.0 give 1.1, 1.2 and so on.
            timeScale = (float)Math.Round(timeScale, 1);
        }


        // Change the timescale by an amount based on user input.
        public void ChangeTimescale(float delta)
        {
            timeScale = Helpers.Clamp(timeScale + delta, Constants.TIMESCALE_MIN, Constants.TIMESCALE_MAX);
            timeScale = (float)Math.Round(timeScale, 1);
        }


        // Called when the campaign ends.
        public void VictoryEndGame()
        {
            Faction winner;
            // Equal scores give Faction.none and the "no one wins" text.
            if (humanScore > zombieScore)                       // Print the victor in the log.
            {
                winner = Faction.human;
            }
            else if (zombieScore > humanScore)
            {
                winner = Faction.zombie;
            }
            else
            {
                winner = Faction.none;
            }

            TelemetryManager.Endgame(missionCount, humanScore, zombieScore);

            string title, text;
            switch(winner)
            {
                case Faction.human:
                    title = "CAMPAIGN VICTORY!";
                    text = string.Format("You have averted the Zed apocalypse. Well done, {0}.", name);
                    Assets.screenManager.audiomanager.PlaySound("cheering");
                    Assets.screenManager.audiomanager.PlayMusic(MusicTypes.victory);
                    // Only a win marks the profile as having completed the campaign and saves it.
                    Constants.profileData.hasCompletedCampaign = true;
                    StorageManager.SaveProfile(Constants.profileData);
                    break;
                case Faction.zombie:
                    title = "CAMPAIGN DEFEAT!";
                    text = string.Format("Zed has overcome our forces. Nuevos Aires is lost.\n\nYou dance the sarin jig tonight, {0}.", name);
                    Assets.screenManager.audiomanager.PlayMusic(MusicTypes.defeat);
                    Assets.screenManager.audiomanager.PlaySound("aww");
                    break;
                default:
                    title = "NO ONE WINS!";
                    text = "So this is the way the world ends. Not with a bang, but a whimper.";
                    Assets.screenManager.audiomanager.PlayMusic(MusicTypes.defeat);
                    Assets.screenManager.audiomanager.PlaySound("aww");
                    break;
            }

            // The scores shown are capped at maxVictoryPoints. Example: humanScore 5300 with the
            // default cap shows 5000.
            text += string.Format("\n\nYour victory points: {0}\nZed victory points: {1}", Math.Min(humanScore, maxVictoryPoints), Math.Min(zombieScore, maxVictoryPoints));

            Popup endGameResult = new Popup(title, text);
            // Closing the popup starts the end sequence: the end comic, then the title, credits
            // and log screens.
            endGameResult.doneEvent += onDoneVictoryPopup;
            Assets.screenManager.AddScreen(endGameResult);

            string logText = "\n\n----------------------------------\nOperation Atom Smasher summary\n";
            logText += string.Format("YOUR VICTORY POINTS: {0} / {1}\n", Math.Min(humanScore, maxVictoryPoints), maxVictoryPoints);
            logText += string.Format("ZED VICTORY POINTS: {0} / {1}\n", Math.Min(zombieScore, maxVictoryPoints), maxVictoryPoints);
            logText += string.Format("\n\n{0}", title);
            AddLog(logText);
        }
        private void onDoneVictoryPopup(object sender, EventArgs e)
        {
            Assets.screenManager.KillAllScreens();

            try
            {
                // The sound is kept in a field so onDoneEndCine can stop it. Failures getting or
                // playing it are swallowed so the comic still shows.
                eisenhower = Assets.screenManager.audiomanager.GetSound("eisenhower");
                eisenhower.Volume = Constants.optionsData.soundVolume;
                eisenhower.Play();
            }
            catch{}
            ComicScreen newScreen = new ComicScreen("end", onDoneEndCine);
            Assets.screenManager.AddScreen(newScreen);

        }
        private void onDoneEndCine(object sender, EventArgs e)
        {
            try
            {
                // This is in a try block because eisenhower stays null if getting it failed above.
                if (eisenhower.Status == SFML.Audio.SoundStatus.Playing)
                {
                    eisenhower.Stop();
                }
            }
            catch { }
            
            // Screens are pushed in this order, with LogScreen added last.
            Assets.screenManager.AddScreen(new TitleScreen());
            Assets.screenManager.AddScreen(new Credits());

            Helpers.ShowAtomDevZombie();
            Assets.screenManager.AddScreen(new LogScreen(this));
        }
    }
}
