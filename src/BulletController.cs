using Sfs2X.Entities;
using UnityEngine;
using CrazySub.Battle;

/// <summary>
/// The player's own bullet. Its explosion carries the server item's id and damage, as an
/// opponent's bullet does, so a hit reports the right bullet.
/// </summary>
[RequireComponent(typeof(Explosable))]
public class BulletController : MonoBehaviour
{
    private IMMOItem item;

    public IMMOItem Item
    {
        get
        {
            return item;
        }
        set
        {
            item = value;
            var explosable = GetComponent<Explosable>();
            explosable.BulletId = item.Id;
            explosable.Damage = item.GetVariable("d").GetIntValue();
        }
    }
}
