/*
 * While enabled, filters extension responses by command name and routes each returned parameter
 * whose key has a configured entry to its target method, then raises one completion event.
 */
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ExtensionRequestListener : MonoBehaviour
{
    public string Command;
    public List<KeyMethod> KeyMethodMap;
    public UnityEvent OnServerExtensionRequest;

    private void OnEnable()
    {
        SmartfoxManager.Instance.OnExtensionResponse.AddListener(OnExtensionResponse);
    }

    private void OnDisable()
    {
        if (SmartfoxManager.Instance != null)
        {
            SmartfoxManager.Instance.OnExtensionResponse.RemoveListener(OnExtensionResponse);
        }
    }

    private void OnExtensionResponse(BaseEvent evt)
    {
        // Responses for other commands are ignored entirely; for a match, keys with no mapping are
        // skipped, and only the first entry per key is used because Find returns the first match.
        if ((string)evt.Params["cmd"] == Command)
        {
            SFSObject obj = (SFSObject)evt.Params["params"];
            var keys = obj.GetKeys();
            foreach (var key in keys)
            {
                var keyMethod = KeyMethodMap.Find(method => method.Key == key);
                if (keyMethod != null)
                {
                    var value = obj.GetData(key);
                    keyMethod.Invoke(value.Data);
                }
            }
            OnServerExtensionRequest.Invoke();
        }
    }
}
