// Stand-in for Unity's UnityEngine.UI.Graphic (the engine is not here): a UI element with a colour; the touch target of
// the stand-in EventSystem when raycastTarget is on.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Material mat;

        public Color color = Color.white;
        public bool raycastTarget = true;

        public virtual Material material
        {
            get { return this.mat; }
            set { this.mat = value; }
        }

        public RectTransform rectTransform
        {
            get { return (RectTransform)this.transform; }
        }

        internal override bool WantsRectTransform
        {
            get { return true; }
        }
    }
}
