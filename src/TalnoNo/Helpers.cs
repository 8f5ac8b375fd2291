using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using SFML.Graphics;
using Tao.OpenGl;

namespace TalnoNo
{
    /// <summary>
    /// Shared helpers: maths and timing, tile neighbourhoods, screen/world projection,
    /// game rules, text, files and mods, and the web.
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// The shared random number generator. CityGenerator re-seeds it, so a seed always makes the same city.
        /// </summary>
        public static Random random = new Random();

        /// <summary>
        /// True when the program runs as the demo (see isDemoCheck).
        /// </summary>
        public static bool isDemo;

        // mod manifest keys that describe the mod itself
        private const string MODNAMEKEY = "MODNAME";
        private const string MODAUTHORKEY = "MODAUTHOR";
        private const string MODDESCRIPTIONKEY = "MODDESCRIPTION";

        // the studio's web server
        private const string MAILURL = "http://gamestudio.example/atomzombiesmasher/sendmail.php";
        private const string UPLOADURL = "http://gamestudio.example/atomzombiesmasher/uploadmod.php";

        // records of the mod server's pages
        private const string RECORDSPLIT = "<<.split.>>";
        private const string RATINGUP = "<<.up.>>";
        private const string RATINGDOWN = "<<.down.>>";

        private static readonly string[] monthNames = new string[] { "January", "February", "March", "April", "May", "June",
            "July", "August", "September", "October", "November", "December" };
        private static readonly string[] numerals = new string[] { "zero", "one", "two", "three", "four", "five", "six",
            "seven", "eight", "nine", "ten", "eleven", "twelve" };

        #region Files

