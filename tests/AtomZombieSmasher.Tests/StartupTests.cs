using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using SFML.Window;
using TalnoNo;
using TeltavelGameSDK;
using Xunit;
using static AtomZombieSmasher.Tests.GameHarness;

namespace AtomZombieSmasher.Tests
{
    /// <summary>
    /// The program's start: Game1.Go with its command line, the loading screen (and Shift held at its end), the update
    /// screen, and the first run's logo, comic and certificate into a campaign, or the title screen once a profile is
    /// there.
    /// </summary>
    [Collection("Game")]
    public class StartupTests
    {
        /// <summary>
        /// Runs the real game as a child process, so its crash handler, network report and message
        /// boxes are all exercised for real.
        /// </summary>
        [Fact]
        public void CrashHandlerSendsTheReportWhenThePlayerSaysYes()
        {
            // the game started where there is no content/ fails to load and shows its crash dialog (xdotool answers it)
            string root = Play.TempFolder();
            // The server is given a site folder and a web folder under the temporary root; the
            // report is later looked for under web/reports.
            WebServer.StandInServer server = new WebServer.StandInServer(Path.Combine(root, "site"), Path.Combine(root, "web"));
            // It is started on port 0, and the port actually used is read back from Port for the
            // proxy setting.
            server.Start(0);
            // The game is run from the test output folder, but its working folder is the empty
            // temporary root, so there is no content/ there and loading the first texture fails.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "atomzombiesmasher.exe") + "\"");
            info.UseShellExecute = false;
            info.WorkingDirectory = root;
            info.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:" + server.Port;
            // A settings folder of its own keeps the child process away from the harness's
            // settings.
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(root, "config");
            using (Process crashed = Process.Start(info))
            {
                try
                {
                    string reports = Path.Combine(root, "web", "reports");
                    // Return picks the default button, Yes, which sends the report.
                    Assert.True(AnswerDialog("Catastrophic Error"));
                    // Polls up to 100 times at 100 ms, about ten seconds, until a file shows up in
                    // the reports folder.
                    for (int i = 0; i < 100 && !(Directory.Exists(reports) && Directory.GetFiles(reports).Length > 0); i++)
                        Thread.Sleep(100);
                    // Single requires exactly one report; its text must carry the crash tag and
                    // the failed texture path.
                    string report = File.ReadAllText(Directory.GetFiles(reports).Single());
                    Assert.Contains("[Atom Zombie Smasher crash]", report);
                    Assert.Contains("Failed to load image from file content/textures/blank.png", report);
                    Assert.True(AnswerDialog("Message sent"));
                    // After the "Message sent" box is answered, the process must exit within ten
                    // seconds.
                    Assert.True(crashed.WaitForExit(10000));
                }
                finally
                {
                    // Kills the child if an assertion failed before it exited, so no game process
                    // is left running.
                    if (!crashed.HasExited)
                        crashed.Kill();
                    server.Stop();
                }
            }
        }

