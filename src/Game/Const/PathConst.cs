/*
 * Holds asset folder prefixes, each ending in a slash so that a file name can be appended
 * directly.
 */
namespace Game.Const
{
    public class PathConst
    {
        public PathConst()
        {
        }

        /// <summary>
        /// These are static fields rather than const, so code can reassign them at run time.
        /// </summary>
        public static string UI = "assets/ui/";
        public static string EFFECT = "assets/effect/";
        public static string MODEL = "prefabs/model/";
        public static string AUDIO = "prefabs/audio/";
        public static string CONFIG = "prefabs/config/";
        public static string ORIGAMI = "prefabs/origami/";
        public static string PUZZLE = "prefabs/puzzle/";
    }
}
