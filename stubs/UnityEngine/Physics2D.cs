// Stand-in for Unity's UnityEngine.Physics2D (the engine is not here): queries answered from the colliders' shapes, and
// trigger enter/exit from overlapping bounds checked once a frame. Only enabled colliders on live active objects count.
// Hits come front first: nearest along the ray, then smaller z (nearer the camera), then later in the hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int AllLayers = -1;
        private const float Far = 100000f;

        public static bool queriesHitTriggers = true;

        // Trigger pairs overlapping at the last check.
        private static Dictionary<long, Collider2D[]> touching = new Dictionary<long, Collider2D[]>();

        // A zero direction is a test of the point.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return First(RaycastAll(origin, direction, distance, layerMask));
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            float length = float.IsInfinity(distance) ? Far : distance;
            Vector2 end = direction.sqrMagnitude > 0f ? origin + direction.normalized * length : origin;
            List<Hit> hits = new List<Hit>();
            List<Collider2D> all = Colliders(layerMask, true);
            for (int i = 0; i < all.Count; i++)
            {
                float f = all[i].HitFraction(origin, end);
                if (f >= 0f)
                {
                    hits.Add(new Hit(all[i], i, f));
                }
            }
            return Sorted(hits);
        }

        // The box (angle ignored) swept along direction*distance is taken as one box around start and end.
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            float length = float.IsInfinity(distance) ? Far : distance;
            Vector2 end = direction.sqrMagnitude > 0f ? origin + direction.normalized * length : origin;
            Vector2 half = new Vector2(Math.Abs(size.x) / 2f, Math.Abs(size.y) / 2f);
            Vector2 lo = new Vector2(Math.Min(origin.x, end.x) - half.x, Math.Min(origin.y, end.y) - half.y);
            Vector2 hi = new Vector2(Math.Max(origin.x, end.x) + half.x, Math.Max(origin.y, end.y) + half.y);
            List<Hit> hits = new List<Hit>();
            List<Collider2D> all = Colliders(layerMask, true);
            for (int i = 0; i < all.Count; i++)
            {
                // Each collider is tested by its bounds box, so a circle is hit wherever its box
                // is, unlike Unity, which tests the shape itself; every hit also gets fraction 0,
                // so results are ordered by z and hierarchy, not by distance along the cast.
                Bounds b = all[i].bounds;
                if (Overlap(b, lo, hi))
                {
                    hits.Add(new Hit(all[i], i, 0f));
                }
            }
            return Sorted(hits);
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            return ToColliders(BoxCastAll(point, size, angle, Vector2.zero, 0f, layerMask));
        }

        // Once a frame: OnTriggerExit2D for pairs that stopped overlapping, then OnTriggerEnter2D for new ones.
        internal static void CheckTriggers()
        {
            List<Collider2D> all = Colliders(AllLayers, false);
            Bounds[] boxes = new Bounds[all.Count];
            for (int i = 0; i < all.Count; i++)
            {
                boxes[i] = all[i].bounds;
            }
            Dictionary<long, Collider2D[]> now = new Dictionary<long, Collider2D[]>();
            List<Collider2D[]> entered = new List<Collider2D[]>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i];
                    Collider2D b = all[j];
                    // Unlike Unity, which sends trigger messages only when one of the pair has a
                    // Rigidbody2D, any pair with at least one trigger counts here; OnTriggerStay2D
                    // is never sent.
                    if ((!a.isTrigger && !b.isTrigger) || ReferenceEquals(a.go, b.go))
                    {
                        continue;
                    }
                    if (!Overlap(boxes[i], boxes[j].min, boxes[j].max))
                    {
                        continue;
                    }
                    long key = Key(a, b);
                    Collider2D[] pair = { a, b };
                    now[key] = pair;
                    if (!touching.ContainsKey(key))
                    {
                        entered.Add(pair);
                    }
                }
            }
            List<Collider2D[]> exited = new List<Collider2D[]>();
            foreach (KeyValuePair<long, Collider2D[]> kv in touching)
            {
                if (!now.ContainsKey(kv.Key))
                {
                    exited.Add(kv.Value);
                }
            }
            touching = now;
            foreach (Collider2D[] pair in exited)
            {
                Tell(pair[0], "OnTriggerExit2D", pair[1]);
                Tell(pair[1], "OnTriggerExit2D", pair[0]);
            }
            foreach (Collider2D[] pair in entered)
            {
                Tell(pair[0], "OnTriggerEnter2D", pair[1]);
                Tell(pair[1], "OnTriggerEnter2D", pair[0]);
            }
        }

        // A collider going away: its pairs exit now, while both sides are still whole.
        internal static void Forget(Collider2D c)
        {
            List<long> gone = new List<long>();
            foreach (KeyValuePair<long, Collider2D[]> kv in touching)
            {
                if (ReferenceEquals(kv.Value[0], c) || ReferenceEquals(kv.Value[1], c))
                {
                    gone.Add(kv.Key);
                }
            }
            foreach (long key in gone)
            {
                Collider2D[] pair = touching[key];
                touching.Remove(key);
                Tell(pair[0], "OnTriggerExit2D", pair[1]);
                Tell(pair[1], "OnTriggerExit2D", pair[0]);
            }
        }

        internal static void Reset()
        {
            touching.Clear();
            queriesHitTriggers = true;
        }

        // Sent to every awoken MonoBehaviour on the collider's object (enabled or not, as Unity).
        private static void Tell(Collider2D to, string message, Collider2D other)
        {
            if (!Object.Alive(to) || !Object.Alive(to.go))
            {
                return;
            }
            foreach (Component c in to.go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.awoken && !b.destroyed)
                {
                    Messages.SendCollider(b, message, other);
                }
            }
        }

        private static long Key(Collider2D a, Collider2D b)
        {
            int lo = Math.Min(a.id, b.id);
            int hi = Math.Max(a.id, b.id);
            return ((long)lo << 32) | (uint)hi;
        }

        // Enabled colliders on live active objects in the mask, in hierarchy order.
        private static List<Collider2D> Colliders(int layerMask, bool query)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in World.ActiveObjects())
            {
                if ((layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    Collider2D coll = c as Collider2D;
                    if (coll != null && coll.on && !coll.destroyed && (!query || queriesHitTriggers || !coll.isTrigger))
                    {
                        list.Add(coll);
                    }
                }
            }
            return list;
        }

        private static bool Overlap(Bounds b, Vector2 lo, Vector2 hi)
        {
            return b.min.x <= hi.x && b.max.x >= lo.x && b.min.y <= hi.y && b.max.y >= lo.y;
        }

        private static RaycastHit2D[] Sorted(List<Hit> hits)
        {
            hits.Sort((p, q) =>
            {
                int r = p.fraction.CompareTo(q.fraction);
                if (r == 0)
                {
                    r = p.z.CompareTo(q.z);
                }
                return r != 0 ? r : q.order.CompareTo(p.order);
            });
            RaycastHit2D[] result = new RaycastHit2D[hits.Count];
            for (int i = 0; i < hits.Count; i++)
            {
                // Only the collider is filled in: point, normal, distance and fraction stay zero,
                // unlike Unity, which sets them for each hit.
                result[i].collider = hits[i].collider;
            }
            return result;
        }

        private static RaycastHit2D First(RaycastHit2D[] hits)
        {
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        private static Collider2D[] ToColliders(RaycastHit2D[] hits)
        {
            Collider2D[] result = new Collider2D[hits.Length];
            for (int i = 0; i < hits.Length; i++)
            {
                result[i] = hits[i].collider;
            }
            return result;
        }

        private struct Hit
        {
            public Collider2D collider;
            public int order;
            public float fraction;
            public float z;

            public Hit(Collider2D collider, int order, float fraction)
            {
                this.collider = collider;
                this.order = order;
                this.fraction = fraction;
                this.z = collider.transform.position.z;
            }
        }
    }
}
