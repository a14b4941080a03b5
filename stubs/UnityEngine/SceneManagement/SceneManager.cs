// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager (the engine is not here): there is one scene; loading
// another is only noted on the console.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static string current = "Main";

        public static Scene GetActiveScene()
        {
            Scene s = new Scene();
            s.name = current;
            return s;
        }

        public static void LoadScene(string sceneName)
        {
            current = sceneName;
            Console.Out.WriteLine("[scene] " + sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex.ToString());
        }
    }
}
