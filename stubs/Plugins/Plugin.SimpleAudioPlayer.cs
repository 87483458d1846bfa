// Stand-in for Plugin.SimpleAudioPlayer (not served here): a player that loads and plays nothing
// audible; Load(null) answers false instead of throwing.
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
        /// <summary>True when there is a sound to play.</summary>
        public bool Load(Stream audioStream) => audioStream != null;

        public void Play()
        {
        }
    }
}
