#region DESCRIPTION
//compares the loaded mod's manifest against the default mod
#endregion

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using SFML.Graphics;
using System.Globalization;
using System.Diagnostics;

namespace TalnoNo
{
    /// <summary>
    /// One row of the diff: a manifest key with the mod's value and the value from example_mod.
    /// ParseInfo fills all three fields for every row it adds.
    /// </summary>
    class DisplayValue
    {
        public string key; //parameter
        public object originalValue; //original value
        public object modValue; //current mod value
    }

    /// <summary>
    /// Compares the loaded mod's manifest with example_mod's and lists the keys whose values
    /// differ. It scrolls and has buttons to reparse, open the manifest file or leave.
    /// </summary>
    class DiffViewer : Screen
    {
        /// <summary>
        /// Vertical scroll in pixels. UpdateInput keeps it at 0 or below, so content can only move
        /// up from its starting place.
        /// </summary>
        private int offsetY; // scroll
        string modname;

        /// <summary>
        /// Null until a parse succeeds, and set back to null when either manifest fails to load;
        /// OnRefresh and Draw both check for null.
        /// </summary>
        private List<DisplayValue> displayValues;
        private MenuButton[] menuButtons;
        /// <summary>
        /// Author, location and date text, built by GetFileInfo during a successful parse.
        /// </summary>
        private string fileInfo;

        /// <summary>
        /// Mouse Y from the previous frame of a left-drag, used to turn mouse motion into
        /// scrolling.
        /// </summary>
        private int mouseClickPos;

        public DiffViewer(string modName)
        {
            modname = modName;

            // Buttons are stacked 60 pixels apart, starting 220 in from the right edge and 200
            // below the vertical centre. On a 1280 × 720 screen, for example, they land at x 1060
            // and y 560, 620 and 680.
            Point point = new Point(Constants.optionsData.VideoWidth - 220, Constants.optionsData.VideoHeight / 2 + 200);

            MenuButton buttonRefresh = new MenuButton(point.X, point.Y, 400, 50, new EventHandler<EventArgs>(this.OnRefresh));
            buttonRefresh.name = "REFRESH (F5)";
            point.Y += 60;

            MenuButton buttonEdit = new MenuButton(point.X, point.Y, 400, 50, new EventHandler<EventArgs>(this.OnEdit));
            buttonEdit.name = "EDIT MOD (E)";
            point.Y += 60;
            
            MenuButton buttonExit = new MenuButton(point.X, point.Y, 400, 50, new EventHandler<EventArgs>(this.OnExit));
            buttonExit.name = "EXIT (ESC)";
            point.Y += 60;


            menuButtons = new MenuButton[] { buttonRefresh, buttonEdit, buttonExit };
        }


        void OnRefresh(object sender, EventArgs e)
        {
            // Refresh needs a list from an earlier parse. A null list means no parse has
            // succeeded, so only the error sound plays.
            if (displayValues == null)
            {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                return;
            }

            Assets.screenManager.audiomanager.PlaySound("cashbeep");
            // The old rows are cleared, then ModDownloadComplete reparses both manifests from disk
            // and replaces the list.
            displayValues.Clear();
            ModDownloadComplete(null,null);
        }

        void OnEdit(object sender, EventArgs e)
        {
            string path = StorageManager.GetModFullPath(modname);
            path = Path.Combine(path, StorageManager.MODFILE);
            try
            {
                // Process.Start hands the manifest path to the operating system to open. Any
                // exception leads to the error popup showing that path.
                Process.Start(path);
                Assets.screenManager.audiomanager.PlaySound("chime");
            }
            catch
            {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                Popup p = new Popup("ERROR", String.Format("Couldn't open: \"{0}\"",path));
                Assets.screenManager.AddScreen(p);
            }
        }


        void OnExit(object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            ExitScreen();
        }

