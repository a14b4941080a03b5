/*
 * Passes the game's messages, warnings and errors unchanged to Unity's Debug console, with one
 * method for each severity.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 游戏日志
    /// The game's log
    /// </summary>
    public static class Trace
    {
        public static void Log(string msg)
        {
            Debug.Log(msg);
        }

        public static void LogWarning(string msg)
        {
            Debug.LogWarning(msg);
        }

        public static void LogError(string msg, object context = null)
        {
            Debug.LogError(msg);
        }
    }
}
