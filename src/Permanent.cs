/*
 * Keeps this GameObject alive across scene loads, set up in Awake.
 */
using UnityEngine;

public class Permanent : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
