using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using SFML.Window;
using TalnoNo;
using TeltavelGameSDK;
using WebServer;
using Xunit;
using static AtomZombieSmasher.Tests.GameHarness;

namespace AtomZombieSmasher.Tests
{
    // The game's own web callers, sent through the proxy setting to the stand-in server (stubs/WebServer), which
    // runs here on a free port with a copy of its site folder and an empty data folder. The proxy setting is left
    // pointing at it after it stops, so no later request can leave the machine.
    [Collection("Game")]
    public class WebServerTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own root under the temp folder, so site edits and server
        /// data from one test never reach another, and Dispose removes all of it.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "azs-web-" + Guid.NewGuid().ToString("N"));
        readonly string siteDirectory;
        readonly string dataDirectory;
        readonly StandInServer server;

        public WebServerTests()
        {
            GameHarness.Start();
            siteDirectory = Path.Combine(root, "site");
            dataDirectory = Path.Combine(root, "data");
            foreach (string file in Directory.GetFiles("stubs/WebServer/site", "*", SearchOption.AllDirectories))
            {
                // The fixed folder prefix is cut off so each copy keeps its relative place under
                // siteDirectory.
                string copy = Path.Combine(siteDirectory, file.Substring("stubs/WebServer/site/".Length));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }

            server = new StandInServer(siteDirectory, dataDirectory);
            // Port 0 lets the server take any free port, so the proxy address can only be built
            // from server.Port after Start.
            server.Start(0);
            // This is process-wide, so every WebRequest made later in the test run goes through
            // this server, including those from other tests in the collection.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + server.Port);
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(root, true);
        }

        [Fact]
        public void UpdateCheckOffersOnlyANewerVersionWhosePatchIsOnTheServer()
        {
            ScreenManager game = Game();
            // isDemo is static, so it is saved here and restored in finally for the tests that
            // follow.
            bool wasDemo = Helpers.isDemo;
            Store.SetOwnedForTest(true);
            // Recomputed after ownership is set, so the demo flag matches the owned state.
            Helpers.isDemo = Helpers.isDemoCheck();
            try
            {
                // The server's version is the game's own: the game goes on.
                Assert.NotEqual("YesNoPopup", CheckForUpdate(game).GetType().Name);

                // A newer version without its patch on the server isn't offered.
                File.WriteAllText(Path.Combine(siteDirectory, "www.gamestudio.example/atomzombiesmasher/version.txt"), "1.96\nFaster zombies.\n");
                // The version is newer but its patch file is missing, so nothing may be offered.
                Assert.NotEqual("YesNoPopup", CheckForUpdate(game).GetType().Name);

                // With the patch there, it is, with its changelog.
                Directory.CreateDirectory(Path.Combine(siteDirectory, "www.gamestudio.example/files"));
                // The patch name carries the version with its dot turned into an underscore, so
                // 1.96 becomes atomzombiepatch_v1_96_linux.tar.
                File.WriteAllText(Path.Combine(siteDirectory, "www.gamestudio.example/files/atomzombiepatch_v1_96_linux.tar"), "patch");
                Screen offer = CheckForUpdate(game);
                Assert.Equal("NEW UPDATE AVAILABLE!", (string)Field(offer, "displayTitle"));
                string text = (string)Field(offer, "displayString");
                Assert.Contains("New version: v1.96", text);
                Assert.Contains("Faster zombies.", text);

                // A minor that ends in a zero, and a whole number, name their own patches.
                foreach (string[] patch in new[] { new[] { "2.10", "2_10" }, new[] { "3", "3_0" } })
                {
                    // "2.10" must keep its zero as 2_10 rather than 2_1, and a bare "3" gets a
                    // zero minor as 3_0.
                    File.WriteAllText(Path.Combine(siteDirectory, "www.gamestudio.example/atomzombiesmasher/version.txt"), patch[0] + "\n");
                    File.WriteAllText(Path.Combine(siteDirectory, "www.gamestudio.example/files/atomzombiepatch_v" + patch[1] + "_linux.tar"), "patch");
                    Assert.Contains("New version: v" + patch[0], (string)Field(CheckForUpdate(game), "displayString"));
                }

                // Yes: with no browser to open the patch page, the game names the site, then closes.
                Play.NoBrowser(() =>
                {
                    Press(KeyCode.Y);
                    Assert.Equal("GAMESTUDIO.EXAMPLE", (string)Field(Top(), "displayTitle"));
                    Press(KeyCode.Escape);
                });
                Assert.False(game.App.IsOpened());
            }
            finally
            {
                Store.SetOwnedForTest(false);
                Helpers.isDemo = wasDemo;
                // The Yes path above closes the window, so it is made again here for the tests
                // that follow.
                game.ChangeAppWindow(false, null);
            }
        }

