/*
 * Builds room settings from inspector fields and the settable name and password, sends a
 * create-room request through the shared manager, and reports completion through one event.
 * Completion is detected on the room-join event when AutoJoin is set and on the room-added event
 * otherwise, while a creation error ends the wait without raising it. Each handler removes the
 * listeners it belongs to, so the subscriptions made by a CreateRoom call are dropped once an
 * outcome arrives.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;
using UnityEngine.Events;

public class CreateRoomRequestTrigger : MonoBehaviour
{
    public string RoomName { get; set; }
    public string Password { get; set; }

    public string RoomExtensionId;
    public string ClassName;
    public string GroupId;
    public bool IsGame;
    public short MaxUsers;
    public short MaxVariables;
    public bool AutoJoin;
    public UnityEvent OnRoomAddOrJoin;

    public void CreateRoom()
    {
        Debug.Log(RoomName);
        RoomSettings settings = new RoomSettings(RoomName);

        // An extension is attached only when both the id and the class name are non-null; an empty
        // string still counts as set.
        if (RoomExtensionId != null && ClassName != null)
        {
            settings.Extension = new RoomExtension(RoomExtensionId, ClassName);
        }
        if (GroupId != null)
        {
            settings.GroupId = GroupId;
        }
        settings.IsGame = IsGame;
        settings.MaxUsers = MaxUsers;
        settings.MaxVariables = MaxVariables;
        if (Password != null)
        {
            settings.Password = Password;
        }

        // Listeners are attached before the request is sent, so a handler is already in place
        // whenever the outcome event is raised; only the event matching AutoJoin is awaited.
        if (AutoJoin)
        {
            SmartfoxManager.Instance.OnRoomJoin.AddListener(OnRoomJoin);
        }
        else
        {
            SmartfoxManager.Instance.OnRoomAdded.AddListener(OnRoomAdded);
        }

        SmartfoxManager.Instance.OnRoomCreationError.AddListener(OnRoomCreationError);
        SmartfoxManager.Instance.SendCreateRoomRequest(settings, AutoJoin);
    }

    private void OnRoomAdded(BaseEvent evt)
    {
        Debug.Log("OnRoomAdded");
        SmartfoxManager.Instance.OnRoomAdded.RemoveListener(OnRoomAdded);
        SmartfoxManager.Instance.OnRoomCreationError.RemoveListener(OnRoomCreationError);
        OnRoomAddOrJoin.Invoke();
    }

    private void OnRoomJoin(BaseEvent evt)
    {
        Debug.Log("OnRoomJoin");
        SmartfoxManager.Instance.OnRoomJoin.RemoveListener(OnRoomJoin);
        SmartfoxManager.Instance.OnRoomCreationError.RemoveListener(OnRoomCreationError);
        OnRoomAddOrJoin.Invoke();
    }

    private void OnRoomCreationError(BaseEvent evt)
    {
        Debug.Log("SDfwefwef");
        // On failure both completion listeners are removed too and no event is raised.
        SmartfoxManager.Instance.OnRoomAdded.RemoveListener(OnRoomAdded);
        SmartfoxManager.Instance.OnRoomJoin.RemoveListener(OnRoomJoin);
        SmartfoxManager.Instance.OnRoomCreationError.RemoveListener(OnRoomCreationError);
    }
}
