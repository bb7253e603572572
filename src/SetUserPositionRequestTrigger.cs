/*
 * Sends the user's position to the server as a Vec3D; the Vector2 overload builds it from x and y
 * only.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Logging;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

public class SetUserPositionRequestTrigger : MonoBehaviour
{
    public void Send(Vector2 position)
    {
        SmartfoxManager.Instance.SendSetUserPositionRequest(new Vec3D(position.x, position.y));
    }

    public void Send(Vector3 position)
    {
        SmartfoxManager.Instance.SendSetUserPositionRequest(new Vec3D(position.x, position.y, position.z));
    }
}
