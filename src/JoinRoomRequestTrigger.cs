/*
 * Sends a join request for a named room, optionally with a password, and waits for either the join
 * or the join-error event from the shared manager. On success it raises an event with the joined
 * room and then pushes selected room variables into configured target methods; on error it raises
 * a separate event. Both handlers unsubscribe both listeners, so a pending request is cleared
 * whichever outcome arrives.
 */
using Sfs2X.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

public class JoinRoomRequestTrigger : MonoBehaviour
{
    /// <summary>
    /// Serialized backing fields let the room name and password be set in the inspector as well as
    /// through the properties.
    /// </summary>
    [SerializeField]
    private string roomName;
    public string RoomName
    {
        get { return roomName; }
        set { roomName = value; }
    }

    [SerializeField]
    private string password;
    public string Passsword
    {
        get { return password; }
        set { password = value; }
    }


    public Smartfox.SFSRoomEvent OnRoomJoinEvent;
    public UnityEngine.Events.UnityEvent OnRoomJoinErrorEvent;
    public List<KeyMethod> KeyMethods;

    public void Send()
    {
        SmartfoxManager.Instance.OnRoomJoin.AddListener(OnRoomJoin);
        SmartfoxManager.Instance.OnRoomJoinError.AddListener(OnRoomJoinError);

        // An empty or null password selects the overload without a password.
        if (string.IsNullOrEmpty(password))
        {
            SmartfoxManager.Instance.SendJoinRoomRequest(roomName);
        }
        else
        {
            SmartfoxManager.Instance.SendJoinRoomRequest(roomName, password);
        }
    }

    private void OnRoomJoin(BaseEvent evt)
    {
        SmartfoxManager.Instance.OnRoomJoin.RemoveListener(OnRoomJoin);
        SmartfoxManager.Instance.OnRoomJoinError.RemoveListener(OnRoomJoinError);

        var room = (Sfs2X.Entities.Room)evt.Params["room"];
        OnRoomJoinEvent.Invoke(room);

        // Each configured key is read from the joined room; a key the room lacks is skipped.
        foreach (var keyMethod in KeyMethods)
        {
            var variableValue = room.GetVariable(keyMethod.Key);
            if (variableValue == null)
            {
                continue;
            }
            // Only string, int, double and object variables are forwarded; other variable types
            // match no case and are skipped silently.
            switch (variableValue.Type)
            {
                case Sfs2X.Entities.Variables.VariableType.STRING:
                    keyMethod.Invoke(variableValue.GetStringValue());
                    break;
                case Sfs2X.Entities.Variables.VariableType.INT:
                    keyMethod.Invoke(variableValue.GetIntValue());
                    break;
                case Sfs2X.Entities.Variables.VariableType.DOUBLE:
                    keyMethod.Invoke(variableValue.GetDoubleValue());
                    break;
                case Sfs2X.Entities.Variables.VariableType.OBJECT:
                    keyMethod.Invoke(variableValue.GetSFSObjectValue());
                    break;
            }
        }
    }

    private void OnRoomJoinError(BaseEvent evt)
    {
        SmartfoxManager.Instance.OnRoomJoin.RemoveListener(OnRoomJoin);
        SmartfoxManager.Instance.OnRoomJoinError.RemoveListener(OnRoomJoinError);
        OnRoomJoinErrorEvent.Invoke();
    }
}
