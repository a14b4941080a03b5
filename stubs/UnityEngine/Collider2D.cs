// Stand-in for Unity's UnityEngine.Collider2D (the engine is not here): a shape in world space that the Physics2D
// queries and the trigger checks read.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // World axis-aligned box around the shape (z: the object's z, no depth).
        public abstract Bounds bounds { get; }

        // Where the segment a->b first meets the shape, as a fraction 0..1 of its length; -1 when it misses.
        internal abstract float HitFraction(Vector2 a, Vector2 b);

        // Segment a->b against the box lo..hi (local space); 0 when a is inside.
        internal static float SegmentBox(Vector2 a, Vector2 b, Vector2 lo, Vector2 hi)
        {
            float t0 = 0f;
            float t1 = 1f;
            float[] start = { a.x, a.y };
            float[] dir = { b.x - a.x, b.y - a.y };
            float[] min = { lo.x, lo.y };
            float[] max = { hi.x, hi.y };
            for (int i = 0; i < 2; i++)
            {
                if (System.Math.Abs(dir[i]) < 1e-12f)
                {
                    if (start[i] < min[i] || start[i] > max[i])
                    {
                        return -1f;
                    }
                    continue;
                }
                float u0 = (min[i] - start[i]) / dir[i];
                float u1 = (max[i] - start[i]) / dir[i];
                if (u0 > u1)
                {
                    float s = u0;
                    u0 = u1;
                    u1 = s;
                }
                t0 = System.Math.Max(t0, u0);
                t1 = System.Math.Min(t1, u1);
                if (t0 > t1)
                {
                    return -1f;
                }
            }
            return t0;
        }

        // Box of the given local rectangle's corners in world space.
        internal Bounds WorldBox(Vector2 lo, Vector2 hi)
        {
            Transform t = this.transform;
            Vector3 p0 = t.TransformPoint(new Vector3(lo.x, lo.y, 0f));
            Vector3 p1 = t.TransformPoint(new Vector3(hi.x, lo.y, 0f));
            Vector3 p2 = t.TransformPoint(new Vector3(lo.x, hi.y, 0f));
            Vector3 p3 = t.TransformPoint(new Vector3(hi.x, hi.y, 0f));
            float minX = System.Math.Min(System.Math.Min(p0.x, p1.x), System.Math.Min(p2.x, p3.x));
            float maxX = System.Math.Max(System.Math.Max(p0.x, p1.x), System.Math.Max(p2.x, p3.x));
            float minY = System.Math.Min(System.Math.Min(p0.y, p1.y), System.Math.Min(p2.y, p3.y));
            float maxY = System.Math.Max(System.Math.Max(p0.y, p1.y), System.Math.Max(p2.y, p3.y));
            float z = t.position.z;
            return new Bounds(new Vector3((minX + maxX) / 2f, (minY + maxY) / 2f, z), new Vector3(maxX - minX, maxY - minY, 0f));
        }
    }
}
