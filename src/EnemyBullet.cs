/*
 * Client-side view of another player's bullet that mirrors a server MMO item. Init places it,
 * reads the item's "d" variable into the Explosable's Damage, and sets its facing. Later variable
 * updates move its target, and Update eases the transform toward that target each frame. When the
 * item's "ex" flag turns true, it sizes and triggers the explosion and returns itself to the pool;
 * removal of the item also returns it.
 */
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using UnityEngine;
using CrazySub.Battle;


[RequireComponent(typeof(Explosable))]
public class EnemyBullet : ObjectId
{
    private Vector2 target;
    private Explosable explosable;

    private void Awake()
    {
        explosable = GetComponent<Explosable>();
    }

    private void Update()
    {
        // Each frame covers a fraction of the remaining distance, so movement slows near the
        // target; at 60 fps that is about 5% per frame.
        transform.position = Vector2.Lerp(transform.position, target, 3.0f * Time.deltaTime);
    }

    public void Init(int id, Vector2 position, bool facingRight)
    {
        transform.position = position;
        // Setting the target to the spawn point keeps Update from easing the bullet toward an
        // earlier target.
        target = position;

        Id = id;
        explosable.BulletId = Id;
        var room = SmartfoxManager.Instance.LastJoinedRoom as MMORoom;
        explosable.Damage = room.GetMMOItem(Id).GetVariable("d").GetIntValue();

        if (facingRight)
        {
            transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        }
        else
        {
            // A 180° turn about Y mirrors the bullet to face left.
            transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        }
    }

    public void OnMMOItemVarsUpdate(IMMOItem item, List<string> changedVars)
    {
        // Every bullet receives every item's updates and ignores those for other Ids.
        if (item.Id != Id) return;

        if (changedVars.Contains("p"))
        {
            var coord = item.GetVariable("p").GetSFSObjectValue();
            target = new Vector2(coord.GetFloat("x"), coord.GetFloat("y"));
        }
        if (changedVars.Contains("ex"))
        {
            if (item.GetVariable("ex").GetBoolValue())
            {
                
                if (item.ContainsVariable("dist"))
                {
                    // Half of "dist" becomes the diameter, which Explosable clamps to at least 3:
                    // a dist of 10 gives 5, and a dist of 4 gives 3.
                    explosable.Diameter =  System.Convert.ToSingle(item.GetVariable("dist").GetDoubleValue()) / 2; 
                }
                else
                {
                    explosable.Diameter = 3;
                }
                explosable.Explode(false);
                
                // The bullet is recycled right after exploding, and the camera is not pointed at
                // enemy explosions.
                BattleManager.Instance.EnemyBulletPool.Recycle(this);
            }
        }
    }

    public void OnMMOItemsRemoved(List<IMMOItem> items)
    {
        var removedItem = items.Find(item => item.Id == Id);
        if (removedItem == null) return;

        BattleManager.Instance.EnemyBulletPool.Recycle(this);
    }
}
