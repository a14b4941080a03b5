// Stand-in for Unity's UnityEngine.Sprite (the engine is not here): a named part of a texture. A placeholder sprite (no
// image files here) is 100x100 pixels of a blank texture at 100 pixels a unit: 1x1 unit.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Texture2D tex;
        private Rect area;
        private Vector2 pivotPixels;
        private float unitPixels;

        private Sprite()
        {
        }

        public Texture2D texture
        {
            get { return this.tex; }
        }

        public Rect rect
        {
            get { return this.area; }
        }

        public Rect textureRect
        {
            get { return this.area; }
        }

        // In units, around the pivot.
        public Bounds bounds
        {
            get
            {
                Vector2 size = new Vector2(this.area.width, this.area.height) / this.unitPixels;
                Vector2 centre = (new Vector2(this.area.width, this.area.height) / 2f - this.pivotPixels) / this.unitPixels;
                return new Bounds(new Vector3(centre.x, centre.y, 0f), new Vector3(size.x, size.y, 0f));
            }
        }

        // pivot is relative: (0.5, 0.5) is the centre.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.tex = texture;
            s.area = rect;
            s.pivotPixels = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.unitPixels = pixelsPerUnit;
            s.name = texture != null ? texture.name : "";
            return s;
        }

        internal static Sprite Placeholder(string name)
        {
            Texture2D t = new Texture2D(100, 100);
            t.name = name;
            Sprite s = Create(t, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100f);
            s.name = name;
            return s;
        }
    }
}
