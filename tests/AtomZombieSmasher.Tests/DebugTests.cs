/*
 * Drives the running game with simulated keys, text and mouse. It tests the global hotkeys, the
 * debug menu's number keys and buttons, and console cheats on the map and in a city. The
 * constructor makes a fresh profile. Dispose kills every screen, runs one frame, hides the console
 * and deletes that profile. The debug features are reached inside Play.FullGame, and the demo
 * refusal is checked outside it. Tests that change Constants, options or files restore them in
 * finally blocks, since that static state is shared across the "Game" collection.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using SFML.Window;
using TalnoNo;
using Xunit;
using static AtomZombieSmasher.Tests.GameHarness;

namespace AtomZombieSmasher.Tests
{
    /// <summary>
    /// The keys ScreenManager answers on every screen (Alt+Enter, Ctrl+F11, the console's Ctrl keys), the debug menu's
    /// buttons and number keys, and the cheats the shown console opens on the map and in a city.
    /// </summary>
    [Collection("Game")]
    public class DebugTests : IDisposable
    {
        readonly ScreenManager game = Start();
        /// <summary>
        /// Kept so Dispose can delete it; profiles made inside FullGame are deleted by their own
        /// tests through Constants.profileData.name.
        /// </summary>
        readonly string profile;

        public DebugTests()
        {
            profile = Play.NewProfile();
        }

        public void Dispose()
        {
            game.KillAllScreens();
            Run(FRAME);
            game.console.SetShow(false);
            Play.DeleteProfile(profile);
        }

        [Fact]
        public void AltEnterSwitchesFullscreenAndTheConsoleKeysScrollAndClearIt()
        {
            // The title screen is shown first, so the keys are checked where no game screen
            // handles them itself.
            Play.Title();
            Play.Chord(KeyCode.LAlt, KeyCode.Return);
            Assert.Equal(Styles.Fullscreen, game.App.Style);
            Play.Chord(KeyCode.LAlt, KeyCode.Return);
            Assert.NotEqual(Styles.Fullscreen, game.App.Style);

            game.console.AddMessage("zed sighted");
            Play.Chord(KeyCode.LControl, KeyCode.Down);
            // One Ctrl+Down scrolls the console by 150, from 0 to -150, and Ctrl+Up brings it back
            // to 0.
            Assert.Equal(-150, Field(game.console, "offset"));
            Play.Chord(KeyCode.LControl, KeyCode.Up);
            Assert.Equal(0, Field(game.console, "offset"));
            Play.Chord(KeyCode.LControl, KeyCode.C);
            // With a message added, Ctrl+C is checked by currentIndex falling back to 0.
            Assert.Equal(0, Field(game.console, "currentIndex"));
        }

        [Fact]
        public void DebugMenuOpensInTheFullGameOnlyAndItsKeysAndButtonsRunItsTools()
        {
            Play.Title();
            // Outside FullGame, Ctrl+F11 shows a "LOCKED IN DEMO" popup instead of the menu;
            // Escape closes it.
            Play.Chord(KeyCode.LControl, KeyCode.F11);
            Assert.Equal("LOCKED IN DEMO", Field(Top(), "displayTitle"));
            Press(KeyCode.Escape);

            Play.FullGame(() =>
            {
                // The path is resolved against the current directory before the try, so the
                // finally block can delete the folder whatever fails.
                string modculler = Path.GetFullPath("modculler");
                try
                {
                    Play.NewProfile();
                    Play.Chord(KeyCode.LControl, KeyCode.F11);
                    Screen menu = Top();
                    Assert.Equal("DebugMenu", menu.GetType().Name);
                    // Opening the debug menu turns the console's messages on.
                    Assert.True(game.console.ShowMessages);

                    Press(KeyCode.Num4);                                  // comic file listing
                    Assert.Contains("intro.txt", (string[])Field(menu, "comicfilenames"));
                    Press(KeyCode.Num3);                                  // a comic by its name
                    Play.Type("intro");
                    Press(KeyCode.Return);
                    RunUntil(() => game.GetTopscreenName() == "ComicScreen");
                    Assert.Equal("intro", Field(Top(), "comicFilename"));
                    Press(KeyCode.Escape);
                    foreach (var tool in new[] { Tuple.Create(KeyCode.Num5, "FontViewer"), Tuple.Create(KeyCode.Num7, "ImagePopup"), Tuple.Create(KeyCode.Num9, "Zedpedia") })
                    {
                        Press(tool.Item1);
                        Assert.Equal(tool.Item2, game.GetTopscreenName());
                        Press(KeyCode.Escape);
                        // Each tool is closed and the menu must be on top again before the next
                        // key, so that key reaches the menu.
                        RunUntil(() => Top() == menu);
                    }

                    Press(KeyCode.Num0);                                  // input test
                    // The key is held only after the input test screen has fully transitioned in.
                    RunUntil(() => Top().Transition >= 1f);
                    game.App.Input.SetKey(KeyCode.Q, true);
                    // A held key and a text-entered event are both sent: the first shows in
                    // keyboardState, the second in unicode.
                    game.App.PostTextEntered("q");
                    Run(FRAME);
                    Assert.True(((bool[])Field(Top(), "keyboardState"))[(int)KeyCode.Q]);
                    Assert.Equal("q", Field(Top(), "unicode"));
                    game.App.Input.SetKey(KeyCode.Q, false);
                    Press(KeyCode.Escape);

                    // a mod that differs from the example in its start year: reload, diff, cull
                    StorageManager.CreateExampleMod();
                    string mod = StorageManager.GetModFullPath("zed_party");
                    Directory.CreateDirectory(mod);
                    string manifest = File.ReadAllText(Path.Combine(StorageManager.GetModFullPath("example_mod"), StorageManager.MODFILE));
                    // The mod copies the example manifest with only START_YEAR changed from 1961
                    // to 1970, so the diff should show exactly that one key.
                    File.WriteAllText(Path.Combine(mod, StorageManager.MODFILE), manifest.Replace("START_YEAR 1961", "START_YEAR 1970"));
                    // With the loaded mod name set, the reload on Num8 reads zed_party's manifest.
                    Constants.loadedModName = "zed_party";
                    Press(KeyCode.Num8);                                  // reload Manifest file
                    Assert.Equal(1970, Constants.START_YEAR);

                    Play.Click("Mod Diff");
                    Screen diff = Top();
                    RunUntil(() => Field(diff, "displayValues") != null);
                    // Single fails unless exactly one entry differs.
                    object changed = ((IEnumerable)Field(diff, "displayValues")).Cast<object>().Single();
                    Assert.Equal("START_YEAR", Field(changed, "key"));
                    Assert.Equal(1961, Convert.ToInt32(Field(changed, "originalValue")));
                    Press(KeyCode.Escape);

                    Directory.CreateDirectory(modculler);
                    // The two files share START_YEAR 1970 and differ only in DEFAULTVICTORYPOINTS;
                    // after culling, only two.txt is left.
                    File.WriteAllText(Path.Combine(modculler, "one.txt"), "START_YEAR 1970\nDEFAULTVICTORYPOINTS 6000\n");
                    File.WriteAllText(Path.Combine(modculler, "two.txt"), "START_YEAR 1970\nDEFAULTVICTORYPOINTS 7000\n");
                    Play.Click("Mod culler");
                    Assert.Equal(new[] { "two.txt" }, Directory.GetFiles(modculler).Select(Path.GetFileName));
                    Press(KeyCode.Escape);

                    RunUntil(() => Top() == menu);
                    // On the debug menu Ctrl+C marks the campaign completed and unlocks comics
                    // such as "vignette".
                    Play.Chord(KeyCode.LControl, KeyCode.C);              // every comic and the campaign's rewards
                    Assert.True(Constants.profileData.hasCompletedCampaign);
                    Assert.Contains("vignette", Constants.profileData.comicsUnlocked);
                    // Num6 leaves the menu for the title screen.
                    Press(KeyCode.Num6);
                    RunUntil(() => game.GetTopscreenName() == "TitleScreen");
                }
                finally
                {
                    if (Directory.Exists(modculler))
                        Directory.Delete(modculler, true);
                    Play.DeleteProfile(Constants.profileData.name);
                    StorageManager.DeleteFolder(Path.Combine(StorageManager.MODDIR, "zed_party"));
                    // The mod name is cleared and the default manifest reloaded, so START_YEAR and
                    // the other constants are back for later tests.
                    Constants.loadedModName = null;
                    Constants.GetManifestDictionary(null);
                    Constants.InitializeVariables();
                }
            });
        }

        [Fact]
        public void DebugMenuStartsAMapAndACityWhoseConsoleCheatsWork()
        {
            Play.FullGame(() =>
            {
                Play.NewProfile();
                Play.Title();
                Play.Chord(KeyCode.LControl, KeyCode.F11);
                Press(KeyCode.Num1);                                      // new geoscape
                RunUntil(() => game.GetTopscreenName() == "GeoScape");
                GeoScape map = (GeoScape)Top();
                // Return is held on every fourth 0.1 s update and released on the others, giving
                // separate presses. The loop stops when activeMode is 3, failing after 300 updates
                // (30 s of game time).
                for (int i = 0; (int)Field(Field(map, "geoControlbox"), "activeMode") != 3; i++)
                {
                    Assert.True(i < 300, "the map never reached the zeppelin's orders");
                    game.App.Input.SetKey(KeyCode.Return, i % 4 == 0);   // past the month's card to the zeppelin's orders
                    game.Update(0.1f);
                }
                game.App.Input.SetKey(KeyCode.Return, false);
                // The first territory that is not a human base and has no zombies.
                int target = Array.FindIndex(map.Territories, t => !t.IsHumanBase && t.ZombieLevel <= 0);
                Point capital = map.Territories[target].CapitalPosition;
                Action aim = () =>
                {   // the camera may still glide: aim at the capital until the map hovers it
                    RunUntil(() =>
                    {
                        SFML.Graphics.Vector2 spot = Helpers.GetCoordsFromWorld(capital.X * Constants.TILESIZE, capital.Y * Constants.TILESIZE);
                        game.App.Input.SetMousePosition((int)spot.X, (int)spot.Y);
                        return map.HoverTerritory == target;
                    });
                };

                aim();
                // Ctrl+Z over the hovered territory raises its zombie level from 0 to 1; with
                // Shift held, it lowers it back to 0.
                Play.Chord(KeyCode.LControl, KeyCode.Z);
                Assert.Equal(1, map.Territories[target].ZombieLevel);
                aim();
                game.App.Input.SetKey(KeyCode.LShift, true);
                Play.Chord(KeyCode.LControl, KeyCode.Z);
                game.App.Input.SetKey(KeyCode.LShift, false);
                Assert.Equal(0, map.Territories[target].ZombieLevel);
                // Ctrl+X on the map counts the territory as taken and puts the map into refugee
                // placement, with the player's HumanScore at 6.
                Play.Chord(KeyCode.LControl, KeyCode.X);                  // taken as if by a mission: its refugees to place
                Assert.Equal("refugeeSelection", Field(map, "geoscapeState").ToString());
                Assert.Equal(6, map.player1.HumanScore);

                Play.Chord(KeyCode.LControl, KeyCode.F11);
                Press(KeyCode.Num2);                                      // new cityscape
                RunUntil(() => game.GetTopscreenName() == "CityScape");
                Screen city = Top();
                RunUntil(() => game.GetTopscreenName() == "YesNoPopup");
                // N declines the popup so the city starts with no units placed before Ctrl+X gives
                // the victory state.
                Press(KeyCode.N);                                         // "RE-USE LAST POSITIONS?"
                Play.Chord(KeyCode.LControl, KeyCode.X);
                Assert.Equal("victory", Field(city, "cityScapeState").ToString());
                Play.DeleteProfile(Constants.profileData.name);
            });
        }

        [Fact]
        public void ShowDemoModeFromTheDebugMenuGivesTheTitleItsPaxButtonWhichStartsACampaign()
        {
            // Saved because the debug button flips this option, and the finally block puts it
            // back.
            bool pax = Constants.optionsData.IsPaxDemo;
            try
            {
                Play.FullGame(() =>
                {
                    Play.Title();
                    Play.Chord(KeyCode.LControl, KeyCode.F11);
                    Play.Click("Toggle ShowDemo mode");
                });
                // After FullGame returns, the title screen must show the button that the option
                // added.
                RunUntil(() => game.GetTopscreenName() == "TitleScreen");
                Play.Click("Play Demo Mode Demo");
                RunUntil(() => game.GetTopscreenName() == "GeoScape");
                // The campaign runs under the profile made in the constructor.
                Assert.Equal(profile, ((GeoScape)Top()).player1.Name);
            }
            finally
            {
                Constants.optionsData.IsPaxDemo = pax;
                Constants.InitializeVariables();
            }
        }
    }
}
