/*
 * UnityEvent subclasses taking a Color or a Sprite, serializable for the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ColorUnityEvent : UnityEvent<Color>
{
}

[System.Serializable]
public class SpriteUnityEvent : UnityEvent<Sprite>
{
}