        public override void Initialize()
        {
            // Without a loaded mod there is nothing to compare, so the screen reports it and
            // closes before any download starts.
            if (string.IsNullOrEmpty(modname))
            {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                Assets.screenManager.AddScreen(new Popup("NO MOD LOADED", "Go load a mod!"));
                ExitScreen();
                return;
            }

            // Asks DownloadMod for example_mod with ModDownloadComplete as the callback. When it
            // returns true the parse waits for that callback; otherwise the local files are parsed
            // right away.
            if (StorageManager.DownloadMod("example_mod", ModDownloadComplete))
            {
                Assets.screenManager.audiomanager.PlaySound("cashbeep");
            }
            else
            {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                Assets.screenManager.AddScreen(new Popup("FALLBACK", "Failed to initialize online connection. Using local data."));
                ModDownloadComplete(null, null);
                
            }
        }

        /// <summary>
        /// Ignores both arguments, which lets OnRefresh and the fallback path call it with nulls.
        /// </summary>
        private void ModDownloadComplete(object sender, DownloadStringCompletedEventArgs e)
        {
            displayValues = ParseInfo(modname);
        }

        private List<DisplayValue> ParseInfo(string currentMod)
        {
            
            // Both manifests are read from disk here. The default one is checked first, so when
            // both fail only the example_mod error is shown.
            Dictionary<string, object> defaultManifest = GetDictionary("example_mod");
            Dictionary<string, object> modManifest = GetDictionary(currentMod);

            if (defaultManifest == null)
            {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                Assets.screenManager.AddScreen(new Popup("ERROR", "Failed to load default example_mod."));
                ExitScreen();
                return null;
            }
            else if (modManifest == null)
            {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                Assets.screenManager.AddScreen(new Popup("ERROR", "Failed to load " + currentMod + " mod."));
                ExitScreen();
                return null;
            }

            List<DisplayValue> final = new List<DisplayValue>();

            //compare file1 to default
            foreach (var item in modManifest)
            {
                object originalValue;

                // Only keys present in both manifests with different text become rows. Keys found
                // only in the mod come back with originalValue null and are skipped, and keys only
                // in example_mod are never visited because the loop walks the mod manifest.
                if (StringExists(item.Key,item.Value,defaultManifest,out originalValue))
                {
                    //exists and is same value, moving on
                }
                else
                {
                    if (originalValue == null)
                    {
                        //key doesn't exist, so mod value is a new one
                        //original value is null
                        continue;
                    }
                    //value is different
                    DisplayValue dv = new DisplayValue();
                    dv.key = item.Key;
                    dv.modValue = item.Value;
                    dv.originalValue = originalValue;
                    final.Add(dv);
                }
            }
            // File info is built only after a successful comparison, so a failed parse leaves any
            // earlier text in place.
            fileInfo = GetFileInfo(currentMod);
            return final;
        }

        private string GetFileInfo(string mod)
        {
            string modDir = StorageManager.GetModFullPath(modname);
            
            string author;
            string version;
            string manifestVersion;
            
            // On failure only the author is blanked; the dates come from the mod directory either
            // way.
            if (!Helpers.LoadModDataFile(modDir, out author, out version, out manifestVersion))
            {
                author = string.Empty;
            }

            // Each date helper takes an array of paths, so the single directory is wrapped in one
            // and element 0 is read back.
            return string.Format(
"Author: {0}\n\nFile location: {1}\n\nCreated: {2}\nLast updated: {3}"
            ,author,
            modDir,
            StorageManager.GetFileCreationDates(new []{modDir})[0],
            StorageManager.GetFileDates(new[] {modDir})[0]
                );
        }

