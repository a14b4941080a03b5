using Game.Core;
using UnityEngine;

namespace Game.Manager
{
    /// <summary>
    /// 资源管理
    /// The game's resources
    /// </summary>
    public class AssetBundleManager : Singleton<AssetBundleManager>
    {
        public void UnloadUnusedAssets(bool unloadAll)
        {
            Resources.UnloadUnusedAssets();
        }
    }
}
