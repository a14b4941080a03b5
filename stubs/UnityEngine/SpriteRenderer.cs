// Stand-in for Unity's UnityEngine.SpriteRenderer (the engine is not here): keeps sprite and colour; bounds from the sprite's size.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        // The sprite's box (a placeholder is 1x1 unit) scaled with the object, rotation ignored.
        public Bounds bounds
        {
            get
            {
                if (this.sprite == null)
                {
                    return new Bounds(this.transform.position, Vector3.zero);
                }
                Bounds b = this.sprite.bounds;
                Vector3 s = this.transform.lossyScale;
                Vector3 c = this.transform.TransformPoint(b.center);
                Vector3 size = new Vector3(System.Math.Abs(b.size.x * s.x), System.Math.Abs(b.size.y * s.y), 0f);
                return new Bounds(c, size);
            }
        }
    }
}
