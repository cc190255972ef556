// Stand-in for Unity's UI InputField (engine): not the real library.
namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        public string text = "";

        public bool isFocused { get; private set; }

        public void ActivateInputField()
        {
            isFocused = isActiveAndEnabled;
        }

        private void OnDisable()
        {
            isFocused = false;
        }
    }
}
