/*
 * Base component that gives pooled objects an integer Id property.
 */
using UnityEngine;

public class ObjectId : MonoBehaviour
{
    public int Id
    {
        get; set;
    }
}
