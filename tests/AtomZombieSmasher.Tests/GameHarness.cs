using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using SFML.Window;
using TalnoNo;
using WebServer;
using Xunit;

namespace AtomZombieSmasher.Tests
{
    /// <summary>
    /// The game as Game1.Go starts it, once for all tests: its settings in a folder of their own (XDG_CONFIG_HOME under
    /// Mono), its web requests sent through the proxy setting to the stand-in server, the screen manager made from a
    /// command line, and the loading screen run until it hands over. The player is played through the window's input.
    /// </summary>
    static class GameHarness
    {
        /// <summary>
        /// Thirty updates per second of game time. Float sums may let Run(1f) make one update more.
        /// </summary>
        public const float FRAME = 1f / 30f;
        public const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static ScreenManager game;

        public static ScreenManager Start()
        {
            // One game per test process: later calls get the same instance with whatever state
            // earlier tests left.
            if (game != null)
                return game;

            // A fresh folder per run, so settings and web files from other runs never mix in.
            string root = Path.Combine(Path.GetTempPath(), "azs-tests-" + Guid.NewGuid().ToString("N"));
            // This must be set before LoadOptions and the ScreenManager read or write settings.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
            StandInServer server = new StandInServer("stubs/WebServer/site", Path.Combine(root, "web"));
            // Port 0 lets the system pick a free port, and the proxy then uses whatever port was
            // given.
            server.Start(0);
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + server.Port);

            // The demo check comes before the constants and options are loaded, because the
            // settings folder differs between the demo and the full game.
            Helpers.isDemo = Helpers.isDemoCheck();
            Constants.InitializeVariables();
            Constants.optionsData = StorageManager.LoadOptions();
            // Windowed at 1024x768; HelpersTests' projection numbers assume this size.
            game = new ScreenManager(new[] { "-fullscreen", "0", "-width", "1024", "-height", "768" });
            game.AddScreen(NewScreen("LoadScreen"));
            RunUntil(() => !game.IsScreenInStack("LoadScreen"));
            return game;
        }

        public static List<Screen> Screens()
        {
            return (List<Screen>)Field(game, "screens");
        }

        public static Screen Top()
        {
            // The last screen in the list is the topmost.
            return Screens().Last();
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += FRAME)
                game.Update(FRAME);
        }

        public static void RunUntil(Func<bool> done)
        {
            // The condition is checked before each update, so a condition already true costs no
            // frame. After 30 s of game time (900 updates) it fails, naming the top screen.
            for (float t = 0; !done(); t += FRAME)
            {
                Assert.True(t < 30f, "timed out on " + game.GetTopscreenName());
                game.Update(FRAME);
            }
        }

        /// <summary>A key press, once the top screen takes input.</summary>
        public static void Press(KeyCode key)
        {
            RunUntil(() => Top().Transition >= 1f);
            // The key is down for one update and up for the next, so the screen sees a whole press
            // and release.
            game.App.Input.SetKey(key, true);
            game.Update(FRAME);
            game.App.Input.SetKey(key, false);
            game.Update(FRAME);
        }

        /// <summary>A left click on a button, once the top screen takes input.</summary>
        public static void Click(MenuButton button)
        {
            Assert.NotNull(button);
            RunUntil(() => Top().Transition >= 1f);
            // The mouse moves and one update runs before the button goes down, so the button is
            // already hovered when the click starts.
            game.App.Input.SetMousePosition(button.PositionX, button.PositionY);
            game.Update(FRAME);
            game.App.Input.SetMouseButton(MouseButton.Left, true);
            game.Update(FRAME);
            game.App.Input.SetMouseButton(MouseButton.Left, false);
            game.Update(FRAME);
        }

        /// <summary>A screen the game keeps internal, made through its constructor.</summary>
        public static Screen NewScreen(string typeName, params object[] args)
        {
            Type type = typeof(Screen).Assembly.GetType("TalnoNo." + typeName, true);
            // NonPublic in Members lets this reach the game's internal constructors; args must
            // match one of them.
            return (Screen)Activator.CreateInstance(type, Members, null, args, null);
        }

        static FieldInfo FindField(Type type, string name)
        {
            // GetField doesn't return private fields declared on base classes, so each base type
            // is searched in turn.
            for (; type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Members);
                if (field != null)
                    return field;
            }
            throw new MissingFieldException(name);
        }

        public static object Field(object target, string name)
        {
            return FindField(target.GetType(), name).GetValue(target);
        }

        public static void SetField(object target, string name, object value)
        {
            FindField(target.GetType(), name).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            // Unlike Field, this searches only what GetMethod finds on the runtime type. An
            // overloaded name throws AmbiguousMatchException.
            return target.GetType().GetMethod(name, Members).Invoke(target, args);
        }
    }
}
