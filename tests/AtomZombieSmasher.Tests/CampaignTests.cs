/*
 * Tests that play the campaign map through a shared ScreenManager, with simulated keys, clicks and
 * mouse moves. They also read and write private fields by reflection where playing would take too
 * long. NewCampaign clears the screen stack, makes a fresh profile and plays in through
 * NewGameScreen until a GeoScape is on top. Continue and ToOrders then wait on the month card's
 * state and the control box's active mode before a test acts. Until and PressUntil step the game
 * in fixed frames and fail after a bound, so a stuck screen fails the test instead of hanging it.
 * Dispose re-runs Constants.InitializeVariables, so constants a test changes start fresh for the
 * next test in the collection.
 */
using System;
using System.IO;
using System.Linq;
using SFML.Window;
using TalnoNo;
using Xunit;
using static AtomZombieSmasher.Tests.GameHarness;

namespace AtomZombieSmasher.Tests
{
    /// <summary>
    /// The campaign map's jobs, played in campaigns the program starts (NewGameScreen's logo and intro comic, the
    /// certificate, a new GeoScape on the month's card) or continues from a save: GeoControlBox's monthly cycle, the
    /// mercenaries, research and llamas, the menu bar and the map's keys, saving, and the ends of a campaign.
    /// </summary>
    [Collection("Game")]
    public class CampaignTests : IDisposable
    {
        /// <summary>
        /// The harness's ScreenManager whose top screen the tests check; the static helpers below
        /// reach the game through Start() instead.
        /// </summary>
        readonly ScreenManager game = Start();

        /// <summary>
        /// Resetting the constants after each test undoes changes such as the all-false
        /// OUTBREAKMONTHS set below, which would otherwise carry into later tests of the "Game"
        /// collection.
        /// </summary>
        public void Dispose()
        {
            Constants.InitializeVariables();
        }

