// Stand-in for Unity's UI Graphic (engine): not the real library.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private static readonly Material defaultMaterial = new Material();

        private Material assignedMaterial;

        public Color color = Color.white;

        public Material material
        {
            get => assignedMaterial != null ? assignedMaterial : defaultMaterial;
            set => assignedMaterial = value;
        }

        // Unity gives every Graphic a RectTransform.
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
    }
}
