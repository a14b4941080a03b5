// Stand-in for Unity's UnityEngine.UI.Image (the engine is not here): keeps its sprite and fill values.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        public Sprite sprite;
        public Type type;
        public FillMethod fillMethod = FillMethod.Radial360;
        public float fillAmount = 1f;
        public bool fillClockwise = true;
        public int fillOrigin;
        public bool preserveAspect;

        // The sprite's size in pixels (a placeholder is 100x100).
        public override void SetNativeSize()
        {
            if (this.sprite != null)
            {
                this.rectTransform.sizeDelta = new Vector2(this.sprite.rect.width, this.sprite.rect.height);
            }
        }
    }
}
