// Stand-in for Unity's Debug (engine): not the real library.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            StandIn.Log(message?.ToString());
        }

        public static void LogError(object message)
        {
            StandIn.Log("Error: " + message);
        }
    }
}
