// Stand-in for Unity's Shader (engine): not the real library.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Shader
    {
        /// <summary>
        /// Values are only stored in this dictionary, which nothing reads, whereas Unity passes
        /// each one to every shader that declares the property.
        /// </summary>
        private static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

        public static void SetGlobalFloat(string name, float value)
        {
            globals[name] = value;
        }

        public static void SetGlobalVector(string name, Vector4 value)
        {
            globals[name] = value;
        }

        public static void SetGlobalTexture(string name, Texture value)
        {
            globals[name] = value;
        }
    }
}
