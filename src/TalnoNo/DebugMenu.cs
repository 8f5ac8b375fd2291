#region DESCRIPTION
//debug menu that opens test screens and tools
#endregion

using System;
using System.IO;
using SFML.Graphics;
using SFML.Window;
using System.Media;

namespace TalnoNo
{
    /// <summary>
    /// Pairs an image sheet from Assets.Images with a source rectangle on that sheet. Both are set
    /// once through the constructor and stay public and writable.
    /// </summary>
    public class SpriteData
    {
        public Assets.Images imageSheet;
        public System.Drawing.Rectangle rectangle;
        public SpriteData(Assets.Images sheet, System.Drawing.Rectangle rect)
        {
            imageSheet = sheet;
            rectangle = rect;
        }
    }

    /// <summary>
    /// Debug screen holding a vertical column of buttons, each launching a test screen or tool. The
    /// first ten can also be triggered with the number keys 1 to 9 and 0.
    /// </summary>
    class DebugMenu : Screen
    {
        /// <summary>
        /// Width shared by every button and by Draw, which uses half of it to place each button's
        /// number label to the left of the button.
        /// </summary>
        const int BUTTONWIDTH = 350;
        MenuButton[] buttons;

        /// <summary>
        /// Filled only by OnComicFiles. Draw lists these names while the array is non-null and
        /// non-empty.
        /// </summary>
        string[] comicfilenames;
        /// <summary>
        /// Last comic name entered in the prompt, offered as prefilled text the next time
        /// OnComicTest opens it; starts empty.
        /// </summary>
        string defaultcomic = string.Empty;

        public DebugMenu()
        {
            // Near-zero transition times make the menu appear and disappear almost at once.
            transitionOnTime = 0.01f;
            transitionOffTime = 0.01f;

            // Every button is created at 0,0; PositionMenuItems, called at the end of the
            // constructor, moves them into their column.
            MenuButton buttonNewGeo = new MenuButton(0, 0, BUTTONWIDTH, 50, new EventHandler<EventArgs>(this.OnNewGeo));
            buttonNewGeo.name = "new geoscape";

            MenuButton buttonNewCity = new MenuButton(0, 0, BUTTONWIDTH, 50, new EventHandler<EventArgs>(this.OnNewCity));
            buttonNewCity.name = "new cityscape";

            MenuButton buttonComic = new MenuButton(0, 0, BUTTONWIDTH, 50, new EventHandler<EventArgs>(this.OnComicTest));
            buttonComic.name = "TeltavelComic";

            MenuButton buttonComicFiles = new MenuButton(0, 0, BUTTONWIDTH, 50, new EventHandler<EventArgs>(this.OnComicFiles));
            buttonComicFiles.name = "comic file listing";

            MenuButton buttonFontViewer = new MenuButton(0, 0, BUTTONWIDTH, 50, new EventHandler<EventArgs>(this.OnFontViewer));
            buttonFontViewer.name = "font viewer";

            MenuButton buttonTitlescreen = new MenuButton(0, 0, BUTTONWIDTH, 50, new EventHandler<EventArgs>(this.OnTitlescreen));
            buttonTitlescreen.name = "goto titlescreen";

            MenuButton buttonImagePopup = new MenuButton(0, 0, BUTTONWIDTH, 50, new EventHandler<EventArgs>(this.OnTextScreen));
            buttonImagePopup.name = "imagepopup test";

            MenuButton buttonLoadMOD = new MenuButton(0, 0, BUTTONWIDTH, 50, new EventHandler<EventArgs>(this.OnLoadMod));
            buttonLoadMOD.name = "reload Manifest file";

            MenuButton buttonZedpedia = new MenuButton(0, 0, BUTTONWIDTH, 50, new EventHandler<EventArgs>(this.OnZedp));
            buttonZedpedia.name = "zedpedia test";

            MenuButton buttonInput = new MenuButton(0, 0, BUTTONWIDTH, 50, new EventHandler<EventArgs>(this.OnInputTest));
            buttonInput.name = "input test";

            MenuButton buttonDiffList = new MenuButton(0, 0, BUTTONWIDTH, 50, new EventHandler<EventArgs>(this.OnDiffTest));
            buttonDiffList.name = "Mod Diff";

            MenuButton buttonViewStats = new MenuButton(0, 0, BUTTONWIDTH, 50, new EventHandler<EventArgs>(this.OnViewStats));
            buttonViewStats.name = "Steam stats";

            MenuButton buttonMP = new MenuButton(0, 0, BUTTONWIDTH, 50, new EventHandler<EventArgs>(this.OnMP));
            buttonMP.name = "Multiplayer Beta";

            MenuButton buttonPaxTest = new MenuButton(0, 0, BUTTONWIDTH, 50, new EventHandler<EventArgs>(this.OnPAX));
            buttonPaxTest.name = "Toggle ShowDemo mode";

            MenuButton buttonModCull = new MenuButton(0, 0, BUTTONWIDTH, 50, new EventHandler<EventArgs>(this.OnModCull));
            buttonModCull.name = "Mod culler";

            MenuButton buttonExit = new MenuButton(0, 0, BUTTONWIDTH, 50, new EventHandler<EventArgs>(this.OnCancel));
            buttonExit.name = "exit debugmenu";

            // Array order is both the layout and the hotkey order. Index 0 is topmost, labelled 1
            // and pressed by key 1, index 9 is pressed by key 0, and the last six buttons have no
            // number key.
            buttons = new MenuButton[] {
                buttonNewGeo ,
                buttonNewCity,
                buttonComic,
                buttonComicFiles,
                buttonFontViewer,
                buttonTitlescreen,
                buttonImagePopup,
                buttonLoadMOD,
                buttonZedpedia,
                buttonInput,
                buttonDiffList,
                buttonViewStats,
                buttonMP,
                buttonPaxTest,
                buttonModCull,
                buttonExit
            };

            // Turns the console overlay on when the debug menu is built.
            Assets.screenManager.console.SetShow(true);

            PositionMenuItems();
        }

