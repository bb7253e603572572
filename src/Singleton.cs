using UnityEngine;

/// <summary>
/// One shared instance of T, found in the scene on first use. Once its object is destroyed the
/// instance compares equal to null until another one is found.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                T found = FindObjectOfType<T>();
                if (found != null)
                {
                    instance = found;
                }
            }
            return instance;
        }
    }
}
