/*
 * Shows a keypad where a year of birth is typed one digit at a time. On OK it closes itself, and
 * when the computed age is at least MIN_AGE it asks PurchasingManager to buy or to restore the
 * unlock. OnLoaded fills the texts and wires every key, Delete, OK and Close through AddButton,
 * which also plays the button sound on press. The typed digits live in year, at most YEAR_LENGTH
 * long, and ShowYear redraws them after each change.
 */
using System;
using Game.Const;
using Game.Core;
using Game.Main.Controller;
using Game.Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Main.View
{
    /// <summary>
    /// 年龄验证：输入出生年份，满18岁才去购买(1)或恢复购买(2)，否则拒绝并关闭
    /// The age check: the year of birth is typed with the keys; at 18 or over the purchase (type 1) or the restore (type 2) goes on, else it is refused
    /// </summary>
    public class ValidationView : BaseView
    {
        public const int TYPE_PURCHASE = 1;
        public const int TYPE_RESTORE = 2;

        private const int MIN_AGE = 18;
        private const int YEAR_LENGTH = 4;

        private SceneController clr;
        private int type;

        private Text txtYear;
        private string year = string.Empty;

        public ValidationView(SceneController clr, int type) : base("prefabs/ui/validationview", Singleton<UIManager>.Instance.uiLayer)
        {
            viewName = "ValidationView";

            this.clr = clr;
            this.type = type;
        }

        protected override void OnLoaded()
        {
            GetChild("BG/TxtTitle").GetComponent<Text>().text = TextConst.TEXT_3;
            GetChild("BG/TxtTip").GetComponent<Text>().text = TextConst.TEXT_4;

            txtYear = GetChild("BG/TxtYear").GetComponent<Text>();
            ShowYear();

            for (int i = 0; i <= 9; i++)
            {
                // For-loop variables are shared across passes, so without this copy every lambda
                // would see i after the loop ends and each key would add "10".
                int digit = i;
                AddButton(GetChild("BG/Keys/Key" + i), (evt) => OnKeyClick(digit));
            }
            AddButton(GetChild("BG/BtnDelete"), OnBtnDeleteClick);
            AddButton(GetChild("BG/BtnOK"), OnBtnOKClick);
            AddButton(GetChild("BtnClose"), OnBtnCloseClick);
        }

        private void AddButton(Transform btn, UIEventSystem.UIEventHandler onClick)
        {
            UIEventSystem.Get(btn.gameObject).AddEventListener(EventTriggerType.PointerDown, OnBtnDown);
            UIEventSystem.Get(btn.gameObject).AddEventListener(EventTriggerType.PointerClick, onClick);
        }

        //已输入的数字，没输入的位置显示_/The digits typed, "_" where none is yet
        private void ShowYear()
        {
            txtYear.text = year.PadRight(YEAR_LENGTH, '_');
        }

        private void OnBtnDown(BaseEventData evt)
        {
            Singleton<AudioManager>.Instance.PlaySound("sound_btn_1", 0);
        }

        private void OnKeyClick(int digit)
        {
            if (year.Length < YEAR_LENGTH)
            {
                year += digit;
                ShowYear();
            }
        }

        private void OnBtnDeleteClick(BaseEventData evt)
        {
            if (year.Length > 0)
            {
                year = year.Substring(0, year.Length - 1);
                ShowYear();
            }
        }

        private void OnBtnOKClick(BaseEventData evt)
        {
            int born;
            // Only calendar years are subtracted, so someone who turns 18 later this year already
            // passes. Fewer than four digits gives -1, and a year in the future gives a negative
            // age; both are refused.
            int age = year.Length == YEAR_LENGTH && int.TryParse(year, out born) ? DateTime.Now.Year - born : -1;

            // The dialog closes before the age check, so a refused age only closes it and another
            // try needs it opened again.
            clr.OCValidationView(false, true, type);
            if (age < MIN_AGE)
            {
                Trace.Log("age check refused: " + year);
                return;
            }

            Trace.Log("age check passed");
            // A type other than 1 or 2 passes the check but starts nothing.
            if (type == TYPE_PURCHASE)
            {
                Singleton<PurchasingManager>.Instance.BuyUnlockAll(OnStoreAnswer);
            }
            else if (type == TYPE_RESTORE)
            {
                Singleton<PurchasingManager>.Instance.RestorePurchases(OnStoreAnswer);
            }
        }

        //解锁后重新打开购买界面，显示已解锁的样子/Once unlocked the purchase view is made anew, greyed
        private void OnStoreAnswer(bool unlocked)
        {
            if (unlocked)
            {
                clr.OCPurchaseView(true, false);
            }
        }

        private void OnBtnCloseClick(BaseEventData evt)
        {
            clr.OCValidationView(false, true, type);
        }
    }
}
