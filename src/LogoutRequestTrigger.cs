/*
 * Requests a logout through the shared manager and raises Success with the logout event, removing
 * its own listener when that event arrives.
 */
using Sfs2X.Core;
using UnityEngine;

public class LogoutRequestTrigger : MonoBehaviour
{
    public Smartfox.BaseEventUnityEvent Success;

    public void Logout()
    {
        SmartfoxManager.Instance.OnLogout.AddListener(OnLogout);
        SmartfoxManager.Instance.Logout();
    }

    private void OnLogout(BaseEvent evt)
    {
        SmartfoxManager.Instance.OnLogout.RemoveListener(OnLogout);
        Success.Invoke(evt);

    }
}
