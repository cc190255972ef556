/*
 * Shows the 3D model of one item type only while the inventory has that type selected, turning it
 * about its local vertical axis. Init must run first to set the speed and hide the model. After
 * that, an owner calls Loop each frame, since Loop is not a Unity message.
 */
using UnityEngine;

// 3D item turning in the inventory while it is the selected one
public class ItemZoom : MonoBehaviour
{
    public ItemType type;
    public InventoryLookRune[] lookRunes;

    private float rotationSpeed;

    public void Init(float newRotationSpeed)
    {
        rotationSpeed = newRotationSpeed;
        Resume();
    }

    public void Resume()
    {
        transform.localRotation = Quaternion.identity;
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Loop()
    {
        bool selected = GameController.GetInstance().GetInventory().IsSelected(type);
        if (selected != gameObject.activeSelf)
        {
            gameObject.SetActive(selected);
        }
        if (selected)
        {
            // The model turns rotationSpeed degrees per second: at a speed of 90 and a 0.02 s
            // frame, that is 1.8 degrees per frame.
            transform.localRotation = transform.localRotation * Quaternion.Euler(0, rotationSpeed * Time.deltaTime, 0);
        }
    }

    public int GetInstanceId()
    {
        return GetInstanceID();
    }
}
