// Stand-in for Unity's ScreenCapture (engine): not the real library.
namespace UnityEngine
{
    public static class ScreenCapture
    {
        // Nothing is drawn, so the screen holds no pixels to copy.
        public static void CaptureScreenshotIntoRenderTexture(RenderTexture renderTexture)
        {
        }
    }
}
