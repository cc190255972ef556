// Stand-in for Unity's AnimatorControllerParameterType (engine): not the real library.
namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Trigger = 9
    }
}
