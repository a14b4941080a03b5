// Stand-in for Unity's UnityEngine.Object (the engine is not here): names, copies, destruction and Unity's "destroyed equals null".
namespace UnityEngine
{
    public class Object
    {
        private static int nextId;

        private string objectName = "";
        internal int id = NextId();
        internal bool destroyed;

        internal static int NextId()
        {
            return ++nextId;
        }

        public virtual string name
        {
            // A destroyed object keeps its name here; Unity throws there.
            get { return this.objectName; }
            set { this.objectName = value; }
        }

        // A shallow copy with its own id (Instantiate of assets).
        internal Object CopyObject()
        {
            Object o = (Object)MemberwiseClone();
            o.id = NextId();
            o.destroyed = false;
            return o;
        }

        // Copies a GameObject with its hierarchy and components; copying a component copies its GameObject.
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)World.Instantiate(original, null, false, null, null);
        }

        public static Object Instantiate(Object original)
        {
            return World.Instantiate(original, null, false, null, null);
        }

        // Takes effect at the end of the frame (or after t seconds).
        public static void Destroy(Object obj)
        {
            World.Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            World.Destroy(obj, t);
        }

        // True for a real reference that has not been destroyed.
        internal static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = Alive(a);
            bool bAlive = Alive(b);
            if (!aAlive || !bAlive)
            {
                // Two distinct destroyed objects are equal here; Unity compares their instance ids
                // and finds them unequal.
                return !aAlive && !bAlive;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (ReferenceEquals(o, null) && other != null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return this.id;
        }

        public override string ToString()
        {
            return this.name + " (" + GetType().FullName + ")";
        }
    }
}
