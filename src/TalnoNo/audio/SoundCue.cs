using SFML.Audio;
using SFML;
using SFML.Graphics;

namespace TalnoNo
{
    /// <summary>
    /// Holds a cue's buffer indices and a position in them, which AudioManager advances and
    /// reshuffles to vary playback.
    /// </summary>
    class SoundCue
    {
        int playHistory;
        int[] sounds;

        public SoundCue(int[] soundArray)
        {
            this.sounds = soundArray;
        }

        public int PlayHistory
        {
            get{return this.playHistory;}
        }
        public int[] Sounds
        {
            get{return this.sounds;}
        }

        public void ShuffleArray()
        {
            this.playHistory = 0;

            int m = sounds.Length;
            int i;
            int t;

            // Fisher-Yates shuffle in place on the array the constructor received: each pass swaps
            // a random element below m into the last unshuffled slot.
            while (m > 1)
            {
                i = Helpers.random.Next(m);
                m--;
                t = sounds[m];
                sounds[m] = sounds[i];
                sounds[i] = t;
            }
        }
        public void UpdateHistory()
        {
            this.playHistory++;
        }
    }
}
