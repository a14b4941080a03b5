using Game.Core;
using UnityEngine;

namespace Game.Manager
{
    /// <summary>
    /// 特效：在某个位置显示一段时间
    /// The effects: one is shown at a position for some seconds
    /// </summary>
    public class EffectManager : Singleton<EffectManager>
    {
        public Transform ShowEffect(string path, Vector3 pos, float time)
        {
            Transform efc = GamePoolManager.Create(path);
            efc.position = pos;
            Object.Destroy(efc.gameObject, time);
            return efc;
        }
    }
}
