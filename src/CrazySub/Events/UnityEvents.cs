/*
 * Serializable concrete subclasses of UnityEvent for float, bool, int, Vector2, int with Vector2,
 * and GameObject arguments. Unlike the open generic UnityEvent<T>, these can be saved and edited
 * in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace CrazySub.Events
{
    [System.Serializable]
    public class FloatUnityEvent : UnityEvent<float>
    {
    }

    [System.Serializable]
    public class BooleanUnityEvent : UnityEvent<bool>
    {
    }

    [System.Serializable]
    public class IntegerUnityEvent : UnityEvent<int>
    {
    }

    [System.Serializable]
    public class Vector2UnityEvent : UnityEvent<Vector2>
    {
    }

    [System.Serializable]
    public class IntegerVector2UnityEvent : UnityEvent<int, Vector2>
    {
    }

    [System.Serializable]
    public class GameObjectUnityEvent : UnityEvent<GameObject>
    {
    }
}
