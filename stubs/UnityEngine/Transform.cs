// Stand-in for Unity's UnityEngine.Transform (the engine is not here): a real hierarchy with 2D world math (z rotation, non-uniform scale; z adds up).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 localPos;
        internal Vector3 localEuler;
        internal Vector3 localScl = Vector3.one;
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        // Made by GameObject only.
        internal Transform()
        {
        }

        public Transform parent
        {
            get { return this.parentT; }
        }

        public int childCount
        {
            get { return this.children.Count; }
        }

        public Transform GetChild(int index)
        {
            return this.children[index];
        }

        // Direct children by name, one path segment each: "A/B".
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform found = null;
                foreach (Transform c in t.children)
                {
                    if (c.gameObject.name == part)
                    {
                        found = c;
                        break;
                    }
                }
                if (ReferenceEquals(found, null))
                {
                    return null;
                }
                t = found;
            }
            return t;
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; !ReferenceEquals(t, null); t = t.parentT)
            {
                if (ReferenceEquals(t, p))
                {
                    return true;
                }
            }
            return false;
        }

        public Vector3 localPosition
        {
            get { return this.localPos; }
            set { this.localPos = value; }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(this.parentT, null) ? this.localPos : this.parentT.TransformPoint(this.localPos); }
            set { this.localPos = ReferenceEquals(this.parentT, null) ? value : this.parentT.InverseTransformPoint(value); }
        }

        // Angles read back in 0..360 as Unity gives them.
        public Vector3 localEulerAngles
        {
            get { return Wrap(this.localEuler); }
            set { this.localEuler = value; }
        }

        /// <summary>
        /// The world angle is the plain sum of the local angles on all three axes. Unity composes
        /// rotations instead, so the two agree only when every rotation in the chain is about z
        /// alone.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return Wrap(WorldEuler()); }
            set { this.localEuler = ReferenceEquals(this.parentT, null) ? value : value - this.parentT.WorldEuler(); }
        }

        /// <summary>
        /// This property has only a getter here, while Unity's localRotation can also be set. Here
        /// only localEulerAngles, eulerAngles and rotation take a new angle.
        /// </summary>
        public Quaternion localRotation
        {
            get { return Quaternion.Euler(this.localEuler); }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(WorldEuler()); }
            set { this.eulerAngles = value.eulerAngles; }
        }

        public Vector3 localScale
        {
            get { return this.localScl; }
            set { this.localScl = value; }
        }

        /// <summary>
        /// This multiplies the local scales axis by axis and ignores rotation, while Unity derives
        /// lossyScale from the world matrix. Example: a child of scale one, turned 90 degrees about
        /// z under a parent of scale (2, 1, 1), gives (2, 1, 1) here but about (1, 2, 1) in Unity.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = this.localScl;
                for (Transform t = this.parentT; !ReferenceEquals(t, null); t = t.parentT)
                {
                    s = new Vector3(s.x * t.localScl.x, s.y * t.localScl.y, s.z * t.localScl.z);
                }
                return s;
            }
        }

        /// <summary>
        /// Each level applies only its scale, its z angle and its position, so x and y angles have
        /// no effect on this method, on InverseTransformPoint or on position. Unity rotates points
        /// in full 3D.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; !ReferenceEquals(t, null); t = t.parentT)
            {
                p = t.ToParent(p);
            }
            return p;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            List<Transform> chain = new List<Transform>();
            for (Transform t = this; !ReferenceEquals(t, null); t = t.parentT)
            {
                chain.Add(t);
            }
            for (int i = chain.Count - 1; i >= 0; i--)
            {
                p = chain[i].FromParent(p);
            }
            return p;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        // worldPositionStays keeps the world position, z rotation and scale.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, this.parentT))
            {
                return;
            }
            if (!ReferenceEquals(p, null) && p.IsChildOf(this))
            {
                Debug.LogError("SetParent: a transform can't be parented under itself");
                return;
            }
            Vector3 pos = this.position;
            Vector3 euler = WorldEuler();
            Vector3 scale = this.lossyScale;
            bool wasActive = this.gameObject.activeInHierarchy;

            World.SiblingList(this).Remove(this);
            this.parentT = p;
            World.SiblingList(this).Add(this);

            if (worldPositionStays)
            {
                this.position = pos;
                this.eulerAngles = euler;
                Vector3 ps = ReferenceEquals(p, null) ? Vector3.one : p.lossyScale;
                this.localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            World.ActiveChanged(this.gameObject, wasActive);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = World.SiblingList(this);
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        // Local point -> parent space: scale, rotate by z, move; z: scaled and added.
        internal Vector3 ToParent(Vector3 p)
        {
            Vector2 r = Rotate(new Vector2(p.x * this.localScl.x, p.y * this.localScl.y), this.localEuler.z);
            return new Vector3(r.x + this.localPos.x, r.y + this.localPos.y, p.z * this.localScl.z + this.localPos.z);
        }

        internal Vector3 FromParent(Vector3 p)
        {
            Vector2 r = Rotate(new Vector2(p.x - this.localPos.x, p.y - this.localPos.y), -this.localEuler.z);
            return new Vector3(Div(r.x, this.localScl.x), Div(r.y, this.localScl.y), Div(p.z - this.localPos.z, this.localScl.z));
        }

        // Sum of the local angles up the chain (only z is real in 2D).
        internal Vector3 WorldEuler()
        {
            Vector3 e = this.localEuler;
            for (Transform t = this.parentT; !ReferenceEquals(t, null); t = t.parentT)
            {
                e = e + t.localEuler;
            }
            return e;
        }

        internal void CopyFrom(Transform other)
        {
            this.localPos = other.localPos;
            this.localEuler = other.localEuler;
            this.localScl = other.localScl;
        }

        private static Vector2 Rotate(Vector2 v, float degrees)
        {
            if (degrees == 0f)
            {
                return v;
            }
            double a = degrees * Math.PI / 180.0;
            double c = Math.Cos(a);
            double s = Math.Sin(a);
            return new Vector2((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c));
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        private static Vector3 Wrap(Vector3 e)
        {
            return new Vector3(Mathf.Repeat(e.x, 360f), Mathf.Repeat(e.y, 360f), Mathf.Repeat(e.z, 360f));
        }
    }
}
