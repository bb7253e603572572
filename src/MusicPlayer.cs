/*
 * Plays one of several keyed AudioSources as looping music through the SoundManager extension. It
 * starts with the PlayOnAwake key at Start and switches when PlayMusic is called, using the first
 * exact key match.
 */
using System.Collections.Generic;
using UnityEngine;
using DigitalRuby.SoundManagerNamespace;

public class MusicPlayer : MonoBehaviour
{
    [System.Serializable]
    public class KeyAudio
    {
        public string Key;
        public AudioSource Audio;
    }

    public string PlayOnAwake;
    public List<KeyAudio> Audios;

    private void Start()
    {
        SoundManagerExtensions.PlayLoopingMusicManaged(Audios.Find((KeyAudio audio) => { return audio.Key == PlayOnAwake; }).Audio);
    }

    public void PlayMusic(string key)
    {
        SoundManagerExtensions.PlayLoopingMusicManaged(Audios.Find((KeyAudio audio) => { return audio.Key == key; }).Audio);
    }
}
