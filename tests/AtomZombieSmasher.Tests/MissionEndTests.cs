/*
 * Drives city missions to each of their endings through the CityPlay helpers and checks what
 * follows. Each case sets a few Constants, starts a city, lets it run or blasts every Zed, and
 * reads the private victoryState and the report title. Where the player continues, it presses
 * through the report to the map and checks what was carried over: the score, the territory, the
 * campaign log, the control mode's XP and the saved profile. A defeat is conceded instead, and a
 * failed assault is retried on a fresh CityScape. The last case walks from the title screen into
 * KringleJammer's endless waves and through its game over back to the title.
 */
using System;
using System.Linq;
using SFML.Graphics;
using SFML.Window;
using TalnoNo;
using Xunit;
using static AtomZombieSmasher.Tests.GameHarness;

namespace AtomZombieSmasher.Tests
{
    /// <summary>
    /// The end of a city mission: the after-action report for each way it ends, the captured territory and the
    /// return to the map with the scores applied; and KringleJammer's endless city and its game over.
    /// </summary>
    [Collection("Game")]
    public class MissionEndTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so CityPlay.Begin runs before every test and
        /// Dispose's CityPlay.End runs after it, whether or not an assertion failed.
        /// </summary>
        public MissionEndTests() { CityPlay.Begin(); }

        public void Dispose() { CityPlay.End(); }

        [Fact]
        public void EvacuationEndsWhenNoCivilianIsLeftAndTheMapGetsTheScores()
        {
            // A rescue quota of one is met with the first civilian saved, so this run ends as an
            // evacuation success instead of the insufficientRescued defeat of the third test,
            // which leaves the quota as it is.
            Constants.RESCUEAMOUNT_DEFAULT = 1;
            // Thirty civilians is the figure checked later in the campaign log's "out of 30".
            Constants.CITYPOPULATIONS[1] = 30;
            CityScape city = CityPlay.Start(1, p => { });
            GeoScape map = city.OwnerGeoscape;
            World world = city.gameworld;
            CityPlay.StartAssault(city);
            CityPlay.FullSpeed();

            // Nothing is fired at the Zed here, so this ending comes with no human left and Zed
            // still standing, which the next two asserts pin down.
            RunUntil(() => city.cityState == CityScape.CityScapeState.victory);
            Assert.DoesNotContain(world.persons, p => p.IsHuman);
            Assert.Contains(world.persons, p => p.IsZombie);
            Assert.Equal(CityScape.VictoryState.allCiviliansGone, Field(city, "victoryState"));
            Assert.Equal("EVACUATION SUCCESS", CityPlay.Report(city));
            // Every later score, XP value, log line and profile stat is derived from this count,
            // so it is read before leaving the city.
            int rescued = city.PeopleRescued;

            // the right arrow is CONTINUE; the victory track counts the points in
            Run(2.5f);
            Press(KeyCode.Right);
            Assert.Equal("VictoryTrack", Top().GetType().Name);
            // Return is pressed again and again until the map is back on top, however many steps
            // the victory track takes to count the points.
            CityPlay.PressUntil(KeyCode.Return, () => Top() == map);

            // The score is the rescued count times the outbreak point modifier capped at 1, plus a
            // tenth of the count by integer division; with 25 rescued and a modifier of 1 or more
            // that is 25 + 2 = 27.
            Assert.Equal((int)(rescued * Math.Min(1, Constants.GAME_OUTBREAK_POINTMOD)) + rescued / 10, map.player1.HumanScore);
            Assert.Equal(0, map.Territories[city.TerritoryIndex].Population);
            // The map's state is compared by its name, through ToString.
            Assert.Equal("refugeeSelection", Field(map, "geoscapeState").ToString());
            Assert.Equal(1, map.player1.MissionCount);
            ControlMode heli = map.player1.controlmodes[0];
            Assert.Equal(1, heli.MissionCount);
            // The first control mode carries the mission: its XP is XPBONUSAMOUNTS[0] per rescued
            // civilian, cut to an int.
            Assert.Equal((int)(rescued * Constants.XPBONUSAMOUNTS[0]), heli.Xp);
            Assert.Contains(string.Format("Civilians rescued: {0} (out of 30)", rescued), map.player1.CampaignLog);
            // The stats are read back from storage, so ending the mission also saved the profile.
            ProfileData profile = StorageManager.LoadProfile("Commander");
            Assert.Equal(rescued, profile.stat_rescues);
            Assert.Equal(1, profile.stat_missions);
        }

