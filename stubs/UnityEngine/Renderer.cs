// Stand-in for Unity's UnityEngine.Renderer (the engine is not here): draws nothing, keeps its values.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool on = true;
        private Material shared;
        private bool ownMaterial;

        public bool enabled
        {
            get { return this.on; }
            set { this.on = value; }
        }

        // As Unity: the first read makes this renderer's own copy.
        public Material material
        {
            get
            {
                if (!this.ownMaterial)
                {
                    this.shared = this.shared != null ? new Material(this.shared) : new Material(Shader.Find("Sprites/Default"));
                    this.ownMaterial = true;
                }
                return this.shared;
            }
        }

        internal override void AfterClone()
        {
            this.ownMaterial = false;
        }
    }
}
