// Stand-in for Unity's UnityEngine.RaycastHit2D (the engine is not here): what a Physics2D query hit; true when it hit something.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public float fraction;

        public Transform transform
        {
            get { return this.collider != null ? this.collider.transform : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }
}
