// Stand-in for Unity's Material (engine): not the real library.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        /// <summary>
        /// Unity has no such constructor: this Material has no shader.
        /// </summary>
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        public void SetFloat(string name, float value)
        {
            properties[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            properties[name] = value;
        }
    }
}
