// Stand-in for Unity's CameraEvent (engine): not the real library.
namespace UnityEngine.Rendering
{
    public enum CameraEvent
    {
        BeforeImageEffects = 18
    }
}
