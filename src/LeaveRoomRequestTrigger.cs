/*
 * Sends a leave-room request, for a given room or without one when Room is null, and raises an
 * event once the local user's exit is reported.
 */
using Sfs2X.Entities;
using UnityEngine;
using UnityEngine.Events;

public class LeaveRoomRequestTrigger : MonoBehaviour
{
    public Room Room { get; set; }

    public UnityEvent OnLeaveRoomEvent;

    public void Send()
    {
        // Completes on the local user's exit event after sending, then unsubscribes.
        SmartfoxManager.Instance.OnUserExitRoom.AddListener(OnUserExitRoom);
        if (Room == null)
        {
            SmartfoxManager.Instance.SendLeaveRoomRequest();
        }
        else
        {
            SmartfoxManager.Instance.SendLeaveRoomRequest(Room);
        }
    }

    private void OnUserExitRoom(Sfs2X.Core.BaseEvent evt)
    {
        // Exit events for other users are ignored and leave the listener in place until the local
        // user's own exit arrives.
        if (!((User)evt.Params["user"]).IsItMe)
        {
            return;
        }
        SmartfoxManager.Instance.OnUserExitRoom.RemoveListener(OnUserExitRoom);
        OnLeaveRoomEvent.Invoke();
    }
}