        public static class io
        {
            /// <summary>
            /// The whole text of a file, or null if it can't be read.
            /// </summary>
            public static string GetFileContents(string path)
            {
                try
                {
                    return File.ReadAllText(path);
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>
            /// The text without its blank lines.
            /// </summary>
            public static string RemoveEmptyLines(string text)
            {
                string[] lines = text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
                List<string> kept = new List<string>();
                for (int i = 0; i < lines.Length; i++)
                {
                    if (lines[i].Trim().Length > 0)
                        kept.Add(lines[i]);
                }
                return string.Join("\n", kept.ToArray());
            }

            /// <summary>
            /// The names (with extension) of a folder's files that have the given extension, sorted.
            /// </summary>
            public static string[] GetFileNames(string directory, string extension)
            {
                string[] files = GetFiles(directory, extension);
                for (int i = 0; i < files.Length; i++)
                {
                    files[i] = Path.GetFileName(files[i]);
                }
                return files;
            }

            /// <summary>
            /// The paths of a folder's files that have the given extension, sorted.
            /// </summary>
            public static string[] GetFiles(string directory, string extension)
            {
                try
                {
                    string[] files = Directory.GetFiles(directory, "*." + extension);
                    Array.Sort(files, StringComparer.Ordinal);
                    return files;
                }
                catch
                {
                    return new string[0];
                }
            }
        }

        /// <summary>
        /// Joins path parts as Path.Combine does; relative paths resolve from the working folder.
        /// </summary>
        public static string ContentPath(params string[] parts)
        {
            return Path.Combine(parts);
        }

        /// <summary>
        /// Writes (overwrites) a text file. Returns false if it can't be written.
        /// </summary>
        public static bool WriteTextFile(string text, string path)
        {
            try
            {
                File.WriteAllText(path, text);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reports an error on the debug console (when there is one) and on the standard error stream.
        /// </summary>
        public static void ErrorReport(string message)
        {
            Console.Error.WriteLine(message);

            if (Assets.screenManager != null && Assets.screenManager.console != null)
                Assets.screenManager.console.AddMessage(message);
        }

        /// <summary>
        /// Finds "key value" among the command line arguments (for example "-width 1280").
        /// </summary>
        public static bool ParseCommandline(string[] args, string key, out string value)
        {
            value = string.Empty;
            if (args == null)
                return false;

            for (int i = 0; i < args.Length - 1; i++)
            {
                if (string.Compare(args[i], key, true) == 0)
                {
                    value = args[i + 1];
                    return true;
                }
            }
            return false;
        }

        public static bool ParseCommandline(string[] args, string key, out int value)
        {
            string text;
            value = 0;
            if (!ParseCommandline(args, key, out text))
                return false;

            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Reads a mod's name, author and description from the manifest in its folder.
        /// A manifest without a MODNAME is named after its folder.
        /// </summary>
        public static bool LoadModDataFile(string modFolder, out string author, out string name, out string description)
        {
            author = name = description = string.Empty;

            string contents = io.GetFileContents(Path.Combine(modFolder, StorageManager.MODFILE));
            if (contents == null)
                return false;

            LoadModDataRaw(contents, out description, out name, out author);
            if (string.IsNullOrEmpty(name))
                name = Path.GetFileName(modFolder);

            return true;
        }

        /// <summary>
        /// Reads a mod's name, author and description from manifest text (lines of "KEY value", "//" lines left out,
        /// as Constants.GetManifestDictionary reads them). Returns false if the text is empty.
        /// </summary>
        public static bool LoadModDataRaw(string manifest, out string description, out string name, out string author)
        {
            description = name = author = string.Empty;
            if (string.IsNullOrEmpty(manifest))
                return false;

            string[] lines = io.RemoveEmptyLines(manifest).Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Contains("//"))
                    continue;

                string[] keyValue = line.Split(new char[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (keyValue.Length < 2)
                    continue;

                string value = keyValue[1].Trim();
                if (keyValue[0] == MODNAMEKEY && name.Length == 0)
                    name = value;
                else if (keyValue[0] == MODAUTHORKEY && author.Length == 0)
                    author = value;
                else if (keyValue[0] == MODDESCRIPTIONKEY && description.Length == 0)
                    description = value;
            }
            return true;
        }

        /// <summary>
        /// A mod name made fit for a folder name: trimmed, spaces as underscores, no invalid characters.
        /// </summary>
        public static string GetCleanModName(string name)
        {
            if (name == null)
                return string.Empty;

            string clean = name.Trim().Replace(' ', '_');
            char[] invalid = Path.GetInvalidFileNameChars();
            for (int i = 0; i < invalid.Length; i++)
            {
                clean = clean.Replace(invalid[i].ToString(), string.Empty);
            }
            return clean;
        }

        /// <summary>
        /// The mod names on the server's mod list page: one a line.
        /// </summary>
        public static string[] ParseServerModList(string webpage)
        {
            if (webpage == null)
                return null;

            List<string> names = new List<string>();
            string[] lines = webpage.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < lines.Length; i++)
            {
                string name = lines[i].Trim();
                if (name.Length > 0)
                    names.Add(name);
            }
            return names.ToArray();
        }

        /// <summary>
        /// Puts the ratings page's votes on the mod entries. The page holds records split by "&lt;&lt;.split.&gt;&gt;",
        /// each "NAME&lt;&lt;.up.&gt;&gt;UP&lt;&lt;.down.&gt;&gt;DOWN".
        /// </summary>
        public static ModEntry[] ParseModRatings(string webpage, ModEntry[] entries)
        {
            if (entries == null || webpage == null)
                return entries;

            List<RatingEntry> ratings = new List<RatingEntry>();
            string[] records = webpage.Split(new string[] { RECORDSPLIT }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < records.Length; i++)
            {
                string[] fields = records[i].Split(new string[] { RATINGUP, RATINGDOWN }, StringSplitOptions.None);
                int up, down;
                if (fields.Length != 3 || !int.TryParse(fields[1].Trim(), out up) || !int.TryParse(fields[2].Trim(), out down))
                    continue;

                ratings.Add(new RatingEntry(fields[0].Trim(), up, down));
            }

            for (int i = 0; i < entries.Length; i++)
            {
                for (int j = 0; j < ratings.Count; j++)
                {
                    if (string.Compare(GetCleanModName(entries[i].name), GetCleanModName(ratings[j].name), true) == 0)
                    {
                        entries[i].ratingsUp = ratings[j].ratingsUp;
                        entries[i].ratingsDown = ratings[j].ratingsDown;
                        break;
                    }
                }
            }
            return entries;
        }

        /// <summary>
        /// The title of a Zedpedia page (the first line of its first {} block), or null if there is no such page.
        /// </summary>
        public static string GetProperZedpediaName(string page)
        {
            if (page == null)
                return null;

            string contents = io.GetFileContents(ContentPath("content", "zedpedia", page + ".zep"));
            if (contents == null)
                return null;

            int open = contents.IndexOf('{');
            int close = open < 0 ? -1 : contents.IndexOf('}', open);
            if (close < 0)
                return null;

            string[] lines = CommentStrip(contents.Substring(open + 1, close - open - 1));
            if (lines.Length <= 0)
                return null;

            return lines[0];
        }

        #endregion

        #region Web

        public static bool IsNetworkAvailable()
        {
            try
            {
                return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Opens a web page in the browser. Returns false if it can't.
        /// </summary>
        public static bool OpenBrowser(string url)
        {
            try
            {
                Process.Start(url);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Opens a web page in the browser, first leaving full screen if asked, so the page can be seen.
        /// </summary>
        public static bool OpenBrowser(string url, bool leaveFullscreen)
        {
            if (leaveFullscreen && Constants.optionsData.fullscreen && Assets.screenManager != null)
            {
                Constants.optionsData.fullscreen = false;
                Assets.screenManager.ChangeAppWindow(false, null);
            }
            return OpenBrowser(url);
        }

        /// <summary>
        /// True if the server answers the address (HTTP HEAD) with 200.
        /// </summary>
        public static bool FileExistsOnServer(string url)
        {
            try
            {
                WebRequest request = WebRequest.Create(url);
                request.Method = "HEAD";
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Posts a mod's manifest to the studio's server (fields "modname" and "manifest").
        /// </summary>
        public static bool UploadMod(string modName, string manifestPath)
        {
            string manifest = io.GetFileContents(manifestPath);
            if (manifest == null)
                return false;

            NameValueCollection fields = new NameValueCollection();
            fields.Add("modname", modName);
            fields.Add("manifest", manifest);
            return PostToServer(UPLOADURL, fields);
        }

        /// <summary>
        /// Sends a report (crash or bug) to the studio: posted to its web server (fields "subject", "body" and,
        /// when given, "from").
        /// </summary>
        public static bool SendEmail(string subject, string body, string from)
        {
            NameValueCollection fields = new NameValueCollection();
            fields.Add("subject", subject);
            fields.Add("body", body);
            if (!string.IsNullOrEmpty(from))
                fields.Add("from", from);
            return PostToServer(MAILURL, fields);
        }

        private static bool PostToServer(string url, NameValueCollection fields)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.UploadValues(new Uri(url), "POST", fields);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The demo's "Unlock Full Game": opens the studio's site.
        /// </summary>
        public static void OnBuyGame()
        {
            if (!OpenBrowser(Resources.TeltavelSite))
                Assets.screenManager.AddScreen(new Popup(Resources.TeltavelSite, "Visit us at " + Resources.TeltavelSite));
        }

        #endregion

        #region Rules

        /// <summary>
        /// True when the full game isn't owned: the store decides, nothing else unlocks it.
        /// </summary>
        public static bool isDemoCheck()
        {
            return !TeltavelGameSDK.Store.IsFullGameOwned();
        }

        /// <summary>
        /// The reward for completing the campaign.
        /// </summary>
        public static void ShowAtomDevZombie()
        {
            ImagePopup popup = new ImagePopup("ATOM DEV ZOMBIE",
                "The developers caught the Zed too.\n\nThank you for playing to the end!");
            popup.SetImage(Sprites.Photos.zed);
            Assets.screenManager.AddScreen(popup);
        }

        public static bool GameFlag(CampaignModifier flag, bool[] modifiers)
        {
            return modifiers != null && (int)flag < modifiers.Length && modifiers[(int)flag];
        }

        /// <summary>
        /// Whether a unit with this mission filter may go on this mission: rescue units go on rescue missions only,
        /// scorched earth units on every mission.
        /// </summary>
        public static bool MissionCompare(MissionType filter, MissionType mission)
        {
            return ((int)filter & (int)mission) == (int)mission;
        }

        public static void AddKillStat(MercTypes type, int amount)
        {
            if (Constants.profileData == null || Constants.profileData.stat_kills == null)
                return;

            Constants.profileData.stat_kills[(int)type] += amount;
        }

        /// <summary>
        /// value as a whole percentage of total (0 to 100).
        /// </summary>
        public static int GetPercentile(float value, float total)
        {
            if (total <= 0)
                return 0;

            return Clamp((int)(100 * value / total), 0, 100);
        }

        /// <summary>
        /// The research time left, in turns (months).
        /// </summary>
        public static string GetTimeRemaining(float speed, float progress, float required)
        {
            if (speed <= 0)
                return "--";

            int months = (int)Math.Ceiling(Math.Max(required - progress, 0) / speed);
            return months == 1 ? "1 month" : string.Format("{0} months", months);
        }

        /// <summary>
        /// The centre (in tiles) of the territories' capitals; the map's centre if there are none.
        /// </summary>
        public static Point GetTerritoriesCenter(int[] territories, GeoScape geoscape)
        {
            if (territories == null || territories.Length <= 0)
                return new Point(geoscape.Regions.GetLength(0) / 2, geoscape.Regions.GetLength(1) / 2);

            int minX = int.MaxValue, minY = int.MaxValue, maxX = int.MinValue, maxY = int.MinValue;
            for (int i = 0; i < territories.Length; i++)
            {
                Point capital = geoscape.Territories[territories[i]].CapitalPosition;
                minX = Math.Min(minX, capital.X);
                maxX = Math.Max(maxX, capital.X);
                minY = Math.Min(minY, capital.Y);
                maxY = Math.Max(maxY, capital.Y);
            }
            return new Point((minX + maxX) / 2, (minY + maxY) / 2);
        }

        /// <summary>
        /// The territories bordering a territory on the map, but those owned by one of excludeOwners (null: none left out).
        /// </summary>
        public static int[] GetAllFreeNeighbors(GeoScape geoscape, int territoryIndex, Faction[] excludeOwners)
        {
            int[,] regions = geoscape.Regions;
            int width = regions.GetLength(0);
            int height = regions.GetLength(1);
            List<int> neighbors = new List<int>();

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (regions[x, y] != territoryIndex)
                        continue;

                    for (int i = 0; i < 4; i++)
                    {
                        int nx = x + surroundingCardinalX[i];
                        int ny = y + surroundingCardinalY[i];
                        if (nx < 0 || ny < 0 || nx >= width || ny >= height)
                            continue;

                        int other = regions[nx, ny];
                        if (other < 0 || other == territoryIndex || neighbors.Contains(other))
                            continue;
                        if (excludeOwners != null && Array.IndexOf(excludeOwners, geoscape.Territories[other].Owner) >= 0)
                            continue;

                        neighbors.Add(other);
                    }
                }
            }
            return neighbors.ToArray();
        }

        #endregion

        #region Text

        /// <summary>
        /// The lines of a text, each trimmed, without "//" comments and without empty lines.
        /// </summary>
        public static string[] CommentStrip(string text)
        {
            List<string> lines = new List<string>();
            string[] rawLines = text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
            for (int i = 0; i < rawLines.Length; i++)
            {
                string line = rawLines[i];
                int comment = line.IndexOf("//", StringComparison.Ordinal);
                if (comment >= 0)
                    line = line.Substring(0, comment);

                line = line.Trim();
                if (line.Length > 0)
                    lines.Add(line);
            }
            return lines.ToArray();
        }

        /// <summary>
        /// The value stored for key, or -1.
        /// </summary>
        public static int GetDictionaryIndex(string key, Dictionary<string, int> dictionary)
        {
            int value;
            if (key == null || dictionary == null || !dictionary.TryGetValue(key, out value))
                return -1;

            return value;
        }

        /// <summary>
        /// "three" to "Three": first letter upper case, the rest lower case.
        /// </summary>
        public static string GetSentenceCase(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            return text.Substring(0, 1).ToUpper() + text.Substring(1).ToLower();
        }

        /// <summary>
        /// A number as a word ("three"); big numbers as digits.
        /// </summary>
        public static string GetNumeralString(int number)
        {
            if (number < 0 || number >= numerals.Length)
                return number.ToString(CultureInfo.InvariantCulture);

            return numerals[number];
        }

        /// <summary>
        /// The month's name; 0 is January.
        /// </summary>
        public static string GetMonthName(int month)
        {
            return monthNames[month];
        }

        /// <summary>
        /// The month's short name; 1 is Jan (as DateTime.Month counts).
        /// </summary>
        public static string GetMonthNameShort(int month)
        {
            return monthNames[month - 1].Substring(0, 3);
        }

        /// <summary>
        /// The text, cut short with "..." to fit the width in pixels.
        /// </summary>
        public static string StringDisplayTruncate(string text, int pixelWidth, Assets.Fonts font, float size)
        {
            DrawManager drawmanager = Assets.screenManager.drawmanager;
            if (drawmanager.GetStringWidth(text, font, size) <= pixelWidth)
                return text;

            string cut = text;
            while (cut.Length > 0 && drawmanager.GetStringWidth(cut + "...", font, size) > pixelWidth)
            {
                cut = cut.Substring(0, cut.Length - 1);
            }
            return cut.TrimEnd() + "...";
        }

        /// <summary>
        /// The origin that aligns something of this size.
        /// </summary>
        public static Vector2 GetAlignment(TextAlign align, Vector2 size)
        {
            float x = ((int)align / 3) * 0.5f;
            float y = ((int)align % 3) * 0.5f;
            return new Vector2(size.X * x, size.Y * y);
        }

        #endregion

        #region Interpolation and timing

        /// <summary>
        /// v limited to 0..1.
        /// </summary>
        public static float Clamp(float v)
        {
            return Clamp(v, 0f, 1f);
        }

        public static float Clamp(float v, float min, float max)
        {
            return Math.Max(min, Math.Min(max, v));
        }

        public static int Clamp(int v, int min, int max)
        {
            return Math.Max(min, Math.Min(max, v));
        }

        public static int Clamp(int v, float min, float max)
        {
            return (int)Clamp((float)v, min, max);
        }

        /// <summary>
        /// From a to b as t goes from 0 to 1 (t is limited to 0..1).
        /// </summary>
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp(t);
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Lerp(a.X, b.X, t), Lerp(a.Y, b.Y, t));
        }

        public static Color Lerp(Color a, Color b, float t)
        {
            return new Color((byte)Lerp(a.R, b.R, t), (byte)Lerp(a.G, b.G, t), (byte)Lerp(a.B, b.B, t), (byte)Lerp(a.A, b.A, t));
        }

        /// <summary>
        /// From start past overshoot (first 70% of t), then back to end: a pop or a slide that bounces.
        /// </summary>
        public static float PopLerp(float start, float overshoot, float end, float t)
        {
            const float SPLIT = 0.7f;
            if (t < SPLIT)
                return Lerp(start, overshoot, t / SPLIT);

            return Lerp(overshoot, end, (t - SPLIT) / (1f - SPLIT));
        }

        public static float smoothstep(float t)
        {
            t = Clamp(t);
            return t * t * (3f - 2f * t);
        }

        /// <summary>
        /// A wave of the world clock, from -amplitude to amplitude.
        /// </summary>
        public static float Pulse(float amplitude, float speed)
        {
            return Pulse(amplitude, speed, 0f);
        }

        public static float Pulse(float amplitude, float speed, float phase)
        {
            return amplitude * (float)Math.Sin(Constants.worldTimer * speed + phase);
        }

        /// <summary>
        /// The part of a transition lasting duration seconds that passes in elapsed seconds.
        /// </summary>
        public static float GetDelta(float elapsed, float duration)
        {
            if (duration == 0)
                return 1f;

            return elapsed / duration;
        }

        /// <summary>
        /// A transition moved on by elapsed seconds, kept in 0..1 (a negative duration runs it back).
        /// </summary>
        public static float Transition(float elapsed, float value, float duration)
        {
            return Clamp(value + GetDelta(elapsed, duration));
        }

        /// <summary>
        /// The colour, fully transparent.
        /// </summary>
        public static Color fadeColor(Color color)
        {
            return fadeColor(color, 0f);
        }

        /// <summary>
        /// The colour with its alpha scaled by amount (0..1).
        /// </summary>
        public static Color fadeColor(Color color, float amount)
        {
            return new Color(color.R, color.G, color.B, (byte)(color.A * Clamp(amount)));
        }

        #endregion

        #region Angles and distances

        public static class MathHelpers
        {
            /// <summary>
            /// The vector at length 1 (a zero vector stays zero).
            /// </summary>
            public static Vector2 normalize(Vector2 v)
            {
                float length = (float)Math.Sqrt(v.X * v.X + v.Y * v.Y);
                if (length == 0)
                    return new Vector2(0, 0);

                return new Vector2(v.X / length, v.Y / length);
            }
        }

        /// <summary>
        /// The angle (radians) of the direction from one point to another.
        /// </summary>
        public static float GetVectorAngle(Vector2 from, Vector2 to)
        {
            return (float)Math.Atan2(to.Y - from.Y, to.X - from.X);
        }

        /// <summary>
        /// A vector of this length in the direction of angle (radians).
        /// </summary>
        public static Vector2 GetAngledVector(float length, float angle)
        {
            return new Vector2((float)Math.Cos(angle) * length, (float)Math.Sin(angle) * length);
        }

        /// <summary>
        /// The shortest signed turn from angle a to angle b, in -pi..pi.
        /// </summary>
        public static float GetAngleDifference(float a, float b)
        {
            return WrapAngle(b - a);
        }

        /// <summary>
        /// Turns from one angle toward another the short way round, as t goes from 0 to 1.
        /// </summary>
        public static float TurnToFaceTransition(float from, float to, float t)
        {
            return from + GetAngleDifference(from, to) * Clamp(t);
        }

        /// <summary>
        /// Turns from one angle toward another the short way round by the part t, giving an angle in -pi..pi.
        /// </summary>
        public static float TurnToFaceAngle(float from, float to, float t)
        {
            return WrapAngle(TurnToFaceTransition(from, to, t));
        }

        private static float WrapAngle(float angle)
        {
            double wrapped = Math.IEEERemainder(angle, 2 * Math.PI);
            if (wrapped <= -Math.PI)
                wrapped += 2 * Math.PI;
            return (float)wrapped;
        }

        public static float RadianToDegree(float radians)
        {
            return radians * 180f / (float)Math.PI;
        }

        public static int GetDistanceSquared(int x1, int y1, int x2, int y2)
        {
            int dx = x2 - x1;
            int dy = y2 - y1;
            return dx * dx + dy * dy;
        }

        public static float GetDistanceActual(int x1, int y1, int x2, int y2)
        {
            return (float)Math.Sqrt(GetDistanceSquared(x1, y1, x2, y2));
        }

        public static float GetDistanceActual(int x1, int y1, int z1, int x2, int y2, int z2)
        {
            float dz = z2 - z1;
            return (float)Math.Sqrt(GetDistanceSquared(x1, y1, x2, y2) + dz * dz);
        }

        /// <summary>
        /// True if the two points are within range of each other (no square root taken).
        /// </summary>
        public static bool GetDistanceCheap(int x1, int y1, int x2, int y2, int range)
        {
            return GetDistanceSquared(x1, y1, x2, y2) <= range * range;
        }

        /// <summary>
        /// True if the point is inside the box (edges included).
        /// </summary>
        public static bool IsPointInBox(int minX, int maxX, int minY, int maxY, int x, int y)
        {
            return x >= minX && x <= maxX && y >= minY && y <= maxY;
        }

        #endregion

        #region Random

        /// <summary>
        /// A random int from min up to (not including) max; min if the range is empty.
        /// </summary>
        public static int RandInt(int min, int max)
        {
            if (max <= min)
                return min;

            return random.Next(min, max);
        }

        public static float RandFloat()
        {
            return (float)random.NextDouble();
        }

        public static float RandFloat(float min, float max)
        {
            return min + (max - min) * (float)random.NextDouble();
        }

        public static Cardinal GetRandomCardinal()
        {
            return (Cardinal)(1 << RandInt(0, 4));
        }

        #endregion

        #region Tile neighbourhoods

        public static readonly int[] surroundingCardinalX = new int[] { 0, -1, 1, 0 };
        public static readonly int[] surroundingCardinalY = new int[] { 1, 0, 0, -1 };

        public static readonly int[] surroundingDiagonalX = new int[] { 0, -1, 1, 0, -1, 1, -1, 1 };
        public static readonly int[] surroundingDiagonalY = new int[] { 1, 0, 0, -1, -1, -1, 1, 1 };

        /// <summary>
        /// The centre and its four neighbours.
        /// </summary>
        public static readonly Point[] Get3x3Cross = new Point[] {
            new Point(0, 0), new Point(0, -1), new Point(-1, 0), new Point(1, 0), new Point(0, 1) };

        public static readonly Point[] Get3x3Footprint = Square(1);

        public static readonly Point[] Get5x5Footprint = Square(2);

        /// <summary>
        /// The 5x5 square without its corners (see Circle).
        /// </summary>
        public static readonly Point[] Get5x5Circle = Circle(0, 0, 2);

        /// <summary>
        /// A new point one step off: 0 north (up the map, +y, as GL draws it), 1 west, 2 east, 3 south.
        /// </summary>
        public static Point surroundingCross(int i)
        {
            return new Point(surroundingCardinalX[i], surroundingCardinalY[i]);
        }

        /// <summary>
        /// X (wantX) or Y of surroundingCross(i); 4 is the centre.
        /// </summary>
        public static int surroundingCross(int i, bool wantX)
        {
            if (i >= 4)
                return 0;

            return wantX ? surroundingCardinalX[i] : surroundingCardinalY[i];
        }

        /// <summary>
        /// A new point one step off diagonally (for outlines and shadows).
        /// </summary>
        public static Point surrounding(int i)
        {
            return new Point(surroundingDiagonalX[4 + i], surroundingDiagonalY[4 + i]);
        }

        private static Point[] Square(int radius)
        {
            List<Point> points = new List<Point>();
            for (int y = -radius; y <= radius; y++)
                for (int x = -radius; x <= radius; x++)
                    points.Add(new Point(x, y));
            return points.ToArray();
        }

        /// <summary>
        /// The tiles whose centres lie within radius and a half tile of the centre.
        /// </summary>
        private static Point[] Circle(int centerX, int centerY, int radius)
        {
            List<Point> points = new List<Point>();
            for (int y = -radius; y <= radius; y++)
                for (int x = -radius; x <= radius; x++)
                    if (x * x + y * y <= radius * radius + radius)
                        points.Add(new Point(centerX + x, centerY + y));
            return points.ToArray();
        }

        /// <summary>
        /// The tiles within radius of the centre that lie on a map of this size.
        /// </summary>
        public static Point[] GetCirclePoints(int centerX, int centerY, int radius, int width, int height)
        {
            List<Point> points = new List<Point>();
            Point[] circle = Circle(centerX, centerY, radius);
            for (int i = 0; i < circle.Length; i++)
            {
                if (circle[i].X >= 0 && circle[i].Y >= 0 && circle[i].X < width && circle[i].Y < height)
                    points.Add(circle[i]);
            }
            return points.ToArray();
        }

        public static Point[] GetCirclePoints(World world, int centerX, int centerY, int radius)
        {
            return GetCirclePoints(centerX, centerY, radius, world.Width, world.Height);
        }

        public static Point[] GetCirclePoints(CityScape city, int centerX, int centerY, int radius)
        {
            return GetCirclePoints(city.gameworld, centerX, centerY, radius);
        }

        /// <summary>
        /// True if no blocked tile lies on the line between the two tiles.
        /// </summary>
        public static bool LineOfSight(int x0, int y0, int x1, int y1, World world)
        {
            int dx = Math.Abs(x1 - x0);
            int dy = -Math.Abs(y1 - y0);
            int stepX = x0 < x1 ? 1 : -1;
            int stepY = y0 < y1 ? 1 : -1;
            int error = dx + dy;

            while (true)
            {
                if (!world.PositionIsFree(x0, y0))
                    return false;
                if (x0 == x1 && y0 == y1)
                    return true;

                int e2 = 2 * error;
                if (e2 >= dy)
                {
                    error += dy;
                    x0 += stepX;
                }
                if (e2 <= dx)
                {
                    error += dx;
                    y0 += stepY;
                }
            }
        }

        /// <summary>
        /// The free tile nearest to (x, y), or (-1, -1) if no tile is free.
        /// </summary>
        public static Point GetClosestValidSpot(int x, int y, World world)
        {
            return GetClosestValidSpot(x, y, world, null);
        }

        /// <summary>
        /// The free tile nearest to (x, y) that is also allowed (allowed[x, y] true), or (-1, -1) if there is none.
        /// </summary>
        public static Point GetClosestValidSpot(int x, int y, World world, bool[,] allowed)
        {
            Point best = new Point(-1, -1);
            int bestDistance = int.MaxValue;
            for (int ty = 0; ty < world.Height; ty++)
            {
                for (int tx = 0; tx < world.Width; tx++)
                {
                    if (!world.PositionIsFree(tx, ty))
                        continue;
                    if (allowed != null && !allowed[tx, ty])
                        continue;

                    int distance = GetDistanceSquared(x, y, tx, ty);
                    if (distance < bestDistance)
                    {
                        bestDistance = distance;
                        best = new Point(tx, ty);
                    }
                }
            }
            return best;
        }

        /// <summary>
        /// The index of the building under the player's cursor, or -1: dead buildings, buildings smaller than
        /// minSize and those in exclude don't count.
        /// </summary>
        public static int GetHoverBuilding(World world, int playerIndex, int minSize, int[] exclude)
        {
            Point tile = GetCursorPos(playerIndex, world);
            int index = world.BuildingTiles[tile.X, tile.Y];
            if (index < 0)
                return -1;

            Building building = world.Buildings[index];
            if (!building.IsAlive)
                return -1;
            if (building.MaxX - building.MinX < minSize || building.MaxY - building.MinY < minSize)
                return -1;
            if (exclude != null && Array.IndexOf(exclude, index) >= 0)
                return -1;

            return index;
        }

        /// <summary>
        /// Points (world pixels) on a building's roof for pieces of size inset: 0-3 in the corners, and on roofs
        /// at least four tiles each way also 4-7 in the middle of the west, east, south and north edges.
        /// </summary>
        public static Point[] GetBuildingCorners(int width, int length, int centerX, int centerY, int inset)
        {
            int halfX = (width + 1) * Constants.TILESIZE / 2 - inset / 2;
            int halfY = (length + 1) * Constants.TILESIZE / 2 - inset / 2;

            List<Point> points = new List<Point>();
            points.Add(new Point(centerX - halfX, centerY - halfY));
            points.Add(new Point(centerX + halfX, centerY - halfY));
            points.Add(new Point(centerX - halfX, centerY + halfY));
            points.Add(new Point(centerX + halfX, centerY + halfY));

            if (width >= 3 && length >= 3)
            {
                points.Add(new Point(centerX - halfX, centerY));
                points.Add(new Point(centerX + halfX, centerY));
                points.Add(new Point(centerX, centerY + halfY));
                points.Add(new Point(centerX, centerY - halfY));
            }
            return points.ToArray();
        }

        #endregion

        #region Screen and world

        // The 3-D view (DrawManager.Start3D and the screen's camera) as last read from GL. During the 2-D draw
        // phase GL holds the flat view, so projections for 2-D drawing go through this copy.
        private static readonly double[] viewModel = new double[16];
        private static readonly double[] viewProjection = new double[16];
        private static readonly int[] viewViewport = new int[4];
        private static bool hasView;

        public static Vector2 GetScreenCenter()
        {
            return new Vector2(Constants.optionsData.VideoWidth / 2, Constants.optionsData.VideoHeight / 2);
        }

        /// <summary>
        /// The mouse position.
        /// </summary>
        public static Vector2 GetMouseCenter()
        {
            Point mouse = Assets.screenManager.inputmanager.MousePos;
            return new Vector2(mouse.X, mouse.Y);
        }

        /// <summary>
        /// True if the player's cursor is on the control bar at the bottom of the screen.
        /// </summary>
        public static bool MouseOnControlBar(int playerIndex)
        {
            return Assets.screenManager.inputmanager.GetMousePos(playerIndex).Y >= Constants.optionsData.VideoHeight - Constants.BARHEIGHT;
        }

        /// <summary>
        /// The tile under the player's cursor (kept on the map).
        /// </summary>
        public static Point GetCursorPos(int playerIndex, World world)
        {
            Point mouse = Assets.screenManager.inputmanager.GetMousePos(playerIndex);
            double worldX, worldY;
            GetWorldFromMouse(mouse.X, mouse.Y, out worldX, out worldY);

            int tileX = Clamp((int)(worldX + (Constants.TILESIZE / 2)) / Constants.TILESIZE, 0, world.Width - 1);
            int tileY = Clamp((int)(worldY + (Constants.TILESIZE / 2)) / Constants.TILESIZE, 0, world.Height - 1);
            return new Point(tileX, tileY);
        }

        /// <summary>
        /// The point of the ground (z = 0) seen at a screen pixel.
        /// </summary>
        public static void GetWorldFromMouse(int mouseX, int mouseY, out double worldX, out double worldY)
        {
            double[] model = new double[16];
            double[] projection = new double[16];
            int[] viewport = new int[4];
            GetView(true, model, projection, viewport);

            double windowY = viewport[1] + viewport[3] - mouseY;
            double nearX, nearY, nearZ, farX, farY, farZ;
            Glu.gluUnProject(mouseX, windowY, 0, model, projection, viewport, out nearX, out nearY, out nearZ);
            Glu.gluUnProject(mouseX, windowY, 1, model, projection, viewport, out farX, out farY, out farZ);

            // where the ray from the near plane to the far plane meets the ground
            double t = (nearZ == farZ) ? 0 : nearZ / (nearZ - farZ);
            worldX = nearX + (farX - nearX) * t;
            worldY = nearY + (farY - nearY) * t;
        }

        /// <summary>
        /// The screen pixel where a point of the ground is seen.
        /// </summary>
        public static Vector2 GetCoordsFromWorld(float x, float y)
        {
            return GetCoordsFromWorld(x, y, 0f, true);
        }

        public static Vector2 GetCoordsFromWorld(float x, float y, bool useSavedView)
        {
            return GetCoordsFromWorld(x, y, 0f, useSavedView);
        }

        /// <summary>
        /// The screen pixel where a world point is seen. useSavedView: through the 3-D view even when GL holds the
        /// flat 2-D view (while drawing 2-D); otherwise through what GL holds now.
        /// </summary>
        public static Vector2 GetCoordsFromWorld(float x, float y, float z, bool useSavedView)
        {
            double[] model = new double[16];
            double[] projection = new double[16];
            int[] viewport = new int[4];
            GetView(useSavedView, model, projection, viewport);

            double windowX, windowY, windowZ;
            Glu.gluProject(x, y, z, model, projection, viewport, out windowX, out windowY, out windowZ);
            return new Vector2((float)windowX, (float)(viewport[1] + viewport[3] - windowY));
        }

        /// <summary>
        /// The length in screen pixels of a length on the ground, at the middle of the screen.
        /// </summary>
        public static float GetScreenDistance(float worldDistance)
        {
            double centerX, centerY;
            GetWorldFromMouse(Constants.optionsData.VideoWidth / 2, Constants.optionsData.VideoHeight / 2, out centerX, out centerY);

            Vector2 a = GetCoordsFromWorld((float)centerX, (float)centerY);
            Vector2 b = GetCoordsFromWorld((float)centerX + worldDistance, (float)centerY);
            return (float)Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
        }

        /// <summary>
        /// Reads the matrices and the viewport from GL. A perspective projection is the 3-D view, which is kept;
        /// when GL holds another (the flat 2-D view) and saved is asked for, the kept 3-D view is given instead.
        /// </summary>
        private static void GetView(bool saved, double[] model, double[] projection, int[] viewport)
        {
            Gl.glGetDoublev(Gl.GL_MODELVIEW_MATRIX, model);
            Gl.glGetDoublev(Gl.GL_PROJECTION_MATRIX, projection);
            Gl.glGetIntegerv(Gl.GL_VIEWPORT, viewport);

            if (projection[11] != 0)
            {
                Array.Copy(model, viewModel, 16);
                Array.Copy(projection, viewProjection, 16);
                Array.Copy(viewport, viewViewport, 4);
                hasView = true;
            }
            else if (saved && hasView)
            {
                Array.Copy(viewModel, model, 16);
                Array.Copy(viewProjection, projection, 16);
                Array.Copy(viewViewport, viewport, 4);
            }
        }

        #endregion
    }
}
