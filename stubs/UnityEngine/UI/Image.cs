// Stand-in for Unity's UnityEngine.UI.Image (the engine is not here): keeps its sprite and fill values.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// Not clamped here; Unity clamps fillAmount to 0..1.
        /// </summary>
        public float fillAmount = 1f;

        // The sprite's size in pixels (a placeholder is 100x100).
        public void SetNativeSize()
        {
            if (this.sprite != null)
            {
                this.rectTransform.sizeDelta = new Vector2(this.sprite.rect.width, this.sprite.rect.height);
            }
        }
    }
}
