// Stand-in for the Unity engine's AudioClip and AudioSource (UnityEngine): playing state only, no audio device.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        // The host reads what the last one-shot played and how loud.
        public AudioClip LastOneShot { get; private set; }
        public float LastOneShotVolume { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            LastOneShot = clip;
            LastOneShotVolume = volumeScale;
        }
    }
}
