/*
 * Exposes a single method that asks the shared manager to disconnect.
 */
using UnityEngine;

public class DisconnectionTrigger : MonoBehaviour
{
    public void Disconnect()
    {
        SmartfoxManager.Instance.Disconnect();
    }
}