        [Fact]
        public void AMonthGoesFromTheCardThroughAMissionItsRefugeesAndContractToScoringAndItsSaveContinues()
        {
            GeoScape map = NewCampaign();
            // At the start of a campaign the player's ActiveCard is the entry of cards at
            // cardIndex.
            Assert.Same(map.player1.cards[map.player1.cardIndex], map.player1.ActiveCard);   // January's card
            ToOrders(map);
            // FindIndex gives -1 when no territory has Zed; the next assertion requires exactly
            // one, so the index is valid below.
            int outbreak = Array.FindIndex(map.Territories, t => t.ZombieLevel > 0);
            Assert.Equal(1, map.Territories.Count(t => t.ZombieLevel > 0));                  // the first, small outbreak
            // The first outbreak's city has the population listed at index 1 of CITYPOPULATIONS.
            Assert.Equal(Constants.CITYPOPULATIONS[1], map.Territories[outbreak].Population);

            // The hovered territory plus a left click starts the assault, which shows
            // OperationConfirm; Return on it puts a CityScape on the stack.
            Aim(map, outbreak);
            LeftClick();
            Until(() => game.GetTopscreenName() == "OperationConfirm");
            Press(KeyCode.Return);
            CityScape city = Screens().OfType<CityScape>().Single();
            // Instead of playing the mission, its outcome is written into private fields, and
            // ReturnToGeoscape scores the mission from them.
            SetField(city, "victoryState", CityScape.VictoryState.allZombiesGone);           // won: every Zed gone
            SetField(city, "peopleRescued", 60);
            city.ReturnToGeoscape();
            // With refugees rescued and the city cleared, the return shows a MercContract; the
            // territory has passed to the humans with no Zed left.
            Until(() => game.GetTopscreenName() == "MercContract");                          // the refugees bring a merc
            Assert.Equal(Faction.human, map.Territories[outbreak].Owner);
            Assert.Equal(0, map.Territories[outbreak].ZombieLevel);

            // The contract screen's first menu button opens the NameCustomizer for the new squad's
            // name.
            Click(((MenuButton[])Field(Top(), "menuButtons"))[0]);                           // rename the squad
            Assert.Equal("NameCustomizer", game.GetTopscreenName());
            Play.Type("Night Owls");
            Press(KeyCode.Return);
            // The first Return confirms the typed name, the second signs the contract.
            Press(KeyCode.Return);                                                           // sign
            Until(() => game.GetTopscreenName() == "VictoryTrack");                          // zeppelin home: scoring
            Assert.Contains(map.player1.controlmodes, m => m.SquadName == "Night Owls");
            // Return is pressed through the scoring screens until the map is back on top in mode
            // 0, the card of the next month.
            PressUntil(KeyCode.Return, () => Top() == map && Mode(map) == 0);
            // DateMonth counts from 0, so 1 is February.
            Assert.Equal(1, map.DateMonth);                                                  // February's card
            // Worked score: 60 people rescued give 60 / 10 = 6 points in integer division, plus
            // one HUMAN_TERRITORYSCORE for the base and one for the city just taken.
            Assert.Equal(60 / 10 + 2 * Constants.HUMAN_TERRITORYSCORE, map.player1.HumanScore); // base and the taken city
            Assert.Contains("NEW MERCENARY CONTRACT:\nNight Owls", map.player1.CampaignLog);
            Assert.Contains("END OF JANUARY", map.player1.CampaignLog);

            // The save list must now hold an autosave whose name is the map's SaveFilename
            // followed by AUTOSAVEPREFIX and SAVESUFFIX.
            ToOrders(map);                                                                   // orders after a mission autosave
            string profile = Constants.profileData.name;
            Assert.Contains(StorageManager.GetCampaignArray(profile), p => Path.GetFileName(p) ==
                map.SaveFilename + StorageManager.AUTOSAVEPREFIX + StorageManager.SAVESUFFIX);
            Press(KeyCode.Escape);
            Assert.Equal("PauseMenu", game.GetTopscreenName());
            // SAVE & QUIT shows a "GAME SAVED" popup; Return dismisses it and leaves the
            // TitleScreen on top.
            Play.Click("SAVE & QUIT");
            Press(KeyCode.Return);                                                           // "GAME SAVED"
            Assert.Equal("TitleScreen", game.GetTopscreenName());
            Play.Click("Continue campaign");
            // Continuing builds a new GeoScape from the save, so each value below is compared with
            // the map still held in memory.
            GeoScape loaded = Assert.IsType<GeoScape>(Top());
            Assert.Equal(1, loaded.DateMonth);
            Assert.Equal(map.player1.HumanScore, loaded.player1.HumanScore);
            Assert.Equal(map.player1.ZombieScore, loaded.player1.ZombieScore);
            Assert.Equal(map.player1.controlmodes.Select(m => m.SquadName), loaded.player1.controlmodes.Select(m => m.SquadName));
            Assert.Equal(map.player1.CampaignLog, loaded.player1.CampaignLog);
        }

