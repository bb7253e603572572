/// <summary>
/// Pool that enemy bullets return to after exploding or being removed.
/// </summary>
public class EnemyBulletPool : ObjectPool<EnemyBullet>
{
}
