// Part of the stand-in engine (not a Unity type): the live objects, their lifecycle calls, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        // Live root objects in order, and live MonoBehaviours in creation order.
        internal static List<Transform> roots = new List<Transform>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        // While above 0, new GameObjects are templates (not live): prefab reading and copying.
        internal static int building;

        // Set while a frame runs past LateUpdate (WaitForEndOfFrame then waits for the next frame).
        internal static bool pastLateUpdate = true;

        private static List<Object> destroyQueue = new List<Object>();
        private static List<KeyValuePair<Object, double>> delayed = new List<KeyValuePair<Object, double>>();
        private static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly MethodInfo shallowCopy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static void Created(GameObject go)
        {
            go.live = building == 0;
            if (go.live)
            {
                roots.Add(go.tr);
            }
        }

        // The list a transform sits in: its parent's children, the live roots, or nothing for a template root.
        internal static List<Transform> SiblingList(Transform t)
        {
            if (!ReferenceEquals(t.parentT, null))
            {
                return t.parentT.children;
            }
            return t.gameObject.live ? roots : new List<Transform>();
        }

        // Live, active objects in hierarchy (draw) order.
        internal static List<GameObject> ActiveObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (Transform t in roots.ToArray())
            {
                AddActive(t, list);
            }
            return list;
        }

        private static void AddActive(Transform t, List<GameObject> list)
        {
            if (!t.gameObject.selfActive || t.destroyed)
            {
                return;
            }
            list.Add(t.gameObject);
            foreach (Transform c in t.children)
            {
                AddActive(c, list);
            }
        }

        // Name, or a path whose last segments match ("A/B").
        internal static GameObject Find(string name)
        {
            // A leading '/' is trimmed off here, so "/Hand" also finds a Hand that has a parent,
            // and "/Arm/Hand" matches Monster/Arm/Hand. In Unity a leading '/' means the first
            // segment must be a root object.
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in ActiveObjects())
            {
                Transform t = go.tr;
                bool match = true;
                for (int i = parts.Length - 1; i >= 0; i--)
                {
                    if (ReferenceEquals(t, null) || t.gameObject.name != parts[i])
                    {
                        match = false;
                        break;
                    }
                    t = t.parentT;
                }
                if (match)
                {
                    return go;
                }
            }
            return null;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform))
            {
                return go.tr;
            }
            if (type == typeof(RectTransform))
            {
                MakeRect(go);
                return go.tr;
            }
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                throw new ArgumentException("AddComponent: " + type + " is not a component type");
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            if (c.WantsRectTransform)
            {
                MakeRect(go);
            }
            go.components.Add(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && go.live)
            {
                behaviours.Add(b);
                if (go.activeInHierarchy)
                {
                    Activate(b);
                }
            }
            return c;
        }

        // Swaps the object's Transform for a RectTransform in the same place; the old one is gone (== null), as in Unity.
        internal static void MakeRect(GameObject go)
        {
            Transform old = go.tr;
            if (old is RectTransform)
            {
                return;
            }
            RectTransform r = new RectTransform();
            r.go = go;
            r.CopyFrom(old);
            r.parentT = old.parentT;
            r.children = old.children;
            foreach (Transform c in r.children)
            {
                c.parentT = r;
            }
            List<Transform> siblings = SiblingList(old);
            int i = siblings.IndexOf(old);
            if (i >= 0)
            {
                siblings[i] = r;
            }
            go.components[0] = r;
            go.tr = r;
            old.destroyed = true;
        }

        // ---- activation ----

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!go.live || go.destroyed)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now == wasActive)
            {
                return;
            }
            if (now)
            {
                Activation(go.tr, true);
            }
            else
            {
                Deactivation(go.tr, true);
            }
        }

        private static void Activation(Transform t, bool first)
        {
            if (!first && !t.gameObject.selfActive)
            {
                return;
            }
            foreach (Component c in t.gameObject.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null)
                {
                    Activate(b);
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                Activation(child, false);
            }
        }

        private static void Deactivation(Transform t, bool first)
        {
            if (!first && !t.gameObject.selfActive)
            {
                return;
            }
            foreach (Component c in t.gameObject.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null)
                {
                    Disable(b);
                    Coroutines.StopAll(b);
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                Deactivation(child, false);
            }
        }

        // Awake once, then OnEnable when enabled.
        internal static void Activate(MonoBehaviour b)
        {
            if (b.destroyed || !b.go.activeInHierarchy)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Send(b, "Awake");
            }
            if (b.on && !b.enableCalled && !b.destroyed && b.go.activeInHierarchy)
            {
                b.enableCalled = true;
                Messages.Send(b, "OnEnable");
            }
        }

        private static void Disable(MonoBehaviour b)
        {
            if (b.enableCalled)
            {
                b.enableCalled = false;
                Messages.Send(b, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b == null || b.destroyed || !b.go.live || !b.go.activeInHierarchy)
            {
                return;
            }
            if (b.on)
            {
                Activate(b);
            }
            else
            {
                Disable(b);
            }
        }

        // ---- frame steps ----

        // Start for every enabled behaviour that has not started (again while Starts add more).
        internal static void RunStarts()
        {
            // This runs at most 100 passes per call, a limit Unity does not have. If each round of
            // Starts keeps creating new behaviours, the ones still waiting after the last pass
            // start on the next call.
            for (int pass = 0; pass < 100; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (!b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled)
                    {
                        b.started = true;
                        any = true;
                        Messages.Send(b, "Start");
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        internal static void RunUpdates(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    Messages.Send(b, message);
                }
            }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null))
            {
                return;
            }
            if (t > 0f)
            {
                delayed.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
            }
            else
            {
                destroyQueue.Add(obj);
            }
        }

        // End of frame: what Destroy asked for goes now.
        internal static void RunDestroys()
        {
            for (int i = delayed.Count - 1; i >= 0; i--)
            {
                if (Time.now >= delayed[i].Value - 1e-6)
                {
                    destroyQueue.Add(delayed[i].Key);
                    delayed.RemoveAt(i);
                }
            }
            // Destroys requested from OnDisable or OnDestroy during one round are handled in the
            // next round. There are at most 100 rounds per call, and anything still queued after
            // that waits for the next RunDestroys. Unity has no such round limit.
            for (int pass = 0; pass < 100 && destroyQueue.Count > 0; pass++)
            {
                Object[] list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in list)
                {
                    DestroyNow(o);
                }
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj))
            {
                return;
            }
            GameObject g = obj as GameObject;
            Component c = obj as Component;
            if (g != null)
            {
                if (g.live && g.activeInHierarchy)
                {
                    Deactivation(g.tr, true);
                }
                SiblingList(g.tr).Remove(g.tr);
                EndTree(g.tr);
                KillTree(g.tr);
            }
            else if (c is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + c.name + "'. Destroy the GameObject instead.");
            }
            else if (c != null)
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null)
                {
                    Disable(b);
                    Coroutines.StopAll(b);
                    if (b.awoken)
                    {
                        Messages.Send(b, "OnDestroy");
                    }
                }
                Collider2D coll = c as Collider2D;
                if (coll != null)
                {
                    Physics2D.Forget(coll);
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // Trigger exits and OnDestroy while the whole tree is still there.
        private static void EndTree(Transform t)
        {
            foreach (Component c in t.gameObject.components.ToArray())
            {
                Collider2D coll = c as Collider2D;
                if (coll != null)
                {
                    Physics2D.Forget(coll);
                }
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b.destroyed)
                {
                    Coroutines.StopAll(b);
                    if (b.awoken)
                    {
                        Messages.Send(b, "OnDestroy");
                    }
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                EndTree(child);
            }
        }

        private static void KillTree(Transform t)
        {
            foreach (Component c in t.gameObject.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in t.children)
            {
                KillTree(child);
            }
            t.gameObject.destroyed = true;
        }

        // Host reset: everything goes at once, without messages.
        internal static void Clear()
        {
            foreach (Transform t in roots)
            {
                KillTree(t);
            }
            roots.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            delayed.Clear();
            building = 0;
            pastLateUpdate = true;
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject;
            Component srcComp = original as Component;
            if (src == null && srcComp == null)
            {
                Material m = original as Material;
                return m != null ? new Material(m) : original.CopyObject();
            }
            if (src == null)
            {
                src = srcComp.go;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> copies = new List<Component>();
            GameObject copy;
            building++;
            try
            {
                copy = CopyTree(src, null, map, copies);
            }
            finally
            {
                building--;
            }
            foreach (Component c in copies)
            {
                Remap(c, map);
            }
            copy.name = src.name + "(Clone)";

            Transform copyT = copy.tr;
            Vector3 worldPos = src.tr.position;
            Vector3 worldEuler = src.tr.WorldEuler();
            bool live = ReferenceEquals(parent, null) || parent.gameObject.live;
            if (live)
            {
                SetLive(copyT);
            }
            if (!ReferenceEquals(parent, null))
            {
                copyT.parentT = parent;
                parent.children.Add(copyT);
                if (worldPositionStays)
                {
                    copyT.position = worldPos;
                    copyT.eulerAngles = worldEuler;
                }
            }
            else if (live)
            {
                roots.Add(copyT);
            }
            if (position.HasValue)
            {
                copyT.position = position.Value;
            }
            if (rotation.HasValue)
            {
                copyT.rotation = rotation.Value;
            }
            if (copy.live && copy.activeInHierarchy)
            {
                Activation(copyT, true);
            }
            return map[original];
        }

        private static GameObject CopyTree(GameObject src, Transform parentCopy, Dictionary<Object, Object> map, List<Component> copies)
        {
            GameObject copy = new GameObject(src.name);
            copy.layer = src.layer;
            copy.tag = src.tag;
            copy.selfActive = src.selfActive;

            Transform t = (Transform)src.tr.CloneRaw();
            t.id = Object.NextId();
            t.go = copy;
            t.parentT = parentCopy;
            t.children = new List<Transform>();
            copy.tr = t;
            copy.components[0] = t;
            map[src] = copy;
            map[src.tr] = t;

            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component compCopy = CopyComponent(c);
                compCopy.go = copy;
                copy.components.Add(compCopy);
                copies.Add(compCopy);
                map[c] = compCopy;
            }
            foreach (Transform child in src.tr.children)
            {
                if (!child.destroyed)
                {
                    t.children.Add(CopyTree(child.gameObject, t, map, copies).tr);
                }
            }
            return copy;
        }

        // Engine parts: a memberwise copy that fixes its own collections. Game scripts: as Unity, a new
        // instance (its initializers) given the serialized fields: public or [SerializeField].
        private static Component CopyComponent(Component c)
        {
            Component copy;
            if (c.GetType().Assembly == typeof(World).Assembly)
            {
                copy = c.CloneRaw();
                copy.id = Object.NextId();
                MonoBehaviour b = copy as MonoBehaviour;
                if (b != null)
                {
                    b.awoken = false;
                    b.started = false;
                    b.enableCalled = false;
                }
                copy.AfterClone();
                return copy;
            }
            copy = (Component)Activator.CreateInstance(c.GetType(), true);
            Behaviour behaviourCopy = copy as Behaviour;
            if (behaviourCopy != null)
            {
                behaviourCopy.on = ((Behaviour)c).on;
            }
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                f.SetValue(copy, CopyValue(f.GetValue(c), f.FieldType));
            }
            return copy;
        }

        private static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] result;
            if (fieldCache.TryGetValue(type, out result))
            {
                return result;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly;
                    if (serialized && Serializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            result = list.ToArray();
            fieldCache[type] = result;
            return result;
        }

        /// <summary>
        /// Unlike Unity, this test also lets through nested containers such as
        /// List&lt;List&lt;int&gt;&gt; or int[][], and any .NET type marked [Serializable],
        /// Dictionary among them. Unity serializes none of these, so in Unity a clone's field of
        /// such a type would keep its initializer value, while here it is copied from the source.
        /// </summary>
        private static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine")
#pragma warning disable SYSLIB0050
                || (t.Attributes & TypeAttributes.Serializable) != 0;
#pragma warning restore SYSLIB0050
        }

        // Collections are copied; a [Serializable] class is copied one level deep.
        private static object CopyValue(object v, Type type)
        {
            // This differs from Unity's deep copy. Arrays and lists are new, but their elements
            // are shared, so a list of [Serializable] class objects points at the same objects as
            // the source. A nested class or struct that holds a collection also keeps sharing that
            // collection.
            if (v == null || v is Object || v is string || type.IsValueType)
            {
                return v;
            }
            Array arr = v as Array;
            if (arr != null)
            {
                return arr.Clone();
            }
            IList list = v as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object o in list)
                {
                    copy.Add(o);
                }
                return copy;
            }
            return shallowCopy.Invoke(v, null);
        }

        // Points references into the copied hierarchy at their copies (fields, arrays, lists).
        private static void Remap(Component c, Dictionary<Object, Object> map)
        {
            // Only direct fields and arrays or List<T> of Object types are remapped. References
            // held inside a nested [Serializable] object or struct keep pointing into the source
            // hierarchy, whereas Unity remaps those too.
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    Type ft = f.FieldType;
                    object v = f.GetValue(c);
                    if (v == null)
                    {
                        continue;
                    }
                    Object o = v as Object;
                    Object mapped;
                    if (o != null)
                    {
                        if (map.TryGetValue(o, out mapped))
                        {
                            f.SetValue(c, mapped);
                        }
                    }
                    else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                    {
                        Array arr = (Array)((Array)v).Clone();
                        for (int i = 0; i < arr.Length; i++)
                        {
                            Object e = arr.GetValue(i) as Object;
                            if (e != null && map.TryGetValue(e, out mapped))
                            {
                                arr.SetValue(mapped, i);
                            }
                        }
                        f.SetValue(c, arr);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)
                        && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
                    {
                        IList src = (IList)v;
                        IList list = (IList)Activator.CreateInstance(ft);
                        foreach (object e in src)
                        {
                            Object eo = e as Object;
                            list.Add(eo != null && map.TryGetValue(eo, out mapped) ? mapped : e);
                        }
                        f.SetValue(c, list);
                    }
                }
            }
        }

        private static void SetLive(Transform t)
        {
            t.gameObject.live = true;
            foreach (Component c in t.gameObject.components)
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null)
                {
                    behaviours.Add(b);
                }
            }
            foreach (Transform child in t.children)
            {
                SetLive(child);
            }
        }
    }
}