        [Fact]
        public void AMonthWithNoRescueEndsTheDemoAtItsSplashAndInTheFullGameBringsAMilestoneAVignetteAndAZedpediaPage()
        {
            // With no outbreak month the month ends in FROSTBITE; Dispose restores the array
            // afterwards.
            for (int i = 0; i < Constants.OUTBREAKMONTHS.Length; i++)
                Constants.OUTBREAKMONTHS[i] = false;                                         // winter all year, as a mod sets
            GeoScape map = NewCampaign();
            map.player1.IncreaseMissionCount();
            // Year 0, month index 3 (April); in the demo, ending this month leads to the
            // DemoSplash.
            map.MP_SetDate(0, 3);                                                            // April of the demo
            Continue(map);
            Assert.Equal("FROSTBITE", PopupTitle());
            Press(KeyCode.Return);
            Until(() => game.GetTopscreenName() == "DemoSplash");
            Play.Click("MAYBE LATER");
            Assert.Equal("TitleScreen", game.GetTopscreenName());

            // The same month is played again inside Play.FullGame, where the end of the month
            // brings milestones instead of the demo's splash.
            Play.FullGame(() =>
            {
                map = NewCampaign();
                map.player1.IncreaseMissionCount();
                map.MP_SetDate(0, 11);                                                       // December
                // The score is set to MS_RESEARCH less one territory score, so the base's
                // HUMAN_TERRITORYSCORE at the month's end brings it exactly to the research
                // milestone.
                map.player1.AddHumanScore(Constants.MS_RESEARCH - Constants.HUMAN_TERRITORYSCORE);
                // Kept so the milestone's gift of 5 scientists can be checked.
                int scientists = map.player1.Scientists;
                Continue(map);
                Assert.Equal("FROSTBITE", PopupTitle());
                Press(KeyCode.Return);
                Assert.Equal("NO TERRITORIES AVAILABLE", PopupTitle());                      // nothing to evacuate
                Press(KeyCode.Return);
                Assert.Equal("RESEARCH LABS UNLOCKED", PopupTitle());                        // the base's points reach it
                Assert.True(map.player1.MilestoneFlag(MilestoneTypes.VM_Research));
                Assert.Equal(scientists + 5, map.player1.Scientists);
                // The remaining popups are dismissed until the map is back on its card.
                PressUntil(KeyCode.Return, () => Top() == map && Mode(map) == 0);

                object card = Mode(map, 0);
                Until(() => Field(card, "cardModeState").ToString() == "orders");
                // December rolls over into year 1, month 0, when the card shows the vignette and
                // Zedpedia buttons unlocked by the milestone.
                Assert.Equal(new[] { 1, 0 }, new[] { map.DateYear, map.DateMonth });         // January: both unlocks
                MenuButton vignette = (MenuButton)Field(card, "vignetteButton");
                MenuButton zedpedia = (MenuButton)Field(card, "zedpediaButton");
                // The vignette button carries the comic's name in parameterStr1, and the profile
                // must already own that comic; the Zedpedia button's label must be one of the
                // player's pages.
                Assert.True(Constants.profileData.HasComic(vignette.parameterStr1));
                Assert.Contains(zedpedia.label, map.player1.zedpedia_Pages);
                Click(vignette);
                Assert.Equal("ComicScreen", game.GetTopscreenName());
                Press(KeyCode.Escape);
                Until(() => Top() == map);
                Click(zedpedia);
                Assert.Equal("Zedpedia", game.GetTopscreenName());
                Press(KeyCode.Escape);
            });
        }

        [Fact]
        public void NoTerritoryLeftWinsTheCampaignIntoTheEndComicCreditsAndLogAndZedVictoryLosesIt()
        {
            GeoScape map = NewCampaign();
            // Emptying every territory but the base leaves nothing to evacuate, which the month's
            // end scores as a campaign victory.
            foreach (Territory territory in map.Territories.Where(t => !t.IsHumanBase))
                territory.SetPopulation(0);                                                  // all evacuated or razed
            Continue(map);
            Assert.Equal("NO TERRITORIES AVAILABLE", PopupTitle());
            Press(KeyCode.Return);
            Assert.Equal("CAMPAIGN VICTORY!", PopupTitle());
            // On victory the human score is set to the full MaxVictoryPoints.
            Assert.Equal(map.player1.MaxVictoryPoints, map.player1.HumanScore);
            Press(KeyCode.Return);
            Assert.Equal("ComicScreen", game.GetTopscreenName());                            // the end comic
            Press(KeyCode.Escape);
            Until(() => !game.IsScreenInStack("ComicScreen"));
            // After the end comic the stack holds, bottom to top, the title, the credits, an image
            // popup and the campaign log.
            Assert.Equal(new[] { "TitleScreen", "Credits", "ImagePopup", "LogScreen" }, Screens().Select(s => s.GetType().Name));
            Assert.Equal("ATOM DEV ZOMBIE", Field(Screens()[2], "displayTitle"));
            Assert.Contains("CAMPAIGN VICTORY!", (string)Field(Top(), "logText"));
            // The profile is reloaded from storage, so the completed flag must have been saved,
            // not only set in memory.
            Assert.True(StorageManager.LoadProfile(Constants.profileData.name).hasCompletedCampaign);

            // NewCampaign makes a new profile, so the earlier victory's flag does not carry into
            // this defeat.
            map = NewCampaign();
            ToOrders(map);
            // Zed score at MaxVictoryPoints ends the track on the Zed side; opening the
            // VictoryTrack with F3 reports the defeat.
            map.player1.AddZombieScore(map.player1.MaxVictoryPoints);
            Press(KeyCode.F3);                                                               // the track reaches Zed's end
            Assert.Equal("CAMPAIGN DEFEAT!", PopupTitle());
            PressUntil(KeyCode.Escape, () => game.IsScreenInStack("LogScreen"));
            Assert.False(StorageManager.LoadProfile(Constants.profileData.name).hasCompletedCampaign);
        }

