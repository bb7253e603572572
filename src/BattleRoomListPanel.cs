/*
 * Fills a scroll list with one entry per game room in the "battle" group each time the panel is
 * enabled. Old entries are cleared first, and each new entry shows the room name and hands it to
 * its join trigger.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Sfs2X.Entities;
using System.Collections.Generic;

[RequireComponent(typeof(ScrollRect))]
public class BattleRoomListPanel : MonoBehaviour
{
    public GameObject BattleRoomListItemPrefab;
    private ScrollRect scrollRect;


    private void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    private void OnEnable()
    {
        this.LoadRooms();
    }

    public void LoadRooms()
    {
        // Destroy takes effect at the end of the frame, so the old entries go away just after the
        // new ones are added.
        foreach (Transform child in scrollRect.content)
        {
            Destroy(child.gameObject);
        }

        List<Room> battleRooms = new List<Room>();
        foreach (var room in Singleton<SmartfoxManager>.Instance.RoomManager.GetRoomListFromGroup("battle"))
        {
            Debug.Log(room.Name + " found");
            if (room.IsGame)
            {
                battleRooms.Add(room);
            }
        }

        foreach (Room room in battleRooms)
        {
            // The prefab needs a Text on its first child and a JoinRoomRequestTrigger on its root.
            GameObject go = Instantiate(BattleRoomListItemPrefab, scrollRect.content, false);
            go.transform.GetChild(0).GetComponent<Text>().text = room.Name;
            go.GetComponent<JoinRoomRequestTrigger>().RoomName = room.Name;
        }
    }
}