        /// <summary>
        /// Returns true only when textkey exists in baseDictionary and both values match as strings
        /// ignoring case under invariant culture, so "True" equals "true". When it returns false,
        /// originalValue is null if the key is absent and holds the base value if only the text
        /// differs.
        /// </summary>
        private bool StringExists(string textkey, object value, Dictionary<string, object> baseDictionary, out object originalValue)
        {
            originalValue = null;

            if (baseDictionary.TryGetValue(textkey,out originalValue))
            {
                string curValue = value.ToString();
                string baseValue = originalValue.ToString();
                
                if (String.Compare(curValue, baseValue,true,CultureInfo.InvariantCulture) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Cuts the first brace-delimited block, braces included, out of the text. For "a {x} b",
        /// start is 2, end is 4 and length is 2, so Remove drops 3 characters to give "a  b". Text
        /// lacking either brace, or with the first } before the first {, comes back unchanged.
        /// </summary>
        private string removeDescription(string rawString)
        {

            int start = rawString.IndexOf("{",StringComparison.CurrentCultureIgnoreCase);
            if (start < 0)
                return rawString;
            int end = rawString.IndexOf("}", StringComparison.CurrentCultureIgnoreCase);
            if (end < 0)
                return rawString;
            if (end <= start)
                return rawString;

            int length = end - start;

            rawString = rawString.Remove(start, length+1);
            
            return rawString;
        }

        /// <summary>Load manifest into a dictionary </summary>
        private Dictionary<string,object> GetDictionary (string modName)
        {
            if (String.IsNullOrEmpty(modName))
            {
                return null;
            }

            // Reads the StorageManager.MODFILE file inside the mod's folder; an unreadable or
            // empty file yields null.
            string fullpath = Path.Combine(StorageManager.GetModFullPath(modName), StorageManager.MODFILE);

            string raw = Helpers.io.GetFileContents(fullpath);

            if (String.IsNullOrEmpty(raw))
            {
                return null;
            }

            raw = Helpers.io.RemoveEmptyLines(raw);
            // The brace block is removed before splitting, so a multi-line description between the
            // first { and } never becomes key/value lines.
            raw = removeDescription(raw);

            string[] lines = raw.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = lines[i].Trim();
                // Any line containing // anywhere is dropped whole, including a line whose value
                // has // inside it.
                bool isComment = lines[i].Contains("//");
                if (isComment)
                {
                    lines[i] = String.Empty;
                }
            }

            Dictionary<string, object> configData = new Dictionary<string, object>();
            for (int i = 0; i < lines.Length; i++)
            {
                if (String.IsNullOrEmpty(lines[i]))
                    continue;
                // A line counts only when it splits on spaces or tabs into exactly two tokens. For
                // example, "speed 5" is kept, while "name Big Zed" has three tokens and is
                // ignored.
                string[] keyValue = lines[i].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (keyValue.Length < 2 || keyValue.Length> 2)
                    continue;
                for (int j = 0; j < keyValue.Length; j++)
                {
                    keyValue[j] = keyValue[j].Trim();
                }
                // The first occurrence of a key wins and later duplicates are skipped. Keys
                // compare with the dictionary's default case-sensitive string comparison.
                if (configData.ContainsKey(keyValue[0]))
                {
                    continue;
                }
                configData.Add(keyValue[0], keyValue[1]);
            }
            // A file with no usable pairs is treated like a missing one.
            if (configData.Count <= 0)
                return null;
           
            return configData;

        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            // Dragging with the left button scrolls by the mouse's Y movement since the last
            // frame. The click records the starting Y so the first held frame does not jump.
            if (inputManager.MouseLeftClick)
            {
                mouseClickPos = inputManager.MousePos.Y;
            }

            if (inputManager.MouseLeftHeld)
            {
                offsetY += inputManager.MousePos.Y - mouseClickPos;
                mouseClickPos = inputManager.MousePos.Y;
            }

            if (inputManager.PressEsc || inputManager.PressSpacebar)
            {
                ExitScreen();
            }
            // Wheel, arrow and page keys each move 100 pixels per press, and Home or a middle
            // click returns to the top.
            if (inputManager.MouseWheelDown || inputManager.PressDown || inputManager.PressPgdn)
            {
                offsetY -= 100;
            }
            if (inputManager.MouseWheelUp || inputManager.PressUp || inputManager.PressPgup)
            {
                offsetY += 100;
            }
            if (inputManager.MouseMiddleClick || inputManager.PressHome)
            {
                offsetY = 0;
            }
            if (inputManager.PressF5)
            {
                OnRefresh(null,null);
            }
            if (inputManager.PressE)
            {
                OnEdit(null,null);
            }
            if (inputManager.PressEsc)
            {
                OnExit(null,null);
            }


            for (int i = 0; i < menuButtons.Length; i++)
            {
                menuButtons[i].UpdateInput(elapsedTime, inputManager);
            }

            // The clamp runs after all changes, so scrolling above the top stops at 0 while
            // downward scrolling has no limit.
            if (offsetY > 0)
            {
                offsetY = 0;
            }
        }

        public override void Draw(float elapsedTime)
        {

            // Paper and text colours are faded by Transition, so the whole view fades in and out
            // with the screen transition.
            Assets.screenManager.drawmanager.DrawPaper(0, 0, Constants.optionsData.VideoWidth, Constants.optionsData.VideoHeight, Helpers.fadeColor(Constants.PAPERCOLOR, Transition));
            Color textColor = Helpers.fadeColor(Color.Black, Transition);
            Color textColor2 = Helpers.fadeColor(new Color(0, 0, 0, 112), Transition);
            
            // The whole text column starts at offsetY, so scrolling moves the title, file info and
            // rows together; the buttons ignore it.
            Vector2 p = new Vector2(30, offsetY);
            p.Y += 20;

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, modname,
                p, textColor, 0, TextAlign.leftTop, 0.9f);

            p.Y += 35;

            if (!string.IsNullOrEmpty(fileInfo))
            {
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, fileInfo,
                    p, textColor,
                    0, TextAlign.leftTop, 0.6f);
            }

            // Fixed 120-pixel gap reserved for the multi-line file info before the table starts.
            p.Y += 120;
           
            Vector2 offset = new Vector2(0,0);
            // Buttons get a horizontal offset from PopLerp driven by Transition, so their x
            // position changes as the screen transitions.
            offset.X += Helpers.PopLerp(220, -30, 0, Transition);

            for (int i = 0; i < menuButtons.Length; i++)
            {
                menuButtons[i].Draw(offset, 1f);
            }           

            // A null list (not yet parsed, or a failed parse) and an empty list both show the same
            // no-differences message.
            if (displayValues == null)
            {
                DrawAllLinesSame();
                return;
            }
            else if (displayValues.Count <= 0)
            {
                DrawAllLinesSame();
                return;
            }


            // Column headings sit at x 30, 330 and 400, and the Original column uses the faded
            // grey colour.
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, "Parameter",
                p + new Vector2(0, 9), textColor, 0, TextAlign.leftTop, 0.6f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, "Mod", p + new Vector2(300, 9), textColor,
                0, TextAlign.leftTop, 0.6f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, "Original", p + new Vector2(370, 9),
                textColor2, 0, TextAlign.leftTop, 0.6f);
            p.Y += 35;

            for (int i = 0; i < displayValues.Count; i++)
            {
                if (displayValues[i].key != null)
                {
                    Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, displayValues[i].key,
                        p, textColor, 0, TextAlign.leftTop, 0.6f);
                }
                if (displayValues[i].modValue != null)
                {
                    Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, displayValues[i].modValue.ToString(),
                        p + new Vector2(300, 0), textColor, 0, TextAlign.leftTop, 0.6f);
                }
                if (displayValues[i].originalValue != null)
                {
                    Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, displayValues[i].originalValue.ToString(),
                        p + new Vector2(370, 0), textColor2, 0, TextAlign.leftTop, 0.6f);
                }
                // Rows are 23 pixels apart.
                p.Y += 23;
            }

        }

        /// <summary>
        /// Draws at a fixed 190 pixels below the scroll offset, independent of where the table
        /// would be.
        /// </summary>
        private void DrawAllLinesSame()
        {

            Color textColor = Helpers.fadeColor(new Color(0, 0, 0, 112), Transition);

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, "No differences found.",
                new Vector2(30, offsetY + 190), textColor, 0, TextAlign.leftTop, 1.2f);
        }

    }


}
