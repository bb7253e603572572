/*
 * While enabled, reacts to room-variable updates by reading each changed variable from the room
 * and passing its typed value to every configured method bound to that variable name. Two optional
 * filters drop updates from non-game rooms or from rooms other than the manager's last joined
 * room.
 */
using Sfs2X.Core;
using Sfs2X.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoomVarsUpdateListener : MonoBehaviour
{
    public bool IsGame;
    public bool IsLastJoinedRoom;
    public List<KeyMethod> KeyMethodMap;

    private void OnEnable()
    {
        SmartfoxManager.Instance.OnRoomVarsUpdate.AddListener(OnRoomVarsUpdate);
    }

    private void OnDisable()
    {
        if (SmartfoxManager.Instance != null)
        {
            SmartfoxManager.Instance.OnRoomVarsUpdate.RemoveListener(OnRoomVarsUpdate);
        }
    }

    private void OnRoomVarsUpdate(Sfs2X.Core.BaseEvent evt)
    {
        Room room = (Room)evt.Params["room"];

        if (IsGame && !room.IsGame)
        {
            return;
        }

        // Rooms are compared by reference, so the update must carry the same Room object the
        // manager holds.
        if (IsLastJoinedRoom && room != SmartfoxManager.Instance.LastJoinedRoom)
        {
            return;
        }

        var changedVars = (evt.Params["changedVars"] as ArrayList);

        foreach (string changedVar in changedVars)
        {
            // FindAll allows several methods per name, unlike the first-match lookup used for
            // extension responses; names with no binding give an empty list and nothing runs.
            var keyMethods = KeyMethodMap.FindAll(method => method.Key == changedVar);

            foreach (var keyMethod in keyMethods)
            {
                var variableValue = room.GetVariable(changedVar);
                // Array values are forwarded here, unlike in the join handler; other types match
                // no case and are skipped.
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
                    case Sfs2X.Entities.Variables.VariableType.ARRAY:
                        keyMethod.Invoke(variableValue.GetSFSArrayValue());
                        break;
                }
            }
        }
    }
}
