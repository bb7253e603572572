/*
 * Packs the current values of configured key/value bindings into an SFSObject and sends it as an
 * extension request under Command, either to the manager's last joined room or with no room
 * argument.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using System.Collections.Generic;
using UnityEngine;

public class ExtensionRequestTrigger : MonoBehaviour
{
    public string Command;
    public bool LastJoinedRoom;
    public List<KeyValue> KeyValueMap;

    public void Send()
    {
        var sfsObj = SFSObject.NewInstance();
        // Each access to Value re-walks its property path by reflection, so a single entry is
        // resolved several times as the type checks run.
        foreach (var keyValue in KeyValueMap)
        {
            if (keyValue.Value == null)
            {
                sfsObj.PutNull(keyValue.Key);
            }
            else if (keyValue.Value is string)
            {
                sfsObj.PutUtfString(keyValue.Key, (string)keyValue.Value);
            }
            else if (keyValue.Value is int)
            {
                sfsObj.PutInt(keyValue.Key, (int)keyValue.Value);
            }
            else if (keyValue.Value is float)
            {
                sfsObj.PutFloat(keyValue.Key, (float)keyValue.Value);
            }
            else if (keyValue.Value.GetType().IsArray && typeof(byte).IsAssignableFrom(keyValue.Value.GetType().GetElementType()))
            {
                ByteArray arr = new ByteArray();
                arr.Bytes = (byte[])keyValue.Value;
                sfsObj.PutByteArray(keyValue.Key, arr);
            }
            else if (keyValue.Value is Vector2)
            {
                // Vectors become nested objects with float fields, e.g. (1, 2) becomes {x: 1.0, y:
                // 2.0}, and a Vector3 adds z.
                Vector2 vector2 = (Vector2)keyValue.Value;
                SFSObject vector2Value = SFSObject.NewInstance();
                vector2Value.PutFloat("x", vector2.x);
                vector2Value.PutFloat("y", vector2.y);
                sfsObj.PutSFSObject(keyValue.Key, vector2Value);
            }
            else if (keyValue.Value is Vector3)
            {
                Vector3 vector3 = (Vector3)keyValue.Value;
                SFSObject vector3Value = SFSObject.NewInstance();
                vector3Value.PutFloat("x", vector3.x);
                vector3Value.PutFloat("y", vector3.y);
                vector3Value.PutFloat("z", vector3.z);
                sfsObj.PutSFSObject(keyValue.Key, vector3Value);
            }
        }

        // With no manager instance the built object is discarded and nothing is sent.
        if (SmartfoxManager.Instance != null)
        {
            if (LastJoinedRoom)
            {
                SmartfoxManager.Instance.SendExtensionRequest(Command, sfsObj, SmartfoxManager.Instance.LastJoinedRoom);
            }
            else
            {
                SmartfoxManager.Instance.SendExtensionRequest(Command, sfsObj);
            }
        }
    }
}
