using UnityEngine;
using Sfs2X.Entities;
using System;
using Smartfox;

public class GameManager : Singleton<GameManager>
{
    public StringUnityEvent OnGetRandomBattleRoomName;

    /// <summary>
    /// Range's max is exclusive; an empty "battle" group delivers no name.
    /// </summary>
    public void GetRandomBattleRoom()
    {
        var list = SmartfoxManager.Instance.RoomManager.GetRoomListFromGroup("battle");
        if (list.Count == 0)
        {
            return;
        }
        OnGetRandomBattleRoomName.Invoke(list[UnityEngine.Random.Range(0, list.Count)].Name);
    }
}
