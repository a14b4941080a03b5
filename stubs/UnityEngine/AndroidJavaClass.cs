// Stand-in for Unity's UnityEngine.AndroidJavaClass (the engine is not here): there is no Android; see AndroidJavaObject.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
