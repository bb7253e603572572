using System.Collections.Generic;

/// <summary>
/// A submarine as the server describes it; KeyMethod fills it from JSON by field name.
/// </summary>
[System.Serializable]
public class CharacterData
{
    public string Key;
    public string Name;
    public string Description;
    public int Hp;
    public float Force;
    public float Range;
    public float Depth;
    public List<float> RangePoints = new List<float>();
}
