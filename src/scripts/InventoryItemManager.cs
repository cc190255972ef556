/*
 * Shows the item icons of the inventory button from their definitions and reports new ones.
 * Refresh shows each icon whose item is displayed for the place, and returns true when a hidden
 * icon became visible. With animate, it also fires the NewItem trigger and sets onAnimation, which
 * blocks CanOpenInventory until EndAnimation clears it.
 */
using UnityEngine;

// Icons of the items shown by the in-game inventory button, indexed by ItemType
public class InventoryItemManager : MonoBehaviour
{
    public GameObject[] items;

    private ItemDefinition[] itemDefs;
    private Animator animator;
    private bool onAnimation;

    public void Init(ItemDefinition[] newItemDefs)
    {
        itemDefs = newItemDefs;
        animator = GetComponent<Animator>();
        onAnimation = false;
        foreach (GameObject item in items)
        {
            item.SetActive(false);
        }
    }

    // Return true if an item appears
    public bool Refresh(Place place, bool animate)
    {
        bool newItem = false;
        foreach (ItemDefinition itemDef in itemDefs)
        {
            // items must hold an entry at every ItemType value used by a definition, or this
            // throws.
            GameObject item = items[(int)itemDef.itemType];
            bool display = itemDef.DisplayOnInventory(place);
            // An icon that is already shown doesn't count as new, and icons without a definition
            // keep their state.
            newItem = newItem || (display && !item.activeSelf);
            item.SetActive(display);
        }
        if (animate && newItem)
        {
            animator.SetTrigger("NewItem");
            onAnimation = true;
        }
        return newItem;
    }

    public bool IsDisplayed(ItemType itemType)
    {
        return items[(int)itemType].activeSelf;
    }

    public bool CanOpenInventory()
    {
        if (!onAnimation)
        {
            foreach (GameObject item in items)
            {
                if (item.activeSelf)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool OnAnimation()
    {
        return onAnimation;
    }

    // Animation event at the end of "NewItem"
    public void EndAnimation()
    {
        onAnimation = false;
    }
}
