// Stand-in for Unity's UnityEngine.CircleCollider2D (the engine is not here): a circle of radius around offset (an ellipse under non-uniform scale).
namespace UnityEngine
{
    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 c = this.transform.TransformPoint(new Vector3(this.offset.x, this.offset.y, 0f));
                Vector3 s = this.transform.lossyScale;
                float r = this.radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y));
                return new Bounds(new Vector3(c.x, c.y, this.transform.position.z), new Vector3(2f * r, 2f * r, 0f));
            }
        }

        internal override float HitFraction(Vector2 a, Vector2 b)
        {
            Vector3 la = this.transform.InverseTransformPoint(new Vector3(a.x, a.y, 0f));
            Vector3 lb = this.transform.InverseTransformPoint(new Vector3(b.x, b.y, 0f));
            Vector2 p = new Vector2(la.x - this.offset.x, la.y - this.offset.y);
            Vector2 d = new Vector2(lb.x - la.x, lb.y - la.y);
            float r2 = this.radius * this.radius;
            if (p.sqrMagnitude <= r2)
            {
                return 0f;
            }
            float qa = Vector2.Dot(d, d);
            if (qa < 1e-12f)
            {
                return -1f;
            }
            float qb = 2f * Vector2.Dot(p, d);
            float qc = p.sqrMagnitude - r2;
            float disc = qb * qb - 4f * qa * qc;
            if (disc < 0f)
            {
                return -1f;
            }
            float t = (-qb - (float)System.Math.Sqrt(disc)) / (2f * qa);
            return t >= 0f && t <= 1f ? t : -1f;
        }
    }
}
