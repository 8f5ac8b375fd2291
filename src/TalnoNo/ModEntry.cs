/*
 * Holds the data for one mod entry, with raw name and author strings plus shortened copies for
 * display. SetNameDisplay and SetAuthorDisplay must be called with a pixel width before
 * NameDisplay or AuthorDisplay return anything but an empty string.
 */
using System;

namespace TalnoNo {
    public class ModEntry {
        public string    fullPath = string.Empty;
        public string         name = string.Empty;
        public string  nameDisplay = string.Empty;
        public string       author = string.Empty;
        public string authorDisplay = string.Empty;
        public string  description = string.Empty;
        public string descriptionDisplay = string.Empty;
        public string         date;

        public bool existsOnServer;
        public bool isDownloaded;
        public DateTime dateRaw;

        public bool isOnline;
        public int ratingsUp;
        public int ratingsDown;

        public float flashTransition = 1;


        public string NameDisplay { get { return nameDisplay; } }
        /// <summary>
        /// Truncates name to pixelWidth, measured with the share018 font at scale 0.6. An empty or
        /// null name leaves nameDisplay unchanged.
        /// </summary>
        public void SetNameDisplay(int pixelWidth) {
            if (string.IsNullOrEmpty(name)) { return; }

            nameDisplay = Helpers.StringDisplayTruncate(name, pixelWidth, Assets.Fonts.share018, 0.6f);
        }

        public string AuthorDisplay { get { return authorDisplay; } }
        /// <summary>
        /// Same as SetNameDisplay but for author; an empty or null author leaves authorDisplay
        /// unchanged.
        /// </summary>
        public void SetAuthorDisplay(int pixelWidth) {
            if (string.IsNullOrEmpty(author)) { return; }

            authorDisplay = Helpers.StringDisplayTruncate(author, pixelWidth, Assets.Fonts.share018, 0.6f);
        }
    }
}
