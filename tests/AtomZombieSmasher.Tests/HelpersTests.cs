/*
 * Checks the game's helper routines against the one game instance GameHarness.Start brings up:
 * city sizes and seeded generation, camera shake, tile searches and sight lines, mouse/world
 * projection, mission and flag rules, text formatting, command-line parsing, mod manifests and
 * server pages, and crash-report posting. Tests that change shared statics (Helpers.isDemo, the
 * store's owned flag, WebRequest.DefaultWebProxy, ServicePointManager.Expect100Continue) put them
 * back in a finally block. The crash-report test runs SendEmail on a worker task while AnswerOne
 * plays the HTTP proxy on the test thread, so that the two can answer each other.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using SFML.Graphics;
using SFML.Window;
using Tao.OpenGl;
using TalnoNo;
using Xunit;

namespace AtomZombieSmasher.Tests
{
    /// <summary>
    /// Each test gets a fresh instance of this class, but the game it drives lives in statics, so
    /// all tests share one running ScreenManager.
    /// </summary>
    public class HelpersTests
    {
        /// <summary>
        /// The first call builds the window, loads assets and initializes Constants; later calls
        /// return the cached manager at once, so Constants and Assets.screenManager are ready for
        /// every test.
        /// </summary>
        public HelpersTests()
        {
            GameHarness.Start();
        }

        /// <summary>
        /// The first two arguments are fixed, so two calls differ only by seed.
        /// </summary>
        static World GenerateCity(int seed)
        {
            // GenerateCity only asks the player for its milestones.
            Player player = (Player)FormatterServices.GetUninitializedObject(typeof(Player));
            // An uninitialized object has every field null, so the milestone array GenerateCity
            // reads has to be set by hand.
            player.milestoneArray = new bool[Constants.MAXMILESTONES];
            return CityGenerator.GenerateCity(30, 20, seed, player);
        }

        /// <summary>
        /// The GUID in "N" form (32 hex digits) gives every call its own folder, so tests writing
        /// files never share one.
        /// </summary>
        static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "azs-helpers-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        #region maths, timing, random

        [Fact]
        public void CitiesGrowWithPopulationUpToTheClamp()
        {
            int width, height;
            // Population 0 must give the smallest city the constants allow, and a large population
            // the largest.
            CityGenerator.GenerateSize(0, out width, out height);
            Assert.Equal(Constants.GAME_CITYMINWIDTH, width);
            Assert.Equal(Constants.GAME_CITYMINHEIGHT, height);

            CityGenerator.GenerateSize(1000, out width, out height);   // ZombieZoo's population
            Assert.Equal(Constants.GAME_CITYMAXWIDTH, width);
            Assert.Equal(Constants.GAME_CITYMAXHEIGHT, height);
        }

        [Fact]
        public void CameraShakeRunsOutAfterItsTime()
        {
            Camera camera = new Camera(20, 20, -3000, -1000);
            // Nine updates of 0.05 total 0.45, past the 0.4 given to Shake, so by the end the view
            // must sit on the final camera position.
            camera.Shake(0.4f, 24f);
            camera.Update(0.05f);
            // After only 0.05 the shake is still running, so the view is off its final position.
            Assert.NotEqual(camera.ViewPos.X, camera.finalCameraX);

            for (int i = 0; i < 8; i++)
                camera.Update(0.05f);
            Assert.Equal(camera.ViewPos.X, camera.finalCameraX);
            Assert.Equal(camera.ViewPos.Y, camera.finalCameraY);
        }

        [Fact]
        public void TheSameSeedMakesTheSameCity()
        {
            World first = GenerateCity(7);
            World second = GenerateCity(7);

            // Buildings are compared index by index, so the same seed must also give the same
            // order.
            Assert.Equal(first.Buildings.Count, second.Buildings.Count);
            for (int i = 0; i < first.Buildings.Count; i++)
            {
                Assert.Equal(first.Buildings[i].CenterPoint.X, second.Buildings[i].CenterPoint.X);
                Assert.Equal(first.Buildings[i].CenterPoint.Y, second.Buildings[i].CenterPoint.Y);
                Assert.Equal(first.Buildings[i].Height, second.Buildings[i].Height);
            }
        }

        #endregion

        #region tiles

        [Fact]
        public void CursorSpotsAreFreeAllowedTilesOrNone()
        {
            World world = GenerateCity(3);
            // A tile inside a building, which is never free, and a road tile.
            Point building = world.Buildings[0].Points[0];
            Point road = world.roadTiles[world.roadTiles.Length - 1];

            // With no mask the search must land on a free tile.
            Point spot = Helpers.GetClosestValidSpot(building.X, building.Y, world);
            Assert.True(world.PositionIsFree(spot.X, spot.Y));

            // An all-false mask allows no tile, so the search reports (-1, -1).
            bool[,] allowed = new bool[world.Width, world.Height];
            spot = Helpers.GetClosestValidSpot(building.X, building.Y, world, allowed);
            Assert.Equal(-1, spot.X);
            Assert.Equal(-1, spot.Y);

            // With only this road tile allowed it is the answer, however far it is from the start.
            allowed[road.X, road.Y] = true;
            spot = Helpers.GetClosestValidSpot(building.X, building.Y, world, allowed);
            Assert.Equal(road.X, spot.X);
            Assert.Equal(road.Y, spot.Y);

            // NectarBomb indexes the map with these unchecked
            foreach (Point p in Helpers.GetCirclePoints(world, 0, world.Height - 1, 4))
                Assert.True(p.X >= 0 && p.Y >= 0 && p.X < world.Width && p.Y < world.Height);

            // a building blocks the sight between the roads on its two sides
            Building b = world.Buildings.Find(x => world.PositionIsFree(x.MinX - 1, x.MinY) && world.PositionIsFree(x.MaxX + 1, x.MinY));
            // The row at MinY runs from one side of the building to the other, straight through
            // it, so the sight is blocked.
            Assert.False(Helpers.LineOfSight(b.MinX - 1, b.MinY, b.MaxX + 1, b.MinY, world));
            // This line stays in the free column just left of the building, so nothing stands in
            // the way.
            Assert.True(Helpers.LineOfSight(b.MinX - 1, b.MinY, b.MinX - 1, b.MaxY, world));
        }

        [Fact]
        public void MouseAndGroundProjectBothWaysThroughTheCityCamera()
        {
            // as ScreenManager.Draw and CityScape.Draw set them up, in the game's 1024x768 window
            Assets.screenManager.App.Clear(Color.Black);
            // The 3-D projection plus this translate and tilt puts world point (640, 480) almost
            // on the view axis.
            Assets.screenManager.drawmanager.Start3D();
            Gl.glTranslatef(-640f, -480f, -2000f);
            Gl.glRotatef(-2.0f, 1.0f, 0.0f, 0.0f);

            double worldX, worldY;
            // The window centre (512, 384) must land within one tile of (640, 480); the small tilt
            // keeps it close but not exact.
            Helpers.GetWorldFromMouse(512, 384, out worldX, out worldY);
            Assert.InRange(worldX, 640 - Constants.TILESIZE, 640 + Constants.TILESIZE);
            Assert.InRange(worldY, 480 - Constants.TILESIZE, 480 + Constants.TILESIZE);

            Helpers.GetWorldFromMouse(300, 200, out worldX, out worldY);
            Assert.True(worldX < 640 && worldY > 480);   // up and left of the centre (GL's y is up)
            // Projecting the world point back must come to within half a pixel of the mouse
            // position it came from.
            Vector2 back = Helpers.GetCoordsFromWorld((float)worldX, (float)worldY);
            Assert.InRange(back.X, 299.5f, 300.5f);
            Assert.InRange(back.Y, 199.5f, 200.5f);

            // the 2-D phase (SFML's flat view) still projects through the city camera
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            // With the projection matrix reset to identity, the final argument true must still
            // give the same screen point as the 3-D projection above.
            Gl.glLoadIdentity();
            back = Helpers.GetCoordsFromWorld((float)worldX, (float)worldY, 0f, true);
            Assert.InRange(back.X, 299.5f, 300.5f);
            Assert.InRange(back.Y, 199.5f, 200.5f);
        }

        #endregion

        #region rules and text

        [Fact]
        public void RescueUnitsStayHomeFromScorchedEarthMissions()
        {
            // The rule is not symmetric: rescue against scorchedEarth is false, but the reverse is
            // true.
            Assert.True(Helpers.MissionCompare(MissionType.rescue, MissionType.rescue));
            Assert.False(Helpers.MissionCompare(MissionType.rescue, MissionType.scorchedEarth));
            Assert.True(Helpers.MissionCompare(MissionType.scorchedEarth, MissionType.rescue));
            Assert.True(Helpers.MissionCompare(MissionType.scorchedEarth, MissionType.scorchedEarth));

            // casual reads as set when only the third flag is, while chooser stays unset even with
            // all three flags true.
            Assert.True(Helpers.GameFlag(CampaignModifier.casual, new bool[] { false, false, true }));
            Assert.False(Helpers.GameFlag(CampaignModifier.chooser, new bool[] { true, true, true }));
        }

        [Fact]
        public void TheProgramIsTheDemoUnlessTheStoreSaysOwned()
        {
            // isDemo is a static other tests read, so it is restored whatever happens here.
            bool wasDemo = Helpers.isDemo;
            try
            {
                Helpers.isDemo = Helpers.isDemoCheck();
                Assert.True(Helpers.isDemo);
                // A demo keeps its settings in a folder of its own.
                Assert.EndsWith("AtomZombieDemoData", StorageManager.GetSettingsDirectory());

                TeltavelGameSDK.Store.SetOwnedForTest(true);
                Assert.False(Helpers.isDemoCheck());
            }
            finally
            {
                // The store goes back to unowned, so later tests see the demo again.
                TeltavelGameSDK.Store.SetOwnedForTest(false);
                Helpers.isDemo = wasDemo;
            }
        }

        [Fact]
        public void DatesAndTextReadAsTheScreensShowThem()
        {
            string file = Path.Combine(TempFolder(), "save.sav");
            File.WriteAllText(file, "x");
            // A fixed write time makes the formatted date predictable.
            File.SetLastWriteTime(file, new DateTime(2012, 1, 5));
            Assert.Equal("Jan 5, 2012", StorageManager.GetFileDates(new[] { file })[0]);
            Assert.Equal("January", Helpers.GetMonthName(0));      // GeoScape months count from 0
            Assert.Equal("December", Helpers.GetMonthName(11));

            // Whole-line comments, trailing // comments, surrounding spaces and blank lines all
            // go, for both \r\n and \n line endings.
            Assert.Equal(new[] { "intro", "end" }, Helpers.CommentStrip("// comics\r\nintro  // first\n\n   \nend"));
            Assert.Equal("4 months", Helpers.GetTimeRemaining(2f, 3f, 10f));
            // The numeral's word form must come out with a capital first letter and the rest lower
            // case.
            Assert.Equal("Three", Helpers.GetSentenceCase(Helpers.GetNumeralString(3)));
        }

        #endregion

        #region files, mods, web

        [Fact]
        public void CommandLineIsReadAsScreenManagerAndProgramAskForIt()
        {
            // The flag is matched whatever its case, "-height" has no value after it, and "-x" is
            // absent; both of those fail.
            string[] args = { "-WIDTH", "1280", "-fullscreen", "0", "-mod", "zed_party", "-height" };
            int value;
            Assert.True(Helpers.ParseCommandline(args, "-width", out value));
            Assert.Equal(1280, value);
            Assert.True(Helpers.ParseCommandline(args, "-fullscreen", out value));
            Assert.Equal(0, value);
            Assert.False(Helpers.ParseCommandline(args, "-height", out value));
            Assert.False(Helpers.ParseCommandline(args, "-x", out value));

            string mod;
            // The string overload returns the token that follows the flag.
            Assert.True(Helpers.ParseCommandline(args, "-mod", out mod));
            Assert.Equal("zed_party", mod);
        }

        [Fact]
        public void ADownloadedManifestIsSavedAndReadBackUnderItsName()
        {
            // The first line contains a MODNAME of its own but is a comment, so it must be
            // ignored; the double space in the description must survive.
            string manifest = "// a comment line, MODNAME Wrong\r\nMODNAME Zed Party\r\nMODAUTHOR Tester\r\n" +
                "MODDESCRIPTION More zeds,  faster.\r\nSTART_YEAR 1961\r\n";

            // as FileShare.ModDownloadComplete and StorageManager.SaveModFile do
            string description, name, author;
            // LoadModDataRaw returns description, name and author, while LoadModDataFile below
            // returns author, name and description.
            Assert.True(Helpers.LoadModDataRaw(manifest, out description, out name, out author));
            // The clean name replaces the space, so "Zed Party" gives the folder Zed_Party.
            string folder = Helpers.ContentPath(TempFolder(), "mods", Helpers.GetCleanModName(name));
            Directory.CreateDirectory(folder);
            Assert.EndsWith("Zed_Party", folder);
            Assert.True(Helpers.WriteTextFile(manifest, Path.Combine(folder, StorageManager.MODFILE)));

            // as UploadManager.Initialize reads it
            Assert.True(Helpers.LoadModDataFile(folder, out author, out name, out description));
            Assert.Equal("Tester", author);
            Assert.Equal("Zed Party", name);
            Assert.Equal("More zeds,  faster.", description);

            string plain = Path.Combine(TempFolder(), "example_mod");
            Directory.CreateDirectory(plain);
            File.WriteAllText(Path.Combine(plain, StorageManager.MODFILE), "START_YEAR 1961\n");
            // A manifest with no MODNAME takes its name from the folder.
            Assert.True(Helpers.LoadModDataFile(plain, out author, out name, out description));
            Assert.Equal("example_mod", name);
            Assert.False(Helpers.LoadModDataFile(Path.Combine(plain, "missing"), out author, out name, out description));
        }

        [Fact]
        public void ServerPagesAreReadInTheFormsFileShareAndUploadManagerUse()
        {
            // Both line endings are split and the trailing blank lines dropped.
            Assert.Equal(new[] { "Zed Party", "example_mod" }, Helpers.ParseServerModList("Zed Party\r\nexample_mod\n\n"));

            ModEntry[] entries = { new ModEntry { name = "zed party" }, new ModEntry { name = "Unrated" } };
            // Records are split on <<.split.>> as name<<.up.>>n<<.down.>>m; "Zed_Party" must match
            // the entry "zed party", an entry with no record keeps 0, and a record with no
            // matching entry is ignored.
            entries = Helpers.ParseModRatings("Zed_Party<<.up.>>12<<.down.>>3<<.split.>>Other<<.up.>>1<<.down.>>0", entries);
            Assert.Equal(12, entries[0].ratingsUp);
            Assert.Equal(3, entries[0].ratingsDown);
            Assert.Equal(0, entries[1].ratingsUp);
            Assert.Null(Helpers.ParseModRatings("Other<<.up.>>1<<.down.>>0", null));   // FileShare's listing error path
        }

        [Fact]
        public async Task CrashReportIsPostedToTheStudioServerThroughTheProxy()
        {
            // Port 0 lets the OS pick a free port, which the proxy URL then reads back.
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            IWebProxy oldProxy = WebRequest.DefaultWebProxy;
            bool oldExpect = ServicePointManager.Expect100Continue;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port + "/");
            // Without this the client would send only the headers and wait for a 100 Continue
            // reply that AnswerOne never sends.
            ServicePointManager.Expect100Continue = false;
            try
            {
                // SendEmail blocks until it gets an answer, so it runs on a worker task while this
                // thread answers as the proxy.
                Task<bool> sent = Task.Run(() => Helpers.SendEmail("[Atom Zombie Smasher crash]", "\"boom\"", null));
                string request = AnswerOne(proxy, "200 OK");
                Assert.True(await sent);
                // A request sent through a proxy names the absolute URL on its first line.
                Assert.StartsWith("POST http://gamestudio.example/atomzombiesmasher/sendmail.php ", request);
                // The subject is form-encoded (brackets as %5b and %5d, spaces as +); case is
                // ignored because the hex digits may come in either case.
                Assert.Contains("subject=%5bAtom+Zombie+Smasher+crash%5d", request, StringComparison.OrdinalIgnoreCase);

                sent = Task.Run(() => Helpers.SendEmail("subject", "body", null));
                // A server error must make SendEmail report failure.
                AnswerOne(proxy, "500 Internal Server Error");
                Assert.False(await sent);
            }
            finally
            {
                WebRequest.DefaultWebProxy = oldProxy;
                ServicePointManager.Expect100Continue = oldExpect;
                proxy.Stop();
            }
        }

        /// <summary>
        /// Accepts one connection, reads until the headers and the body Content-Length promises
        /// have arrived, then answers with the given status and closes.
        /// </summary>
        static string AnswerOne(TcpListener proxy, string status)
        {
            using (TcpClient client = proxy.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                StringBuilder request = new StringBuilder();
                byte[] buffer = new byte[4096];
                // -1 means the end of the headers has not been seen yet.
                int length = -1;
                while (length < 0 || request.Length < length)
                {
                    int read = stream.Read(buffer, 0, buffer.Length);
                    // The client closed the connection early; return what arrived.
                    if (read <= 0)
                        break;
                    request.Append(Encoding.ASCII.GetString(buffer, 0, read));

                    string text = request.ToString();
                    int headerEnd = text.IndexOf("\r\n\r\n");
                    if (length < 0 && headerEnd >= 0)
                    {
                        int contentLength = 0;
                        foreach (string line in text.Substring(0, headerEnd).Split('\n'))
                            if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                                contentLength = int.Parse(line.Substring(15).Trim());
                        // For example, headers ending at index 200 with Content-Length 50 give 200
                        // + 4 + 50 = 254 characters in total.
                        length = headerEnd + 4 + contentLength;
                    }
                }
                // Content-Length 2 with Connection: close lets the client finish reading after the
                // two-byte body.
                byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: 2\r\nConnection: close\r\n\r\nOK");
                stream.Write(answer, 0, answer.Length);
                return request.ToString();
            }
        }

        #endregion
    }
}
