// Stand-in for Unity's UnityEngine.Events.UnityEvent (the engine is not here): a list of listeners called in order.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            this.listeners.Add(call);
        }

        // Over a copy, so a listener may change the list.
        public void Invoke()
        {
            foreach (UnityAction a in this.listeners.ToArray())
            {
                a();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            this.listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in this.listeners.ToArray())
            {
                a(arg0);
            }
        }
    }
}