        [Fact]
        public void ModManagerUploadsAModThenListsItWithItsRatingAndDownloadsItBack()
        {
            // With no context, async continuations from the mod screens are not posted to this
            // thread, which never pumps them, and the WaitFor polls below can see their results.
            SynchronizationContext.SetSynchronizationContext(null);
            ScreenManager game = Game();
            const string name = "WebServerTests Mod";
            const string manifestText = "MODNAME " + name + "\nMODAUTHOR Tester\nMODDESCRIPTION Faster zombies\nSTART_YEAR 1961\n";
            Store.SetOwnedForTest(true);
            Helpers.isDemo = Helpers.isDemoCheck();
            // The mod is installed locally first, because the uploader finds it by name among its
            // local entries.
            string installed = StorageManager.GetModFullPath(Helpers.GetCleanModName(name));
            string installedManifest = Path.Combine(installed, StorageManager.MODFILE);
            Directory.CreateDirectory(installed);
            File.WriteAllText(installedManifest, manifestText);
            try
            {
                Screen manager = NewScreen("ModManager");
                game.AddScreen(manager);

                // UPLOAD: the mod chosen in the upload screen goes to the server
                Call(manager, "OnClickUpload", null, EventArgs.Empty);
                Screen uploader = Top();
                ModEntry[] local = (ModEntry[])Field(uploader, "modEntries");
                SetField(uploader, "selectedIndex", Array.FindIndex(local, m => m.name == name));
                Call(uploader, "OnClickUpload", null, EventArgs.Empty);
                Assert.Equal(manifestText, File.ReadAllText(Path.Combine(dataDirectory, "mods", name + ".txt")));
                Assert.True((bool)Call(uploader, "CheckIfModOnServer", name));
                // The line is tab-separated: name, up votes, down votes. Here 4 up and 1 down, as
                // checked below.
                File.WriteAllText(Path.Combine(dataDirectory, "ratings.txt"), name + "\t4\t1\n");
                // With the local copy gone, only the download can bring the manifest back.
                Directory.Delete(installed, true);

                // FILE SHARE: the server's mods with their ratings; DOWNLOAD MOD installs it again
                Call(manager, "OnClickFileShare", null, EventArgs.Empty);
                Screen browser = Top();
                // The list is filled away from this thread, so modEntries is read only once the
                // state reaches Orders.
                WaitFor(() => Field(browser, "fileShareState").ToString() == "Orders");
                ModEntry[] entries = (ModEntry[])Field(browser, "modEntries");
                int index = Array.FindIndex(entries, m => m.name == name);
                Assert.True(index >= 0);
                Assert.Equal("Tester", entries[index].author);
                Assert.Equal("Faster zombies", entries[index].description);
                Assert.Equal(4, entries[index].ratingsUp);
                Assert.Equal(1, entries[index].ratingsDown);

                SetField(browser, "selectedIndex", index);
                Call(browser, "OnClickDownload", null, EventArgs.Empty);
                WaitFor(() => File.Exists(installedManifest));
                Assert.Equal(manifestText, File.ReadAllText(installedManifest));
            }
            finally
            {
                Store.SetOwnedForTest(false);
                // This is recomputed rather than restored, after ownership is turned back off.
                Helpers.isDemo = Helpers.isDemoCheck();
                game.KillAllScreens();
                if (Directory.Exists(installed))
                    Directory.Delete(installed, true);
            }
        }

        [Fact]
        public void NewsletterRefusesAMalformedAddressThanksANewOneAndKnowsItTheNextTime()
        {
            ScreenManager game = Game();
            Screen newsletter = NewScreen("NewsletterScreen");
            game.AddScreen(newsletter);

            Assert.Equal("Invalid email address", SignUp(game, newsletter, "smasher.zombie.example"));
            Assert.Equal("Check your Email!", SignUp(game, newsletter, "smasher@zombie.example"));
            // The same address a second time is refused, because the server kept the first sign-up
            // in this instance's data folder.
            Assert.Equal("Already Subscribed!", SignUp(game, newsletter, "smasher@zombie.example"));
        }

        [Fact]
        public void CrashReportArrivesWithItsSubjectAndMessage()
        {
            Assert.True(Helpers.SendEmail("[Atom Zombie Smasher crash]", "\"Object reference not set to an instance of an object.\"", null));

            // Single needs exactly one report, so this depends on the data folder being new for
            // this test instance.
            string report = File.ReadAllText(Directory.GetFiles(Path.Combine(dataDirectory, "reports")).Single());
            Assert.Contains("[Atom Zombie Smasher crash]", report);
            Assert.Contains("\"Object reference not set to an instance of an object.\"", report);
        }

        /// <summary>The game's screen manager, made as Game1.Go makes it (windowed, silent).</summary>
        static ScreenManager Game()
        {
            return GameHarness.Start();
        }

        /// <summary>Runs the start-up update check; gives the screen on top afterwards.</summary>
        static Screen CheckForUpdate(ScreenManager game)
        {
            Screen check = NewScreen("UpdateScreen");
            game.AddScreen(check);
            // One input update with zero elapsed time runs the check. The caller gets whatever
            // screen ends up on top.
            check.UpdateInput(0f, game.inputmanager);
            return Top();
        }

        /// <summary>Sends the address as SIGN UP does; gives the title of the popup that answers.</summary>
        static string SignUp(ScreenManager game, Screen newsletter, string address)
        {
            ((TextBox)Field(newsletter, "textBox")).SetFinalString(address);
            Call(newsletter, "SubmitEmail");
            return (string)Field(Top(), "displayTitle");
        }

        static void WaitFor(Func<bool> done)
        {
            // This polls up to 200 times, 50 ms apart, for about 10 seconds. The final check turns
            // a timeout into a failure.
            for (int i = 0; i < 200 && !done(); i++)
                Thread.Sleep(50);
            Assert.True(done());
        }
    }
}
