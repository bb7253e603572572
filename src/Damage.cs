using UnityEngine;

/// <summary>
/// Carried by an explosion; Explosable stores the id of the bullet that made it.
/// </summary>
public class Damage : MonoBehaviour
{
    public int Value;
}
