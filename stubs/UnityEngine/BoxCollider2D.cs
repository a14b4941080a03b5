// Stand-in for Unity's UnityEngine.BoxCollider2D (the engine is not here): a box of size around offset, turned and scaled with its object.
namespace UnityEngine
{
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        public override Bounds bounds
        {
            get { return WorldBox(this.offset - this.size / 2f, this.offset + this.size / 2f); }
        }

        // Tested in the object's local space, so turning and scale are exact.
        internal override float HitFraction(Vector2 a, Vector2 b)
        {
            Vector3 la = this.transform.InverseTransformPoint(new Vector3(a.x, a.y, 0f));
            Vector3 lb = this.transform.InverseTransformPoint(new Vector3(b.x, b.y, 0f));
            Vector2 half = new Vector2(System.Math.Abs(this.size.x) / 2f, System.Math.Abs(this.size.y) / 2f);
            return SegmentBox(la, lb, this.offset - half, this.offset + half);
        }
    }
}
