/*
 * Wraps one looping music file and fades it out over several Update calls. Play restarts it at
 * full level, Fadeout marks an active cue to fade, and Update applies the volume and lowers the
 * fade level until the track stops.
 */
using SFML.Audio;

namespace TalnoNo
{
    class MusicCue
    {
        private const string MUSICFOLDER = "music";

        private const float MUSICFADETIME = 1.8f;

        Music cue;

        string name;
        /// <summary>
        /// Multiplier on the volume, 1 while playing and lowered toward 0 during a fade.
        /// </summary>
        float fadeModifier;

        MusicState musicState;
        enum MusicState
        {
            dormant,
            active,
            fadeOut
        };

        public MusicCue()
        {
            
        }
        public string Name
        {
            get
            {
                return name;
            }
        }
        public bool Initialize(string filename)
        {
            if (!Constants.soundEnabled)
                return false;

            try
            {
                // Returns false, leaving the cue unset, when sound is off or the file cannot be
                // opened; the manager keeps only cues that return true.
                cue = new Music(Helpers.ContentPath("content", MUSICFOLDER, filename + ".ogg"));
                cue.Loop = true;
            }
            catch
            {
                return false;
            }

            name = filename;
            return true;
        }
        public void Update(float elapsedTime, int volume)
        {
            // Example: music volume 80, fadeModifier 0.5 and a system modifier of 1 give 40.
            cue.Volume = volume * fadeModifier * Constants.systemVolumeModifier;

            if (musicState == MusicState.fadeOut)
            {
                if (fadeModifier > 0f)
                {
                    fadeModifier = Helpers.Transition(elapsedTime, fadeModifier, -MUSICFADETIME);
                    if (fadeModifier <= 0f)
                    {
                        cue.Stop();
                    }
                }
            }
        }
        public void Kill()
        {
            if (cue.Status == SoundStatus.Playing)
                cue.Stop();
        }
        public void Fadeout()
        {
            // Only an active cue starts fading; the state stays fadeOut after the stop until Play
            // is called.
            if (musicState == MusicState.active)
                musicState = MusicState.fadeOut;
        }
        public void Play()
        {
            musicState = MusicState.active;
            fadeModifier = 1.0f;

            if ( cue.Status == SoundStatus.Playing )
                cue.Stop();

            cue.Play();
        }
    }
}
