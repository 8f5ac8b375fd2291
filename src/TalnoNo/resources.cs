/*
 * Holds the game's version number, labels for units, items and XP tallies, and title-and-text
 * pairs for three message boxes, plus three web addresses. All are static readonly fields, so any
 * code can read them without creating an instance, and they are set when the class is first used.
 */
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo {
    public static class Resources {
        /// <summary>
        /// Stored as a float, so 1.953 is kept only approximately; formatting or comparing it
        /// exactly may not match the written digits.
        /// </summary>
        public static readonly float version = 1.953f;
        public static readonly string gameTitle = "Atom Zombie Smasher";
        public static readonly string landmine = "Landmines";
        public static readonly string UNIT_SECONDS = "sec";
        public static readonly string nectarName = "Zed Bait";
        public static readonly string barricadeName = "Barricade";
        public static readonly string dynamiteName = "Dynamite";
        public static readonly string bombName = "Artillery";
        public static readonly string sniperName = "Snipers";
        public static readonly string bombReload = "Reload";
        public static readonly string doneName = "DONE";
        public static readonly string heliAuto = "Auto Pickup";
        public static readonly string infantryName = "Infantry";
        public static readonly string heliName = "Evac Heli";
        public static readonly string engineeringZeppelin = "Engineering Zeppelin";
        public static readonly string assaultZeppelin = "Combat Zeppelin";
        public static readonly string xpGeneric = "XP earned";
        public static readonly string xpKills = "XP earned (kills)";
        public static readonly string xpRescues = "XP earned (rescues)";
        /// <summary>
        /// This field and the next are two halves of one phrase, so edit them together.
        /// </summary>
        public static readonly string occupied1 = "Space is";
        public static readonly string occupied2 = "occupied";
        /// <summary>
        /// Each message comes as a title and text pair, and the next two pairs follow the same
        /// pattern.
        /// </summary>
        public static readonly string networkproblemtitle = "NETWORK PROBLEM";
        public static readonly string networkproblemtext = "There was a problem accessing your network connection.";
        public static readonly string nomodselecttitle = "NO MOD SELECTED";
        public static readonly string nomodselecttext = "Left-click on a mod to select it.";
        public static readonly string permatitle = "PERMADEATH";
        public static readonly string permatext = "Permadeath mode is active. Mission restart not allowed.";
        /// <summary>
        /// These three fields hold full addresses, including the scheme.
        /// </summary>
        public static readonly string VolcanicsSite = "http://itunes.apple.com/us/album/girls-girls-girls/id348417796";
        public static readonly string BennySite = "http://musician.example/band";
        public static readonly string TeltavelSite = "http://studio.example";
    }
}
