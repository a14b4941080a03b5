// Stand-in for Unity's UnityEngine.Application (the engine is not here): version, platform and language the host may set,
// the save folder (environment variable GAME_DATA, else ./save), and OpenURL written to the console.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string version = "1.0";
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static int targetFrameRate = 30;
        public static bool runInBackground;

        public static bool isMobilePlatform
        {
            get { return false; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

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

        public static string temporaryCachePath
        {
            get { return persistentDataPath; }
        }

        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("[url] " + url);
        }

        // Only noted (Host.QuitRequested): the host decides when the program ends.
        public static void Quit()
        {
            Console.Out.WriteLine("[quit]");
            Host.QuitRequested = true;
        }
    }
}
