/*
 * Holds the game's version as one compile-time string constant.
 */
using UnityEngine;

namespace Game.Const
{
    public class GameConfig
    {
        public const string GAME_VERSION = "1.0";
    }
}
