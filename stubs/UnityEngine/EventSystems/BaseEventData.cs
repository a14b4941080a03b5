// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData (the engine is not here): the base of event data.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private bool usedFlag;

        public BaseEventData(EventSystem eventSystem)
        {
        }

        public bool used
        {
            get { return this.usedFlag; }
        }

        public void Use()
        {
            this.usedFlag = true;
        }
    }
}