        [Fact]
        public void EvacuationEndsWhenNoZedIsLeftWithTheCiviliansStillThereCountedAsRescued()
        {
            Constants.RESCUEAMOUNT_DEFAULT = 1;
            Constants.CITYPOPULATIONS[1] = 30;
            CityScape city = CityPlay.Start(1, p => { });
            World world = city.gameworld;
            CityPlay.StartAssault(city);

            // Every Zed is blasted right after the assault starts, so the mission ends with
            // civilians still in the streets.
            CityPlay.BlastAllZed(city);
            int left = world.persons.Count(p => p.IsHuman);
            RunUntil(() => city.cityState == CityScape.CityScapeState.victory);
            Assert.Equal(CityScape.VictoryState.allZombiesGone, Field(city, "victoryState"));
            Assert.Equal("ALL ZED DESTROYED", CityPlay.Report(city));
            // The humans counted before the end all count as rescued; the check is >= because some
            // may already have been rescued before the blast.
            Assert.True(city.PeopleRescued >= left);
        }

        [Fact]
        public void TooFewRescuedIsADefeatThatCanBeConceded()
        {
            // RESCUEAMOUNT_DEFAULT is not lowered here, so the quota is not reached and the ending
            // is a defeat.
            Constants.CITYPOPULATIONS[1] = 30;
            CityScape city = CityPlay.Start(1, p => { });
            GeoScape map = city.OwnerGeoscape;
            CityPlay.StartAssault(city);
            CityPlay.FullSpeed();

            RunUntil(() => city.cityState == CityScape.CityScapeState.victory);
            Assert.Equal(CityScape.VictoryState.insufficientRescued, Field(city, "victoryState"));
            Assert.Equal("ZED PREVAILS", CityPlay.Report(city));
            // The subtext gives the shortfall: with a quota of 5 and 2 rescued, it reads "You
            // needed to rescue 3 more civilians".
            Assert.Equal(string.Format("You needed to rescue {0} more civilians", Constants.RESCUEAMOUNT_DEFAULT - city.PeopleRescued),
                Field(Field(city, "cityVictoryScreen"), "subText"));

            // a defeat has no CONTINUE, nor its right arrow: CONCEDE gives the city up
            Run(2.5f);
            Press(KeyCode.Right);
            Assert.Same(city, Top());
            CityPlay.ReportButton(city, "CONCEDE");
            RunUntil(() => Top() == map);
            Assert.Contains("MISSION CONCEDED.", map.player1.CampaignLog);
            // Conceding scores nothing and leaves the territory as it was: 30 civilians and zombie
            // level 1.
            Assert.Equal(0, map.player1.HumanScore);
            Assert.Equal(30, map.Territories[city.TerritoryIndex].Population);
            Assert.Equal(1, map.Territories[city.TerritoryIndex].ZombieLevel);
        }

        [Fact]
        public void AssaultIsLostAtNightfallAndOnTheRetryDestroyingAllZedCapturesTheTerritory()
        {
            // The normal day length is kept so it can be put back for the retry; a five-second day
            // brings nightfall before the assault can clear the city.
            int daytime = Constants.DAYTIME_SECONDS;
            Constants.DAYTIME_SECONDS = 5;
            // At the top zombie level the mission is a scorchedEarth assault, which the next
            // assert confirms.
            CityScape city = CityPlay.Start(Constants.GAME_MAXZOMBIELEVEL, p => { });
            GeoScape map = city.OwnerGeoscape;
            Assert.Equal(MissionType.scorchedEarth, city.missiontype);
            Press(KeyCode.Return);
            RunUntil(() => city.cityState == CityScape.CityScapeState.victory);
            Assert.Equal(CityScape.VictoryState.scorchedEarthFail, Field(city, "victoryState"));
            Assert.Equal("ZED PREVAILS", CityPlay.Report(city));

            // The normal day is restored before the retry, so the second attempt is not cut short
            // the same way.
            Constants.DAYTIME_SECONDS = daytime;
            CityPlay.ReportButton(city, "CLICK HERE TO TRY AGAIN");
            // The retry builds a new CityScape; Single also proves that the failed one is no
            // longer among the screens.
            CityScape again = Screens().OfType<CityScape>().Single();
            Assert.NotSame(city, again);
            RunUntil(() => Top().GetType().Name == "YesNoPopup"); // "RE-USE LAST POSITIONS?"
            // N declines re-using the last positions, so the retry goes back through planning
            // before Return starts it.
            Press(KeyCode.N);
            RunUntil(() => Top() == again && again.cityState == CityScape.CityScapeState.planning);
            Press(KeyCode.Return);
            RunUntil(() => again.cityState == CityScape.CityScapeState.action);
            CityPlay.BlastAllZed(again);
            RunUntil(() => again.cityState == CityScape.CityScapeState.victory);
            Assert.Equal(CityScape.VictoryState.scorchedEarthVictory, Field(again, "victoryState"));
            Assert.Equal("ASSAULT SUCCESSFUL", CityPlay.Report(again));

            // The scientist count is taken before the reward, so the check below sees only the
            // assault's increase.
            int scientists = map.player1.Scientists;
            Run(2.5f);
            Press(KeyCode.Right);
            CityPlay.PressUntil(KeyCode.Return, () => Top().GetType().Name == "ImagePopup");
            Assert.Equal("TERRITORY CAPTURED!", Field(Top(), "displayTitle"));
            Press(KeyCode.Return);
            RunUntil(() => Top() == map);
            // A captured territory drops to zombie level 0, and the score equals the assault
            // reward exactly.
            Assert.Equal(0, map.Territories[again.TerritoryIndex].ZombieLevel);
            Assert.Equal(Constants.GAME_ASSAULT_VP_REWARD, map.player1.HumanScore);
            Assert.Equal(scientists + Constants.GAME_ASSAULTSCIENTISTREWARD, map.player1.Scientists);
        }

