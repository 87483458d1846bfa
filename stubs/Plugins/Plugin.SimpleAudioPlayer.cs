// Stand-in for Plugin.SimpleAudioPlayer (not served here): a player that loads and plays nothing
// audible; Load(null) answers false instead of throwing. What it was asked to play is recorded.
using System.Collections.Generic;
using System.IO;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        bool Load(Stream audioStream);
        void Play();
    }

    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer Current { get; } = new SimpleAudioPlayerImplementation();
    }

    public class SimpleAudioPlayerImplementation : ISimpleAudioPlayer
    {
        long loaded = -1;

        /// <summary>The byte lengths of the sounds played, in order (a test may clear it).</summary>
        public static List<long> Played { get; } = new List<long>();

        /// <summary>True when there is a sound to play.</summary>
        public bool Load(Stream audioStream)
        {
            loaded = audioStream?.Length ?? -1;
            return audioStream != null;
        }

        public void Play()
        {
            if (loaded >= 0)
                lock (Played)
                    Played.Add(loaded);
        }
    }
}
