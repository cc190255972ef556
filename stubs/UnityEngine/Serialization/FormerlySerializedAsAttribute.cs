// Stand-in for Unity's FormerlySerializedAsAttribute (engine): not the real library. The game only imports its namespace.
using System;

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
