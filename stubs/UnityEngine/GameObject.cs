// Stand-in for Unity's UnityEngine.GameObject (the engine is not here): a node of the hierarchy holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool live;
        internal bool selfActive = true;

        /// <summary>
        /// Any int is kept here, unlike Unity, which accepts only layers 0 to 31; Physics2D shifts
        /// 1 by this value for its mask test.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is kept here, unlike Unity, where setting a tag that is not defined in the
        /// project throws.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            this.tr = new Transform();
            this.tr.gameObject = this;
            this.components.Add(this.tr);
            World.Created(this);
        }

        public Transform transform
        {
            get { return this.tr; }
        }

        public bool activeSelf
        {
            get { return this.selfActive; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = this.tr; !ReferenceEquals(t, null); t = t.parentT)
                {
                    if (!t.gameObject.selfActive)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (this.selfActive == value)
            {
                return;
            }
            bool was = this.activeInHierarchy;
            this.selfActive = value;
            World.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            return World.AddComponent(this, type);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in this.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        // Self first, then the children depth first; inactive objects only when asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            if (includeInactive || this.activeInHierarchy)
            {
                CollectDown(this.tr, list, includeInactive);
            }
            return list.ToArray();
        }

        // Self first, then up the parents; inactive objects only when asked.
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = this.tr; !ReferenceEquals(t, null); t = t.parentT)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        private static void Collect<T>(GameObject go, List<T> list)
        {
            foreach (Component c in go.components)
            {
                if (!c.destroyed && c is T)
                {
                    list.Add((T)(object)c);
                }
            }
        }

        private static void CollectDown<T>(Transform t, List<T> list, bool includeInactive)
        {
            Collect(t.gameObject, list);
            foreach (Transform child in t.children)
            {
                if (includeInactive || child.gameObject.selfActive)
                {
                    CollectDown(child, list, includeInactive);
                }
            }
        }
    }
}
