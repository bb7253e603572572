// Stand-in for DigitalRuby's SoundManager (DigitalRuby.SoundManagerNamespace): one managed looping music and one-shot sounds under global volumes.
using UnityEngine;

namespace DigitalRuby.SoundManagerNamespace
{
    public static class SoundManager
    {
        static float soundVolume = 1f;
        static float musicVolume = 1f;

        // The music source played last through PlayLoopingMusicManaged, or null.
        public static AudioSource CurrentMusic { get; internal set; }

        // One-shots take this volume when they start; a playing one-shot keeps its own.
        public static float SoundVolume
        {
            get { return soundVolume; }
            set { soundVolume = value; }
        }

        public static float MusicVolume
        {
            get { return musicVolume; }
            set
            {
                musicVolume = value;
                if (CurrentMusic != null)
                {
                    CurrentMusic.volume = value;
                }
            }
        }

        // Back to volumes of 1 and no music (between tests).
        public static void Reset()
        {
            soundVolume = musicVolume = 1f;
            CurrentMusic = null;
        }
    }

    public static class SoundManagerExtensions
    {
        public static void PlayLoopingMusicManaged(this AudioSource source)
        {
            var previous = SoundManager.CurrentMusic;
            if (previous != null && previous != source)
            {
                previous.Stop();
            }
            SoundManager.CurrentMusic = source;
            source.loop = true;
            source.volume = SoundManager.MusicVolume;
            if (!source.isPlaying)
            {
                source.Play();
            }
        }

        public static void PlayOneShotSoundManaged(this AudioSource source, AudioClip clip)
        {
            source.PlayOneShot(clip, SoundManager.SoundVolume);
        }
    }
}
