using System.Collections.Generic;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    /// <summary>
    /// Help system currently used for Zedpedia and help icons
    /// </summary>
    public class HelpSystem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HelpSystem()
        {
            helpIcons = new List<HelpIcon>();
        }

        /// <summary>
        /// Whether there is any help hovering
        /// </summary>
        /// <returns></returns>
        public bool HasHovering()
        {
            if (helpIcons.Count <= 0)
                return false;

            for (int i = 0; i < helpIcons.Count; i++)
            {
                if (helpIcons[i].IsHovering)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Clears all help icons
        /// </summary>
        public void ClearAll()
        {
            helpIcons.Clear();
        }

        /// <summary>
        /// Creates a new help icon (popup)
        /// </summary>
        /// <param name="properName">Proper name ("Unknown Item", or an entity or pickup)</param>
        /// <param name="entryName">Entry name stored in the player's zedpedia</param>
        /// <param name="player">The player, containing the zedpedia (if the item is already stored in the zedpedia, skip it, but return false)</param>
        public bool AddItem(string properName, string entryName, Player player)
        {
            //no help
            if (!Constants.optionsData.zedtips)
                return false;

            //already collected? No item created
            for (int i = 0; i < player.zedpedia_Pages.Length; i++)
            {
                // Case-insensitive match, so an entry differing only in letter case counts as
                // already collected and adds neither a page nor an icon.
                if (string.Compare(player.zedpedia_Pages[i], entryName, true) == 0)
                    return false;
            }
            //store into player instance
            player.AddZedpediaPage(entryName);

            //store help item
            helpIcons.Add(new HelpIcon(properName, entryName));
            // True only when the page was new; the page is recorded even if the icon is later
            // removed.
            return true;
        }

        /// <summary>
        /// Updates all the icons
        /// </summary>
        /// <param name="elapsedTime"></param>
        /// <param name="inputManager"></param>
        /// <param name="player"></param>
        public void UpdateInput(float elapsedTime, InputManager inputManager, Player player)
        {
            // Dormant icons are removed only after every icon has updated, walking backwards so
            // RemoveAt does not shift icons not yet checked.
            if (helpIcons.Count <= 0)
                return;

            //update all
            for (int i = 0; i < helpIcons.Count; i++)
                helpIcons[i].Update(elapsedTime, inputManager, i, player);

            //go from the end
            for (int i = helpIcons.Count - 1; i >= 0; i--)
            {
                //remove if declared dormant
                if (helpIcons[i].IsDormant)
                    helpIcons.RemoveAt(i);
            }
        }

        /// <summary>
        /// Draws all the icons
        /// </summary>
        public void Draw()
        {
            if (helpIcons.Count <= 0)
                return;

            // The list index is passed to Draw, as it is to Update, so removing an icon moves
            // every later icon down one index.
            for (int i = 0; i < helpIcons.Count; i++)
                helpIcons[i].Draw(i);
        }

        #region Class Variables
        /// <summary>
        /// Created in the constructor and never reassigned, so never null.
        /// </summary>
        private List<HelpIcon> helpIcons;
        #endregion
    }
}
