/*
 * Listens to the manager's extension-error event, which receives every extension response. It acts
 * only on the "extension.error" command and passes the message string from its parameters to
 * OnErrorMessage.
 */
using UnityEngine;
using UnityEngine.Events;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Entities.Data;
using Smartfox;

public class SfsExtensionRequestErrorTrigger : MonoBehaviour
{
    public StringUnityEvent OnErrorMessage;


    private void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so the manager drops it with this object.
        SmartfoxManager.Instance.OnExtensionResponseError.AddListener(this.OnExtensionResponseError);
    }

    private void OnDestroy()
    {
        SmartfoxManager.Instance.OnExtensionResponseError.RemoveListener(this.OnExtensionResponseError);
    }

    private void OnExtensionResponseError(BaseEvent evt)
    {
        string cmd = (string) evt.Params["cmd"];

        if (cmd == "extension.error")
        {
            // The "params" entry is cast to SFSObject, so a value of any other type throws here.
            SFSObject response = (SFSObject) evt.Params["params"];
            OnErrorMessage.Invoke(response.GetUtfString("message"));
        }
    }
}
