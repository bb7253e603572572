using UnityEngine;

/// <summary>
/// An obstacle tile as the server sends it; an empty AlphaData keeps the tile's current shape.
/// </summary>
[System.Serializable]
public class ObstacleData
{
    public int Id;
    public Vector2 Position;
    public int Index;
    public int Cooldown;
    public byte[] AlphaData;
}
