/*
 * While enabled, forwards each item-variable update from the shared manager to an inspector event
 * with the updated item and the names of its changed variables.
 */
using Sfs2X.Core;
using Sfs2X.Entities;
using System.Collections.Generic;
using UnityEngine;

public class MMOItemVariablesUpdateListener : MonoBehaviour
{
    public Smartfox.SFSMMOItemVarsUpdateEvent Event;

    private void OnEnable()
    {
        SmartfoxManager.Instance.OnMMOItemVariablesUpdate.AddListener(OnMMOItemVariablesUpdate);
    }

    private void OnDisable()
    {
        if(SmartfoxManager.Instance!=null)
        {
            SmartfoxManager.Instance.OnMMOItemVariablesUpdate.RemoveListener(OnMMOItemVariablesUpdate);
        }
    }

    private void OnMMOItemVariablesUpdate(Sfs2X.Core.BaseEvent evt)
    {
        // These explicit casts throw if an entry holds a different type.
        List<string> changedVars = (List<string>)evt.Params["changedVars"];
        IMMOItem item = (IMMOItem)evt.Params["mmoItem"];
        Event.Invoke(item, changedVars);
    }
}
