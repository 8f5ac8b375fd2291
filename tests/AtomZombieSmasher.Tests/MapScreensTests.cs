using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SFML.Graphics;
using SFML.Window;
using TalnoNo;
using Xunit;

namespace AtomZombieSmasher.Tests
{
    /// <summary>
    /// The campaign map's screens, played through the map: the Combat Zeppelin's briefing when it reaches the chosen
    /// territory (AssaultConfirm/OperationConfirm) and the pause menu's save and quit.
    /// </summary>
    // The game keeps its state in statics (Assets.screenManager, Constants), so these run one at a time.
    [Collection("Game")]
    public class MapScreensTests : IDisposable
    {
        const float FRAME = 1f / 30f;

        readonly string configHome;
        readonly string oldConfigHome;

        static ScreenManager game;

        public MapScreensTests()
        {
            // The profile and its saves go under the user's settings folder; under Mono that is XDG_CONFIG_HOME.
            oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            configHome = Path.Combine(Path.GetTempPath(), "azs-mapscreens-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(configHome);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
            Directory.Delete(configHome, true);
        }

        [Fact]
        public void ConfirmedAssaultStartsTheCityMissionOnTheChosenTerritory()
        {
            StartGame();
            GeoScape map = NewCampaign();
            int target = Outbreak(map, Constants.GAME_MAXZOMBIELEVEL);
            ContinueFromAutosave(map, target);

            RunUntil(() => game.GetTopscreenName() == "AssaultConfirm");
            Press(KeyCode.Return);

            CityScape city = Screens().OfType<CityScape>().Single();
            Assert.Equal(target, city.TerritoryIndex);
            Assert.Equal(MissionType.scorchedEarth, city.missiontype);
        }

        [Fact]
        public void CancelledEvacuationLeavesTheMapInTheZeppelinOrders()
        {
            StartGame();
            GeoScape map = NewCampaign();
            int target = Outbreak(map, 1);
            map = ContinueFromAutosave(map, target);
            Zeppelin zeppelin = map.player1.Zeppelins[0];
            Vector2 home = zeppelin.Position;

            RunUntil(() => game.GetTopscreenName() == "OperationConfirm");
            Press(KeyCode.N);
            RunUntil(() => game.GetTopscreenName() == "GeoScape");
            Run(0.5f);

            Assert.False(game.IsScreenInStack("CityScape"));
            Assert.Equal(-1, map.currentAssaultTerritory);
            Assert.True(zeppelin.IsInOrderMode);
            Assert.Equal(home.X, zeppelin.Position.X, 3);
            Assert.Equal(home.Y, zeppelin.Position.Y, 3);
        }

        [Fact]
        public void SaveAndQuitWritesACampaignThatLoadsBackIntoTheMap()
        {
            StartGame();
            GeoScape map = NewCampaign();
            int outbreak = Outbreak(map, 1);
            map.Territories[outbreak].SetZombieBase(true);
            map.Territories[outbreak].SetResearchLab(3, 4); // as the Laboratory and the Artillery are built
            map.Territories[outbreak].SetArtyLocation(5, 6);
            // Besides the outbreak, each territory keeps its index, zombie base, lab and artillery.
            Func<Territory, string> held = t => string.Join(" ", t.TerritoryIndex, t.IsZombieBase,
                t.LabLocations?[0].X, t.LabLocations?[0].Y, t.ArtyLocations?[0].X, t.ArtyLocations?[0].Y);
            string[] started = map.Territories.Select(held).ToArray();
            map = ContinueFromAutosave(map, -1);
            Run(1f); // the menu bar rolls down

            Press(KeyCode.Escape);
            Assert.Equal("PauseMenu", game.GetTopscreenName());
            Click("SAVE & QUIT");
            Press(KeyCode.Return); // "GAME SAVED"
            Assert.Equal("TitleScreen", game.GetTopscreenName());

            StorageManager.ContinueCampaign(map.SaveFilename + StorageManager.SAVESUFFIX);

            GeoScape loaded = Assert.IsType<GeoScape>(Screens().Last());
            Assert.Equal(map.SaveFilename, loaded.SaveFilename);
            Assert.Equal(map.player1.Name, loaded.player1.Name);
            Assert.Equal(1, loaded.Territories[outbreak].ZombieLevel);
            Assert.Equal(started, loaded.Territories.Select(held));
        }

        [Fact]
        public void ASaveHoldingATypeTheGameNeverWritesDoesNotLoad()
        {
            StartGame();
            Play.NewProfile("Commander");
            string folder = Path.Combine(StorageManager.GetSettingsDirectory(), StorageManager.PROFILEDIR, "Commander");
            using (FileStream file = File.Create(Path.Combine(folder, "stranger" + StorageManager.SAVESUFFIX)))
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file, new StrangerSave());

            Assert.Null(StorageManager.LoadCampaignData("stranger" + StorageManager.SAVESUFFIX));
        }

