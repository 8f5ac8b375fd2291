/*
 * Opens the title screen's sub-screens with their own copy of the input helpers. Boot starts the
 * harness game and keeps it in a static field. ShowTitleScreen empties the stack and pushes a
 * TitleScreen created by reflection. Click, Press and TypeText change the window's input and run a
 * frame after each change. Top reads ScreenManager's private screen list, and FindButton walks a
 * screen's fields to find a button by name or label, looking one level into the game's objects
 * held in collections. Each test deletes its profile, and restores any options it changed, in
 * finally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SFML.Window;
using TalnoNo;
using Xunit;

namespace AtomZombieSmasher.Tests
{
    /// <summary>
    /// The title screen's screens, opened the way the player opens them: the game runs frame by frame and the test
    /// moves the mouse, clicks, types and presses keys on the window's input.
    /// </summary>
    [Collection("Game")]
    public class TitleScreenTests
    {
        /// <summary>
        /// Each Update advances 0.05 seconds, so the 12 frames of Settle cover 0.6 seconds.
        /// </summary>
        const float FRAME = 0.05f;

        [Fact]
        public void CreditsOpenOverTheTitleScreenAndEscGoesBackToIt()
        {
            string profile = UseNewProfile();
            try
            {
                ScreenManager game = ShowTitleScreen();
                Click(game, FindButton(Top(game), b => b.name == "Credits"));
                Settle(game);
                Assert.Equal("Credits", game.GetTopscreenName());
                // Credits opens over the title screen rather than replacing it, so the title is
                // still in the stack beneath it.
                Assert.True(game.IsScreenInStack("TitleScreen"));

                Press(game, KeyCode.Escape);
                Settle(game);
                Assert.Equal("TitleScreen", game.GetTopscreenName());
            }
            finally
            {
                DeleteProfile(profile);
            }
        }

        [Fact]
        public void ReportaBugWithAnEmptyMessageShowsTheMissingMessagePopupAndSendsNothing()
        {
            string profile = UseNewProfile();
            try
            {
                ScreenManager game = ShowTitleScreen();
                Click(game, FindButton(Top(game), b => b.name == "Report-a-bug"));
                Settle(game);
                Assert.Equal("ReportaBug", game.GetTopscreenName());

                // The message is only spaces, so SEND must treat it as empty.
                TypeText(game, "   ");
                Click(game, FindButton(Top(game), b => b.name == "SEND"));
                Settle(game);
                Assert.Equal("Popup", game.GetTopscreenName());
                // DisplayString is read through reflection from the screen on top.
                Assert.Contains("Type your message", (string)Top(game).GetType().GetProperty("DisplayString").GetValue(Top(game)));

                // no send followed: once the popup is closed, the form is on top again
                Press(game, KeyCode.Escape);
                Settle(game);
                Assert.Equal("ReportaBug", game.GetTopscreenName());
            }
            finally
            {
                DeleteProfile(profile);
            }
        }

        [Fact]
        public void ProfileManagerCreatesAProfileThatStorageManagerLoadsAndTheTitleScreenShows()
        {
            string profile = UseNewProfile();
            // The name ends in eight hex digits from a new Guid, so it does not match any existing
            // profile.
            string created = "New" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                ScreenManager game = ShowTitleScreen();
                Screen title = Top(game);
                // The title screen's profile button is the one whose name starts with "Profile:".
                Click(game, FindButton(title, b => b.name != null && b.name.StartsWith("Profile:")));
                Settle(game);
                Assert.Equal("ProfileManager", game.GetTopscreenName());

                Click(game, FindButton(Top(game), b => b.name == "NEW"));
                Settle(game);
                TypeText(game, created);
                Click(game, FindButton(Top(game), b => b.name == "OK"));
                Settle(game);
                Press(game, KeyCode.Escape);
                Settle(game);

                Assert.Equal("TitleScreen", game.GetTopscreenName());
                Assert.NotNull(StorageManager.LoadProfile(created));
                Assert.Equal(created, Constants.profileData.name);
                // The same title screen object, still on the stack, now holds a button naming the
                // new profile.
                Assert.NotNull(FindButton(title, b => b.name == "Profile: " + created));
            }
            finally
            {
                DeleteProfile(created);
                DeleteProfile(profile);
            }
        }

        [Fact]
        public void ResolutionMenuChoiceChangesTheWindowAndLandsInTheSavedOptions()
        {
            string profile = UseNewProfile();
            ScreenManager game = Boot();
            // The test records whether an options file existed. If none did, the finally block
            // deletes settings.dat instead of writing the old options back.
            bool hadOptionsFile = StorageManager.OptionsFileExists();
            OptionsData savedOptions = StorageManager.LoadOptions();
            int width = Constants.optionsData.VideoWidth;
            int height = Constants.optionsData.VideoHeight;
            bool fullscreen = Constants.optionsData.fullscreen;
            try
            {
                // The window starts at a known 1024x768 windowed mode so that 1280x720 is a real
                // change.
                Constants.optionsData.VideoWidth = 1024;
                Constants.optionsData.VideoHeight = 768;
                Constants.optionsData.fullscreen = false;
                game.ChangeAppWindow(false, null);

                ShowTitleScreen();
                Click(game, FindButton(Top(game), b => b.name == "Options"));
                Settle(game);
                Click(game, FindButton(Top(game), b => b.label == "Resolution"));
                Settle(game);
                Assert.Equal("ResolutionMenu", game.GetTopscreenName());

                Click(game, FindButton(Top(game), b => b.name == "1280x720"));
                Settle(game);

                Assert.Equal("OptionsMenu", game.GetTopscreenName());
                // App.Mode.Width is unsigned, hence 1280u.
                Assert.Equal(1280u, game.App.Mode.Width);
                OptionsData saved = StorageManager.LoadOptions();
                Assert.Equal(1280, saved.VideoWidth);
                Assert.Equal(720, saved.VideoHeight);
            }
            finally
            {
                if (hadOptionsFile)
                    StorageManager.SaveOptions(savedOptions);
                else
                    File.Delete(Path.Combine(StorageManager.GetSettingsDirectory(), "settings.dat"));
                Constants.optionsData.VideoWidth = width;
                Constants.optionsData.VideoHeight = height;
                Constants.optionsData.fullscreen = fullscreen;
                game.ChangeAppWindow(false, null);
                DeleteProfile(profile);
            }
        }

        [Fact]
        public void HoldingTabResetsToAFreshCampaignWithTheConstantsReinitialised()
        {
            string profile = UseNewProfile();
            try
            {
                ScreenManager game = ShowTitleScreen();
                Constants.MERCS_OFFENSIVE_INFANTRY = 0; // as the show demo's CardMode leaves it

                // Tab is held for 40 frames, which is two seconds of game time.
                game.App.Input.SetKey(KeyCode.Tab, true);
                Frames(game, 40);
                game.App.Input.SetKey(KeyCode.Tab, false);
                Settle(game);

                Assert.Equal("GeoScape", game.GetTopscreenName());
                Assert.False(game.IsScreenInStack("TitleScreen"));
                Assert.Equal(profile, ((GeoScape)Top(game)).player1.Name);
                // The reset reinitialises the constants, which brings the value zeroed above back
                // to 1.
                Assert.Equal(1, Constants.MERCS_OFFENSIVE_INFANTRY);
            }
            finally
            {
                // Boot is called again here because the game variable from the try block is out of
                // scope. One frame runs so the emptied stack takes effect before the profile is
                // deleted.
                Boot().KillAllScreens();
                Frames(Boot(), 1);
                DeleteProfile(profile);
            }
        }

        [Fact]
        public void JoystickPanelStoresTheButtonPressedForAnAction()
        {
            string profile = UseNewProfile();
            int players = Constants.optionsData.playerCount;
            int action = Constants.optionsData.p1_action;
            try
            {
                // The player count and p1_action are saved first, because the test changes both,
                // and the finally block restores them.
                Constants.optionsData.playerCount = 2;
                ScreenManager game = ShowTitleScreen();
                Click(game, FindButton(Top(game), b => b.name == "Options"));
                Settle(game);
                Click(game, FindButton(Top(game), b => b.name == "ADD/REMOVE PLAYERS"));
                Settle(game);
                Click(game, FindButton(Top(game), b => b.name == "Action"));
                Settle(game);
                Assert.Equal("JoySetup", game.GetTopscreenName());

                // Button 7 on joystick 0 is pressed for one frame. It must be stored as player 1's
                // action, and JoySetup then returns to ControlSetup.
                game.App.Input.SetJoystickButton(0, 7, true);
                Frames(game, 1);
                game.App.Input.SetJoystickButton(0, 7, false);
                Settle(game);

                Assert.Equal(7, Constants.optionsData.p1_action);
                Assert.Equal(7, game.inputmanager.GetJoyButton(1, InputManager.ActionIndex.action));
                Assert.Equal("ControlSetup", game.GetTopscreenName());
            }
            finally
            {
                Constants.optionsData.playerCount = players;
                Constants.optionsData.p1_action = action;
                DeleteProfile(profile);
            }
        }

        // ---- the game, run the way Program and LoadScreen start it ----

        static ScreenManager game;

        /// <summary>
        /// Each call also stores the game in the static field.
        /// </summary>
        static ScreenManager Boot()
        {
            return game = GameHarness.Start();
        }

        /// <summary>Makes a profile of its own and makes it current; DeleteProfile removes it.</summary>
        static string UseNewProfile()
        {
            Boot();
            return Play.NewProfile();
        }

        static void DeleteProfile(string name)
        {
            Play.DeleteProfile(name);
        }

        static ScreenManager ShowTitleScreen()
        {
            ScreenManager sm = Boot();
            sm.KillAllScreens();
            Frames(sm, 1);
            // TitleScreen is looked up by name in the game's assembly and created through its
            // parameterless constructor.
            sm.AddScreen((Screen)Activator.CreateInstance(typeof(Screen).Assembly.GetType("TalnoNo.TitleScreen")));
            Settle(sm);
            return sm;
        }

        static void Frames(ScreenManager sm, int count)
        {
            for (int i = 0; i < count; i++)
                sm.Update(FRAME);
        }

        /// <summary>Long enough for screens to transition on or off.</summary>
        static void Settle(ScreenManager sm)
        {
            Frames(sm, 12);
        }

        static Screen Top(ScreenManager sm)
        {
            // The screen list is private and the last entry is the top. An empty list makes the
            // index -1 and throws.
            List<Screen> screens = (List<Screen>)typeof(ScreenManager).GetField("screens", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sm);
            return screens[screens.Count - 1];
        }

        static void Click(ScreenManager sm, MenuButton button)
        {
            // A button that was not found fails here with a clear assertion rather than a null
            // dereference.
            Assert.NotNull(button);
            Input input = sm.App.Input;
            // The mouse moves first, then is pressed and released with a frame between each step,
            // so the screen sees a full click over the button.
            input.SetMousePosition(button.PositionX, button.PositionY);
            Frames(sm, 1);
            input.SetMouseButton(MouseButton.Left, true);
            Frames(sm, 1);
            input.SetMouseButton(MouseButton.Left, false);
            Frames(sm, 1);
        }

        static void Press(ScreenManager sm, KeyCode key)
        {
            // The key is held for one frame and released for one frame.
            sm.App.Input.SetKey(key, true);
            Frames(sm, 1);
            sm.App.Input.SetKey(key, false);
            Frames(sm, 1);
        }

        static void TypeText(ScreenManager sm, string text)
        {
            foreach (char c in text)
            {
                // Each character goes to the window as a text event, with one frame run per
                // character.
                sm.App.PostTextEntered(c.ToString());
                Frames(sm, 1);
            }
        }

        /// <summary>A button held by the screen, or by the panels it holds.</summary>
        static MenuButton FindButton(object owner, Func<MenuButton, bool> match)
        {
            // A depth of 1 searches the screen's own fields, plus one level into objects held in
            // its collections.
            return FindButton(owner, match, 1);
        }

        static MenuButton FindButton(object owner, Func<MenuButton, bool> match, int depth)
        {
            // DeclaredOnly on each base type in turn also finds private fields declared in base
            // classes.
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(owner);
                    MenuButton button = value as MenuButton;
                    if (button != null && match(button))
                        return button;
                    IEnumerable items = value as IEnumerable;
                    // Strings are skipped because they are enumerable as characters.
                    if (items == null || value is string)
                        continue;
                    foreach (object item in items)
                    {
                        button = item as MenuButton;
                        if (button != null && match(button))
                            return button;
                        // The search only goes deeper into reference-type items from the game's
                        // assembly, and only while depth is left. At depth 0 an object's own
                        // fields and collections are still checked, but nothing below them.
                        if (button == null && item != null && depth > 0 && item.GetType().Assembly == typeof(Screen).Assembly && !item.GetType().IsValueType)
                        {
                            button = FindButton(item, match, depth - 1);
                            if (button != null)
                                return button;
                        }
                    }
                }
            }
            // Null means no field or collection item matched.
            return null;
        }
    }
}
