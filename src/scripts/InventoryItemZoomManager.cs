/*
 * Inventory view icons mirrored from the HUD icons, with a selector marking the selected one.
 * Resume refreshes the HUD manager without animation, then copies each icon's shown state by
 * ItemType index. Select changes the target, and Loop eases the selector toward it.
 */
using UnityEngine;

// Icons of the owned items in the inventory, indexed by ItemType, with the mark of the selected one
public class InventoryItemZoomManager : MonoBehaviour
{
    public GameObject[] items;
    public RectTransform selector;
    public float selectorSpeed;

    private ItemType selectedType;

    public void Init(ItemDefinition defaultItem)
    {
        selectedType = defaultItem.itemType;
        selector.gameObject.SetActive(false);
    }

    public void Resume(InventoryItemManager hudItemManager, Place place)
    {
        hudItemManager.Refresh(place, false);
        for (int i = 0; i < items.Length; i++)
        {
            // Both arrays must follow the same ItemType order.
            items[i].SetActive(hudItemManager.IsDisplayed((ItemType)i));
        }
    }

    public void Select(ItemType itemType, bool immediate)
    {
        selectedType = itemType;
        selector.gameObject.SetActive(true);
        if (immediate)
        {
            selector.position = items[(int)selectedType].transform.position;
        }
    }

    public void Unselect()
    {
        selector.gameObject.SetActive(false);
    }

    public void Loop()
    {
        if (selector.gameObject.activeSelf)
        {
            // The factor is selectorSpeed times deltaTime, capped at 1: at speed 10 and 60 fps the
            // selector covers about a sixth of the remaining gap each frame.
            selector.position = Vector3.Lerp(selector.position, items[(int)selectedType].transform.position, Mathf.Min(1, selectorSpeed * Time.deltaTime));
        }
    }
}