        [Fact]
        public void MenuBarOpensZedpediaTheLogAndItsExportTheTrackTheRosterPlayersAndPauseAndSetsTheSpeed()
        {
            GeoScape map = NewCampaign();
            ToOrders(map);
            // Each menu key must open its screen; Escape is then pressed until the map is back on
            // top, ready for the next key.
            foreach (var job in new[] { Tuple.Create(KeyCode.F1, "Zedpedia"), Tuple.Create(KeyCode.F2, "LogScreen"),
                Tuple.Create(KeyCode.F3, "VictoryTrack"), Tuple.Create(KeyCode.F4, "UpgradeScreen"),
                Tuple.Create(KeyCode.F5, "ControlSetup"), Tuple.Create(KeyCode.Escape, "PauseMenu") })
            {
                Press(job.Item1);
                Assert.Equal(job.Item2, game.GetTopscreenName());
                PressUntil(KeyCode.Escape, () => Top() == map);
            }

            // The cursor in the top-left corner for one frame opens the filter window's drop-down,
            // whose "Campaign Log" entry is then clicked.
            game.App.Input.SetMousePosition(10, 10);                                         // the drop-down's corner
            Run(FRAME);
            Click(Play.Button(Field(map, "filterWindow"), "Campaign Log"));
            Assert.Equal("LogScreen", game.GetTopscreenName());
            string desktop = Play.TempFolder();
            // XDG_DESKTOP_DIR points at a temp folder while EXPORT runs and is cleared right after
            // it.
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            Play.Click("EXPORT");
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", null);
            Assert.Equal("EXPORT SUCCESSFUL", PopupTitle());
            // Single() also requires exactly one exported log file in that folder.
            Assert.Equal(map.player1.CampaignLog, File.ReadAllText(Directory.GetFiles(desktop, "AtomZombieLog_*.txt").Single()));
            Directory.Delete(desktop, true);
            Press(KeyCode.Return);
            // F2 closes the log screen again.
            Press(KeyCode.F2);

            ControlMode heli = map.player1.controlmodes[0];
            // One point to spend, so the upgrade click raises the first upgradeable from level 0
            // to 1 and leaves 0 points.
            heli.AddAvailableUpgradePoints(1);                                               // as a mission's XP gives
            Press(KeyCode.F4);                                                               // the roster: upgrade, rename
            // Positions are read once the roster's transition has finished.
            Until(() => Top().Transition >= 1f);
            SFML.Graphics.Vector2 add = heli.Upgradeables[0].ui_Position;
            // The click lands 105 pixels right of the first upgradeable's ui_Position.
            game.App.Input.SetMousePosition((int)add.X + 105, (int)add.Y);
            Run(FRAME);
            LeftClick();
            Assert.Equal(1, heli.Upgradeables[0].CurrentLevel);
            Assert.Equal(0, heli.AvailableUpgradePoints);
            SFML.Graphics.Vector2 corner = (SFML.Graphics.Vector2)Field(Top(), "leftTopCorner");
            // An offset from the roster's leftTopCorner puts the click on the squad name, which
            // opens the typing screen.
            game.App.Input.SetMousePosition((int)corner.X + 100, (int)corner.Y + 26);        // the squad's name
            Run(FRAME);
            LeftClick();
            Play.Type("Rotor Club");
            Press(KeyCode.Return);
            Assert.Equal("Rotor Club", heli.SquadName);
            Press(KeyCode.F4);
            Until(() => Top() == map);

            // Space toggles between TIMESCALE_MIN and TIMESCALE_DEFAULT.
            Press(KeyCode.Space);
            Assert.Equal(Constants.TIMESCALE_MIN, map.player1.TimeScale);                    // paused
            Press(KeyCode.Space);
            Assert.Equal(Constants.TIMESCALE_DEFAULT, map.player1.TimeScale);
            Press(KeyCode.Add);
            // Add raises the speed by 0.1; the float is compared to 3 decimal places.
            Assert.Equal(Constants.TIMESCALE_DEFAULT + 0.1f, map.player1.TimeScale, 3);
            // Ctrl with Subtract drops the speed straight to TIMESCALE_MIN.
            Play.Chord(KeyCode.LControl, KeyCode.Subtract);
            Assert.Equal(Constants.TIMESCALE_MIN, map.player1.TimeScale);
        }