        [Fact]
        public void KringleJammerFromTheTitleScreenShootsBombsAndEndsInGameOver()
        {
            ScreenManager game = Start();
            // The zedtips option is kept for the finally block; owning the store in the test makes
            // the full-game menus reachable, and isDemo is worked out again from it.
            bool zedtips = Constants.optionsData.zedtips;
            TeltavelGameSDK.Store.SetOwnedForTest(true);
            Helpers.isDemo = Helpers.isDemoCheck();
            try
            {
                Constants.DAYTIME_SECONDS = 20;
                Play.NewProfile("Commander");
                game.KillAllScreens();
                game.AddScreen(NewScreen("TitleScreen"));
                // Buttons are found by name in the screens' private arrays, then clicked through
                // the harness.
                Click(((MenuButton[])Field(Top(), "menuButtons")).Single(b => b.name == "New campaign"));
                RunUntil(() => Top().GetType().Name == "CampaignSelector");
                Click((MenuButton)Field(Top(), "kringleButton"));
                RunUntil(() => Top().GetType().Name == "ZombieZoo_Splash");
                Click(((MenuButton[])Field(Top(), "buttons")).Single(b => b.name == "EMBARK ON ROAD OF RAMPAGE"));
                ZombieZoo first = Assert.IsType<ZombieZoo>(Top());
                Run(0.5f);
                // F9 swaps the running ZombieZoo for a new instance, as the NotSame check shows;
                // the rest of the test uses that one.
                Press(KeyCode.F9);
                ZombieZoo zoo = Assert.IsType<ZombieZoo>(Top());
                Assert.NotSame(first, zoo);
                World world = zoo.gameworld;

                // the sleigh's autocannon fires on the Zed under the mouse
                RunUntil(() => world.persons.Any(p => p.IsZombie));
                Point zed = world.persons.First(p => p.IsZombie).TilePosition;
                // The Zed's tile is scaled by TILESIZE to world units, then turned by
                // GetCoordsFromWorld into the point the mouse is moved to.
                Vector2 aim = Helpers.GetCoordsFromWorld(zed.X * Constants.TILESIZE, zed.Y * Constants.TILESIZE);
                game.App.Input.SetMousePosition((int)aim.X, (int)aim.Y);
                RunUntil(() => zoo.killcount_MG > 0);

                // two right-clicks lay a KringleBomb's line of presents
                zed = world.persons.First(p => p.IsZombie && !p.IsDead).TilePosition;
                int bombs = zoo.bombCount;      // a present picked up by the sleigh adds one
                CityPlay.ClickTile(zed.X, zed.Y, MouseButton.Right);
                CityPlay.ClickTile(zed.X + 4, zed.Y, MouseButton.Right);
                // Laying the line costs one bomb, checked at once, before a present could be
                // picked up again.
                Assert.Equal(bombs - 1, zoo.bombCount);
                RunUntil(() => zoo.killcount_Bomb > 0);

                // with every Zed of the wave dead the next one comes, and the day starts over
                CityPlay.BlastAllZed(zoo);
                // A waveIndex of 2 shows that clearing the first wave brought the next one.
                RunUntil(() => (int)Field(zoo, "waveIndex") == 2);

                // nightfall with Zed left, or the last citizen lost, ends the game; OK goes back to the splash, Esc to the title
                CityPlay.FullSpeed();
                RunUntil(() => Top().GetType().Name == "Popup");
                Assert.Equal("GAME OVER", Field(Top(), "displayTitle"));
                Assert.Contains("Wave reached: 2", (string)Field(Top(), "displayString"));
                // The kill total on the popup must match the zoo's own count at the moment the
                // popup is shown.
                Assert.Contains(string.Format("Zombies killed: {0}", zoo.killcount), (string)Field(Top(), "displayString"));
                Press(KeyCode.Return);
                RunUntil(() => Top().GetType().Name == "ZombieZoo_Splash");
                Press(KeyCode.Escape);
                Assert.Equal("TitleScreen", Top().GetType().Name);
            }
            finally
            {
                // The store, demo flag and zedtips option are put back even when an assertion
                // above failed, so later tests see the demo again.
                TeltavelGameSDK.Store.SetOwnedForTest(false);
                Helpers.isDemo = Helpers.isDemoCheck();
                Constants.optionsData.zedtips = zedtips;
            }
        }
    }
}
