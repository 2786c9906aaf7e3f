// Stands in for Plugin.SimpleAudioPlayer; this machine has no speaker, so a played sound is written to the console.
using System;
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
        public static ISimpleAudioPlayer CreateSimpleAudioPlayer()
        {
            return new SimpleAudioPlayer();
        }
    }

    internal class SimpleAudioPlayer : ISimpleAudioPlayer
    {
        private byte[] _audio;

        /// <summary>Reads the whole sound into memory; a null stream throws.</summary>
        public bool Load(Stream audioStream)
        {
            if (audioStream == null)
                throw new ArgumentNullException(nameof(audioStream));
            using (var buffer = new MemoryStream())
            {
                audioStream.CopyTo(buffer);
                _audio = buffer.ToArray();
            }
            return _audio.Length > 0;
        }

        public void Play()
        {
            if (_audio == null)
                return;
            Console.WriteLine($"SimpleAudioPlayer: playing {_audio.Length} bytes of audio");
        }
    }
}
