/*
 * Loads one language's strings.txt into a static key-to-text table and answers lookups from it.
 * Each non-empty line is trimmed and split at its first space or tab into a key and a value made
 * of the rest of the line; lines without whitespace are skipped. LoadLanguage must succeed before
 * Get is used, since Get reads the table it builds.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

namespace TalnoNo
{
    public static class Localization
    {
        private static Dictionary<string, string> stringDictionary;

        /// <summary>
        /// For "TITLE  Main menu", the first whitespace is at index 5, giving the key "TITLE" and
        /// the value "Main menu"; when it returns false, both outputs are empty strings.
        /// </summary>
        private static bool ProcessLine(string rawline, out string key, out string value)
        {
            key = string.Empty;
            value = string.Empty;
            int space = rawline.IndexOf(' ');
            int tab = rawline.IndexOf('\t');
            if (space < 0 && tab < 0)
            {
                return false; //no tab or space found
            }

            //get the first whitespace index in the string.
            int index = 0;
            if (space < 0)
            {
                index = tab;
            }
            else if(tab < 0)
            {
                index = space;
            }
            else
            {
                index = Math.Min(space, tab);
            }

            //get key
            key = rawline.Substring(0, index);
            key = key.Trim();

            //get value
            value = rawline.Remove(0, index);
            value = value.Trim();
            return true;
        }


        /// <summary>
        /// Shows a message box and returns false when the file cannot be read or is blank; each
        /// duplicate key shows its own message, and the first value for that key is kept.
        /// </summary>
        public static bool LoadLanguage(string langName)
        {
            string filename = Helpers.ContentPath(new string[] { "content", "strings", langName, "strings.txt" });

            string rawText = Helpers.io.GetFileContents(filename);
            if (rawText == null)
            {
                MessageBox.Show(string.Format("Problem loading localization file.\n{0}", filename), "Localization error");
                return false;
            }
            rawText = rawText.Trim();

            if (rawText.Length <= 0)
            {
                MessageBox.Show(string.Format("Problem loading localization file.\n{0}", filename), "Localization error");
                return false;
            }

            // The table is replaced only after the content checks pass, so a failed load keeps the
            // previously loaded language.
            stringDictionary = new Dictionary<string, string>();
            string[] lines = rawText.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = lines[i].Trim(); //get rid of whitespace on both ends
                string key;
                string value;
                if (ProcessLine(lines[i], out key, out value) == false)
                {
                    continue;
                }
                if (stringDictionary.ContainsKey(key) == true)
                {
                    MessageBox.Show(string.Format("Localization file has duplicate key:\n{0}\n\nFile:\n{1}", key, filename), "Localization error");
                    continue;
                }
                stringDictionary.Add(key, value);
            }
            return true; //successfully loaded
        }

        /// <summary>
        /// A missing key returns the key name wrapped in an ERR marker instead of throwing, so the
        /// gap shows up in the displayed text.
        /// </summary>
        public static string Get(string keyName)
        {
            string result;
            if (stringDictionary.TryGetValue(keyName, out result) == true)
            {
                return result;
            }
            return string.Format("ERR: \"{0}\"", keyName);
        }
    }
}