        [Fact]
        public void ResearchLabAndLlamaBombsSpendScientistsAndTheBombsWipeZedOffTheMap()
        {
            // The hotStart and llamas modifiers are set through NewCampaign's bool array.
            GeoScape map = NewCampaign(CampaignModifier.hotStart, CampaignModifier.llamas);
            ToOrders(map);
            map.player1.AddScientists(Constants.LLAMA_COST + 100);                           // rescued scientists
            Press(KeyCode.R);
            Assert.Equal("StoreScreen", game.GetTopscreenName());
            int scientists = map.player1.Scientists;
            // The first purchaseable's buy button raises heliCarryLevel to 1 and costs scientists.
            Click((MenuButton)Field(Item(Top(), "purchaseables", 0), "buyButton"));          // evac heli capacity
            Assert.Equal(1, map.player1.UpgradeArray(UpgradeType.heliCarryLevel));
            Assert.True(map.player1.Scientists < scientists);
            Press(KeyCode.Escape);

            scientists = map.player1.Scientists;
            Press(KeyCode.L);
            Assert.Equal("YesNoPopup", game.GetTopscreenName());                              // "LLAMA CONFIRMATION"
            Press(KeyCode.Y);
            // Confirming the llama costs exactly LLAMA_COST scientists and switches the control
            // box to mode 2, the bomb aiming.
            Assert.Equal(scientists - Constants.LLAMA_COST, map.player1.Scientists);
            Assert.Equal(2, Mode(map));
            Press(KeyCode.Return);                                                           // "LLAMA BOMBS"
            int target = Array.FindIndex(map.Territories, t => t.ZombieLevel > 0);
            Aim(map, target);
            LeftClick();
            // A bomb on the hovered territory clears its Zed, and the profile's saved llama count
            // reaches 1.
            Assert.Equal(0, map.Territories[target].ZombieLevel);
            Assert.Equal(200, map.Territories[target].Population);
            Assert.Equal(1, StorageManager.LoadProfile(Constants.profileData.name).stat_llamas);
            // Done with a bomb unspent asks for confirmation; Y returns the box to mode 3, the
            // orders.
            Click((MenuButton)Field(Mode(map, 2), "doneButton"));                            // one of two bombs left:
            Assert.Equal("YesNoPopup", game.GetTopscreenName());                              // "UNSPENT LLAMAS"
            Press(KeyCode.Y);
            Until(() => Mode(map) == 3 && Top() == map);                                     // back to the orders
        }

