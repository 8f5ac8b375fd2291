/*
 * Holds the game's shared fonts, textures and sound data in static state and loads them
 * incrementally. SetupAssets must run first, after screenManager is assigned, because it sizes the
 * font and texture arrays from the enums and prepares the audio manager. LoadFonts, LoadTextures
 * and LoadSounds then each load one item per call, advance their own static index and return false
 * once finished, so a caller can loop on them and report progress against GetAssetCount.
 */
using System;
using System.Collections.Generic;
using SFML;
using SFML.Window;
using SFML.Graphics;
using System.IO;

namespace TalnoNo
{
    public static class Assets
    {
        #region Textures
        /// <summary>
        /// All Avaliable Images
        /// </summary>
        public enum Images
        {
            buildings, buildings2, portraits01, portraits02, portraits03, loading, thumb

        }

        /// <summary>
        /// All Avaliable Fonts
        /// </summary>
        public enum Fonts
        {
            accid018, accid027, accid036, accid045, accid063, accid099,
            din015, din018, din027, din036,
            dustismoi015, dustismoi018, dustismoi027, dustismoi036,
            dustismo018, dustismo027, dustismo036,
            veteran018, veteran027,
            share018, share027,
            fette027, fette036, fette054,
            typolatin027, typolatin045

        }

        /// <summary>
        /// All Avaliable Sounds
        /// </summary>
        public enum Sounds
        {
            clickbeep,
            clickerror

        }

        /// <summary>
        /// Sums the font and sound enum sizes with the audio manager's raw file count; texture
        /// entries are not part of this total.
        /// </summary>
        public static int GetAssetCount()
        {
            int fontCount = Enum.GetValues(typeof(Fonts)).Length;
            int sounds = Enum.GetValues(typeof(Sounds)).Length;
            int songs = screenManager.audiomanager.RawFileNames.Length;
            return fontCount + sounds  + songs;
        }
        public static Font[] fonts;
        public static Image[] textures;
        #endregion
        static int textureLoadIndex;
        static int soundLoadIndex;
        public static ScreenManager screenManager = null;

        static int fontLoadIndex;


        public static void SetupAssets()
        {
            // Each enum's ordinal becomes the array index, so enum order must match the slots that
            // LoadFonts and LoadTextures fill.
            int fontCount = Enum.GetValues(typeof(Fonts)).Length;
            int imageCount = Enum.GetValues(typeof(Images)).Length;
            Assets.fonts = new Font[fontCount];
            Assets.textures = new Image[imageCount];

            screenManager.audiomanager.InitializeSoundBuffer();
            screenManager.audiomanager.LoadMusic();
            LoadTips();
           
        }

        /// <summary>
        /// If the tips file is missing or empty, Constants.TIPS keeps its previous value.
        /// </summary>
        public static void LoadTips()
        {
            string path = Helpers.ContentPath("content", "data", "tips.txt");
            if (!File.Exists(path))
                return;
            
            string contents = Helpers.io.GetFileContents(path);
            if (string.IsNullOrEmpty(contents))
                return;
            Constants.TIPS = TalnoNo.Helpers.CommentStrip(contents);
        }

        public static bool LoadFonts()
        {
            if (fontLoadIndex >= fonts.Length)
            {
                return false;
            }
            // A font name encodes the family and a three-digit size: "din018" has length 6, so the
            // family is "din" and the size is 18.
            string filename = ((Assets.Fonts)fontLoadIndex).ToString();
            int length = filename.Length;
            string fontname = filename.Remove(length - 3, 3);
            int size = Convert.ToInt16(filename.Remove(0, length - 3));

            
            try
            {
                Assets.fonts[fontLoadIndex] = new Font(Helpers.ContentPath("content", "fonts", fontname + ".ttf"), (uint)size);
            }
            catch (Exception)
            {
                string msg = string.Format("Fatal error loading font: \"{0}\"", fontname);

                // Even after a load failure the index still advances, so loading continues and
                // that slot stays null.
                Helpers.ErrorReport(msg);
                
            }

            fontLoadIndex += 1;
            return true;
        }
        public static void ReloadTextures()
        {
            screenManager.drawmanager.Init3D();
        }
       

        public static bool LoadTextures()
        {
            if (textureLoadIndex >= textures.Length)
            {
                return false;
            }
            // The enum name gives the base file name, and FindTexturePath adds the extension.
            string filename = FindTexturePath(((Assets.Images)textureLoadIndex).ToString());
            
            try
            {
                Assets.textures[textureLoadIndex] = new Image(filename);
            }
            catch (Exception)
            {
            }

            textureLoadIndex += 1;
            return true;
        }

        private static string FindTexturePath(string filename)
        {
            // Extensions are tried in this order, so a .jpg wins over a .tga or .png with the same
            // name.
            string[] exts = { ".jpg", ".tga", ".png" };
            for (int t = 0; t < exts.Length; t++)
            {
                string file = Helpers.ContentPath("content", "textures", filename + exts[t]);
                if (File.Exists(file))
                    return file;
            }
            // When no file matches, the bare name is returned unchanged and passed to the Image
            // constructor.
            return filename;
        }

        public static bool LoadSounds()
        {
            // Every call made after all buffers are loaded calls Initialize again before returning
            // false.
            if (soundLoadIndex >= screenManager.audiomanager.RawFileNames.Length)
            {
                screenManager.audiomanager.Initialize();
                return false;
            }

            
           screenManager.audiomanager.LoadSoundBuffer(soundLoadIndex);

            soundLoadIndex+=1;
            return true;
        }
    }
}
