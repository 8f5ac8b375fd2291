#region Using Statements	
using System;
using System.Collections.Generic;
using System.Linq;
using SFML.Window;
using SFML.Graphics;
#endregion

namespace TalnoNo
{
    /// <summary>
    /// Owns the screen stack. The last element of screens is the top screen, and only the top
    /// screen receives input, and only once its Transition has reached 1.
    /// </summary>
    public class ScreenManager
    {
        public enum MouseCursor
        {
            normal,
            finger,
            move,
        }

        #region Variables

        // Contains all Screens currently being updated and drawn by the ScreenManager
        List<Screen> screens = new List<Screen>();

        // Holds the app window, the OpenGL context.
        RenderWindow app;
        // Handles all sound, music, and other game audio
        AudioManager audioManager;
        // Manages all particle objects in the game
        ParticleManager particleManager;
        // Manages events. Queues events in the game to play during certain frames
        MessageQueue messageQueue;
        // Handles all draw calls to the app window
        DrawManager drawManager;
        // Handles the name generation of units and cities
        NameGenerator nameGenerator;
        // Global debug console
        DebugConsole debugconsole;
        // Up-to-date keyboard input of the game
        InputManager inputManager;
        // Holds the sprites values for the game right now - changed to match the mouse cursor
        SpriteData[] mouseImage;
        // Holds the origin value for the mouse cursor
        Vector2[] mouseOrigin;
        // Timer for whether pax reset has been initiated
        private float PAXResetTimer;
        // Whether or not a PAX reset is currently evaluating
        bool isPAXResetting;

        #endregion

        #region Properties

