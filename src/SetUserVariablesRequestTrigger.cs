/*
 * Converts an Inspector list of key/value pairs into SmartFox user variables and sends them in one
 * request through SmartfoxManager. Vector2 and Vector3 values are repacked as SFSObjects with
 * float x, y (and z) fields, and values of other kinds are silently left out. The trigger listens
 * for the manager's user-variable update event and unsubscribes on the first one it receives,
 * whichever user or request it comes from.
 */
using System.Collections.Generic;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities.Data;

public class SetUserVariablesRequestTrigger : MonoBehaviour
{
    public List<KeyValue> Variables;


    public void SetUserVariables()
    {
        List<UserVariable> variables = new List<UserVariable>();

        foreach (KeyValue keyValue in Variables)
        {
            // Values the SmartFox variable types carry directly (primitives, strings, arrays of
            // either, SFSObject, SFSArray) are passed through unchanged; Unity vectors need
            // repacking below. A null value is sent as a null variable.
            bool isPrimitive = keyValue.Value == null ||
                keyValue.Value.GetType().IsPrimitive ||
                keyValue.Value is string ||
                (keyValue.Value.GetType().IsArray && (keyValue.Value.GetType().GetElementType().IsPrimitive || keyValue.Value.GetType().GetElementType() == typeof(string))) ||
                keyValue.Value is SFSObject ||
                keyValue.Value is SFSArray;

            if (isPrimitive)
            {
                variables.Add(new SFSUserVariable(keyValue.Key, keyValue.Value));
            } else if (keyValue.Value is Vector2)
            {
                Vector2 vector2 = (Vector2) keyValue.Value;

                SFSObject sfsObject = SFSObject.NewInstance();
                // For example, a Vector2 of (0.5, 4) becomes an SFSObject with x=0.5 and y=4 as
                // floats.
                sfsObject.PutFloat("x", vector2.x);
                sfsObject.PutFloat("y", vector2.y);
                variables.Add(new SFSUserVariable(keyValue.Key, sfsObject));
            } else if (keyValue.Value is Vector3)
            {
                Vector3 vector3 = (Vector3) keyValue.Value;

                SFSObject sfsObject = SFSObject.NewInstance();
                sfsObject.PutFloat("x", vector3.x);
                sfsObject.PutFloat("y", vector3.y);
                sfsObject.PutFloat("z", vector3.z);
                variables.Add(new SFSUserVariable(keyValue.Key, sfsObject));
            }
        }

        // The listener is added before the send so it exists before any reply; the manager holds
        // the request until the client is connected and logged in.
        SmartfoxManager.Instance.OnUserVarsUpdate.AddListener(this.OnUserVarsUpdate);
        SmartfoxManager.Instance.SendSetUserVariablesRequest(variables);
    }

    private void OnUserVarsUpdate(BaseEvent evt)
    {
        SmartfoxManager.Instance.OnUserVarsUpdate.RemoveListener(this.OnUserVarsUpdate);
    }
}
