// Stand-in for Unity's HeaderAttribute (engine): not the real library.
using System;

namespace UnityEngine
{
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
