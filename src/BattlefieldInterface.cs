/*
 * Turns each new BattlefieldData into UnityEvent calls: the name, a Color built from the four
 * fluid channels, and an obstacle sprite loaded from Resources/ObstacleType/ by obstacle type.
 * That sprite is null when no such sprite exists.
 */
using UnityEngine;
using UnityEngine.Events;
using Smartfox;

public class BattlefieldInterface : DataInterface<BattlefieldData> {
    public StringUnityEvent OnNameChange;
    public ColorUnityEvent OnFluidColorChange;
    public SpriteUnityEvent OnObstacleTypeChange;

    protected override void OnDataChange(BattlefieldData data) {
        this.OnNameChange.Invoke(data.Name);
        this.OnFluidColorChange.Invoke(new Color(data.FluidRed, data.FluidGreen, data.FluidBlue, data.FluidAlpha));
        if (this.OnObstacleTypeChange != null) {
            Sprite obstacleSprite = Resources.Load<Sprite>("ObstacleType/" + data.ObstacleType);
            this.OnObstacleTypeChange.Invoke(obstacleSprite);
        }
    }
}
