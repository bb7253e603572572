/*
 * Asset holding host, port and zone for a server connection, copying them into a new ConfigData on
 * each call.
 */
using Sfs2X.Util;
using UnityEngine;

[CreateAssetMenu(fileName = "SFSConfig", order = 1)]
public class SFSConfig : ScriptableObject
{
    public string Host;
    public int Port;
    public string Zone;

    public ConfigData ToConfigData()
    {
        return new ConfigData()
        {
            Host = Host,
            Port = Port,
            Zone = Zone,
        };
    }
}
