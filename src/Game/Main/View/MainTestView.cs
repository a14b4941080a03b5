using Game.Main.Controller;
using Game.Main.Event;
using Game.Manager;
using UnityEngine.UI;

namespace Game.Main.View
{
    public class MainTestView : BaseView
    {
        private SceneController clr;

        public MainTestView(SceneController clr) : base("prefabs/ui/maintestview", Game.Core.Singleton<UIManager>.Instance.uiLayer)
        {
            viewName = "MainTestView";
            this.clr = clr;
        }

        protected override void OnLoaded()
        {
            var btnTest1 = transform.Find("BtnSceneA").GetComponent<Button>();
            btnTest1.onClick.AddListener(OnBtnAClick);

            var btnTest2 = transform.Find("BtnSceneB").GetComponent<Button>();
            btnTest2.onClick.AddListener(OnBtnBClick);

            var btnTest3 = transform.Find("BtnSceneC").GetComponent<Button>();
            btnTest3.onClick.AddListener(OnBtnCClick);

            var btnTest4 = transform.Find("BtnSceneD").GetComponent<Button>();
            btnTest4.onClick.AddListener(OnBtnDClick);

            var btnTest5 = transform.Find("BtnSceneE").GetComponent<Button>();
            btnTest5.onClick.AddListener(OnBtnEClick);

            var btnTest6 = transform.Find("BtnSceneF").GetComponent<Button>();
            btnTest6.onClick.AddListener(OnBtnFClick);

            var btnReset = transform.Find("BtnReset").GetComponent<Button>();
            btnReset.onClick.AddListener(OnBtnResetClick);
        }

        private void OnBtnAClick()
        {
            clr.ChangeScene(SceneType.SCENE_1);
        }

        private void OnBtnBClick()
        {
            clr.ChangeScene(SceneType.SCENE_2);
        }

        private void OnBtnCClick()
        {
            clr.ChangeScene(SceneType.SCENE_3);
        }

        private void OnBtnDClick()
        {
            clr.ChangeScene(SceneType.SCENE_4);
        }

        private void OnBtnEClick()
        {
            clr.ChangeScene(SceneType.SCENE_5);
        }

        private void OnBtnFClick()
        {
            clr.ChangeScene(SceneType.SCENE_6);
        }

        private void OnBtnResetClick()
        {
            clr.OCPurchaseView(true, false);
        }
    }
}
