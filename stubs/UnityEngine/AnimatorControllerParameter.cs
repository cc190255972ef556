// Stand-in for Unity's AnimatorControllerParameter (engine): not the real library.
namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }
}
