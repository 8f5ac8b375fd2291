/*
 * Loads and plays sound effects and music. Setup depends on order: GenerateListing lists the .ogg
 * files, Initialize probes the audio device and builds the name lookups, InitializeSoundBuffer
 * sizes the buffer array and LoadSoundBuffer fills it one index at a time. Effects play by cue
 * name: a cue maps to one or more file buffers, rotated in shuffled order and played on the first
 * stopped slot of a fixed pool. Music comes from a list file as looping MusicCue objects; starting
 * one fades out the rest while Update drives the fades.
 */
using System;
using System.IO;
using System.Collections.Generic;

using SFML;
using SFML.Graphics;
using SFML.Window;
using SFML.Audio;

using System.Windows.Forms;

namespace TalnoNo
{
    //all AudioManager functions should be called from Assets.*
    public class AudioManager
    {
        const string SOUNDFOLDER = "sounds";
        /// <summary>
        /// Size of the playback pool; a sound requested while no slot is stopped is dropped.
        /// </summary>
        const int MAXSIMULTANEOUSSOUNDS = 64;

        /// <summary>
        /// Folder scanned for sound files, and the folder and extension scanned for cue definition
        /// files.
        /// </summary>
        private const string SOUNDPATH = "content/sounds";
        private const string SHADERPATH = "content/data";
        private const string SOUNDEXTENSION = "ogg";
        private const string SHADEREXTENSION = "sounds";

        /// <summary>
        /// Positions in the music list (see GetMusics) of level tracks, and which of them is
        /// current.
        /// </summary>
        int[] levelMusicIndexes;
        int currentLevelMusicIndex;

        /// <summary>
        /// Cue name to index in soundCues, built in GenerateCueDictionary.
        /// </summary>
        Dictionary<string, int> soundDictionary;

        /// <summary>
        /// soundCues hold buffer indices, soundBuffer holds loaded files in rawfileNames order, and
        /// soundArray is the reusable playback pool.
        /// </summary>
        SoundCue[] soundCues;
        SoundBuffer[] soundBuffer;
        Sound[] soundArray;

        //list of *.ogg files in folder "content/sounds"
        string[] rawfileNames;

        /// <summary>
        /// Cleared after the first load failure so the error dialog appears at most once.
        /// </summary>
        bool showAudioError = true;

        #region music
        MusicCue[] musicCues;

        /// <summary>
        /// Returns the music list entries after comment stripping, or null if the file is empty or
        /// yields none. The first four entries are kept in place; each later entry's position
        /// becomes a level track. Example: six entries a to f give [a..f] with levelMusicIndexes
        /// [4, 5]; three entries give [a, b, c] and an empty level list.
        /// </summary>
        private string[] GetMusics()
        {
            List<string> musics = new List<string>();

            string contents = Helpers.io.GetFileContents( Helpers.ContentPath("content", "data", "music.txt") );
            if (String.IsNullOrEmpty(contents))
                return null;

            string[] musicAsRaw = Helpers.CommentStrip(contents);
            if ( musicAsRaw.Length <= 0 )
                return null;

            //explicit level indexes
            for ( int i=0; i<4; i++ )
            {
                if ( i > musicAsRaw.Length-1 )
                    continue;

                musics.Add(musicAsRaw[i]);
            }

            List<int> newindexes = new List<int>();

            for (int i = 4; i < musicAsRaw.Length; i++)
            {
                musics.Add(musicAsRaw[i]);
                newindexes.Add(musics.Count - 1);
            }

            levelMusicIndexes = newindexes.ToArray();

            return musics.ToArray();
        }
        #endregion
        #region methods
        public string[] RawFileNames
        {
            get{return rawfileNames;} 
        }
        public void GenerateListing()
        {
            this.GenerateRawFileListing();
        }
        //create all known sound buffers here
        public void Initialize()
        {
            // The pool must exist before OpenALCheck fills it, and both lookups need rawfileNames
            // from GenerateListing.
            soundArray = new Sound[MAXSIMULTANEOUSSOUNDS];
            OpenALCheck();

            Dictionary<string, int> bufferDictionary = new Dictionary<string, int>();
            this.GenerateBufferDictionary(bufferDictionary);
            this.GenerateCueDictionary(bufferDictionary);
        }