        [Serializable]
        class StrangerSave : CampaignData { }

        /// <summary>
        /// Starts the game as Program.Go and LoadScreen do (the window and the assets once).
        /// </summary>
        static void StartGame()
        {
            game = GameHarness.Start();
            Constants.InitializeVariables();
        }

        /// <summary>
        /// A new profile and campaign, as NameCertificate makes them.
        /// </summary>
        static GeoScape NewCampaign()
        {
            Play.NewProfile("Commander");

            game.KillAllScreens();
            GeoScape map = new GeoScape(null, Constants.DEFAULTVICTORYPOINTS, new bool[Constants.MAXMODIFIERS]);
            game.AddScreen(map);
            return map;
        }

        /// <summary>
        /// Raises an outbreak in a territory other than the home base, as the debug key of the map does.
        /// </summary>
        static int Outbreak(GeoScape map, int level)
        {
            int index = Array.FindIndex(map.Territories, t => !t.IsHumanBase && t.ZombieLevel <= 0);
            map.Territories[index].IncreaseZombieLevel(level);
            map.Territories[index].SetPopulation(Constants.CITYPOPULATIONS[level]);
            return index;
        }

        /// <summary>
        /// Saves the map as the Combat Zeppelin does when a territory is clicked (or with none chosen yet) and
        /// continues that campaign, as the title screen does: the map opens in the zeppelin's step.
        /// </summary>
        static GeoScape ContinueFromAutosave(GeoScape map, int target)
        {
            map.currentAssaultTerritory = target;
            map.AutosaveGame(null, null);
            StorageManager.ContinueCampaign(map.SaveFilename + StorageManager.AUTOSAVEPREFIX + StorageManager.SAVESUFFIX);
            return Assert.IsType<GeoScape>(Screens().Last());
        }

        static List<Screen> Screens()
        {
            FieldInfo screens = typeof(ScreenManager).GetField("screens", BindingFlags.NonPublic | BindingFlags.Instance);
            return (List<Screen>)screens.GetValue(game);
        }

        static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += FRAME)
                game.Update(FRAME);
        }

        static void RunUntil(Func<bool> done)
        {
            for (float t = 0; !done(); t += FRAME)
            {
                Assert.True(t < 10f, "timed out on " + game.GetTopscreenName());
                game.Update(FRAME);
            }
        }

        /// <summary>
        /// A key press, once the top screen takes input.
        /// </summary>
        static void Press(KeyCode key)
        {
            RunUntil(() => Screens().Last().Transition >= 1f);
            game.App.Input.SetKey(key, true);
            game.Update(FRAME);
            game.App.Input.SetKey(key, false);
            game.Update(FRAME);
        }

        /// <summary>
        /// A left click on the named button of the top menu screen.
        /// </summary>
        static void Click(string name)
        {
            RunUntil(() => Screens().Last().Transition >= 1f);
            Screen menu = Screens().Last();
            MenuButton[] buttons = (MenuButton[])menu.GetType().GetProperty("menubuttons").GetValue(menu, null);
            MenuButton button = buttons.Single(b => b.name == name);

            game.App.Input.SetMousePosition(button.PositionX, button.PositionY);
            game.App.Input.SetMouseButton(MouseButton.Left, true);
            game.Update(FRAME);
            game.App.Input.SetMouseButton(MouseButton.Left, false);
            game.Update(FRAME);
        }
    }
}
