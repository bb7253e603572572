using System.Collections.Generic;
using Sfs2X.Entities;
using UnityEngine;

/// <summary>
/// Sets up the local player and brings opponents and their bullets into the battle as the server's
/// proximity updates add them. Runs its Start before the player's, which reads Character.
/// </summary>
[DefaultExecutionOrder(-1)]
public class BattleManager : Singleton<BattleManager>
{
    public PlayerController Player;
    public EnemyPool EnemyPool;
    public EnemyBulletPool EnemyBulletPool;
    public DamageTextPool DamageTextPool;

    private readonly HashSet<Enemy> enemiesWithIndicators = new HashSet<Enemy>();

    /// <summary>
    /// The character and the battlefield are the ones chosen before the battle, kept by the
    /// extractors that came along from the selection scene.
    /// </summary>
    void Start()
    {
        Player.Id = SmartfoxManager.Instance.Myself.Id;
        Player.Character = FindObjectOfType<CharacterExtractor>().Data;
        FindObjectOfType<BattlefieldInterface>().Data = FindObjectOfType<BattlefieldExtractor>().Data;
        Player.GetComponent<CharacterHealth>().DamageTextPool = DamageTextPool;
        Camera.main.GetComponent<CameraFollow>().Player = Player.transform;
    }

    /// <summary>
    /// One enemy for each opponent user, set from the user's variables and placed where the user
    /// entered the area of interest. Users who already have an enemy are skipped. Each enemy object,
    /// the first time the pool hands it out, shows its indicator when it leaves the view and hides
    /// it when it comes back.
    /// </summary>
    public void SpawnEnemies(List<User> users)
    {
        foreach (User user in users)
        {
            if (EnemyPool.GetActiveObject(user.Id) != null)
            {
                continue;
            }

            Enemy enemy = EnemyPool.GetObject(false);
            if (enemiesWithIndicators.Add(enemy))
            {
                enemy.OnBecameInvisibleEvent.AddListener((id, position) => Player.IndicatorPool.ShowIndicator(id));
                enemy.OnBecameVisibleEvent.AddListener(Player.IndicatorPool.HideIndicator);
            }
            enemy.Id = user.Id;
            enemy.Hp = user.GetVariable("hp").GetIntValue();
            var character = new CharacterData();
            JsonUtility.FromJsonOverwrite(user.GetVariable("c").GetSFSObjectValue().ToJson(), character);
            enemy.Character = character;
            enemy.FacingRight = IsFacingRight(user);
            enemy.Flip(enemy.FacingRight);
            enemy.NameText.text = user.Name;
            var position = new Vector2(user.AOIEntryPoint.FloatX, user.AOIEntryPoint.FloatY);
            enemy.transform.position = position;
            enemy.MoveTo(position);
            enemy.GetComponent<UserVarsUpdateListener>().UserId = user.Id;
            enemy.GetComponent<CharacterHealth>().DamageTextPool = DamageTextPool;
        }
    }

    /// <summary>
    /// Bullet items of other users become enemy bullets, facing as their owner faces.
    /// </summary>
    public void SpawnEnemyBullets(List<IMMOItem> items)
    {
        foreach (var item in items.FindAll(item => item.GetVariable("t").GetStringValue() == "b"))
        {
            int owner = item.GetVariable("o").GetIntValue();
            if (owner != Player.Id)
            {
                EnemyBullet bullet = EnemyBulletPool.GetObject(false);
                bullet.Init(item.Id,
                            new Vector2(item.AOIEntryPoint.FloatX, item.AOIEntryPoint.FloatY),
                            IsFacingRight(SmartfoxManager.Instance.UserManager.GetUserById(owner)));
            }
        }
    }

    private static bool IsFacingRight(User user)
    {
        return user.GetVariable("f").GetBoolValue();
    }
}
