// Stand-in for Unity's UI LayoutRebuilder (engine): not the real library.
namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        // The stand-in has no layout group or size fitter, so every rect keeps the size it was given.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
