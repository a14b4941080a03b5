// Stand-in for Unity's UnityEngine.Application (the engine is not here): version and language the host may set,
// the save folder (environment variable GAME_DATA, else ./save), and OpenURL written to the console.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string version = "1.0";
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        // Made when missing.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = "./save";
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("[url] " + url);
        }
    }
}