        /// <summary>
        /// Creating the pool's Sound objects serves as the device test: if any constructor throws,
        /// Constants.soundEnabled is set false and the methods that check it do nothing.
        /// </summary>
        private void OpenALCheck()
        {
            try
            {
                for (int i = 0; i < soundArray.Length; i++)
                {
                    soundArray[i] = new Sound();
                }
                return;
            }
            catch
            {
                Constants.soundEnabled = false;
            }

            if (Constants.soundEnabled)
            {
                for (int i = 0; i < soundArray.Length; i++)
                {
                    soundArray[i] = new Sound();
                }
            }
        }
        //create audio file array here
        //NOTE: editor doesnt need audio
        private void GenerateRawFileListing()
        {
            if (!Constants.soundEnabled)
            {
                rawfileNames = new string[0];
                return;
            }

            // A missing folder or no matches both end as an empty array rather than null.
            rawfileNames = Helpers.io.GetFileNames(SOUNDPATH, SOUNDEXTENSION);

            if (rawfileNames == null || rawfileNames.Length <= 0)
            {
                rawfileNames = new string[0];
                return;
            }
        }
        public void InitializeSoundBuffer()
        {
            if (rawfileNames == null || rawfileNames.Length <= 0)
                return;

            if (!Constants.soundEnabled)
                return;

            // Allocated only; each entry stays null until LoadSoundBuffer is called for its index.
            soundBuffer = new SoundBuffer[rawfileNames.Length];
        }
        //NOTE: editor doesnt need audio
        public void LoadSoundBuffer(int index)
        {
            if (!Constants.soundEnabled)
                return;

            // The name is read through Assets.screenManager.audiomanager rather than this
            // instance, so it expects that to be the same manager.
            string filename = Helpers.ContentPath("content", "sounds", Assets.screenManager.audiomanager.RawFileNames[index]);

            try
            {
                soundBuffer[index] = new SoundBuffer(filename);
            }
            catch
            {
                // Only the first failure reports; later ones return silently.
                if (!showAudioError)
                {
                    return;
                }
                showAudioError = false;

                string msg = string.Format("Fatal error loading sound: \"{0}\"\n\n", Assets.screenManager.audiomanager.RawFileNames[index]);

                string currentdir = Directory.GetCurrentDirectory();
                string openALpath = Path.Combine(currentdir, "openal32.dll");

                // Advice depends on openal32.dll in the working directory: if absent, the player
                // is told to reinstall; if present, it is deleted through StorageManager and the
                // player is told to remove it by hand only when that deletion fails.
                if (!File.Exists(openALpath))
                {
                    msg += "Please re-install the OpenAL audio library:\nhttp://connect.creativelabs.com/openal";
                }
                else
                {
                    if (!StorageManager.DeleteFile(openALpath))
                        msg += String.Format("Please delete (or rename) this file:\n{0}\nand re-install the OpenAL audio library:\nhttp://connect.creativelabs.com/openal", openALpath);
                }

                string downloadOpenAL = "http://connect.creativelabs.com/openal/Downloads/Forms/AllItems.aspx";

                msg += "\n\nDo you want to download the OpenAL library now?\n(The installer is named: \"oalinst\")";

                DialogResult result = MessageBox.Show(msg, "Something exploded", MessageBoxButtons.YesNo);

                // Yes opens the download page and calls the screen manager's OnClosed; No sends
                // the same text to ErrorReport.
                if (result == DialogResult.Yes)
                {
                    Helpers.OpenBrowser(downloadOpenAL);
                    Assets.screenManager.OnClosed(null, null);
                    return;
                }
                else
                {
                    Helpers.ErrorReport(msg);
                }
            }
        }
        /// <summary>
        /// Maps each file name without its last four characters to its index: "click.ogg" at index
        /// 3 becomes key "click" with value 3. A duplicate key throws from Dictionary.Add.
        /// </summary>
        private void GenerateBufferDictionary(Dictionary<string, int> bufferDictionary)
        {
            if (rawfileNames == null || rawfileNames.Length <= 0)
            {
                string msg = String.Format("Error accessing audio directory: \"{0}\"", SOUNDPATH);
                Assets.screenManager.console.AddMessage(msg);
                return;
            }

            for (int i = 0; i < rawfileNames.Length; i++)
            {
                //strip off .ogg extension
                string dictionaryKey = rawfileNames[i].Substring(0, rawfileNames[i].Length - 4);
                bufferDictionary.Add(dictionaryKey, i);
            }
        }
        private void GenerateCueDictionary(Dictionary<string, int> bufferDictionary)
        {
            // Every cue definition file is parsed and its names and cues appended in file order;
            // both lists grow together, so names[i] labels soundCues[i].
            string[] filenames = Helpers.io.GetFiles(SHADERPATH, SHADEREXTENSION);
            if (filenames == null || filenames.Length <= 0)
                return;

            List<string> names = new List<string>();
            List<SoundCue> newCues = new List<SoundCue>();

            for (int i = 0; i < filenames.Length; i++)
            {
                string fileContents = Helpers.io.GetFileContents(filenames[i]);
                if (String.IsNullOrEmpty(fileContents))
                    continue;

                fileContents = Helpers.io.RemoveEmptyLines(fileContents);
                //parse out

                //make sure we have a buffer at the end in case there is no final carriage return
                fileContents += "     ";

                string[] fileCueNames;
                SoundCue[] fileCues;
                ParseShader(fileContents, bufferDictionary, out fileCueNames, out fileCues);

                for (int j = 0; j < fileCueNames.Length; j++)
                {
                    names.Add(fileCueNames[j]);
                }

                for (int j = 0; j < fileCues.Length; j++)
                {
                    newCues.Add(fileCues[j]);
                }
            }

            soundCues = newCues.ToArray();

            this.soundDictionary = new Dictionary<string, int>();
            for (int i = 0; i < soundCues.Length; i++)
            {
                // A cue name defined twice, in one file or across files, throws here.
                soundDictionary.Add(names[i], i);
            }
        }
        /// <summary>
        /// Consumes blocks of the form name { file file ... } until no complete brace pair is left.
        /// Each argument is looked up by file name without extension; unknown names are logged and
        /// left out, so a cue can end with no buffers. Example: "hit { hitA hitB }" yields cue
        /// "hit" holding the indices of hitA.ogg and hitB.ogg.
        /// </summary>
        private void ParseShader(string fileContents, Dictionary<string, int> bufferDictionary, out string[] names, out SoundCue[] allCues)
        {
            List<string> soundNames = new List<string>();
            List<SoundCue> newCues = new List<SoundCue>();

            bool go = true;
            while (go)
            {
                int argsbegin = fileContents.IndexOf("{", StringComparison.CurrentCultureIgnoreCase);
                if ( argsbegin < 0 )
                {
                    go = false;
                    break;
                }

                //strip off "shadername {"
                string cueName = fileContents.Substring(0, argsbegin);
                cueName = cueName.Trim();
                // Removes the name and the opening brace so the next search starts inside the
                // block.
                fileContents = fileContents.Remove(0, argsbegin + 1);

                int argsend = fileContents.IndexOf("}", StringComparison.CurrentCultureIgnoreCase);
                if (argsend < 0)
                {
                    go = false;
                    break;
                }

                string parms = fileContents.Substring(0, argsend);
                string[] args = Helpers.CommentStrip(parms);

                //strip off }\n
                fileContents = fileContents.Remove(0, argsend + 1 );

                soundNames.Add(cueName);

                List<int> bufferIndexes = new List<int>();

                for (int i = 0; i < args.Length; i++)
                {
                    int index = Helpers.GetDictionaryIndex(args[i], bufferDictionary);
                    if (index >= 0)
                    {
                        bufferIndexes.Add(index);
                    }
                    else
                    {
                        string msg = String.Format("Audio error: sound shader \"{0}\" cannot find audio file \"{1}\"", cueName, args[i]);
                        Assets.screenManager.console.AddMessage(msg);
                    }
                }
                
                newCues.Add(new SoundCue(bufferIndexes.ToArray()));
            }

            names = soundNames.ToArray();
            allCues = newCues.ToArray();
        }
        /// <summary>
        /// Returns a new Sound on the cue's first buffer, not a pool slot, or null when sound is
        /// off or any step throws.
        /// </summary>
        public Sound GetSound(string cueName)
        {
            if ( !Constants.soundEnabled )
                return null;

            try
            {
                int cueIndex = Helpers.GetDictionaryIndex(cueName, this.soundDictionary);
                int bufferIndex = soundCues[cueIndex].Sounds[0];

                return new Sound() { SoundBuffer = this.soundBuffer[bufferIndex] };
            }
            catch
            {
                return null;
            }
        }
        public void PlaySound(string cueName)
        {
            PlaySound(cueName, 1f);
        }
        /// <summary>
        /// Looks up the cue, logs unknown names to the console, picks the next buffer in the cue's
        /// rotation and hands it to the pool.
        /// </summary>
        public void PlaySound(string cueName, float pitch)
        {
            int cueIndex = Helpers.GetDictionaryIndex(cueName, this.soundDictionary);

            if (cueIndex < 0)
            {
                string msg = String.Format("Missing sound shader: \"{0}\"", cueName);
                Assets.screenManager.console.AddMessage(msg);
                return;
            }

            int bufferIndex = this.GetSoundCueHistory(cueIndex);
            if ( bufferIndex < 0 )
                return;

            this.PlaySound(bufferIndex, pitch);
        }
        /// <summary>
        /// Returns -1 for a cue with no buffers and the only buffer of a one-buffer cue. Otherwise
        /// it steps PlayHistory and reshuffles after the last position. Trace with three buffers:
        /// history 0 steps to 1 and returns Sounds[1], then 2 returns Sounds[2]; 2 now equals
        /// Length - 1, so the next call shuffles, resets to 0 and returns the new Sounds[0].
        /// </summary>
        private int GetSoundCueHistory(int cueIndex)
        {
            int length = this.soundCues[cueIndex].Sounds.Length;

            if ( length <= 0 )
                return -1;

            if ( length <= 1 )
                return this.soundCues[cueIndex].Sounds[0];

            //shuffle array and begin a new play sequence
            if (this.soundCues[cueIndex].PlayHistory >= this.soundCues[cueIndex].Sounds.Length - 1)
            {
                soundCues[cueIndex].ShuffleArray();
            }
            else //advance play sequence
            {
                this.soundCues[cueIndex].UpdateHistory();
            }

            //return next buffer index
            return this.soundCues[cueIndex].Sounds[this.soundCues[cueIndex].PlayHistory];
        }
        //just call this function directly to play a specific audio buffer and not a cue (like music)
        private void PlaySound(int bufferIndex, float pitch)
        {
            if (!Constants.soundEnabled)
                return;

            for (int i = 0; i < soundArray.Length; i++)
            {
                // Takes the first stopped slot; volume is the sound option scaled by the system
                // modifier.
                if (soundArray[i].Status == SoundStatus.Stopped)
                {
                    soundArray[i].SoundBuffer = soundBuffer[bufferIndex];
                    soundArray[i].Play();
                    soundArray[i].Volume = Constants.optionsData.soundVolume * Constants.systemVolumeModifier;
                    soundArray[i].Pitch = pitch;
                    return;
                }
            }
        }
        /// <summary>
        /// Drives every music cue each frame so fades progress and volume changes take effect.
        /// </summary>
        public void Update(float elapsedTime)
        {
            if ( musicCues == null )
                return;
            if ( musicCues.Length <= 0 )
                return;

            for (int i = 0; i < musicCues.Length; i++)
            {
                musicCues[i].Update(elapsedTime, Constants.optionsData.musicVolume);
            }
        }

