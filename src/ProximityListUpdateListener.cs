/*
 * While enabled, splits each proximity-list update from the shared manager into four events: users
 * added, users removed, items added and items removed.
 */
using Sfs2X.Core;
using Sfs2X.Entities;
using System.Collections.Generic;
using UnityEngine;

public class ProximityListUpdateListener : MonoBehaviour
{
    public Smartfox.SFSUserListEvent OnUserAdded;
    public Smartfox.SFSUserListEvent OnUserRemoved;
    public Smartfox.SFSMMOItemListEvent OnItemsAdded;
    public Smartfox.SFSMMOItemListEvent OnItemsRemoved;

    private void OnEnable()
    {
        SmartfoxManager.Instance.OnProximityListUpdate.AddListener(OnProximityListUpdate);
    }

    private void OnDisable()
    {
        if (SmartfoxManager.Instance != null)
        {
            SmartfoxManager.Instance.OnProximityListUpdate.RemoveListener(OnProximityListUpdate);
        }
    }

    private void OnProximityListUpdate(BaseEvent evt)
    {
        // The "as" casts yield null instead of throwing when an entry has another type, and every
        // event is raised on each update even when its list is null or empty.
        List<User> addedUsers = evt.Params["addedUsers"] as List<User>;
        List<User> removedUsers = evt.Params["removedUsers"] as List<User>;
        List<IMMOItem> addedItems = evt.Params["addedItems"] as List<IMMOItem>;
        List<IMMOItem> removedItems = evt.Params["removedItems"] as List<IMMOItem>;
        OnUserAdded.Invoke(addedUsers);
        OnUserRemoved.Invoke(removedUsers);
        OnItemsAdded.Invoke(addedItems);
        OnItemsRemoved.Invoke(removedItems);
    }
}
