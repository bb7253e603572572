/*
 * Relays the shared manager's connection outcome to inspector-assigned events while enabled, and
 * exposes a method that starts the connection; the failure event carries a string argument.
 */
using UnityEngine;
using UnityEngine.Events;
using Smartfox;

public class ConnectionTrigger : MonoBehaviour
{
    public UnityEvent Success;
    public StringUnityEvent Failure;

    private void OnEnable()
    {
        SmartfoxManager.Instance.OnConnectionSuccess.AddListener(Success.Invoke);
        SmartfoxManager.Instance.OnConnectionFailure.AddListener(Failure.Invoke);
    }

    private void OnDisable()
    {
        // The null check lets teardown run without dereferencing a manager instance that is
        // already gone.
        if (SmartfoxManager.Instance != null)
        {
            SmartfoxManager.Instance.OnConnectionSuccess.RemoveListener(Success.Invoke);
            SmartfoxManager.Instance.OnConnectionFailure.RemoveListener(Failure.Invoke);
        }
    }

    public void Connect()
    {
        SmartfoxManager.Instance.Connect();
    }
}
