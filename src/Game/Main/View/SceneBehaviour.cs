using Game.Core;
using UnityEngine;

namespace Game.Main.View
{
    /// <summary>
    /// 场景的每帧更新：读触摸
    /// Runs the place each frame: reads the touches
    /// </summary>
    public class SceneBehaviour : MonoBehaviour
    {
        private void Update()
        {
            Singleton<Scene>.Instance.Update();
        }
    }
}
