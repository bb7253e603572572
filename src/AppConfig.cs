/*
 * A ScriptableObject asset, creatable from the editor's asset menu, that holds one string setting
 * named Env.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AppConfig", order = 1)]
public class AppConfig : ScriptableObject
{
    public string Env;
}
