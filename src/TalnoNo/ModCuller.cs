/*
 * Screen that scans the modculler folder and deletes mod files that change at most one setting
 * compared with example_mod. Initialize does the whole job: for each file, ParseInfo loads it and
 * the base mod through GetDictionary, and StringExists compares the shared keys. Files that fail
 * to load are kept, because ParseInfo returns null for them after queuing an error popup and
 * exiting the screen. A missing or empty folder only shows a popup.
 */
using System;
using System.Globalization;
using SFML.Graphics;
using SFML.Window;
using System.Collections.Generic;
using System.Resources;
using System.IO;


namespace TalnoNo
{
    class ModCuller : Screen
    {
        /// <summary>
        /// Y coordinate of the last left click, set in UpdateInput.
        /// </summary>
        private int mouseClickPos;

        public ModCuller()
        {
            Point opSize = new Point(Constants.optionsData.VideoWidth - 220, Constants.optionsData.VideoHeight / 2 + 200);
        }

        private void OnExit(object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            ExitScreen();
        }

        public override void Initialize()
        {
            if (!Directory.Exists("modculler"))
            {
                Assets.screenManager.AddScreen(new Popup(string.Empty, "no mod files found."));
                return;
            }

            string[] files = Directory.GetFiles("modculler");

            if (files.Length <= 0)
            {
                Assets.screenManager.AddScreen(new Popup(string.Empty, "no mod files found."));
                return;
            }

            Console.WriteLine("total files: " + files.Length);
            List<string> removeFiles = new List<string>();

            //find files to delete
            for (int i = 0; i < files.Length; i++)
            {
                DisplayValue[] Values = ParseInfo(files[i]);

                // A result of zero or one differing value marks the file for deletion. A null
                // result, meaning a load failure, keeps the file.
                if (Values != null && Values.Length <= 1)
                {
                    removeFiles.Add(files[i]);
                }
            }

            Console.WriteLine("Deleting: " + removeFiles.Count);

            //delete invalid files
            for (int i = 0; i < removeFiles.Count; i++)
            {
                // Deletion happens only after every file has been compared.
                Console.WriteLine("     " + removeFiles[i]);
                File.Delete(removeFiles[i]);
            }
        }

        //parse info
        private DisplayValue[] ParseInfo(string currentMod)
        {
            // Builds key/value maps for the base example_mod and the given file, then returns the
            // entries whose keys exist in both but whose values differ.
            Dictionary<string, object> baseValues;
            Dictionary<string, object> modValues;

            string originalMod = Path.Combine(StorageManager.GetModFullPath("example_mod"), StorageManager.MODFILE);
            baseValues = GetDictionary(originalMod);

            string modPath = Path.Combine(currentMod, StorageManager.MODFILE);
            // Reads the entry path itself, since each entry returned by Directory.GetFiles is a
            // file.
            modValues = GetDictionary(currentMod);

            // Either load failure plays an error sound, queues a popup and exits the screen, and
            // the caller receives null.
            if (baseValues == null)
            {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                Assets.screenManager.AddScreen(new Popup("ERROR", "Failed to load default example_mod."));
                ExitScreen();
                return null;
            }

            if (modValues == null)
            {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                Assets.screenManager.AddScreen(new Popup("ERROR", "Failed to load " + currentMod + " mod."));
                ExitScreen();
                return null;
            }

            List<DisplayValue> outValues = new List<DisplayValue>();

            //compare the modded file against the original file and collect the values that differ.
            foreach (var kvp in modValues)
            {
                object outValue;
                if (StringExists(kvp.Key, kvp.Value, baseValues, out outValue)) { }
                else
                {
                    // Null here means the key is absent from the base mod, so keys found only in
                    // the mod are never reported.
                    if (outValue == null)
                    {
                        continue;
                    }

                    DisplayValue d = new DisplayValue();
                    d.key = kvp.Key;
                    d.modValue = kvp.Value;
                    d.originalValue = outValue;
                    outValues.Add(d);
                }
            }

            return outValues.ToArray();
        }

