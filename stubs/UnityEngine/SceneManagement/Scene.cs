// Stand-in for Unity's UnityEngine.SceneManagement.Scene (the engine is not here): the one scene there is.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;

        public bool IsValid()
        {
            return true;
        }
    }
}
