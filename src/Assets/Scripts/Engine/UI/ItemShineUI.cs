/*
 * Billboard shine effect for an item: Init points the canvas at the game camera and spawns one
 * shine template, then Loop toggles visibility and turns it toward the camera.
 */
using UnityEngine;

public class ItemShineUI : MonoBehaviour
{
    public Transform root;
    public bool isLong;
    public bool isSpeed;

    public void Init()
    {
        GameController gameController = GameController.GetInstance();
        GetComponent<Canvas>().worldCamera = gameController.GetCameraController().GetCamera();
        // isLong wins over isSpeed when both are set; with neither, the default template is used.
        if (isLong)
        {
            Instantiate(gameController.GetUIController().itemShineLongTemplate, root);
        }
        else if (isSpeed)
        {
            Instantiate(gameController.GetUIController().itemShineSpeedTemplate, root);
        }
        else
        {
            Instantiate(gameController.GetUIController().itemShineTemplate, root);
        }
        Resume();
    }

    public void Resume()
    {
        gameObject.SetActive(false);
    }


    public void Loop(bool needActive)
    {
        if (needActive != gameObject.activeSelf)
        {
            gameObject.SetActive(needActive);
        }
        // Runs even when hidden, so the facing is already right when it is shown.
        transform.LookAt(GameController.GetInstance().GetCameraController().GetCamera().transform.position);
    }
}
