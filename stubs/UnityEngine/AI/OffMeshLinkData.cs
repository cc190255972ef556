// Stand-in for Unity's OffMeshLinkData (engine): not the real library.
namespace UnityEngine.AI
{
    public struct OffMeshLinkData
    {
        public Vector3 startPos { get; }
        public Vector3 endPos { get; }
    }
}
