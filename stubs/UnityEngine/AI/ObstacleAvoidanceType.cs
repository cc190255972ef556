// Stand-in for Unity's ObstacleAvoidanceType (engine): not the real library.
namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance = 0,
        HighQualityObstacleAvoidance = 4
    }
}
