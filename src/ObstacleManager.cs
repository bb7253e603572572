/*
 * Creates and tracks destructible obstacle tiles from server data, keeping one Tile per item Id in
 * a dictionary. Tiles come from MMO items whose "t" variable is "o" or from ObstacleData lists.
 * Both paths reach CreateOrUpdateTile, which reactivates and refreshes an existing tile or
 * instantiates a new one under this transform. Removal only deactivates a tile so it is reused if
 * the same Id returns. ClearTempTiles deactivates tiles whose Id is absent from the last joined
 * room's MMO items, and DestroyAllTiles destroys every tile and empties the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

public class ObstacleManager : Singleton<ObstacleManager>
{
    public GameObject ObstaclePrefab;

    /// <summary>
    /// Maps an item Id to its tile; entries stay while tiles are disabled.
    /// </summary>
    private readonly Dictionary<int, Tile> tileDict = new Dictionary<int, Tile>();

    public void SpawnFromMMOItems(List<IMMOItem> items)
    {
        foreach (var item in items)
        {
            SpawnFormMMOItem(item);
        }
    }

    public void SpawnFormMMOItem(IMMOItem item)
    {
        // Items of any other type are ignored here.
        if (item.GetVariable("t").GetStringValue() == "o")
        {
            if (item.ContainsVariable("ad"))
            {
                // Only the first int array in "ad" is used; each value is converted to a byte, and
                // Convert.ToByte throws for values outside 0–255.
                var alphaData = item.GetVariable("ad").GetSFSArrayValue().GetIntArray(0);
                CreateOrUpdateTile(item.Id,
                                   new Vector2(item.AOIEntryPoint.FloatX, item.AOIEntryPoint.FloatY),
                                   item.GetVariable("i").GetIntValue(),
                                   item.GetVariable("cd").GetIntValue(),
                                   System.Array.ConvertAll(alphaData, System.Convert.ToByte));
            }
            else
            {
                CreateOrUpdateTile(item.Id,
                                    new Vector2(item.AOIEntryPoint.FloatX, item.AOIEntryPoint.FloatY),
                                    item.GetVariable("i").GetIntValue(),
                                    item.GetVariable("cd").GetIntValue());
            }
        }
    }

    public void CreateOrUpdateTile(int itemId, Vector2 position, int tileIndex, int cooldown, byte[] alphaData = null)
    {
        Tile tile;
        if (tileDict.TryGetValue(itemId, out tile))
        {
            // For a known Id, the position and tile index are not reapplied; only the active
            // state, alpha and cooldown are refreshed.
            if (!tile.gameObject.activeSelf)
            {
                tile.gameObject.SetActive(true);
            }
            tile.TryToUpdateAlpha(alphaData);
            tile.SetCooldown(cooldown);
        }
        else
        {
            var tileGO = Instantiate(ObstaclePrefab, position, default(Quaternion), transform);
            tile = tileGO.GetComponent<Tile>();
            // Passing true when alpha data came with the tile makes Tile.InitAlpha return without
            // raising its event.
            tile.Init(itemId, tileIndex, alphaData != null);
            tile.TryToUpdateAlpha(alphaData);
            tile.SetCooldown(cooldown);

            tileDict.Add(itemId, tile);
        }
    }

    public void DisableTile(int itemId)
    {
        Tile tile;
        if (tileDict.TryGetValue(itemId, out tile))
        {
            if (tile.gameObject.activeSelf)
            {
                tile.gameObject.SetActive(false);
            }
        }
    }

    public void ClearTempTiles()
    {
        var room = SmartfoxManager.Instance.LastJoinedRoom as MMORoom;
        var enumerator = tileDict.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // Each tracked tile is checked against the room's current item list.
            if (!room.GetMMOItems().Exists(item => item.Id == enumerator.Current.Key))
            {
                DisableTile(enumerator.Current.Key);
            }
        }
    }

   

    public void OnObstaclesAdded(List<ObstacleData> datas)
    {
        foreach (var data in datas)
        {
            // Empty alpha data is passed as null, so TryToUpdateAlpha skips it and a new tile
            // counts as not yet initialised.
            if (data.AlphaData == null || data.AlphaData.Length == 0)
            {
                CreateOrUpdateTile(data.Id, data.Position, data.Index, data.Cooldown, null);
            }
            else
            {
                CreateOrUpdateTile(data.Id, data.Position, data.Index, data.Cooldown, data.AlphaData);
            }
        }
    }

    public void OnObstaclesRemoved(List<ObstacleData> datas)
    {
        foreach (var data in datas)
        {
            DisableTile(data.Id);
        }
    }

    public void DestroyAllTiles()
    {
        var enumerator = tileDict.Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Destroy(enumerator.Current.gameObject);
        }
        // Clearing the dictionary means any Id seen later gets a newly instantiated tile.
        tileDict.Clear();
    }
}
