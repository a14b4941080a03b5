// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour (the engine is not here): the base of the UI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return this.isActiveAndEnabled;
        }
    }
}
