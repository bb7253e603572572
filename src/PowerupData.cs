/*
 * Serializable record of a powerup: an integer id and a 2D position.
 */
using UnityEngine;

[System.Serializable]
public class PowerupData
{
    public int Id;
    public Vector2 Position;
}
