// Stand-in for Unity's RectTransform (engine): not the real library.
namespace UnityEngine
{
    // Anchors stay at the centre of the parent: the rect is the size around the pivot, at the transform's position.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
