// Stand-in for the web servers the game talks to, none of which can be had here: the studio's update check
// (version.txt and the patch files), telemetry, the version history, the developer notes, the more-games list, the
// mod server (modlist.php, uploadmod.php, fileinfoall.php, getratings.php, mods/NAME.txt), the crash and bug report
// address (sendmail.php), and the mailing-list service behind the newsletter sign-up. The game reaches it as its
// HTTP proxy (http_proxy, or WebRequest.DefaultWebProxy in a test), so its code and URLs stay as they are; it
// listens on 127.0.0.1 only and answers each request by host and path.
// What it serves is in its site folder (site/HOST/PATH: the version files, developer notes and more-games list).
// What it keeps is in the data folder it is given: mods/NAME.txt (uploaded mods), ratings.txt (NAME<tab>UP<tab>DOWN
// a line), newsletter.txt (one subscribed address a line) and reports/ (one file a report).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace WebServer
{
    public class StandInServer
    {
        // The dynamic answers, by host + path.
        const string Telemetry = "game.example/atomzombiesmasher/telemetry.php";
        const string ModDownloads = "game.example/atomzombiesmasher/mods/";
        const string ModList = "gamestudio.example/atomzombiesmasher/modlist.php";
        const string FileInfoAll = "modserver.example/atomzombiesmasher/fileinfoall.php";
        const string Ratings = "modserver.example/atomzombiesmasher/getratings.php";
        const string Upload = "gamestudio.example/atomzombiesmasher/uploadmod.php";
        const string Report = "gamestudio.example/atomzombiesmasher/sendmail.php";
        const string Newsletter = "scripts.dreamhost.com/add_list.cgi";

        // The mod manifest's keys for what fileinfoall.php lists beside the name.
        const string AuthorKey = "MODAUTHOR";
        const string DescriptionKey = "MODDESCRIPTION";

        // The game's asynchronous callers (MoreGamesScreen, FileShare, StorageManager.DownloadMod, TelemetryManager)
        // attach their completion handler only after starting the download, so an answer quicker than a real
        // network's can come before it and be lost; each answer waits this long, as a round trip to a far server would.
        const int AnswerDelayMilliseconds = 50;

        static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        readonly string siteDirectory;
        readonly string dataDirectory;
        readonly object dataLock = new object();
        TcpListener listener;
        int reportCount;

        /// <summary>Writes a line for each request answered, when set.</summary>
        public TextWriter Log;

        public StandInServer(string siteDirectory, string dataDirectory)
        {
            this.siteDirectory = Path.GetFullPath(siteDirectory);
            this.dataDirectory = Path.GetFullPath(dataDirectory);
        }

        /// <summary>The port it listens on, once started.</summary>
        public int Port { get; private set; }

        /// <summary>Starts listening on 127.0.0.1 at the port (0 = any free port, see Port).</summary>
        public void Start(int port)
        {
            Directory.CreateDirectory(dataDirectory);

            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;

            Thread acceptThread = new Thread(AcceptLoop);
            acceptThread.IsBackground = true;
            acceptThread.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                Thread connectionThread = new Thread(() => Serve(client));
                connectionThread.IsBackground = true;
                connectionThread.Start();
            }
        }

        class Request
        {
            public string Method;
            public string Host;
            public string Path;
            public string Query = string.Empty;
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public byte[] Body = new byte[0];
        }

        class Response
        {
            public int Status;
            public byte[] Body;

            public Response(int status, string text)
            {
                Status = status;
                Body = Encoding.UTF8.GetBytes(text);
            }

            public Response(int status, byte[] body)
            {
                Status = status;
                Body = body;
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 10000;
                    NetworkStream stream = client.GetStream();

                    Request request = ReadRequest(stream);
                    if (request == null)
                        return;

                    Response response = Answer(request);
                    Thread.Sleep(AnswerDelayMilliseconds);
                    WriteResponse(stream, response, request.Method == "HEAD");

                    TextWriter log = Log;
                    if (log != null)
                    {
                        log.WriteLine("{0} http://{1}{2}{3} -> {4}", request.Method, request.Host, request.Path,
                            request.Query.Length > 0 ? "?" + request.Query : string.Empty, response.Status);
                    }
                }
                catch (IOException)
                {
                }
                catch (SocketException)
                {
                }
            }
        }

        /// <summary>Reads one request: its absolute-form (proxy) or origin-form target, its headers and its body.</summary>
        static Request ReadRequest(NetworkStream stream)
        {
            MemoryStream received = new MemoryStream();
            byte[] buffer = new byte[8192];
            int headerEnd = -1;
            while (headerEnd < 0)
            {
                int read = stream.Read(buffer, 0, buffer.Length);
                if (read <= 0)
                    return null;
                received.Write(buffer, 0, read);
                headerEnd = IndexOfHeaderEnd(received.GetBuffer(), (int)received.Length);
            }

            byte[] all = received.ToArray();
            string[] lines = Encoding.ASCII.GetString(all, 0, headerEnd).Split(new[] { "\r\n" }, StringSplitOptions.None);
            string[] requestLine = lines[0].Split(' ');
            if (requestLine.Length < 3)
                return null;

            Request request = new Request();
            request.Method = requestLine[0].ToUpperInvariant();
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0)
                    request.Headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
            }

            string target = requestLine[1];
            if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                int pathStart = target.IndexOf('/', "http://".Length);
                request.Host = pathStart < 0 ? target.Substring("http://".Length) : target.Substring("http://".Length, pathStart - "http://".Length);
                target = pathStart < 0 ? "/" : target.Substring(pathStart);
            }
            else
            {
                string host;
                request.Headers.TryGetValue("Host", out host);
                request.Host = host ?? string.Empty;
            }
            int portColon = request.Host.IndexOf(':');
            if (portColon >= 0)
                request.Host = request.Host.Substring(0, portColon);
            request.Host = request.Host.ToLowerInvariant();

            int question = target.IndexOf('?');
            request.Path = question < 0 ? target : target.Substring(0, question);
            if (question >= 0)
                request.Query = target.Substring(question + 1);

            string lengthText;
            int length = 0;
            if (request.Headers.TryGetValue("Content-Length", out lengthText))
                int.TryParse(lengthText, NumberStyles.None, CultureInfo.InvariantCulture, out length);

            int bodyStart = headerEnd + 4;
            MemoryStream body = new MemoryStream();
            body.Write(all, bodyStart, all.Length - bodyStart);

            string expect;
            if (body.Length < length && request.Headers.TryGetValue("Expect", out expect) &&
                expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
            {
                byte[] proceed = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(proceed, 0, proceed.Length);
            }

            while (body.Length < length)
            {
                int read = stream.Read(buffer, 0, buffer.Length);
                if (read <= 0)
                    return null;
                body.Write(buffer, 0, read);
            }
            request.Body = body.ToArray();

            return request;
        }

        static int IndexOfHeaderEnd(byte[] bytes, int count)
        {
            for (int i = 0; i + 3 < count; i++)
            {
                if (bytes[i] == '\r' && bytes[i + 1] == '\n' && bytes[i + 2] == '\r' && bytes[i + 3] == '\n')
                    return i;
            }
            return -1;
        }

        static void WriteResponse(NetworkStream stream, Response response, bool headOnly)
        {
            string reason;
            switch (response.Status)
            {
                case 200: reason = "OK"; break;
                case 400: reason = "Bad Request"; break;
                case 405: reason = "Method Not Allowed"; break;
                case 409: reason = "Conflict"; break;
                default: reason = "Not Found"; break;
            }

            string head = string.Format(CultureInfo.InvariantCulture,
                "HTTP/1.1 {0} {1}\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
                response.Status, reason, response.Body.Length);
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            if (!headOnly)
                stream.Write(response.Body, 0, response.Body.Length);
            stream.Flush();
        }

        Response Answer(Request request)
        {
            string route = request.Host + request.Path;
            bool get = request.Method == "GET" || request.Method == "HEAD";
            bool post = request.Method == "POST";

            switch (route)
            {
                case Telemetry:
                    return get ? new Response(200, "OK") : NotAllowed();
                case ModList:
                    return get ? new Response(200, AnswerModList()) : NotAllowed();
                case FileInfoAll:
                    return get ? new Response(200, AnswerFileInfoAll()) : NotAllowed();
                case Ratings:
                    return get ? new Response(200, AnswerRatings()) : NotAllowed();
                case Upload:
                    return post ? StoreUpload(request) : NotAllowed();
                case Report:
                    return get || post ? StoreReport(request) : NotAllowed();
                case Newsletter:
                    return post ? new Response(200, Subscribe(request)) : NotAllowed();
            }

            if (!get)
                return NotAllowed();

            if (route.StartsWith(ModDownloads, StringComparison.Ordinal) && route.EndsWith(".txt", StringComparison.Ordinal))
            {
                string name = Uri.UnescapeDataString(route.Substring(ModDownloads.Length, route.Length - ModDownloads.Length - 4));
                string modFile = ModFilePath(name);
                lock (dataLock)
                {
                    if (modFile != null && File.Exists(modFile))
                        return new Response(200, File.ReadAllBytes(modFile));
                }
                return new Response(404, "No such mod.");
            }

            string sitePath = Path.GetFullPath(Path.Combine(siteDirectory, request.Host, Uri.UnescapeDataString(request.Path).TrimStart('/')));
            if (sitePath.StartsWith(siteDirectory + Path.DirectorySeparatorChar, StringComparison.Ordinal) && File.Exists(sitePath))
                return new Response(200, File.ReadAllBytes(sitePath));

            return new Response(404, "Not found.");
        }

        static Response NotAllowed()
        {
            return new Response(405, "Method not allowed.");
        }

        #region Mods

        string ModsDirectory
        {
            get { return Path.Combine(dataDirectory, "mods"); }
        }

        /// <summary>The stored file of a mod name, or null for a name that can't be a file name.</summary>
        string ModFilePath(string name)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ||
                name.IndexOf('\\') >= 0 || name.Trim('.').Length == 0)
                return null;

            return Path.Combine(ModsDirectory, name + ".txt");
        }

        /// <summary>The stored mods' names, in ordinal order.</summary>
        string[] StoredModNames()
        {
            if (!Directory.Exists(ModsDirectory))
                return new string[0];

            string[] names = Directory.GetFiles(ModsDirectory, "*.txt").Select(Path.GetFileNameWithoutExtension).ToArray();
            Array.Sort(names, StringComparer.Ordinal);
            return names;
        }

        /// <summary>modlist.php: one mod name a line.</summary>
        string AnswerModList()
        {
            lock (dataLock)
            {
                return string.Join("\n", StoredModNames());
            }
        }

        /// <summary>fileinfoall.php: NAME&lt;&lt;.desc.&gt;&gt;DESCRIPTION&lt;&lt;.author.&gt;&gt;AUTHOR&lt;&lt;.date.&gt;&gt;DATE
        /// records joined by &lt;&lt;.split.&gt;&gt;, the date being the upload's, as "Jan 5, 2012".</summary>
        string AnswerFileInfoAll()
        {
            lock (dataLock)
            {
                List<string> records = new List<string>();
                foreach (string name in StoredModNames())
                {
                    string modFile = ModFilePath(name);
                    Dictionary<string, string> manifest = ReadManifest(File.ReadAllText(modFile));
                    string description, author;
                    manifest.TryGetValue(DescriptionKey, out description);
                    manifest.TryGetValue(AuthorKey, out author);
                    string date = File.GetLastWriteTime(modFile).ToString("MMM d, yyyy", CultureInfo.InvariantCulture);

                    records.Add(string.Format("{0}<<.desc.>>{1}<<.author.>>{2}<<.date.>>{3}", name, description, author, date));
                }
                return string.Join("<<.split.>>", records);
            }
        }

        /// <summary>The manifest's KEY value lines, read the way the game reads them: a line holding // is skipped,
        /// the key is the first word, the value the other words joined by single spaces; the first of a key wins.</summary>
        static Dictionary<string, string> ReadManifest(string text)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string line in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line.Contains("//"))
                    continue;

                string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length < 2 || values.ContainsKey(words[0]))
                    continue;

                values[words[0]] = string.Join(" ", words, 1, words.Length - 1);
            }
            return values;
        }

        /// <summary>getratings.php: NAME&lt;&lt;.up.&gt;&gt;UP&lt;&lt;.down.&gt;&gt;DOWN for each stored mod, joined by
        /// &lt;&lt;.split.&gt;&gt;; the counts are those of ratings.txt, 0 for a mod it doesn't name.</summary>
        string AnswerRatings()
        {
            lock (dataLock)
            {
                Dictionary<string, string[]> counts = new Dictionary<string, string[]>();
                string ratingsFile = Path.Combine(dataDirectory, "ratings.txt");
                if (File.Exists(ratingsFile))
                {
                    foreach (string line in File.ReadAllLines(ratingsFile))
                    {
                        string[] fields = line.Split('\t');
                        if (fields.Length == 3)
                            counts[fields[0]] = new[] { fields[1].Trim(), fields[2].Trim() };
                    }
                }

                List<string> records = new List<string>();
                foreach (string name in StoredModNames())
                {
                    string[] upDown;
                    if (!counts.TryGetValue(name, out upDown))
                        upDown = new[] { "0", "0" };
                    records.Add(string.Format("{0}<<.up.>>{1}<<.down.>>{2}", name, upDown[0], upDown[1]));
                }
                return string.Join("<<.split.>>", records);
            }
        }

        /// <summary>uploadmod.php: stores a mod, its name and manifest given as the form fields "modname" and
        /// "manifest" (POST, application/x-www-form-urlencoded). A name already on the server is refused (409).</summary>
        Response StoreUpload(Request request)
        {
            Dictionary<string, string> fields = ParseForm(Encoding.UTF8.GetString(request.Body));
            string name, manifest;
            fields.TryGetValue("modname", out name);
            fields.TryGetValue("manifest", out manifest);

            string modFile = ModFilePath(name);
            if (modFile == null || string.IsNullOrEmpty(manifest))
                return new Response(400, "A mod upload needs the mod's name and manifest.");

            lock (dataLock)
            {
                if (File.Exists(modFile))
                    return new Response(409, "A mod of that name is already on the server.");

                Directory.CreateDirectory(ModsDirectory);
                File.WriteAllText(modFile, manifest);
            }
            return new Response(200, "OK");
        }

        #endregion

        #region Reports and newsletter

        /// <summary>sendmail.php: keeps a crash or bug report, given as the fields "subject", "body" and (if any) "from"
        /// of a form (POST, application/x-www-form-urlencoded) or of the query string (GET).</summary>
        Response StoreReport(Request request)
        {
            Dictionary<string, string> fields = ParseForm(request.Query);
            foreach (KeyValuePair<string, string> field in ParseForm(Encoding.UTF8.GetString(request.Body)))
                fields[field.Key] = field.Value;

            string subject, body, from;
            fields.TryGetValue("subject", out subject);
            fields.TryGetValue("body", out body);
            fields.TryGetValue("from", out from);
            if (string.IsNullOrEmpty(subject) && string.IsNullOrEmpty(body))
                return new Response(400, "A report needs a subject or a body.");

            lock (dataLock)
            {
                string reportsDirectory = Path.Combine(dataDirectory, "reports");
                Directory.CreateDirectory(reportsDirectory);
                reportCount++;
                string fileName = string.Format(CultureInfo.InvariantCulture, "report-{0:yyyyMMdd-HHmmss-fff}-{1}.txt", DateTime.Now, reportCount);
                string header = string.IsNullOrEmpty(from) ? string.Empty : string.Format("From: {0}\n", from);
                File.WriteAllText(Path.Combine(reportsDirectory, fileName), string.Format("{0}Subject: {1}\n\n{2}\n", header, subject, body));
            }
            return new Response(200, "OK");
        }

        /// <summary>add_list.cgi: the mailing-list service. Its answer holds one of the sentences NewsletterScreen
        /// looks for: a malformed address is refused, a new one thanked, a known one reported as subscribed.</summary>
        string Subscribe(Request request)
        {
            string email;
            ParseForm(Encoding.UTF8.GetString(request.Body)).TryGetValue("email", out email);
            email = (email ?? string.Empty).Trim();

            if (!EmailPattern.IsMatch(email))
                return "Sorry, your email address seems to be invalid. Please go back and try again.";

            lock (dataLock)
            {
                string listFile = Path.Combine(dataDirectory, "newsletter.txt");
                if (File.Exists(listFile) && File.ReadAllLines(listFile).Any(a => string.Equals(a, email, StringComparison.OrdinalIgnoreCase)))
                    return string.Format("{0} is already subscribed to the Teltavel Games Newsletter.", email);

                File.AppendAllText(listFile, email + "\n");
            }
            return string.Format("Thanks for subscribing to the Teltavel Games Newsletter! A confirmation has been sent to {0}.", email);
        }

        #endregion

        /// <summary>The fields of a query string or form body (a=b&amp;c=d, + for space, %XX escapes).</summary>
        static Dictionary<string, string> ParseForm(string text)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = Uri.UnescapeDataString((equals < 0 ? pair : pair.Substring(0, equals)).Replace('+', ' '));
                string value = equals < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' '));
                fields[key] = value;
            }
            return fields;
        }
    }
}
