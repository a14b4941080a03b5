// Stand-in for Unity's UnityEngine.Touch (the engine is not here): one finger's state in a frame; positions in screen pixels.
namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }
}
