// Stand-in for Unity's UnityEngine.Rect (the engine is not here): only the members the game calls.
namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// These are read-only here; Unity's have setters.
        /// </summary>
        public float yMin { get { return y; } }
        public float yMax { get { return y + height; } }
    }
}
