/*
 * A single destructible obstacle tile driven by server item variables. Init records the item Id,
 * uses the indexed sprite for both the recover overlay and the Destructible2D shape, and notes
 * whether alpha data has already arrived. Alpha data is applied through TryToUpdateAlpha with the
 * destructible's persistent alpha-modified listeners turned off, and the cooldown sets the recover
 * overlay's opacity. InitAlpha raises InitAlphaEvent at most once, and never when Init was told
 * alpha data was present.
 */
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities;
using UnityEngine;
using UnityEngine.Events;

public class Tile : MonoBehaviour
{
    public List<Sprite> Sprites;
    public SpriteRenderer RecoverSprite;
    public UnityEvent InitAlphaEvent;

    private int itemId;

    private bool initialised;
    public int ItemId {
        get
        {
            return itemId;
        }
    }

    private Destructible2D.D2dDestructible destructible;

    private void Awake()
    {
        destructible = GetComponent<Destructible2D.D2dDestructible>();
    }

    public void Init(int itemId, int tileIndex, bool initialised)
    {
        this.itemId = itemId;
        this.initialised = initialised;
        // tileIndex must be a valid index into Sprites.
        RecoverSprite.sprite = Sprites[tileIndex];
        destructible.ReplaceWith(Sprites[tileIndex]);
    }

    public void OnItemVarUpdate(IMMOItem item, List<string> changedVars)
    {
        // Updates for other items are ignored.
        if (ItemId != item.Id) return; 
        if (changedVars.Contains("ad"))
        {
            var alphaData = item.GetVariable("ad").GetSFSArrayValue().GetIntArray(0);
            byte[] bytes = System.Array.ConvertAll(alphaData, System.Convert.ToByte);

            TryToUpdateAlpha(bytes);
        }
        if (changedVars.Contains("cd"))
        {
            SetCooldown(item.GetVariable("cd").GetIntValue());
        }
        
    }

    public void InitAlpha()
    {
        if (initialised) return;
        initialised = true;
        InitAlphaEvent.Invoke();
    }

    public void TryToUpdateAlpha(byte[] alphaData)
    {
        if (alphaData != null)
        {
            // Identical data is skipped, so the destructible is not rebuilt.
            if (!destructible.AlphaData.SequenceEqual(alphaData))
            {
                // Persistent listeners are switched off during the update and set to RuntimeOnly
                // afterwards, so applying received data does not run the handlers set in the
                // inspector; they are left RuntimeOnly whatever their earlier state was.
                for (int i = 0; i < destructible.OnAlphaDataModified.GetPersistentEventCount(); i++)
                {
                    destructible.OnAlphaDataModified.SetPersistentListenerState(i, UnityEngine.Events.UnityEventCallState.Off);
                }
                destructible.UpdateAlpha(alphaData, destructible.OriginalRectRelative);
                for (int i = 0; i < destructible.OnAlphaDataModified.GetPersistentEventCount(); i++)
                {
                    destructible.OnAlphaDataModified.SetPersistentListenerState(i, UnityEngine.Events.UnityEventCallState.RuntimeOnly);
                }
            }

        }

    }

    public void RemoveFromScene(List<IMMOItem> items)
    {
        // The tile deactivates only when its own Id is in the list.
        if (items.Exists(item => item.Id == ItemId))
        {
            gameObject.SetActive(false);
        }
    }

    public void SetCooldown(int cooldown)
    {
        // A cooldown of 0 hides the overlay completely.
        if (cooldown == 0)
        {
            RecoverSprite.color = new Color(
                RecoverSprite.color.r,
                RecoverSprite.color.g,
                RecoverSprite.color.b,
                0);
           
        }
        else
        {
            var maxCooldown = SmartfoxManager.Instance.LastJoinedRoom.GetVariable("t").GetIntValue();
            // The room's "t" variable is the full cooldown; with a full cooldown of 10 and 4
            // remaining, alpha is 0.6, so the overlay fills in as the cooldown runs down.
            var alpha = (float)(maxCooldown - cooldown) / maxCooldown;
            RecoverSprite.color = new Color(
                RecoverSprite.color.r,
                RecoverSprite.color.g,
                RecoverSprite.color.b,
                alpha);
           
        }
    }
}
