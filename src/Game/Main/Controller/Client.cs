using Game.Const;
using UnityEngine;

namespace Game.Main.Controller
{
    /// <summary>
    /// 游戏的入口，第一个场景中唯一的脚本
    /// The game's start: the one script of the first scene, called by the engine
    /// </summary>
    public class Client : MonoBehaviour
    {
        public static Client Instance;

        private SceneController sceneController;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            TextConst.InitLanguage();
            this.sceneController = new SceneController();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                this.sceneController.Back();
            }
        }

        private void OnApplicationQuit()
        {
            this.sceneController.SavePlace();
        }
    }
}
