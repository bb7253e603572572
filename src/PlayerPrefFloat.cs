/*
 * Loads a float from PlayerPrefs under Key at Start, with the inspector Value as the default, and
 * broadcasts it through OnDataLoaded.
 */
using UnityEngine;
using UnityEngine.Events;
using CrazySub.Events;

public class PlayerPrefFloat : MonoBehaviour
{
    public string Key;
    public float Value;

    public FloatUnityEvent OnDataLoaded;

    void Start()
    {
        Value = PlayerPrefs.GetFloat(Key, Value);
        OnDataLoaded.Invoke(Value);
    }

    public void SetValue(float value)
    {
        // Writes only the preference, not the Value field; Save writes it out at once.
        PlayerPrefs.SetFloat(Key, value);
    }

    public void Save()
    {
        PlayerPrefs.Save();
    }
}
