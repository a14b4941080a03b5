/*
 * Builds a message view from the messageview prefab on the UI layer. Its single confirm button
 * hands control back to the SceneController, which is asked to close the view.
 */
using BasicScript.Component;
using Game.Core;
using Game.Main.Controller;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Main.View
{
    public class MessageView : BaseView
    {
        private SceneController clr;

        public MessageView(SceneController clr) : base("prefabs/ui/messageview", Singleton<Manager.UIManager>.Instance.uiLayer)
        {
            viewName = "MessageView";

            this.clr = clr;
        }

        protected override void OnLoaded()
        {
            Button btn = GetChild("BG/BtnConfirm").GetComponent<Button>();
            btn.onClick.AddListener(OnBtnConfirmClick);
        }

        private void OnBtnConfirmClick()
        {
            // Passing false asks the controller to hide this message; the view never closes
            // itself.
            clr.OCMessageView(false);
        }
    }
}
