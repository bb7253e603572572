/*
 * Pooled power-ups that mirror server items by Id. MMO item lists are filtered to items whose "t"
 * variable is "p" before spawning or recycling, while PowerupData lists are used as given. Both
 * routes spawn through SpawnPowerup at the given position. ClearTempPowerUps recycles active
 * power-ups whose Id is missing from the last joined room's items.
 */
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;

public class PowerUpPool : ObjectPool<PowerUp>
{
    public void SpawnPowerUps(List<IMMOItem> items)
    {
        var powerupItems = items.FindAll(item => item.GetVariable("t").GetStringValue() == "p");
        foreach (var item in powerupItems)
        {
            SpawnPowerup(item.Id, new Vector2(item.AOIEntryPoint.FloatX, item.AOIEntryPoint.FloatY));
        }
    }

    public void RemovePowerUps(List<IMMOItem> items)
    {
        var powerupItems = items.FindAll(item => item.GetVariable("t").GetStringValue() == "p");
        foreach (var item in powerupItems)
        {
            var powerup = GetActiveObject(item.Id);
            // Items with no active power-up are skipped.
            if (powerup != null)
            {
                Recycle(powerup);
            }
        }
    }

    public void ClearTempPowerUps()
    {
        var room = SmartfoxManager.Instance.LastJoinedRoom as MMORoom;
        foreach (var powerUp in GetActiveObjects())
        {
            if (!room.GetMMOItems().Exists(item => item.Id == powerUp.Id))
            {
                Recycle(powerUp);
            }
        }
    }

    /// <summary>
    /// No lookup by Id is done before a new object is taken, unlike IndicatorPool.
    /// </summary>
    private void SpawnPowerup(int id, Vector2 position)
    {
        var powerup = GetObject(false);
        powerup.Id = id;
        powerup.transform.position = position;
    }

    public void OnPowerupsAdded(List<PowerupData> datas)
    {
        foreach (var data in datas)
        {
            SpawnPowerup(data.Id, data.Position);
        }
    }

    public void OnPowerupsRemoved(List<PowerupData> datas)
    {
        foreach (var data in datas)
        {
            var powerup = GetActiveObject(data.Id);
            // Ids with no active power-up are ignored.
            if (powerup != null)
            {
                Recycle(powerup);
            }
        }
    }
}
