// Stand-in for Unity's UnityEngine.Material (the engine is not here): a shader and its named values, kept, not drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            this.name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            this.shader = source.shader;
            this.name = source.name;
            this.floats = new Dictionary<string, float>(source.floats);
            this.colors = new Dictionary<string, Color>(source.colors);
            this.textures = new Dictionary<string, Texture>(source.textures);
        }

        public void SetFloat(string name, float value)
        {
            this.floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float v;
            return this.floats.TryGetValue(name, out v) ? v : 0f;
        }

        public void SetTexture(string name, Texture value)
        {
            this.textures[name] = value;
        }
    }
}
