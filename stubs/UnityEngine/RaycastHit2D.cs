// Stand-in for Unity's UnityEngine.RaycastHit2D (the engine is not here): what a Physics2D query hit; true when it hit something.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider;
    }
}
