// Stand-in for Unity's UnityEngine.Texture (the engine is not here): a size and settings, no pixels drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int w;
        internal int h;

        public TextureWrapMode wrapMode;

        public virtual int width
        {
            get { return this.w; }
        }

        public virtual int height
        {
            get { return this.h; }
        }
    }
}
