// Stand-in for Unity's RangeAttribute (engine): not the real library.
using System;

namespace UnityEngine
{
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
