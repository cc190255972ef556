using UnityEngine;

// Pulse over the inventory button after a new item, until the inventory is opened
public class InventoryPulse : MonoBehaviour
{
    public void Init()
    {
        gameObject.SetActive(false);
    }

    public void Launch()
    {
        gameObject.SetActive(true);
    }

    public void Loop()
    {
        if (gameObject.activeSelf && GameController.GetInstance().GetInventory().IsOpened())
        {
            gameObject.SetActive(false);
        }
    }
}
