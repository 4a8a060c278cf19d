// Stand-in for Plugin.SimpleAudioPlayer (Xam.Plugin.SimpleAudioPlayer), which no registry serves
// for this platform. There is no speaker here: Play writes "(beep)" to the console.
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
        public static ISimpleAudioPlayer Current { get; } = new ConsoleAudioPlayer();

        class ConsoleAudioPlayer : ISimpleAudioPlayer
        {
            Stream sound;

            public bool Load(Stream audioStream)
            {
                sound = audioStream;
                return sound != null;
            }

            public void Play()
            {
                if (sound != null)
                {
                    Console.WriteLine("(beep)");
                }
            }
        }
    }
}
