/// <summary>
/// A battlefield as the server describes it; the fluid colour channels lie in 0 to 1.
/// </summary>
[System.Serializable]
public class BattlefieldData
{
    public string Name;
    public float FluidRed;
    public float FluidGreen;
    public float FluidBlue;
    public float FluidAlpha;
    public string ObstacleType;
}