        [Fact]
        public void EnterOpensTheMercChooserOfAChooserCampaignAndKClearsATerritoryForThreeSupplies()
        {
            // The chooser modifier makes Return on the orders open the MercChooser.
            GeoScape map = NewCampaign(CampaignModifier.hotStart, CampaignModifier.chooser);
            ToOrders(map);
            Press(KeyCode.Return);
            Assert.Equal("MercChooser", game.GetTopscreenName());
            CheckboxButton[] mercs = (CheckboxButton[])Field(Top(), "mercButtons");
            int cap = (int)Field(Top(), "maxUnits");
            // The chooser starts full: cap boxes checked. on is the first checked box, off the
            // first unchecked one.
            int on = Array.FindIndex(mercs, b => b.IsChecked), off = Array.FindIndex(mercs, b => !b.IsChecked);
            Assert.Equal(cap, mercs.Count(b => b.IsChecked));
            // Unchecking one leaves cap - 1 picks, so Return shows "SELECT MORE MERCS"; checking
            // the other restores cap, and Return accepts.
            Click(mercs[on]);
            Press(KeyCode.Return);
            Assert.Equal("SELECT MORE MERCS", PopupTitle());
            Press(KeyCode.Return);
            Click(mercs[off]);
            Press(KeyCode.Return);
            Until(() => Top() == map);
            // The control modes follow the chooser's boxes by index: the unchecked merc is
            // unavailable, the newly checked one available.
            Assert.False(map.player1.controlmodes[on].IsAvailable);
            Assert.True(map.player1.controlmodes[off].IsAvailable);

            int target = Array.FindIndex(map.Territories, t => t.ZombieLevel > 0);
            // With exactly 3 supplies, K on the hovered territory spends all of them and leaves it
            // with no Zed and no people.
            map.player1.AddSupplies(3);                                                      // supplies the refugees bring
            Aim(map, target);
            Press(KeyCode.K);
            Assert.Equal(0, map.player1.Supplies);
            Assert.Equal(0, map.Territories[target].ZombieLevel);
            Assert.Equal(0, map.Territories[target].Population);
        }

        [Fact]
        public void ShuffleOfTheMapsGrowthCandidatesKeepsEachPointOnce()
        {
            Point[] points = Enumerable.Range(0, 20).Select(i => new Point(i, -i)).ToArray();
            // GetUninitializedObject makes a GeoScape without running its constructor, so no
            // campaign is built for the shuffle.
            GeoScape map = (GeoScape)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(GeoScape));
            map.ShuffleArray(points);
            // The sorted X values must be 0 to 19, so each point appears once; Y == -X shows each
            // point stayed whole.
            Assert.Equal(Enumerable.Range(0, 20), points.Select(p => p.X).OrderBy(x => x));
            Assert.All(points, p => Assert.Equal(-p.X, p.Y));
        }

        /// <summary>
        /// A new campaign as a new player starts it: the logo and the intro comic skipped, the certificate (the
        /// profile is there) loads the map, which opens on the month's card.
        /// </summary>
        static GeoScape NewCampaign(params CampaignModifier[] modifiers)
        {
            // Each new campaign starts on a fresh profile.
            Play.NewProfile();
            // Modifiers become a bool array indexed by the enum's value, as NewGameScreen takes
            // them.
            bool[] chosen = new bool[Constants.MAXMODIFIERS];
            foreach (CampaignModifier modifier in modifiers)
                chosen[(int)modifier] = true;
            // Clearing the stack first leaves NewGameScreen as the only screen.
            Start().KillAllScreens();
            Start().AddScreen(NewScreen("NewGameScreen", Constants.DEFAULTVICTORYPOINTS, chosen));
            Press(KeyCode.Escape);                                                           // the logo
            Press(KeyCode.Escape);                                                           // the intro comic
            Until(() => Top() is GeoScape);
            return (GeoScape)Top();
        }

