using System;

namespace TalnoNo
{
    /// <summary>
    /// Marked serializable, so renaming or retyping these fields can affect profiles that are
    /// already stored.
    /// </summary>
    [Serializable()]
    public class ProfileData : DataFormat
    {
        #region Variables

        /// <summary>
        /// Profile name
        /// </summary>
        public string name;

        /// <summary>
        /// Kills per class
        /// </summary>
        public int[] stat_kills;

        /// <summary>
        /// Rescued scientists
        /// </summary>
        public int stat_rescues;

        /// <summary>
        /// Total number of world scientists
        /// </summary>
        public int stat_scientists;

        /// <summary>
        /// Total number of completed missions
        /// </summary>
        public int stat_missions;

        /// <summary>
        /// Medals (wood, bronze, silver, gold)
        /// </summary>
        public int[] stat_medals;

        /// <summary>
        /// Llamas fed
        /// </summary>
        public int stat_llamas;

        /// <summary>
        /// The comics that current profile has unlocked
        /// </summary>
        public string[] comicsUnlocked;

        /// <summary>
        /// Whether or not the profile has completed the campaign
        /// </summary>
        public bool hasCompletedCampaign;

        #endregion

        #region Methods

        /// <summary>
        /// Adds a comic to the profileData class
        /// </summary>
        /// <param name="comicName">The name of the comic (the .bec file, ex. "Credits.bec")</param>
        /// <returns>True unless the max comics have already been added</returns>
        public bool AddComic(string comicName)
        {
            // The slot count is fixed by whoever allocates comicsUnlocked; this never grows it. No
            // duplicate check is made, so callers wanting one entry per comic should check
            // HasComic first.
            int index = FreeComicIndex();
            if (index < 0) { return false; }
            comicsUnlocked[index] = comicName;
            return true;
        }

        /// <summary>
        /// Finds an empty place in the comic unlock array
        /// </summary>
        /// <returns>Integer, returns -1 if no empty places exist</returns>
        public int FreeComicIndex()
        {
            // With no array, -1 is returned, so AddComic reports false.
            if (comicsUnlocked == null) { return -1; }
            for (int i = 0; i < comicsUnlocked.Length; i++)
            {
                // Both null and empty entries count as free slots.
                if (String.IsNullOrEmpty(comicsUnlocked[i]))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Checks if the profile has unlocked a certain comic
        /// </summary>
        /// <param name="comicName">The name of the comic ("Credits.bec")</param>
        /// <returns>True if the comic is unlocked</returns>
        public bool HasComic(string comicName)
        {
            if (comicsUnlocked == null) { return false; }
            for (int i = 0; i < comicsUnlocked.Length; i++)
            {
                // The comparison is case-sensitive. A null comicName matches the first null slot.
                if (String.Compare(comicsUnlocked[i], comicName) == 0)
                {
                    return true;
                }
            }
            return false;
        }


        #endregion
    }
}