        // The app window, holding an active OpenGL context.
        public RenderWindow App
        {
            get { return app; }
        }
        // Handles all game audio, like sounds and music, by AudioManager class
        public AudioManager audiomanager
        {
            get { return audioManager; }
        }
        // Global particle manager. Handles all particle-related code
        public ParticleManager particlemanager
        {
            get { return particleManager; }
        }
        // Global message queue. Displays in-game status messages in queue order.
        public MessageQueue messagequeue
        {
            get { return messageQueue; }
        }
        // Global draw manager. Handles all display calls
        public DrawManager drawmanager
        {
            get { return drawManager; }
        }
        // Generates a random unit / city name in the game
        public NameGenerator namegenerator
        {
            get
            {
                return nameGenerator;
            }
        }
        // Global debug console for console commands
        public DebugConsole console
        {
            get { return debugconsole; }
        }
        // Obtains reference to global, up-to-date keyboard and joystick input
        public InputManager inputmanager
        {
            get { return inputManager; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Construction order matters. ChangeAppWindow calls inputManager.InitializeEvents, so the
        /// input manager must exist before the window is created.
        /// </summary>
        public ScreenManager(string[] args)
        {
            // First Initialize the input manager
            inputManager = new InputManager();
            drawManager = new DrawManager();
            particleManager = new ParticleManager();
            messageQueue = new MessageQueue();
            audioManager = new AudioManager();
            debugconsole = new DebugConsole();
            nameGenerator = new NameGenerator();

            // On first initialization the screen list is still empty, so the menu repositioning
            // loop at the end of ChangeAppWindow does nothing here.
            ChangeAppWindow(true, args);
            Assets.screenManager = this;
            Helpers.random = new Random();

            // One cursor sprite and origin per player slot. Draw reads indices 0 to 2 depending on
            // playerCount, so MAXPLAYERS must cover the highest player count in use.
            mouseImage = new SpriteData[Constants.MAXPLAYERS];

            for (int i = 0; i < mouseImage.Length; i++)
            {
                mouseImage[i] = Sprites.menu.cursor;
            }

            mouseOrigin = new Vector2[Constants.MAXPLAYERS];

            for (int i = 0; i < mouseOrigin.Length; i++)
            {
                mouseOrigin[i] = new Vector2(0, 0);
            }

        }

        #endregion

        public void OnClosed(object sender, EventArgs e)
        {
            // Stop music and kill it immediately after fadeout
            TelemetryManager.Playtime();
            Assets.screenManager.audiomanager.KillAllMusic();
            app.Close();
        }

        // Returns true if the screen is the top screen
        public bool IsTopScreen(Screen screen)
        {
            if ((screens == null))
                return false;
            if ((screens.Count <= 0))
                return false;

            if (screens[screens.Count - 1] == screen)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The volume modifier is zeroed before the empty-stack check, so sound is muted even when
        /// no screens exist.
        /// </summary>
        public void OnLostFocus(object sender, EventArgs e)
        {
            // When we lose focus, kill the sounds
            Constants.systemVolumeModifier = 0f;

            // Be robust against suspension as we can be suspended by Windows in various situations etc
            if (screens == null)
                return;
            if (screens.Count <= 0)
                return;

            for (int i = 0; i < screens.Count; i++)
            {
                screens[i].LostFocus();
            }
        }

        /// <summary>
        /// Regaining focus restores full volume and repositions menu items rather than forwarding a
        /// focus event to the screens.
        /// </summary>
        private void OnGainFocus(object sender, EventArgs e)
        {
            // When we gain focus, bring the sounds back
            Constants.systemVolumeModifier = 1f;

            // Be robust against suspension as we can be suspended by Windows in various situations etc
            if (screens == null)
                return;
            if (screens.Count <= 0)
                return;

            for (int i = 0; i < screens.Count; i++)
            {
                screens[i].PositionMenuItems();
            }
        }

        // Change the window to the appropriate size        
        public void ChangeAppWindow(bool firstInitialization, string[] args)
        {
            uint frameLimit = 60;
            int windowPositionX = -1;
            int windowPositionY = -1;

            if (!firstInitialization)
                app.Close();
            else
            {
                // First parse the command line args
                // Just here to obey ordering rules for initialization (debug console stuff)
                VideoMode deskTopMode = VideoMode.DesktopMode;

                // With no options file yet, a valid desktop mode becomes a fullscreen window at
                // desktop resolution.
                bool newFileCreation = !StorageManager.OptionsFileExists();

                if (newFileCreation && deskTopMode.IsValid())
                {
                    Constants.optionsData.VideoWidth = (int)deskTopMode.Width;
                    Constants.optionsData.VideoHeight = (int)deskTopMode.Height;
                    Constants.optionsData.fullscreen = true;
                }

                // Make sure our video mode is valid from options
                if ((Constants.optionsData.VideoWidth > deskTopMode.Width) || (Constants.optionsData.VideoHeight > deskTopMode.Height))
                {
                    if (!Constants.optionsData.fullscreen)
                    {
                        // Default to 1024x768 size window
                        if (deskTopMode.Width >= 1024 && deskTopMode.Height >= 768)
                        {
                            Constants.optionsData.VideoWidth = 1024;
                            Constants.optionsData.VideoHeight = 768;
                        }
                        // Just set to fullscreen, we know we're definitely enough for a fullscreen size
                        else
                        {
                            Constants.optionsData.fullscreen = true;
                        }
                    }
                }

                // First check if our command line linking changes the settings of the video mode (only if overridden)
                int intVal;
                if (Helpers.ParseCommandline(args, "-width", out intVal))
                {
                    Constants.optionsData.VideoWidth = intVal;
                }

                if (Helpers.ParseCommandline(args, "-height", out intVal))
                {
                    Constants.optionsData.VideoHeight = intVal;
                }

                if (Helpers.ParseCommandline(args, "-fullscreen", out intVal))
                {
                    Constants.optionsData.fullscreen = intVal > 0 ? true : false;
                }

                if (Helpers.ParseCommandline(args, "-framerate", out intVal))
                {
                    frameLimit = (uint)intVal;
                }

                if (Helpers.ParseCommandline(args, "-sound", out intVal))
                {
                    Constants.soundEnabled = intVal > 0 ? true : false;
                }

                if (Helpers.ParseCommandline(args, "-joystick", out intVal))
                {
                    Constants.joystickEnabled = intVal > 0 ? true : false;
                }

                if (Helpers.ParseCommandline(args, "-telemetry", out intVal))
                {
                    Constants.telemetry = intVal > 0 ? true : false;
                }

                if (Helpers.ParseCommandline(args, "-social", out intVal))
                {
                    Constants.doSocial = intVal > 0 ? true : false;
                }

                if (Helpers.ParseCommandline(args, "-vsync", out intVal))
                {
                    Constants.optionsData.vsync = intVal > 0 ? true : false;
                }

                if (Helpers.ParseCommandline(args, "-x", out intVal))
                {
                    windowPositionX = intVal;
                }

                if (Helpers.ParseCommandline(args, "-y", out intVal))
                {
                    windowPositionY = intVal;
                }

            }

            Styles winStyles = Constants.optionsData.fullscreen ? Styles.Fullscreen : (Styles.Close | Styles.Titlebar);
            app = new RenderWindow(new VideoMode((uint)Constants.optionsData.VideoWidth, (uint)Constants.optionsData.VideoHeight, 32), Resources.gameTitle, winStyles);
            app.ShowMouseCursor(false);
            app.UseVerticalSync(Constants.optionsData.vsync);
            app.SetFramerateLimit(frameLimit);
            // Every handler is attached again because each call creates a brand-new RenderWindow.
            app.Closed += new EventHandler(OnClosed);

            // Set the 'default' position of the window if not indicated otherwise
            if (windowPositionX != -1 || windowPositionY != -1)
            {
                app.SetPosition(windowPositionX, windowPositionY);
            }

            // Notification to turn down the volume if the screen loses focus, or put it pack up
            app.LostFocus += new EventHandler(OnLostFocus);
            app.GainedFocus += new EventHandler(OnGainFocus);

            // A missing or unreadable icon is ignored, and the window simply has no custom icon.
            try
            {
                Image icon = new Image(Helpers.ContentPath("content", "textures", "icon.png"));

                // 16x16 pixels
                app.SetIcon(16, 16, icon.Pixels);
            }
            catch { }

            // Input events have to be bound to each new window. Otherwise input from the recreated
            // window would not reach the input manager.
            inputManager.InitializeEvents(app);

            // Recreating the window requires the textures to be reloaded, and this expects
            // Assets.textures to hold at least one entry.
            if (!firstInitialization)
            {
                // Get rid of current texture binding and re-init textures
                Assets.textures[0].Bind();
                Assets.ReloadTextures();
            }

            // After re-initialization, reposition the menu items on _any_ pre-initialized screens
            // just in case we change the rez from options, so the menu items 
            // can reposition themselves            
            for (int i = 0; i < screens.Count; i++)
            {
                screens[i].PositionMenuItems();
            }
        }

        #region ScreenStack

        // Adds a new screen to the screen manager but does not activate it.
        // This puts it on top of the screens, ready to receive activation on update.
        public void AddScreen(Screen screen)
        {
            screen.SetScreenManager(this);
            screen.Initialize();
            screens.Add(screen);
        }

        // Removes a screen from the screen manager
        public void RemoveScreen(Screen screen)
        {
            screens.Remove(screen);
        }

        // Kill the current screens
        public void KillAllScreens()
        {
            for (int i = 0; i < screens.Count; i++)
            {
                if (screens[i] == null)
                    continue;

                screens[i].KillScreen();
            }
        }

        /// <summary>
        /// Only the last index is acted on. If the top entry is null, no screen is killed.
        /// </summary>
        public void KillTopScreen()
        {
            for (int i = 0; i < screens.Count; i++)
            {
                if (screens[i] == null)
                    continue;

                if (i < screens.Count - 1)
                    continue;

                screens[i].KillScreen();
            }
        }

        // Returns the type name of the top screen
        public string GetTopscreenName()
        {
            try
            {
                if (screens != null && screens.Count > 0)
                {
                    return screens[screens.Count - 1].GetType().Name;
                }
            }
            catch { }

            return "NULL";
        }

        // Returns true if a screen with the given type name is in the stack
        public bool IsScreenInStack(string name)
        {
            try
            {
                if (screens != null && screens.Count > 0)
                {
                    for (int i = 0; i < screens.Count; i++)
                    {
                        if (string.Compare(screens[i].GetType().Name, name, true) == 0)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            catch { }

            return false;
        }

        #endregion

        // Update with input and update positions
        public void Update(float elapsedTime)
        {
            // Update keyboard and mouse input
            App.DispatchEvents();
            inputManager.Update(elapsedTime, this);

            // Update current music song
            audiomanager.Update(elapsedTime);

            // Check to reset the game
            if (inputmanager.HoldTab)
            {
                this.PAXResetTimer += elapsedTime;
                if (this.PAXResetTimer >= 1.5f && !isPAXResetting)
                {
                    isPAXResetting = true;

                    // The old screens are only marked dead, and PAXLoading is pushed after them,
                    // so it ends up on top.
                    Assets.screenManager.KillAllScreens();
                    Assets.screenManager.AddScreen(new PAXLoading());
                }
            }
            else
            {
                isPAXResetting = false;
                this.PAXResetTimer = 0f;
            }

            // Toggle fullscreen mode -- Alt + Enter
            if (inputmanager.HoldAlt && inputmanager.PressEnter)
            {
                Constants.optionsData.fullscreen = !Constants.optionsData.fullscreen;
                // args is null here. This is only valid because the non-first path never reads the
                // arguments.
                ChangeAppWindow(false, null);
            }

            // Open debug menu
            if (inputManager.HoldControl && inputManager.PressF11)
            {
                // Returning here skips the rest of this frame, including the screen updates,
                // UpdateDone and Draw.
                if (Helpers.isDemo)
                {
                    Assets.screenManager.AddScreen(new Popup("LOCKED IN DEMO", "Unlock the full game to access the debug menu."));
                    return;
                }
                AddScreen(new DebugMenu());
            }

            // Reload the XML templates
            if (inputManager.PressF12 || inputManager.PressBackslash)
            {
                if (!Helpers.isDemo)
                {
                    // A reload happens only when a mod is loaded and its manifest lookup succeeds.
                    // Any other case plays the error sound.
                    if (Constants.loadedModName != null && Constants.GetManifestDictionary(Constants.loadedModName))
                    {
                        Constants.InitializeVariables();
                        Assets.screenManager.audiomanager.PlaySound("bark");
                        // As with the demo popup, this return skips the rest of the frame.
                        return;
                    }

                    Assets.screenManager.audiomanager.PlaySound("clickerror");
                }
            }

            // Update global timers that are used for various UI effects
            Constants.worldTimer += elapsedTime;

            // Update all screens
            for (int i = 0; i < screens.Count; i++)
            {
                if (screens[i] == null)
                    continue;

                screens[i].Update(elapsedTime);

                // Don't trap the update input on screens that aren't on top,
                // or haven't finished transitioning on to the top.
                if (i >= screens.Count - 1
                    && screens[i].Transition >= 1f)
                {
                    // Update our input for the current screen
                    screens[i].UpdateInput(elapsedTime, inputManager);
                }
            }

            // Clean up deactivated screens
            for (int i = screens.Count - 1; i >= 0; i--)
            {
                if (screens[i] == null)
                    continue;

                if (screens[i].State == ScreenState.Deactivated)
                {
                    screens[i].Exited();
                    screens.RemoveAt(i);
                }
            }

            // Update the console for logging
            console.UpdateInput(inputmanager);

            // Update PlayerInput off current state to previous state
            inputManager.UpdateDone();

            Draw(elapsedTime);
        }

        // Deselect all units on the game board
        public void DeselectAllUnits()
        {
            try
            {
                for (int i = 0; i < screens.Count; i++)
                {
                    if (screens[i].GetType() != typeof(CityScape))
                    {
                        continue;
                    }

                    ((CityScape)screens[i]).DeselectAllUnits();
                }
            }
            catch { }
        }

        #region Drawing

        // Draw the screens, including drawing all batched texture calls
        public void Draw(float elapsedTime)
        {
            // Ensure that the draw manager is draw-ready when drawing as a screen will need it
            // to register the vertex buffers
            drawManager.Update(elapsedTime);

            app.Clear(Color.White);

            // Drawn bottom to top, so the top screen paints last and appears in front.
            for (int i = 0; i < screens.Count; i++)
            {
                // No need to draw it if it's hidden
                if (screens[i].State == ScreenState.Deactivated)
                    continue;

                screens[i].Draw(elapsedTime);
            }

            // The console draws above all screens. Cursors come after it, so they are never
            // covered by the console.
            debugconsole.Draw();

            for (int i = 0; i < screens.Count; i++)
            {
                // No need to draw it if it's hidden
                if (screens[i].State == ScreenState.Deactivated)
                    continue;

                screens[i].DrawMouseCursor(elapsedTime);
            }

            // Draw first mouse for windows player
            drawmanager.Draw(mouseImage[0], new Vector2(inputManager.MousePos.X, inputManager.MousePos.Y), Color.White, 0, 1f, mouseOrigin[0]);

            // Draw second mouse for controller player
            if (Constants.optionsData.playerCount > 1)
            {
                drawmanager.Draw(mouseImage[1], new Vector2(inputManager.Joystick1Pos.X, inputManager.Joystick1Pos.Y), new Color(0, 255, 255), 0, 1f, mouseOrigin[1]);
            }

            // Draw the third mouse for controller player
            if (Constants.optionsData.playerCount > 2)
            {
                drawmanager.Draw(mouseImage[2], new Vector2(inputManager.Joystick2Pos.X, inputManager.Joystick2Pos.Y), new Color(255, 140, 0), 0, 1f, mouseOrigin[2]);
            }

            // Batched draws must be flushed before Display presents the frame.
            drawmanager.End2D();
            app.Display();
        }

        /// <summary>
        /// playerIndex must be below MAXPLAYERS. The origin is passed to Draw along with the
        /// sprite, for example (11, 2) for the finger cursor. An unknown value leaves the cursor
        /// unchanged.
        /// </summary>
        public void ChangeCursor(MouseCursor cursor, int playerIndex = 0)
        {
            if (cursor == MouseCursor.normal)
            {
                mouseImage[playerIndex] = Sprites.menu.cursor;
                mouseOrigin[playerIndex] = new Vector2(0, 0);
            }
            else if (cursor == MouseCursor.finger)
            {
                mouseImage[playerIndex] = Sprites.menu.fingerCursor;
                mouseOrigin[playerIndex] = new Vector2(11, 2);
            }
            else if (cursor == MouseCursor.move)
            {
                mouseImage[playerIndex] = Sprites.menu.moveCursor;
                mouseOrigin[playerIndex] = new Vector2(16, 16);
            }
        }

        #endregion // end of Drawing code

    }



}
