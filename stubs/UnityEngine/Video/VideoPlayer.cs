// Stand-in for Unity's VideoPlayer (engine): not the real library. The game only imports its namespace.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
    }
}
