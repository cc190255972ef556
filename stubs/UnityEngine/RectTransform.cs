// Stand-in for Unity's RectTransform (engine): not the real library.
namespace UnityEngine
{
    // Anchors and pivot stay at the centre: the rect is the size around the transform's position.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Rect rect => new Rect(-0.5f * sizeDelta.x, -0.5f * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
