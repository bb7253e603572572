/*
 * Plays the attached AudioSource's own clip as a one-shot through the SoundManager extension and
 * can stop it; the source is cached in Awake.
 */
using UnityEngine;
using DigitalRuby.SoundManagerNamespace;

[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{
    private AudioSource source;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    public void PlaySound()
    {
        SoundManagerExtensions.PlayOneShotSoundManaged(source, source.clip);
    }

    public void StopSound()
    {
        source.Stop();
    }
}
