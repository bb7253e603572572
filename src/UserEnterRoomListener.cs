/*
 * While enabled, forwards the manager's user-enter-room events to OnUserEnterRoomEvent, unpacking
 * the user and room from the event parameters.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;

public class UserEnterRoomListener : MonoBehaviour
{
    public Smartfox.SFSUserRoomEvent OnUserEnterRoomEvent;


    /// <summary>
    /// Subscribing here and removing in OnDisable means a disabled object receives no events.
    /// </summary>
    private void OnEnable()
    {
        SmartfoxManager.Instance.OnUserEnterRoom.AddListener(this.OnUserEnterRoom);
    }

    private void OnDisable()
    {
        SmartfoxManager.Instance.OnUserEnterRoom.RemoveListener(this.OnUserEnterRoom);
    }

    private void OnUserEnterRoom(BaseEvent evt)
    {
        Room room = (Room) evt.Params["room"];
        User user = (User)evt.Params["user"];

        OnUserEnterRoomEvent.Invoke(user, room);
    }
}
