// Stand-in for Unity's UnityEngine.RectTransform (the engine is not here): a Transform with a size; UI lives in world space, its area is sizeDelta * lossyScale centred on its position.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        // The local position's x,y.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(this.localPos.x, this.localPos.y); }
            set { this.localPos = new Vector3(value.x, value.y, this.localPos.z); }
        }

        // World rectangle (rotation ignored).
        internal bool ContainsWorld(Vector2 p)
        {
            Vector3 c = this.position;
            Vector3 s = this.lossyScale;
            float hw = System.Math.Abs(this.sizeDelta.x * s.x) / 2f;
            float hh = System.Math.Abs(this.sizeDelta.y * s.y) / 2f;
            return p.x >= c.x - hw && p.x <= c.x + hw && p.y >= c.y - hh && p.y <= c.y + hh;
        }
    }
}