        /// <summary>The month's card, once it takes orders, continued with its button.</summary>
        static void Continue(GeoScape map)
        {
            object card = Mode(map, 0);
            // The card's first button is clicked only once its state reads "orders".
            Until(() => Field(card, "cardModeState").ToString() == "orders");
            Click((MenuButton)Item(card, "buttons", 0));
        }

        /// <summary>Past the card and the month's outbreaks to the zeppelin's orders, the menu bar down.</summary>
        static void ToOrders(GeoScape map)
        {
            Continue(map);
            FilterWindow bar = (FilterWindow)Field(map, "filterWindow");
            // Orders mean control box mode 3, the map on top, the first zeppelin in order mode and
            // the filter bar shown.
            Until(() => Mode(map) == 3 && Top() == map && map.player1.Zeppelins[0].IsInOrderMode && bar.filterbarActive);
        }

        static int Mode(GeoScape map)
        {
            // The control box and its activeMode are private, so both are read by reflection.
            return (int)Field(Field(map, "geoControlbox"), "activeMode");
        }

        static object Mode(GeoScape map, int index)
        {
            return Item(Field(map, "geoControlbox"), "controlModes", index);
        }

        static object Item(object target, string name, int index)
        {
            // Array.GetValue reads an element of any element type, so one helper serves every
            // private array.
            return ((Array)Field(target, name)).GetValue(index);
        }

        static string PopupTitle()
        {
            // Waits for a screen whose type name ends in "Popup" to finish its transition, then
            // returns its title.
            Until(() => Top().GetType().Name.EndsWith("Popup") && Top().Transition >= 1f);
            return (string)Field(Top(), "displayTitle");
        }

        /// <summary>Points the mouse at a territory's capital until the map hovers it (the camera may still glide).</summary>
        static void Aim(GeoScape map, int territory)
        {
            Point capital = map.Territories[territory].CapitalPosition;
            SFML.Graphics.Vector2 last = new SFML.Graphics.Vector2(-1, -1);
            Until(() =>
            {
                // The capital's tile is converted to screen coordinates on every step, since the
                // camera can move between steps.
                SFML.Graphics.Vector2 spot = Helpers.GetCoordsFromWorld(capital.X * Constants.TILESIZE, capital.Y * Constants.TILESIZE);
                Start().App.Input.SetMousePosition((int)spot.X, (int)spot.Y);
                // Starting last at (-1,-1) keeps the first step from counting as settled; two
                // equal screen positions in a row mean the camera has stopped.
                bool settled = (int)spot.X == (int)last.X && (int)spot.Y == (int)last.Y;     // the camera has stopped gliding
                last = spot;
                return settled && map.HoverTerritory == territory;
            });
        }

        /// <summary>Steps the game in large frames until done.</summary>
        static void Until(Func<bool> done)
        {
            // Frames of 0.1 s; the assertion fails after about 300 frames, 30 s of game time.
            for (float t = 0; !done(); t += 0.1f)
            {
                Assert.True(t < 30f, "timed out on " + Start().GetTopscreenName());
                Start().Update(0.1f);
            }
        }

        static void LeftClick()
        {
            // The button is held for one frame and released for another, so the game sees both the
            // press and the release.
            Start().App.Input.SetMouseButton(MouseButton.Left, true);
            Run(FRAME);
            Start().App.Input.SetMouseButton(MouseButton.Left, false);
            Run(FRAME);
        }

        static void PressUntil(KeyCode key, Func<bool> done)
        {
            // At most 40 presses, with 0.3 s of game time between them.
            for (int i = 0; !done(); i++)
            {
                Assert.True(i < 40, "still on " + Start().GetTopscreenName());
                Press(key);
                Run(0.3f);
            }
        }
    }
}
