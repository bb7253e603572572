/*
 * Logs in to a zone with the settable username and password plus an SFSObject of extra parameters
 * built from key/value bindings, then relays the result. The login and login-error handlers each
 * remove both listeners before raising Success or Failure with the original event, so each
 * attempt's subscriptions are dropped once a result arrives.
 */
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using System.Collections.Generic;
using UnityEngine;

public class LoginRequestTrigger : MonoBehaviour
{
    public string Username { get; set; }
    public string Password { get; set; }

    public string Zone;
    public List<KeyValue> KeyValueMap;

    public Smartfox.BaseEventUnityEvent Success;
    public Smartfox.BaseEventUnityEvent Failure;

    public void Login()
    {
        var sfsObj = SFSObject.NewInstance();
        // Values are packed with the same type rules as the extension request: null, string, int,
        // float, byte arrays and vectors are kept, while any other type is omitted without an
        // error.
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
                // Vectors become nested objects with float x and y entries, plus z for a Vector3,
                // so the server receives them as sub-objects rather than arrays.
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

        // Both listeners are attached just before the login call, so a result event raised during
        // or after the call finds them in place.
        SmartfoxManager.Instance.OnLogin.AddListener(OnLogin);
        SmartfoxManager.Instance.OnLoginError.AddListener(OnLoginError);
        SmartfoxManager.Instance.Login(Username, Password, Zone, sfsObj);
        
    }

    private void OnLogin(BaseEvent evt)
    {
        SmartfoxManager.Instance.OnLogin.RemoveListener(OnLogin);
        SmartfoxManager.Instance.OnLoginError.RemoveListener(OnLoginError);
        Success.Invoke(evt);
        
    }

    private void OnLoginError(BaseEvent evt)
    {
        SmartfoxManager.Instance.OnLogin.RemoveListener(OnLogin);
        SmartfoxManager.Instance.OnLoginError.RemoveListener(OnLoginError);
        Failure.Invoke(evt);
    }
}
