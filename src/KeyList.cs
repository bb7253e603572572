/*
 * Maps object names to boolean flags: CheckGameObjectName finds the entry whose Key equals the
 * given object's name, keeps it for SelectedKey, and raises OnStatusChange with its Status, or
 * with false when no entry matches.
 */
using System.Collections.Generic;
using UnityEngine;
using CrazySub.Events;

[System.Serializable]
public class KeyList : MonoBehaviour
{
    [System.Serializable]
    public class KeyBool
    {
        public string Key;
        public bool Status;
    }

    public string SelectedKey
    {
        get
        {
            return selected.Key;
        }
    }

    public List<KeyBool> List;
    public BooleanUnityEvent OnStatusChange;

    private KeyBool selected;

    public void CheckGameObjectName(GameObject obj)
    {
        bool status = false;
        selected = List.Find((KeyBool t) => { return t.Key == obj.name; });
        if (selected != null)
        {
            status = selected.Status;
        }
        OnStatusChange.Invoke(status);
    }
}
