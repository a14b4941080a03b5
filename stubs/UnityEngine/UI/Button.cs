// Stand-in for Unity's UnityEngine.UI.Button (the engine is not here): a click on it calls onClick when it is interactable
// (and no CanvasGroup above says otherwise).
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : UIBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;

        /// <summary>
        /// eventData is ignored here; Unity's Button reacts to the left button only.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                this.onClick.Invoke();
            }
        }

        public bool IsInteractable()
        {
            if (!this.interactable)
            {
                return false;
            }
            for (Transform t = this.transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        // A copy starts without the listeners added in code (as Unity).
        internal override void AfterClone()
        {
            this.onClick = new ButtonClickedEvent();
        }
    }
}
