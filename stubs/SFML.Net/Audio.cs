// Stand-in for SFML.Net 1.6, namespace SFML.Audio: see Graphics.cs. Nothing is heard: playing changes only the
// state the game reads back (Status, Volume, Pitch, Loop). Missing files throw LoadingFailedException.
using System.IO;

namespace SFML.Audio
{
    public enum SoundStatus
    {
        Stopped,
        Paused,
        Playing
    }

    public class SoundBuffer
    {
        public SoundBuffer(string filename)
        {
            if (!File.Exists(filename))
                throw new LoadingFailedException("sound buffer", filename);
            FileName = filename;
        }

        public string FileName { get; private set; }
    }

    /// <summary>What Sound and Music share: the play state and its settings.</summary>
    public abstract class SoundSource
    {
        public SoundStatus Status { get; protected set; }
        public float Volume = 100f;
        public float Pitch = 1f;
        public bool Loop;

        public void Play() { Status = SoundStatus.Playing; }
        public void Pause() { if (Status == SoundStatus.Playing) Status = SoundStatus.Paused; }
        public void Stop() { Status = SoundStatus.Stopped; }
    }

    public class Sound : SoundSource
    {
        public Sound() { }

        public SoundBuffer SoundBuffer;
    }

    public class Music : SoundSource
    {
        public Music(string filename)
        {
            if (!File.Exists(filename))
                throw new LoadingFailedException("music", filename);
            FileName = filename;
        }

        public string FileName { get; private set; }
    }
}
