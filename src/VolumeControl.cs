/*
 * Write-only properties that pass values straight to SoundManager's static sound and music
 * volumes, so they can be bound as setters.
 */
using UnityEngine;
using DigitalRuby.SoundManagerNamespace;

public class VolumeControl : MonoBehaviour
{
    public float SoundVolume
    {
        set
        {
            SoundManager.SoundVolume = value;
        }
    }

    public float MusicVolume
    {
        set
        {
            SoundManager.MusicVolume = value;
        }
    }
}
