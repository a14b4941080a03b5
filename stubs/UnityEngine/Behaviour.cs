// Stand-in for Unity's UnityEngine.Behaviour (the engine is not here): a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled
        {
            get { return this.on; }
            set
            {
                if (this.on == value)
                {
                    return;
                }
                this.on = value;
                World.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return this.on && !ReferenceEquals(this.go, null) && this.go.activeInHierarchy; }
        }
    }
}
