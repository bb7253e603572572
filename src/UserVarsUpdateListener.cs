/*
 * Routes user-variable updates to the KeyMethod entries whose Key matches a changed variable name,
 * passing the variable's value in its own type. With JustMe set, only the local user's updates
 * count; otherwise only updates for the user whose Id equals UserId count.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class UserVarsUpdateListener : MonoBehaviour
{
    public bool JustMe;

    /// <summary>
    /// Set from code rather than the Inspector; at its default of 0, only a user with Id 0 matches
    /// when JustMe is false.
    /// </summary>
    public int UserId
    {
        get; 
        set;
    }
    
    public List<KeyMethod> KeyMethodMap;


    private void OnEnable()
    {
        SmartfoxManager.Instance.OnUserVarsUpdate.AddListener(this.OnUserVarsUpdate);
    }

    private void OnDisable()
    {
        if (SmartfoxManager.Instance != null)
        {
            SmartfoxManager.Instance.OnUserVarsUpdate.RemoveListener(this.OnUserVarsUpdate);
        }
    }

    private void OnUserVarsUpdate(BaseEvent evt)
    {
        User user = (User) evt.Params["user"];

        if (this.JustMe == true && user.IsItMe == false)
        {
            return;
        }

        if (this.JustMe == false && this.UserId != user.Id)
        {
            return;
        }

        // Example: with JustMe false and UserId 7, an update for user 7 with changedVars ["hp"]
        // and two KeyMethods keyed "hp" calls both with the value of "hp".
        foreach (string changedVar in (ArrayList) evt.Params["changedVars"])
        {
            List<KeyMethod> matchedKeyMethods = KeyMethodMap.FindAll(method => method.Key == changedVar);
            foreach (KeyMethod keyMethod in matchedKeyMethods)
            {
                UserVariable userVar = user.GetVariable(changedVar);
                // Only string, bool, int, double and SFSObject values are dispatched; a variable
                // of any other type calls nothing.
                switch (userVar.Type) 
                {
                    case VariableType.STRING:
                        keyMethod.Invoke(userVar.GetStringValue());
                        break;
                    case VariableType.BOOL:
                        keyMethod.Invoke(userVar.GetBoolValue());
                        break;
                    case VariableType.INT:
                        keyMethod.Invoke(userVar.GetIntValue());
                        break;
                    case VariableType.DOUBLE:
                        keyMethod.Invoke(userVar.GetDoubleValue());
                        break;
                    case VariableType.OBJECT:
                        keyMethod.Invoke(userVar.GetSFSObjectValue());
                        break;
                }
            }
        }
    }
}
