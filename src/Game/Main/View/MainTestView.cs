/*
 * Builds a debug panel whose buttons each forward one fixed request to a shared SceneController:
 * six buttons switch to SCENE_1 through SCENE_6, and a reset button calls OCPurchaseView with
 * true, false. The base constructor receives the prefab path and UI layer. The buttons are wired
 * only when the base class calls OnLoaded, so the controller has to be supplied at construction.
 */
using Game.Main.Controller;
using Game.Main.Event;
using Game.Manager;
using UnityEngine.UI;

namespace Game.Main.View
{
    public class MainTestView : BaseView
    {
        /// <summary>
        /// Controller supplied by the creator; every click handler calls into it, so it must be
        /// non-null before any button is pressed.
        /// </summary>
        private SceneController clr;

        public MainTestView(SceneController clr) : base("prefabs/ui/maintestview", Game.Core.Singleton<UIManager>.Instance.uiLayer)
        {
            viewName = "MainTestView";
            this.clr = clr;
        }

        protected override void OnLoaded()
        {
            // Each child is looked up by its exact name. A child renamed or missing in the prefab
            // makes Find return null and the following GetComponent call throw, and then the
            // remaining buttons are not wired.
            var btnSceneA = transform.Find("BtnSceneA").GetComponent<Button>();
            btnSceneA.onClick.AddListener(OnBtnAClick);

            var btnSceneB = transform.Find("BtnSceneB").GetComponent<Button>();
            btnSceneB.onClick.AddListener(OnBtnBClick);

            var btnSceneC = transform.Find("BtnSceneC").GetComponent<Button>();
            btnSceneC.onClick.AddListener(OnBtnCClick);

            var btnSceneD = transform.Find("BtnSceneD").GetComponent<Button>();
            btnSceneD.onClick.AddListener(OnBtnDClick);

            var btnSceneE = transform.Find("BtnSceneE").GetComponent<Button>();
            btnSceneE.onClick.AddListener(OnBtnEClick);

            var btnSceneF = transform.Find("BtnSceneF").GetComponent<Button>();
            btnSceneF.onClick.AddListener(OnBtnFClick);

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