        /// <summary>Presses Return (its default button, Yes or OK) in the message box of that title once it shows.</summary>
        static bool AnswerDialog(string title)
        {
            // Up to 100 searches, 200 ms apart, about twenty seconds in all.
            for (int i = 0; i < 100; i++)
            {
                Process search = Process.Start(new ProcessStartInfo("xdotool", "search --name \"" + title + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
                // xdotool prints one window id per line; only the first match is used, and an
                // empty first line means no such window yet.
                string window = search.StandardOutput.ReadToEnd().Split('\n')[0].Trim();
                search.WaitForExit();
                if (window.Length > 0)
                {
                    // The key is sent to that window id, so focus elsewhere on the desktop does
                    // not matter.
                    Process.Start(new ProcessStartInfo("xdotool", "key --window " + window + " Return") { UseShellExecute = false }).WaitForExit();
                    return true;
                }
                Thread.Sleep(200);
            }
            return false;
        }

        [Fact]
        public void FirstRunGoesThroughLogoComicAndCertificateIntoACampaignAndAProfileLeadsToTheTitle()
        {
            ScreenManager game = Start();
            // The settings folder is switched to an empty one, so no saved profile exists, as on a
            // first start.
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            string settings = Play.TempFolder();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", settings);
            ProfileData profile = Constants.profileData;
            try
            {
                Constants.profileData = null;                            // as at a first start
                game.KillAllScreens();
                game.AddScreen(NewScreen("UpdateScreen"));
                // With no profile, UpdateScreen leads to the logo screen, NewGameScreen.
                RunUntil(() => game.GetTopscreenName() == "NewGameScreen");
                Press(KeyCode.Escape);                                   // the logo
                Assert.Equal("ComicScreen", game.GetTopscreenName());
                Press(KeyCode.Escape);                                   // the intro comic
                RunUntil(() => game.GetTopscreenName() == "NameCertificate");

                // Return on an empty certificate gives the MISSING NAME popup; the second Return
                // closes it before typing.
                Press(KeyCode.Return);
                Assert.Equal("MISSING NAME", Field(Top(), "displayTitle"));
                Press(KeyCode.Return);
                Play.Type("Rookie");
                Press(KeyCode.Return);
                RunUntil(() => game.GetTopscreenName() == "GeoScape");

                Assert.Equal("Rookie", ((GeoScape)Top()).player1.Name);
                // Reaching the map has saved the profile under the typed name.
                Assert.Equal("Rookie", StorageManager.LoadProfile("Rookie").name);

                // A second start with profileData cleared again now finds the saved profile and
                // goes to the title screen, with that profile loaded.
                game.KillAllScreens();
                Constants.profileData = null;
                game.AddScreen(NewScreen("UpdateScreen"));
                RunUntil(() => game.GetTopscreenName() == "TitleScreen");
                Assert.Equal("Rookie", Constants.profileData.name);
            }
            finally
            {
                // The profile, settings folder and screen stack are restored, and the temporary
                // folder is removed; the closing frame runs on the emptied stack.
                Constants.profileData = profile;
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
                Directory.Delete(settings, true);
                game.KillAllScreens();
                Run(FRAME);
            }
        }

        [Fact]
        public void HoldingShiftAsLoadingEndsResetsVideoSoundAndPlayersThenGoesOn()
        {
            ScreenManager game = Start();
            // A current profile lets the game go on to the title screen once the reset popup is
            // closed.
            string profile = Play.NewProfile();
            OptionsData options = Constants.optionsData;
            // Options are loaded fresh for the test to change; the original object is put back in
            // finally.
            Constants.optionsData = StorageManager.LoadOptions();
            try
            {
                // Non-default values the reset must undo: 1280x720, sound 20, music 30, three
                // players.
                Constants.optionsData.VideoWidth = 1280;
                Constants.optionsData.VideoHeight = 720;
                Constants.optionsData.soundVolume = 20;
                Constants.optionsData.musicVolume = 30;
                Constants.optionsData.playerCount = 3;
                game.ChangeAppWindow(false, null);
                game.KillAllScreens();
                // Shift is held across the whole load and only released once the reset popup is
                // up.
                game.App.Input.SetKey(KeyCode.LShift, true);
                // Resets the asset load indexes so the new LoadScreen loads every asset again and
                // reaches its end, where Shift is read.
                Play.LoadAgain();
                game.AddScreen(NewScreen("LoadScreen"));
                RunUntil(() => game.GetTopscreenName() == "Popup");
                game.App.Input.SetKey(KeyCode.LShift, false);

                Assert.Equal("SETTINGS RESET", Field(Top(), "displayTitle"));
                // The reset brings 1024x768, both volumes at 100 and a single player.
                Assert.Equal(1024u, game.App.Mode.Width);
                Assert.Equal(768u, game.App.Mode.Height);
                Assert.Equal(100, Constants.optionsData.soundVolume);
                Assert.Equal(100, Constants.optionsData.musicVolume);
                Assert.Equal(1, Constants.optionsData.playerCount);

                Press(KeyCode.Return);
                RunUntil(() => game.GetTopscreenName() == "TitleScreen");
                Assert.False(game.IsScreenInStack("LoadScreen"));
            }
            finally
            {
                Constants.optionsData = options;
                game.ChangeAppWindow(false, null);
                Play.DeleteProfile(profile);
            }
        }

        [Fact]
        public void ProgramGoAppliesTheCommandLineAndLoadsTheModThatF12Reloads()
        {
            ScreenManager game = Start();
            OptionsData options = Constants.optionsData;
            // These static switches are set from the command line by Go, so they are kept for the
            // finally block.
            bool sound = Constants.soundEnabled, joystick = Constants.joystickEnabled, telemetry = Constants.telemetry, social = Constants.doSocial;
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            string settings = Play.TempFolder();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", settings);
            Store.SetOwnedForTest(true);
            Helpers.isDemo = false;
            ScreenManager started = null;
            try
            {
                // Creates example_mod under the settings folder's mods, the mod that -mod names
                // below.
                StorageManager.CreateExampleMod();
                // Splitting on single spaces turns every flag and value into its own argument.
                string[] args = ("-width 800 -height 600 -fullscreen 0 -framerate 0 -sound 0 -joystick 0 -telemetry 0 " +
                    "-social 0 -vsync 1 -x 10 -y 20 -mod example_mod").Split(' ');

                // Game1.Go runs its loop until the window closes: close it once the first run's logo shows.
                Play.LoadAgain();
                // Go blocks until its window closes, so a background thread polls every 50 ms, up
                // to 600 times (about 30 s), for a ScreenManager other than the harness's whose
                // stack holds NewGameScreen, then closes its window; on the last try it closes it
                // anyway so the test cannot hang.
                Thread closer = new Thread(() =>
                {
                    for (int i = 0; i < 600; i++, Thread.Sleep(50))
                    {
                        ScreenManager current = Assets.screenManager;
                        if (current != game && (current.IsScreenInStack("NewGameScreen") || i == 599))
                        {
                            current.App.Close();
                            return;
                        }
                    }
                });
                // A background thread does not keep the test process alive if it is still polling.
                closer.IsBackground = true;
                closer.Start();
                // Passing true lets Activator use Game1's non-public constructor.
                object program = Activator.CreateInstance(typeof(Screen).Assembly.GetType("TalnoNo.Game1"), true);
                program.GetType().GetMethod("Go").Invoke(program, new object[] { args });
                closer.Join();
                // After Go returns, Assets.screenManager holds the manager Go built, which the
                // asserts read.
                started = Assets.screenManager;

                Assert.Equal("NewGameScreen", started.GetTopscreenName());
                Assert.Equal(800u, started.App.Mode.Width);
                Assert.Equal(600u, started.App.Mode.Height);
                // -fullscreen 0 gives a windowed style.
                Assert.NotEqual(SFML.Window.Styles.Fullscreen, started.App.Style);
                Assert.Equal(0u, started.App.FramerateLimit);
                Assert.True(started.App.VerticalSync);
                Assert.Equal(10, started.App.PositionX);
                Assert.Equal(20, started.App.PositionY);
                Assert.False(Constants.soundEnabled || Constants.joystickEnabled || Constants.telemetry || Constants.doSocial);
                Assert.Equal(Path.Combine(StorageManager.GetSettingsDirectory(), "mods", "example_mod"), Constants.loadedModPath);

                // an edit of the loaded mod comes in with F12
                Assets.screenManager = game;
                string manifest = Path.Combine(Constants.loadedModPath, StorageManager.MODFILE);
                // Only the START_YEAR line of the loaded mod's manifest is changed, from 1961 to
                // 1970.
                File.WriteAllText(manifest, File.ReadAllText(manifest).Replace("START_YEAR 1961", "START_YEAR 1970"));
                // F12 is held for exactly one update, then released.
                game.App.Input.SetKey(KeyCode.F12, true);
                game.Update(FRAME);
                game.App.Input.SetKey(KeyCode.F12, false);
                Assert.Equal(1970, Constants.START_YEAR);
            }
            finally
            {
                // Restores the manager, options, static switches, mod state, store and settings
                // folder that Go and the test changed, and removes the temporary folder.
                Assets.screenManager = game;
                Constants.optionsData = options;
                Constants.soundEnabled = sound;
                Constants.joystickEnabled = joystick;
                Constants.telemetry = telemetry;
                Constants.doSocial = social;
                Constants.loadedModName = null;
                Constants.loadedModPath = null;
                Constants.GetManifestDictionary(null);
                Constants.InitializeVariables();
                Store.SetOwnedForTest(false);
                Helpers.isDemo = true;
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
                Directory.Delete(settings, true);
            }
        }
    }

    /// <summary>The player's part in the title menu and debug tests: profiles, buttons, typing, the full game.</summary>
    static class Play
    {
        public static string TempFolder()
        {
            // A GUID in the name gives each call a new folder.
            string folder = Path.Combine(Path.GetTempPath(), "azs-startup-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>A profile made by NameCertificate.NewProfile (a name of its own unless given), saved and made current.</summary>
        public static string NewProfile(string name = null)
        {
            // Calls NameCertificate's non-public static NewProfile through reflection; without a
            // name it gets "Test" plus 8 hex digits.
            ProfileData profile = (ProfileData)typeof(Screen).Assembly.GetType("TalnoNo.NameCertificate")
                .GetMethod("NewProfile", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { name ?? "Test" + Guid.NewGuid().ToString("N").Substring(0, 8) });
            // Saving must succeed before the profile is made current.
            Assert.True(StorageManager.SaveProfile(profile));
            Constants.profileData = profile;
            return profile.name;
        }

        public static void DeleteProfile(string name)
        {
            StorageManager.DeleteFolder(Path.Combine(StorageManager.PROFILEDIR, name));
        }

        /// <summary>The title screen alone on the stack, taking input.</summary>
        public static Screen Title()
        {
            // Empties the stack and runs one frame before adding the title screen, then waits for
            // its transition to reach 1.
            ScreenManager game = Start();
            game.KillAllScreens();
            Run(FRAME);
            game.AddScreen(NewScreen("TitleScreen"));
            RunUntil(() => Top().Transition >= 1f);
            return Top();
        }

        /// <summary>Lets a new LoadScreen load every asset again (Program starts it once, at the first asset).</summary>
        public static void LoadAgain()
        {
            // Zeroes the three private static load indexes in Assets.
            foreach (string index in new[] { "textureLoadIndex", "fontLoadIndex", "soundLoadIndex" })
                typeof(Assets).GetField(index, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
        }

        public static void Type(string text)
        {
            // Waits for the top screen's transition to reach 1, then posts each character as
            // entered text with a frame after it.
            RunUntil(() => Top().Transition >= 1f);
            foreach (char c in text)
            {
                Start().App.PostTextEntered(c.ToString());
                Run(FRAME);
            }
        }

        /// <summary>A key pressed while another is held (Ctrl, Alt, Shift).</summary>
        public static void Chord(KeyCode hold, KeyCode key)
        {
            // The held key stays down through Press and is released afterwards, with one more
            // frame run.
            Start().App.Input.SetKey(hold, true);
            Press(key);
            Start().App.Input.SetKey(hold, false);
            Run(FRAME);
        }

        /// <summary>Clicks the named button of the top screen (or of the panels it holds).</summary>
        public static void Click(string name)
        {
            RunUntil(() => Top().Transition >= 1f);
            // Waits for the transition to reach 1 before clicking, as Type does before typing.
            GameHarness.Click(Button(Top(), name));
        }

        public static MenuButton Button(object owner, string name)
        {
            // Walks the owner's type and each base type; DeclaredOnly reads each field on the
            // class that declares it, so none is read twice. It returns the first button whose
            // name or label matches, or null.
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(Members | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(owner);
                    // Collections are searched item by item; strings are excluded because they
                    // enumerate their characters.
                    foreach (object item in value is IEnumerable && !(value is string) ? ((IEnumerable)value).Cast<object>() : new[] { value })
                    {
                        MenuButton button = item as MenuButton;
                        if (button != null && (button.name == name || button.label == name))
                            return button;
                    }
                }
            return null;
        }

        /// <summary>
        /// A job whose links can't start a browser: no program on PATH opens an address (Mono looks there for
        /// xdg-open), so a test never opens a page, and the game's own answer to a failed link is what it shows.
        /// </summary>
        public static void NoBrowser(Action job)
        {
            string path = Environment.GetEnvironmentVariable("PATH");
            // PATH is set to an empty new folder for the job and restored in finally, even if the
            // job throws.
            Environment.SetEnvironmentVariable("PATH", TempFolder());
            try
            {
                job();
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        /// <summary>Runs a job of the full game: the store says owned for its length.</summary>
        public static void FullGame(Action job)
        {
            // isDemo is worked out again after each change of ownership, so it follows the store.
            Store.SetOwnedForTest(true);
            Helpers.isDemo = Helpers.isDemoCheck();
            try
            {
                job();
            }
            finally
            {
                Store.SetOwnedForTest(false);
                Helpers.isDemo = Helpers.isDemoCheck();
            }
        }
    }
}
