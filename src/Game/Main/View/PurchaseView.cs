/*
 * Builds the purchase screen with isHideScene set: a close button, a block offering to unlock
 * everything, and a restore button. The close button plays a click sound and scales while pressed.
 * Closing, purchase and restore are all delegated to the SceneController, and purchase and restore
 * both open the validation view, told apart by a mode argument of 1 or 2. When SaveManager reports
 * everything already unlocked, the block is greyed with the Custom/UIGrey shader and its button
 * gets no purchase listeners. Labels come from TextConst and from the store price string.
 */
using System;
using BasicScript.Component;
using Game.Core;
using Game.Main.Controller;
using Game.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Main.View
{
    public class PurchaseView : BaseView
    {
        private SceneController clr;
        
        private const int STEP_NUM = 9;

        public PurchaseView(SceneController clr) : base("prefabs/ui/purchaseview", Singleton<Manager.UIManager>.Instance.uiLayer)
        {
            viewName = "PurchaseView";

            this.clr = clr;
            isHideScene = true;
        }

        protected override void OnLoaded()
        {
            GameObject btnC = GetChild("BtnClose").gameObject;

            ButtonObject btnCloseScript = btnC.AddComponent<ButtonObject>();
            btnCloseScript.InitParams(1.25f, 1.25f, 1, 1);

            // ZoomIn on PointerDown is undone by ZoomOut on both PointerUp and PointerExit, so the
            // button returns to its normal size even if the pointer slides off while held.
            UIEventSystem.Get(btnC).AddEventListener(UnityEngine.EventSystems.EventTriggerType.PointerDown, (evt) => {
                Singleton<AudioManager>.Instance.PlaySound("sound_btn_1", 0);
                btnCloseScript.ZoomIn();
            });
            UIEventSystem.Get(btnC).AddEventListener(UnityEngine.EventSystems.EventTriggerType.PointerUp, (evt) => {
                btnCloseScript.ZoomOut();
            });
            UIEventSystem.Get(btnC).AddEventListener(UnityEngine.EventSystems.EventTriggerType.PointerExit, (evt) => {
                btnCloseScript.ZoomOut();
            });
            UIEventSystem.Get(btnC).AddEventListener(UnityEngine.EventSystems.EventTriggerType.PointerClick, (evt) => {
                clr.OCPurchaseView(false, true);
            });

            Transform block1 = GetChild("Block1");

            GameObject btnP = block1.Find("BtnPurchase").gameObject;
            // Already unlocked: the image and button each get their own grey material, and the
            // Button component is destroyed, so no purchase handlers are attached.
            if (Singleton<SaveManager>.Instance.IsUnlock) {
                block1.Find("Image").GetComponent<Image>().material = new Material(Shader.Find("Custom/UIGrey"));
                btnP.GetComponent<Image>().material = new Material(Shader.Find("Custom/UIGrey"));
                UnityEngine.Object.Destroy(btnP.GetComponent<Button>());
            }
            else {
                UIEventSystem.Get(btnP).AddEventListener(UnityEngine.EventSystems.EventTriggerType.PointerDown, OnBtnPurchaseDown);
                UIEventSystem.Get(btnP).AddEventListener(UnityEngine.EventSystems.EventTriggerType.PointerClick, OnBtnPurchaseClick);
            }

            // With no price string available the button reads GO; otherwise it shows the price
            // exactly as PurchasingManager holds it.
            if (string.IsNullOrEmpty(Singleton<PurchasingManager>.Instance.unlockAllPrice)) {
                btnP.transform.Find("Text").GetComponent<Text>().text = "GO";
            }
            else {
                btnP.transform.Find("Text").GetComponent<Text>().text = Singleton<PurchasingManager>.Instance.unlockAllPrice;
            }

            Transform txtTitle = block1.Find("TxtTitle");
            txtTitle.GetComponent<Text>().text = Game.Const.TextConst.TEXT_5;

            Transform txtDescription = block1.Find("TxtDescription");
            txtDescription.GetComponent<Text>().text = Game.Const.TextConst.TEXT_6;
            // For a Russian system language the description switches to font size 22 with line
            // spacing 1.
            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                txtDescription.GetComponent<Text>().fontSize = 22;
                txtDescription.GetComponent<Text>().lineSpacing = 1;
            }

            GameObject btnR = GetChild("BtnRestore").gameObject;
            UIEventSystem.Get(btnR).AddEventListener(UnityEngine.EventSystems.EventTriggerType.PointerDown, OnBtnRestoreDown);
            UIEventSystem.Get(btnR).AddEventListener(UnityEngine.EventSystems.EventTriggerType.PointerClick, OnBtnRestoreClick);

            Text txtR = btnR.transform.Find("Text").GetComponent<Text>();
            txtR.text = Game.Const.TextConst.TEXT_1;
        }

        private void OnBtnPurchaseDown(UnityEngine.EventSystems.BaseEventData evt)
        {
            Singleton<AudioManager>.Instance.PlaySound("sound_btn_1", 0);
        }
        private void OnBtnPurchaseClick(UnityEngine.EventSystems.BaseEventData evt)
        {
            // Mode 1 opens the validation view for a purchase and mode 2 for a restore; both pass
            // the same first two flags.
            clr.OCValidationView(true, true, 1);
        }
        private void OnBtnRestoreDown(UnityEngine.EventSystems.BaseEventData evt)
        {
            Singleton<AudioManager>.Instance.PlaySound("sound_btn_1", 0);
        }
        private void OnBtnRestoreClick(UnityEngine.EventSystems.BaseEventData evt)
        {
            clr.OCValidationView(true, true, 2);
        }
    }
}
