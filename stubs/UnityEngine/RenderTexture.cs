// Stand-in for Unity's UnityEngine.RenderTexture (the engine is not here): a size a camera may "draw" into; nothing is drawn.
namespace UnityEngine
{
    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.w = width;
            this.h = height;
        }
    }
}
