/*
 * Scene component holding test settings; GetInputController lazily builds one TestController from
 * them and returns it as the game's input controller.
 */
using UnityEngine;

public class TestLauncher : MonoBehaviour
{
    public enum RecordMode
    {
        NONE,
        CHECK,
        RECORD
    }
    public TestDefinition testDefinition;
    [Range(1, 10)]
    public float speedRate;
    public RecordMode recordMode;
    public bool displayRadar;
    public bool skipAsyncAssetLoaded;

    private TestController controller;

    public InputsController GetInputController(Camera mainCamera)
    {
        // Created once; later calls return the same controller and ignore the camera passed.
        if (controller == null)
        {
            controller = new TestController(testDefinition, speedRate, recordMode, displayRadar, mainCamera);
        }
        return controller;
    }
}