        /// <summary>
        /// Entries whose file fails to load are left out, which moves the later cues down one place
        /// in musicCues.
        /// </summary>
        public void LoadMusic()
        {
            if (!Constants.soundEnabled)
                return;

            List<MusicCue> newmusic = new List<MusicCue>();

            string[] musicNames = GetMusics();

            if (musicNames == null || musicNames.Length <= 0)
                return;

            for (int i = 0; i < musicNames.Length; i++)
            {
                MusicCue cue = LoadMusicFile(musicNames[i]);

                if (cue == null)
                    continue;

                newmusic.Add(cue);
            }

            musicCues = newmusic.ToArray();
        }
        private MusicCue LoadMusicFile(string filename)
        {
            MusicCue newMusic = new MusicCue();

            if (!newMusic.Initialize(filename))
            {
                return null;
            }

            return newMusic;
        }
        /// <summary>
        /// Plays the current level track only if both the level index and the position it points to
        /// are in range.
        /// </summary>
        public void PlayLevelMusic()
        {
            if (musicCues == null || musicCues.Length <= 0)
                return;

            if ( levelMusicIndexes == null )
                return;
            if ( levelMusicIndexes.Length <= 0 )
                return;

            if (currentLevelMusicIndex < 0 || currentLevelMusicIndex > levelMusicIndexes.Length - 1)
                return;

            if (levelMusicIndexes[currentLevelMusicIndex] < 0 || levelMusicIndexes[currentLevelMusicIndex] > musicCues.Length - 1)
                return;

            this.PlayMusic(musicCues[levelMusicIndexes[currentLevelMusicIndex]].Name);
        }
        /// <summary>
        /// Advances to the next level track, wrapping to the first: with two level tracks, 1 goes
        /// to 0.
        /// </summary>
        public void LevelMusicIncrement()
        {
            if (musicCues == null || musicCues.Length <= 0)
                return;
            if (levelMusicIndexes == null)
                return;
            if (levelMusicIndexes.Length <= 0)
                return;

            currentLevelMusicIndex++;

            if (currentLevelMusicIndex > levelMusicIndexes.Length - 1)
            {
                currentLevelMusicIndex = 0;
            }
        }
        /// <summary>
        /// Uses the enum's numeric value directly as a musicCues position; values past the end are
        /// ignored.
        /// </summary>
        public void PlayMusic(MusicTypes musicType)
        {
            if ( musicCues == null )
                return;

            if ( musicCues.Length <= 0 )
                return;

            int index = (int)musicType;

            if ( index > musicCues.Length-1 )
                return;

            PlayMusic(musicCues[index].Name);
        }
        /// <summary>
        /// Finds the cue by case-insensitive name, marks every active cue to fade, then restarts
        /// the chosen one at full level.
        /// </summary>
        private void PlayMusic(string musicName)
        {
            string msg;

            if ( musicCues == null || musicCues.Length <= 0 )
                return;

            int index = GetMusicIndex(musicName);

            if ( index < 0 )
            {
                msg = string.Format("Audiomanager: music cue \"{0}\" not found.", musicName);
                Assets.screenManager.console.AddMessage(msg);
                return;
            }

            //ok to play
            this.StopAllMusic();
            musicCues[index].Play();
        }

        /// <summary>
        /// Stops playing cues at once; StopAllMusic instead lets each active cue fade over later
        /// Update calls.
        /// </summary>
        public void KillAllMusic()
        {
            if ( musicCues == null || musicCues.Length <= 0 )
                return;

            for (int i = 0; i < musicCues.Length; i++)
            {
                musicCues[i].Kill();
            }
        }
        public void StopAllMusic()
        {
            if ( musicCues == null || musicCues.Length <= 0 )
                return;

            for (int i = 0; i < musicCues.Length; i++)
            {
                musicCues[i].Fadeout();
            }
        }
        private int GetMusicIndex(string filename)
        {
            if (musicCues == null || musicCues.Length <= 0)
                return -1;

            for ( int i=0; i<musicCues.Length; i++ )
            {
                if ( string.Compare(filename, musicCues[i].Name, true) == 0 )
                {
                    return i;
                }
            }

            return -1;
        }
        #endregion
    }
}
