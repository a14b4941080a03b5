// Stand-in for Unity's UnityEngine.Component (the engine is not here): a part of a GameObject, forwarding to it.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return this.go; }
            internal set { this.go = value; }
        }

        public Transform transform
        {
            get { return this.go.tr; }
        }

        public override string name
        {
            get { return this.go.name; }
            set { this.go.name = value; }
        }

        public T GetComponent<T>()
        {
            return this.go.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return this.go.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return this.go.GetComponentInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return this.go.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return this.go.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return this.go.GetComponentInParent<T>(false);
        }

        // Called on the copy after Instantiate's MemberwiseClone: engine parts deep-copy their own collections here.
        internal virtual void AfterClone()
        {
        }

        // True when the component needs a RectTransform on its GameObject (UI parts).
        internal virtual bool WantsRectTransform
        {
            get { return false; }
        }

        internal Component CloneRaw()
        {
            return (Component)MemberwiseClone();
        }
    }
}
