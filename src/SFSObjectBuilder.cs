/*
 * Builds a fresh SFSObject from configured key/value bindings every time Result is read, so it
 * reflects the bound values at that moment. The conversion rules match the request triggers: null,
 * string, int, float, byte arrays and vectors are stored, and other types are left out.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using System.Collections.Generic;
using UnityEngine;

public class SFSObjectBuilder : MonoBehaviour
{
    public List<KeyValue> KeyValues;

    public SFSObject Result
    {
        get
        {
            var result = SFSObject.NewInstance();
            foreach (var keyValue in KeyValues)
            {
                // Value is re-evaluated by reflection on each access, so one entry walks its
                // property path once per type test it reaches.
                if (keyValue.Value == null)
                {
                    result.PutNull(keyValue.Key);
                }
                else if (keyValue.Value is string)
                {
                    result.PutUtfString(keyValue.Key, (string)keyValue.Value);
                }
                else if (keyValue.Value is int)
                {
                    result.PutInt(keyValue.Key, (int)keyValue.Value);
                }
                else if (keyValue.Value is float)
                {
                    result.PutFloat(keyValue.Key, (float)keyValue.Value);
                }
                else if (keyValue.Value.GetType().IsArray && typeof(byte).IsAssignableFrom(keyValue.Value.GetType().GetElementType()))
                {
                    ByteArray arr = new ByteArray();
                    arr.Bytes = (byte[])keyValue.Value;
                    result.PutByteArray(keyValue.Key, arr);
                }
                else if (keyValue.Value is Vector2)
                {
                    // A Vector2 such as (3, 4) is stored as a nested object {x: 3.0, y: 4.0}; a
                    // Vector3 adds z.
                    Vector2 vector2 = (Vector2)keyValue.Value;
                    SFSObject vector2Value = SFSObject.NewInstance();
                    vector2Value.PutFloat("x", vector2.x);
                    vector2Value.PutFloat("y", vector2.y);
                    result.PutSFSObject(keyValue.Key, vector2Value);
                }
                else if (keyValue.Value is Vector3)
                {
                    Vector3 vector3 = (Vector3)keyValue.Value;
                    SFSObject vector3Value = SFSObject.NewInstance();
                    vector3Value.PutFloat("x", vector3.x);
                    vector3Value.PutFloat("y", vector3.y);
                    vector3Value.PutFloat("z", vector3.z);
                    result.PutSFSObject(keyValue.Key, vector3Value);
                }
            }
            return result;
        }

    }
}