        //check if key exists, return true if values are the same.
        private bool StringExists(string textkey, object value, Dictionary<string, object> baseDictionary, out object originalValue)
        {
            // TryGetValue also leaves this null when the key is missing, which ParseInfo relies
            // on.
            originalValue = null;

            if (baseDictionary.TryGetValue(textkey, out originalValue))
            {
                string s_val = value.ToString();
                string s_originalVal = originalValue.ToString();

                // Values are compared as text ignoring case, so "True" and "true" count as equal.
                // Keys, by contrast, are matched exactly by the dictionary lookup.
                if (string.Compare(s_val, s_originalVal, true, CultureInfo.InvariantCulture) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        //removes {comments enclosed in curly brackets}
        private string removeDescription(string rawString)
        {
            // Removes only the first {...} block, braces included. For "a {x} b", start 2 and end
            // 4 give len 2, so Remove cuts 3 characters and leaves "a  b". If the first } comes
            // before the first {, nothing is removed.
            int start_i = rawString.IndexOf("{", StringComparison.CurrentCultureIgnoreCase);
            if (start_i < 0) { return rawString; }

            int end_i = rawString.IndexOf("}", StringComparison.CurrentCultureIgnoreCase);
            if (end_i < 0) { return rawString; }

            if (end_i <= start_i) { return rawString; }

            int len = (end_i - start_i);

            rawString = rawString.Remove(start_i, len + 1);


            return rawString;
        }


        private Dictionary<string, object> GetDictionary(string fullPath)
        {
            string fileContent = Helpers.io.GetFileContents(fullPath);

            // Empty content yields null, which ParseInfo treats as a load failure.
            if (string.IsNullOrEmpty(fileContent)) //check if empty
            {
                return null;
            }

            fileContent = Helpers.io.RemoveEmptyLines(fileContent); //remove empty lines
            fileContent = removeDescription(fileContent); //remove comments

            string[] lines = fileContent.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);


            //remove comments
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = lines[i].Trim();
                // Any line containing // is dropped whole, not just the part after the marker.
                bool withinComment = lines[i].Contains(@"//");

                if (withinComment)
                {
                    lines[i] = string.Empty;
                }
            }

            Dictionary<string, object> d = new Dictionary<string, object>(); //key value pair


            //parse each line and add to dictionary
            for (int i = 0; i < lines.Length; i++)
            {
                if (string.IsNullOrEmpty(lines[i]))
                {
                    continue;
                }

                // Only lines with exactly two space- or tab-separated tokens become entries. A
                // line with more tokens, such as a value containing spaces, is skipped.
                string[] dVals = lines[i].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

                if (dVals.Length < 2 || dVals.Length > 2)
                {
                    continue;
                }

                for (int k = 0; k < dVals.Length; k++)
                {
                    dVals[k] = dVals[k].Trim(); 
                }

                // The first occurrence of a key wins, and later duplicates are ignored.
                if (d.ContainsKey(dVals[0]))
                {
                    continue;
                }

                d.Add(dVals[0], dVals[1]);
            }



            // A file with no usable lines counts as a load failure.
            if (d.Count <= 0)
            {
                return null;
            }

            return d;
        }





        /// <summary>
        /// Records the click Y position, and closes the screen with a whoosh sound when Esc is
        /// pressed.
        /// </summary>
        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            if (inputManager.MouseLeftClick)
            {
                mouseClickPos = inputManager.MousePos.Y;
            }

            if (inputManager.PressEsc)
            {
                ExitScreen();
            }

            if (inputManager.PressEsc)
            {
                OnExit(null, null);
            }
        }





        public override void Draw(float elapsedTime)
        {
            // Fills the screen with paper faded by Transition.
            Assets.screenManager.drawmanager.DrawPaper(0, 0, Constants.optionsData.VideoWidth, Constants.optionsData.VideoHeight,
                Helpers.fadeColor(Constants.PAPERCOLOR, Transition));

            Color UIcolor = Helpers.fadeColor(Color.Black, Transition);
            Color color = Helpers.fadeColor(new Color(0, 0, 0, 0x70), Transition);

            Vector2 TitleVec = new Vector2(30, 30);
        }
    }
}
