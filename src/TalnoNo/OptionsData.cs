using System;

namespace TalnoNo
{
    /// <summary>
    /// Marked for .NET runtime serialization, so field names and types form the stored shape of the
    /// options. The defaults give 1024x768, sound 100, music 60, vsync on and a 60 frame cap. Both
    /// players share the same key defaults: select 0, deselect 1, action 2, prev 4, next 5. The
    /// volumes are documented as 0-100, but nothing in this class clamps them.
    /// </summary>
    [Serializable()]
    public class OptionsData : DataFormat
    {
        #region Variables

        /// <summary>
        /// Whether or not the pax demo build has been unlocked
        /// </summary>
        public bool IsPaxDemo;

        /// <summary>
        /// Video width
        /// </summary>
        public int VideoWidth = 1024;

        /// <summary>
        /// Video height
        /// </summary>
        public int VideoHeight = 768;

        /// <summary>
        /// Whether or not fullscreen is toggled
        /// </summary>
        public bool fullscreen;

        /// <summary>
        /// Toggles netbook setting
        /// </summary>
        public bool isNetbookMode;

        /// <summary>
        /// Sound volume (0-100)
        /// </summary>
        public int soundVolume = 100;

        /// <summary>
        /// Music volume (0-100)
        /// </summary>
        public int musicVolume = 60;

        /// <summary>
        /// How many players are active
        /// </summary>
        public int playerCount = 1;

        #region keys

        /// <summary>
        /// Player 1 menu select
        /// </summary>
        public int p1_select;

        /// <summary>
        /// Player 2 menu select
        /// </summary>
        public int p2_select;

        /// <summary>
        /// Game action 
        /// </summary>
        public int p1_action = 2;

        /// <summary>
        /// Defacto menu return key
        /// </summary>
        public int p1_deselect = 1;

        /// <summary>
        /// Prev squad key
        /// </summary>
        public int p1_prev = 4;

        /// <summary>
        /// Next squad key
        /// </summary>
        public int p1_next = 5;

        /// <summary>
        /// Game action 
        /// </summary>
        public int p2_action = 2;

        /// <summary>
        /// Defacto menu return key
        /// </summary>
        public int p2_deselect = 1;

        /// <summary>
        /// Prev squad key
        /// </summary>
        public int p2_prev = 4;

        /// <summary>
        /// Next squad key
        /// </summary>
        public int p2_next = 5;

        #endregion

        /// <summary>
        /// Colorblind mode toggle
        /// </summary>
        public bool colorblind;

        /// <summary>
        /// Whether or not to show squad numbers above people in the HUD
        /// </summary>
        public bool squadnumbers;

        /// <summary>
        /// Toggles vsync
        /// </summary>
        public bool vsync = true;

        /// <summary>
        /// Target framerate cap
        /// </summary>
        public int framelimit = 60;

        /// <summary>
        /// Whether or not to display in-game zedhelp
        /// </summary>
        public bool zedtips = true;

        #endregion

    }
}