        void OnModCull(object sender, EventArgs e)
        {
            Assets.screenManager.AddScreen(new ModCuller());
        }

        void OnPAX(object sender, EventArgs e)
        {
            // Flips the demo flag and reports the new value in a popup. It then clears the screen
            // stack and starts over from a fresh title screen.
            Constants.optionsData.IsPaxDemo = !Constants.optionsData.IsPaxDemo;
            Assets.screenManager.AddScreen(new Popup("ShowDemo mode", "ShowDemo mode: " + Constants.optionsData.IsPaxDemo));
            this.ScreenManager.KillAllScreens();
            this.ScreenManager.AddScreen(new TitleScreen());
        }


        void OnMP(object sender, EventArgs e)
        {
        }

        void OnViewStats(object sender, EventArgs e)
        {
        }

        void OnDiffTest(object sender, EventArgs e)
        {
            // Passes the currently loaded mod name; DiffViewer itself shows a popup and closes
            // when that name is empty.
            Assets.screenManager.AddScreen(new DiffViewer(Constants.loadedModName));           
        }

        public override void PositionMenuItems()
        {
            // The column starts at x 500, y 50 and steps 46 pixels per button, so with sixteen
            // buttons the last one sits at y 50 + 15 × 46 = 740.
            Point point = new Point(500, 50);
            
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].SetPosition(point.X, point.Y);
                point.Y += 46;
            }
        }

        void OnInputTest(object sender, EventArgs e)
        {
            Assets.screenManager.AddScreen(new InputViewer());
        }

        void OnZedp(object sender, EventArgs e)
        {
            // Lists the .zep files under content/zedpedia and strips the extension so Zedpedia
            // receives bare entry names. Replace drops every occurrence of ".zep" in a name, not
            // only a trailing one.
            string[] zeds = Helpers.io.GetFileNames(Path.Combine("content", "zedpedia"), "zep");
            
            for (int i = 0; i < zeds.Length; i++)
            {
                zeds[i] = zeds[i].Replace(".zep", string.Empty);
            }
            Assets.screenManager.AddScreen(new Zedpedia(zeds,null));
        }

        void OnLoadMod(object sender, EventArgs e)
        {
            // Rereads the manifest of the loaded mod and then reruns InitializeVariables, in that
            // order; the bark sound plays once both calls return.
            Constants.GetManifestDictionary(Constants.loadedModName);
            Constants.InitializeVariables();
            Assets.screenManager.audiomanager.PlaySound("bark");
        }

        void OnTextScreen(object sender, EventArgs e)
        {
            string s = "Because you destroyed all Zed before nightfall, you've CAPTURED this territory.\n\nCaptured territories give you {0} victory points every month.";
            ImagePopup imgp = new ImagePopup("TERRITORY CAPTURED!", s);

            imgp.SetImage(Sprites.flagvictory);

            Assets.screenManager.AddScreen(imgp);
        }

        void OnComicFiles(object sender, EventArgs e)
        {
            // Only caches the names, and nothing opens; the list appears on this menu through
            // Draw. A later press replaces the previous list.
            comicfilenames = Helpers.io.GetFileNames(Path.Combine("content", "comics"), "txt");
        }

        void OnComicTest(object sender, EventArgs e)
        {
            // Opens a name prompt prefilled with the last comic chosen; the entered name comes
            // back through OnChooseComic.
            Screen ns = new NameCustomizer("comic filename (do not include .txt extension)", new EventHandler<GenericArgs>(this.OnChooseComic), defaultcomic);
            ns.transitionOnTime = 0.1f;
            ScreenManager.AddScreen(ns);
        }

        void OnChooseComic(object sender, GenericArgs e)
        {
            // A null argument means no name came back, so no comic opens and defaultcomic keeps
            // its value.
            if (e == null)
                return;

            string newcomic = e.string01;
            
            // Stored before the comic screen is pushed, so the next prompt starts with this name.
            defaultcomic = newcomic;

            ScreenManager.AddScreen(new ComicScreen(newcomic, null));
        }


        void OnNewGeo(object sender, EventArgs e)
        {        
            // Clears every screen, this menu included, then starts a geoscape with no campaign
            // data, the default victory points and all modifier flags false.
            ScreenManager.KillAllScreens();
            ScreenManager.AddScreen(new GeoScape(null, Constants.DEFAULTVICTORYPOINTS, new bool[Constants.MAXMODIFIERS]));           
        }

        void OnNewCity(object sender, EventArgs e)
        {
            // The stack is cleared before the campaign is built, so this menu is already gone when
            // the cityscape starts.
            ScreenManager.KillAllScreens();
            
            //create a dummy campaign to jump into citygame
            CampaignData campaignData = new CampaignData();
            // The test player gets a 16-entry all-false flag array, two nectar bombs, and one
            // extra bomb slot through AddMaxBombs.
            campaignData.player = new Player(new bool[16]);
            campaignData.player.AddNectarBomb("necta bmbza");
            campaignData.player.AddNectarBomb("nectar bombza");
            campaignData.player.AddMaxBombs(1, "bomb squad");

            //punch in a card
            campaignData.player.SetActiveCard(new Card());
            
            //trash out dummied-out territories so that new territories are created later
            campaignData.regions = new int[16, 16];
            // Eight territories are placed at the origin with indices 0 to 7, and the 16 × 16
            // regions grid stays all zero.
            campaignData.territories = new Territory[8];

            for (int i = 0; i < campaignData.territories.Length; i++)
            {
                campaignData.territories[i] = new Territory(new Point(0,0), i);
            }

            // The cityscape wraps a geoscape built from this campaign. It gets a rescue mission
            // and a random integer from Helpers.RandInt between -2147483647 and int.MaxValue.
            ScreenManager.AddScreen(new CityScape(new GeoScape(campaignData, Constants.DEFAULTVICTORYPOINTS, new bool[Constants.MAXMODIFIERS]),
                0, MissionType.rescue, Helpers.RandInt(-2147483647, int.MaxValue), 60));
        }

        void OnFontViewer(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new FontViewer());
        }

        void OnTitlescreen(object sender, EventArgs e)
        {
            // Same reset pattern as OnNewGeo: every screen is killed before the title screen is
            // pushed.
            ScreenManager.KillAllScreens();
            ScreenManager.AddScreen(new TitleScreen());
        }

        void OnCancel(object sender, EventArgs e)
        {
            ExitScreen();
        }

        /// <summary>
        /// Ctrl+C action that replaces the profile's unlocked comic list with the lines of
        /// content/data/comics.txt after CommentStrip. It then marks the campaign as completed.
        /// </summary>
        private void UnlockComics()
        {
            string file = Helpers.io.GetFileContents(Helpers.ContentPath("content","data","comics.txt"));
            // A missing or empty file returns early, leaving both the comic list and the
            // completion flag unchanged.
            if (String.IsNullOrEmpty(file))
                return;

            string[] unlockedComics = Helpers.CommentStrip(file);

            // A fresh array sized to the stripped lines replaces any earlier list rather than
            // appending to it.
            Constants.profileData.comicsUnlocked = new string[unlockedComics.Length];

            for (int i = 0; i < unlockedComics.Length; i++)
            {
                Constants.profileData.comicsUnlocked[i] = unlockedComics[i];
            }

            Assets.screenManager.audiomanager.PlaySound("bark");

            Constants.profileData.hasCompletedCampaign = true;

        }



        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            // Escape closes the menu, but the rest of this method still runs for the same frame,
            // including button input.
            if (inputManager.PressEsc)
            {
                OnCancel(null,null);
            }

            if (inputManager.PressC && inputManager.HoldControl)
            {
                UnlockComics();
            }


            // The else-if chain handles one digit per frame, taking the first one listed. Keys 1
            // to 9 map to indices 0 to 8, and key 0 maps to index 9.
            if (inputManager.Press1)
            {
                VirtualPress(0);
            }
            else if (inputManager.Press2)
            {
                VirtualPress(1);
            }
            else if (inputManager.Press3)
            {
                VirtualPress(2);
            }
            else if (inputManager.Press4)
            {
                VirtualPress(3);
            }
            else if (inputManager.Press5)
            {
                VirtualPress(4);
            }
            else if (inputManager.Press6)
            {
                VirtualPress(5);
            }
            else if (inputManager.Press7)
            {
                VirtualPress(6);
            }
            else if (inputManager.Press8)
            {
                VirtualPress(7);
            }
            else if (inputManager.Press9)
            {
                VirtualPress(8);
            }
            else if (inputManager.Press0)
            {
                VirtualPress(9);
            }
                
            // Mouse handling for every button runs after the hotkeys on each frame.
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].UpdateInput(elapsedTime, inputManager);
            }
            
        }

        /// <summary>
        /// Clicks the button at index when that index lies within the array; any other index does
        /// nothing.
        /// </summary>
        void VirtualPress(int index)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                if (i == index && i >= 0 && i < buttons.Length)
                {
                    buttons[i].DoClick();
                    return;
                }
            }

        }

        public override void Draw(float elapsedTime)
        {
            // Translucent white fade, alpha 192 of 255, drawn before the title and buttons.
            ScreenManager.drawmanager.DrawFade(new Color(255, 255, 255, 192));

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, "ATOM ZOMBIE DEBUG MENU", new Vector2(20, -5), Color.Black, 0, TextAlign.leftTop, 0.9f);

            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Draw();

                // Number labels 1 to 16 are drawn left of each button at x = PositionX − 175 − 30,
                // so a button at x 500 gets its label at 295. Each label sits 10 pixels above the
                // button's position.
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid045, "" + (i + 1), new Vector2(
                buttons[i].PositionX - BUTTONWIDTH / 2 - 30, buttons[i].PositionY - 10), Color.Black, 0, TextAlign.leftCenter, 1.5f);
            }

            // Fixed reference text for the comic screen's keys, bottom-aligned at y 200.
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, "TeltavelComic hotkeys:\nF12 = reload comic.\nleft/right arrow = navigate.\nNumpad 2,4,6,8: panel position\nNumpad 5: show panel stats\n+,-: zoom\npause: pause\nHold 1/2/3 + Numpad 4268: nudge text\nHold 1/2/3 + Numpad 5: text stat", new Vector2(30, 200), Color.Black, 0, TextAlign.leftBottom, 0.6f);

            // The title is bottom-aligned at (700, 20), so it sits above the first name, which is
            // top-aligned at the same point. Each further name is drawn 20 pixels lower.
            if (comicfilenames != null && comicfilenames.Length > 0)
            {
                Vector2 p = new Vector2(700, 20);
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, "COMIC FILES:", p, Color.Black, 0, TextAlign.leftBottom, 0.6f);
                for (int i = 0; i < comicfilenames.Length; i++)
                {
                    Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, comicfilenames[i], p, Color.Black, 0, TextAlign.leftTop, 0.6f);
                    p.Y += 20;
                }
            }
        }
    }
}
