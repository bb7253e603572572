/*
 * Relays the manager's user-exit-room events to OnUserExitRoomEvent as a (user, room) pair taken
 * from the event parameters.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;

public class UserExitRoomListener : MonoBehaviour
{
    public Smartfox.SFSUserRoomEvent OnUserExitRoomEvent;


    /// <summary>
    /// The subscription lasts only while the component is enabled.
    /// </summary>
    private void OnEnable()
    {
        SmartfoxManager.Instance.OnUserExitRoom.AddListener(this.OnUserExitRoom);
    }

    private void OnDisable()
    {
        SmartfoxManager.Instance.OnUserExitRoom.RemoveListener(this.OnUserExitRoom);
    }

    private void OnUserExitRoom(BaseEvent evt)
    {
        Room room = (Room) evt.Params["room"];
        User user = (User)evt.Params["user"];

        OnUserExitRoomEvent.Invoke(user, room);
    }
}
