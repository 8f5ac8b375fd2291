/*
 * Drives the title screen's menu buttons on a game started by the harness, clicking, typing and
 * pressing keys on the window's input, then checking the screen on top, often by reading its
 * private fields by name. The constructor gives each test a new profile, and Dispose deletes it
 * after emptying the screen stack and running one frame. Many tests first show that a button
 * answers with the demo's lock popup, then repeat the same clicks inside Play.FullGame, where the
 * locked screen does open. Tests that change Constants or options put them back in finally blocks,
 * because that state is static and the next test sees it.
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
    /// The title screen's jobs, each opened by its button and played with the window's input, grouped by the screen
    /// that does them (credits, bug report, profiles, resolution, players and the Tab reset are in TitleScreenTests).
    /// </summary>
    [Collection("Game")]
    public class TitleMenuTests : IDisposable
    {
        /// <summary>
        /// Start comes from the static import of GameHarness. Field initialisers run before the
        /// constructor body, so the game exists before NewProfile is called.
        /// </summary>
        readonly ScreenManager game = Start();
        readonly string profile;

        public TitleMenuTests()
        {
            // xUnit builds a new instance of the class for each test, so every test gets a profile
            // of its own.
            profile = Play.NewProfile();
        }

        public void Dispose()
        {
            // The stack is emptied and one frame is run before the profile is deleted, so the next
            // test starts from a game with no screens.
            game.KillAllScreens();
            Run(FRAME);
            Play.DeleteProfile(profile);
        }

        [Fact]
        public void ContinueLoadsTheNewestReadableSaveAndAModdedOneLoadsItsModFirst()
        {
            // The new profile has no saves yet, so Continue has nothing to load and its button is
            // inactive.
            Assert.False(Play.Button(Play.Title(), "Continue campaign").active);

            Play.FullGame(() =>
            {
                // This is a second profile inside the full-game run; the finally block below
                // deletes it.
                string name = Play.NewProfile();
                StorageManager.CreateExampleMod();
                Constants.loadedModName = "example_mod";   // as the mod manager leaves it
                // The save is written while loadedModName is set, so it is stored as a modded
                // save. Clearing the name straight after means Continue must bring the mod back by
                // itself.
                GeoScape saved = SavedCampaign();
                Constants.loadedModName = null;
                // This unreadable file is dated a minute ahead so it is the newest save in the
                // folder. Continue must pass over it and load the real campaign.
                string broken = Path.Combine(StorageManager.GetSettingsDirectory(), StorageManager.PROFILEDIR, name, "Broken.sav");
                File.WriteAllText(broken, "not a campaign");
                File.SetLastWriteTime(broken, DateTime.Now.AddMinutes(1));
                try
                {
                    Play.Title();
                    Play.Click("Continue campaign");
                    // A modded save asks before loading, and Y accepts.
                    Assert.Equal("MODDED SAVEGAME", Field(Top(), "displayTitle"));
                    Press(KeyCode.Y);

                    // The loaded map is the saved campaign, not Broken.sav.
                    Assert.Equal(saved.SaveFilename, ((GeoScape)Top()).SaveFilename);
                    Assert.True(Constants.GetManifestDictionary(Constants.loadedModName));   // what F12 and saving read
                }
                finally
                {
                    // Both mod fields are cleared, the manifest is read for null and the constants
                    // are reinitialised, so later tests run unmodded.
                    Play.DeleteProfile(name);
                    Constants.loadedModName = Constants.loadedModPath = null;
                    Constants.GetManifestDictionary(null);
                    Constants.InitializeVariables();
                }
            });
        }

        [Fact]
        public void NewCampaignStartsWithItsVictoryPointsAndModifiersWhichTheDemoLocks()
        {
            // In the demo, index 1 brings up the lock popup. After N, the typed 1234 does not take
            // effect: the next screen keeps the default victory points and sets no modifiers.
            Play.Title();
            Play.Click("New campaign");
            Play.Click(Constants.CAMPAIGNMODIFIERNAMES[1]);
            Assert.Equal("LOCKED IN DEMO", Field(Top(), "displayTitle"));
            Press(KeyCode.N);
            Play.Type("1234");
            Play.Click("START");
            Assert.Equal(Constants.DEFAULTVICTORYPOINTS, Field(Top(), "maxVictoryPoints"));
            Assert.DoesNotContain(true, (bool[])Field(Top(), "gamemodifiers"));

            Play.FullGame(() =>
            {
                Play.Title();
                Play.Click("New campaign");
                Play.Click(Constants.CAMPAIGNMODIFIERNAMES[1]);   // hardcore, then casual instead
                Play.Click(Constants.CAMPAIGNMODIFIERNAMES[2]);
                Play.Click(Constants.CAMPAIGNMODIFIERNAMES[4]);
                // Index 1 and then 2 leave only casual set, and 4 adds llamas. The check below
                // lists the set indices in ascending order, which should be exactly those two.
                Play.Type("1234");
                // Return starts the campaign just as the START button does.
                Press(KeyCode.Return);
                GeoScape full = ThroughLogoAndComic();
                Assert.Equal(1234, full.player1.MaxVictoryPoints);
                Assert.Equal(new[] { (int)CampaignModifier.casual, (int)CampaignModifier.llamas },
                    Enumerable.Range(0, Constants.MAXMODIFIERS).Where(i => full.player1.GameModifiers[i]));
            });
        }

        [Fact]
        public void KringleJammerEmbarksOnTheFullGameAndRunsItsCity()
        {
            // In the demo, EMBARK brings up the lock popup, while the Atom Dev Kringle button
            // still opens a text screen.
            Play.Title();
            Play.Click("New campaign");
            Play.Click("KringleJammer");
            Play.Click("EMBARK ON ROAD OF RAMPAGE");
            Assert.Equal("LOCKED IN DEMO", Field(Top(), "displayTitle"));
            Press(KeyCode.N);
            Play.Click("Atom Dev Kringle");
            Assert.Equal("TextScreen", game.GetTopscreenName());
            Press(KeyCode.Escape);

            // zedtips is saved before the full-game run and put back afterwards, so whatever the
            // city run does to it never reaches later tests.
            bool tips = Constants.optionsData.zedtips;
            Play.FullGame(() =>
            {
                Play.Click("EMBARK ON ROAD OF RAMPAGE");
                RunUntil(() => game.GetTopscreenName() == "ZombieZoo");
                // Thirty updates of 0.1 seconds run three seconds of the city, after which
                // ZombieZoo must still be on the stack.
                for (int i = 0; i < 30; i++)
                    game.Update(0.1f);
                Assert.True(game.IsScreenInStack("ZombieZoo"));
            });
            Constants.optionsData.zedtips = tips;
        }

        [Fact]
        public void ExtrasShowTheUnlockedComicsTheNotesAndTheEpilogueOnceTheCampaignIsWon()
        {
            Play.Title();
            Play.Click("Extras");
            Assert.Equal("LOCKED IN DEMO", Field(Top(), "displayTitle"));
            Press(KeyCode.N);

            Play.FullGame(() =>
            {
                // NewProfile makes this profile current, which is why the end of the block deletes
                // it by Constants.profileData.name.
                Play.NewProfile();
                Play.Title();
                Play.Click("Extras");
                // Only comic 1 is unlocked on a new profile.
                Assert.True(Play.Button(Top(), "1").active);         // intro, the comic a profile starts with
                Assert.False(Play.Button(Top(), "2").active);
                Play.Click("1");
                Assert.Equal("ComicScreen", game.GetTopscreenName());
                Press(KeyCode.Escape);
                Play.Click("Epilogue");
                Assert.Equal("LOCKED", Field(Top(), "displayTitle"));
                Press(KeyCode.Escape);

                // The Epilogue shows LOCKED until the profile has completed a campaign. Once it
                // has, the same button opens the comic named "end".
                Constants.profileData.hasCompletedCampaign = true;
                Play.Click("Epilogue");
                Assert.Equal("end", Field(Top(), "comicFilename"));
                Press(KeyCode.Escape);
                Play.Click("Atom Dev Zombie");
                Assert.Equal("ATOM DEV ZOMBIE", Field(Top(), "displayTitle"));
                Press(KeyCode.Escape);

                Play.Click("Version history");
                Assert.Equal("Version 1.953 changelog", Field(Top(), "title"));
                // Play.NoBrowser makes the link answer with a popup, and ClickedLink returns that
                // popup's text.
                Play.NoBrowser(() => Assert.Equal("Please visit our site at: http://game-studio.example/game/help.htm",
                    ClickedLink(Play.Button(Top(), "VIEW PREVIOUS CHANGELOGS"))));
                Press(KeyCode.Escape);
                Play.Click("Behind the Scenes");
                Play.NoBrowser(() => Assert.Equal("Read this entry at: http://studio.example/news",
                    ClickedLink(Play.Button(Top(), "Notes from the studio"))));
                Press(KeyCode.Escape);
                Play.DeleteProfile(Constants.profileData.name);
            });
        }

        [Fact]
        public void OptionsKeepTheVolumesAndSwitchesChosenAndSaveThem()
        {
            // The current options are kept aside, then reset to a known state: 1024x768, windowed,
            // no v-sync, one player. The finally block restores the saved copy to both disk and
            // memory.
            OptionsData options = Constants.optionsData;
            Constants.optionsData = StorageManager.LoadOptions();
            Constants.optionsData.VideoWidth = 1024;
            Constants.optionsData.VideoHeight = 768;
            Constants.optionsData.fullscreen = false;
            Constants.optionsData.vsync = false;
            Constants.optionsData.playerCount = 1;
            try
            {
                Play.Title();
                Play.Click("Options");
                // Dragging to 0 gives a sound volume of 0, and dragging to 1 gives a music volume
                // of 100, as checked below.
                Slide(Play.Button(Top(), "Sound volume"), 0f);
                Slide(Play.Button(Top(), "Music volume"), 1f);
                // The first click makes the window fullscreen and the second turns it back, so the
                // saved value is false.
                Play.Click("Fullscreen");
                Assert.Equal(Styles.Fullscreen, game.App.Style);
                Play.Click("Fullscreen");
                Play.Click("V-sync");
                Assert.True(game.App.VerticalSync);
                Play.Click("ADD/REMOVE PLAYERS");
                Play.Click("ADD PLAYER");
                Play.Click("DONE");
                // DONE on the players screen returns to OptionsMenu only after a transition, so
                // the test waits before clicking that screen's DONE.
                RunUntil(() => game.GetTopscreenName() == "OptionsMenu");
                Play.Click("DONE");

                OptionsData saved = StorageManager.LoadOptions();
                Assert.Equal(0, saved.soundVolume);
                Assert.Equal(100, saved.musicVolume);
                Assert.False(saved.fullscreen);
                Assert.True(saved.vsync);
                Assert.Equal(2, saved.playerCount);
                // After the last Fullscreen click the window style is no longer Fullscreen.
                Assert.NotEqual(Styles.Fullscreen, game.App.Style);
            }
            finally
            {
                StorageManager.SaveOptions(options);
                Constants.optionsData = options;
                // The window is rebuilt from the restored options.
                game.ChangeAppWindow(false, null);
            }
        }

        [Fact]
        public void FileManagerRenamesShowsDeletesAndLoadsSaves()
        {
            GeoScape saved = SavedCampaign();
            string folder = Path.Combine(StorageManager.GetSettingsDirectory(), StorageManager.PROFILEDIR, profile);
            // The autosave file is named SaveFilename plus "autosave.sav". Copying it as
            // Second.sav leaves two saves, so one is still there after the delete.
            File.Copy(Path.Combine(folder, saved.SaveFilename + "autosave.sav"), Path.Combine(folder, "Second.sav"));
            Play.Title();
            Play.Click("File manager");

            // The file list shows the autosave as its save name plus AUTOSAVEPREFIX.
            Play.Click(saved.SaveFilename + StorageManager.AUTOSAVEPREFIX);
            Play.Click("RENAME");
            Play.Type("Renamed");
            Play.Click("OK");
            Assert.True(File.Exists(Path.Combine(folder, "Renamed.sav")));
            // Space shows the selected save's details, with the new name in capitals and its
            // victory points.
            Press(KeyCode.Space);
            Assert.Equal("RENAMED", Field(Top(), "displayTitle"));
            Assert.Contains("Your victory points: 0 / " + Constants.DEFAULTVICTORYPOINTS, (string)Field(Top(), "displayString"));
            Press(KeyCode.Escape);
            // Delete removes the selected save, which is Renamed.sav at this point.
            Press(KeyCode.Delete);
            Assert.False(File.Exists(Path.Combine(folder, "Renamed.sav")));

            Play.Click("LOAD");                                          // the one left is selected
            // Second.sav is a copy of the same campaign, so loading it gives the saved map's
            // SaveFilename.
            Assert.Equal(saved.SaveFilename, ((GeoScape)Top()).SaveFilename);
        }

        [Fact]
        public void QuitShowsTheDemoSalesSplashFirstAndMaybeLaterClosesTheWindow()
        {
            Play.Title();
            Play.Click("Quit");
            // In the demo, the first Quit shows a sales splash. Escape returns to the title, and
            // MAYBE LATER on the second Quit closes the window.
            Assert.Equal("DemoSplash", game.GetTopscreenName());
            Press(KeyCode.Escape);
            RunUntil(() => game.GetTopscreenName() == "TitleScreen");
            Play.Click("Quit");
            Play.Click("MAYBE LATER");
            Assert.False(game.App.IsOpened());
            // The window is rebuilt so later tests have one.
            game.ChangeAppWindow(false, null);
        }

        [Fact]
        public void MoreGamesTakesTheStudioLinkFromItsListAndNamesEachPageWhenNoBrowserOpensIt()
        {
            Play.Title();
            Play.Click("More games");
            Screen more = Top();
            MenuButton site = ((MenuButton[])Field(more, "menuButtons"))[0];
            // The first site button gets its link only after some frames, so the test waits for it
            // before clicking.
            RunUntil(() => site.parameterStr2 == "http://studio.example/");
            Play.NoBrowser(() =>
            {
                Assert.Equal("Visit http://studio.example/ for more details!", ClickedLink(site));
                Assert.Equal("Visit http://store.steampowered.com/app/55000 for more details!",
                    ClickedLink(((MenuButton[])Field(more, "steamButtons"))[0]));
                Assert.Equal("Visit studio.example for more details!", ClickedLink(((MenuButton[])Field(more, "gamebuttons"))[1]));
            });
            Press(KeyCode.Escape);
            RunUntil(() => game.GetTopscreenName() == "TitleScreen");
        }

        [Fact]
        public void TitleLinksNameTheirPageWhenNoBrowserOpensItAndTheSocialIconsLeaveFullscreen()
        {
            Screen title = Play.Title();
            MenuButton[] credits = (MenuButton[])Field(title, "creditButtons");
            Play.NoBrowser(() =>
            {
                Assert.Equal("Visit us at " + Resources.VolcanicsSite, ClickedLink(credits[0]));
                Assert.Equal("Visit us at " + Resources.BennySite, ClickedLink(credits[1]));
                Assert.Equal("Visit us at " + Resources.TeltavelSite, ClickedLink(credits[2]));
                Assert.Equal("Visit us at " + Resources.TeltavelSite, ClickedLink(Play.Button(title, "Unlock Full Game")));

                Constants.optionsData.fullscreen = true;
                game.ChangeAppWindow(false, null);
                try
                {
                    // Social button 1 is clicked while fullscreen. It must switch both the option
                    // and the window style back to windowed, and leave the title screen on top.
                    Click(((MenuButton[])Field(Field(title, "socialManager"), "socialButtons"))[1]);
                    Assert.False(Constants.optionsData.fullscreen);
                    Assert.NotEqual(Styles.Fullscreen, game.App.Style);
                    Assert.Same(title, Top());
                }
                finally
                {
                    Constants.optionsData.fullscreen = false;
                    game.ChangeAppWindow(false, null);
                }
            });
        }

        /// <summary>Clicks a link and closes the popup it answers with, returning the popup's text as one line.</summary>
        string ClickedLink(MenuButton link)
        {
            // Clicks are sent only once the top screen has fully transitioned on.
            RunUntil(() => Top().Transition >= 1f);
            Click(link);
            Screen popup = Top();
            Assert.Equal("Popup", popup.GetType().Name);
            Press(KeyCode.Escape);
            RunUntil(() => Top() != popup);
            // The popup text is split on spaces and newlines with empty pieces dropped, then
            // rejoined with single spaces, so "Visit\nthe  site" becomes "Visit the site".
            return string.Join(" ", ((string)Field(popup, "displayString")).Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>A new campaign on the map, saved there as the zeppelin saves it.</summary>
        static GeoScape SavedCampaign()
        {
            // The new map is created with the default victory points and every modifier off, then
            // autosaved into the current profile's folder.
            GeoScape map = new GeoScape(null, Constants.DEFAULTVICTORYPOINTS, new bool[Constants.MAXMODIFIERS]);
            map.AutosaveGame(null, null);
            return map;
        }

        /// <summary>After START: the logo and the intro comic skipped, the certificate passed with the profile.</summary>
        GeoScape ThroughLogoAndComic()
        {
            // The test waits for NewGameScreen before pressing Escape twice, then waits for
            // GeoScape to be on top.
            RunUntil(() => game.GetTopscreenName() == "NewGameScreen");
            Press(KeyCode.Escape);
            Press(KeyCode.Escape);
            RunUntil(() => game.GetTopscreenName() == "GeoScape");
            return (GeoScape)Top();
        }

        /// <summary>Drags a slider's knob to a point of its bar (0 left, 1 right).</summary>
        void Slide(MenuButton slider, float to)
        {
            // Each input change is followed by a frame, so the game sees the press at the knob,
            // the move and the release as separate steps. For example, with a bar at X 100 and
            // width 200, to = 1 releases at X 300.
            RunUntil(() => Top().Transition >= 1f);
            System.Drawing.Rectangle bar = ((SliderButton)slider).GetSliderBoundary();
            game.App.Input.SetMousePosition(slider.PositionX, slider.PositionY);
            Run(FRAME);
            game.App.Input.SetMouseButton(MouseButton.Left, true);
            Run(FRAME);
            game.App.Input.SetMousePosition(bar.X + (int)(to * bar.Width), slider.PositionY);
            Run(FRAME);
            game.App.Input.SetMouseButton(MouseButton.Left, false);
            Run(FRAME);
        }
    }
}
