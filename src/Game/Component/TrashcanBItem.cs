/*
 * A trash can with a lid that a quick tap opens or closes. It only takes items while open, and
 * only those at or above its destroy point. The lid state is saved and restored, and the tap sound
 * is chosen by the current lid state.
 */
using Game.Core;
using Game.Main.Model;
using Game.Manager;
using Game.XH;
using UnityEngine;

namespace Game.Component
{
    public class TrashcanBItem : BaseItem
    {
        private State state;

        private Transform destoryPoint;

        public TrashcanBItem()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            // A missing DestroyPoint leaves the field null, and GetDestroyPoint then falls back to
            // the base.
            destoryPoint = model.Find("DestroyPoint");
            // A saved Close equals the field's default, so SetState returns early and the Open and
            // Close children stay as authored.
            SetState((State)data.state);
        }

        private void SetState(State val)
        {
            if (state == val)
            {
                return;
            }

            state = val;
            model.Find("Open").SetObjectActive(state == State.Open);
            model.Find("Close").SetObjectActive(state == State.Close);
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            if (state == State.Open)
            {
                SetState(State.Close);
            }
            else
            {
                SetState(State.Open);
            }
        }

        public override void PlayQuicklyClickSound()
        {
            // Needs exactly two sounds: index 0 while the state is Close, index 1 otherwise.
            if ((itemData.quicklyClickSound != null) && (itemData.quicklyClickSound.Length == 2))
            {
                if (state == State.Close)
                {
                    Singleton<AudioManager>.Instance.PlaySound(itemData.quicklyClickSound[0], 0);
                }
                else
                {
                    Singleton<AudioManager>.Instance.PlaySound(itemData.quicklyClickSound[1], 0);
                }
            }
        }

        public override bool CanDestroyItem(BaseItem item)
        {
            // Closed destroys nothing; open takes an item once its Y is at or above the destroy
            // point.
            if (state == State.Close)
            {
                return false;
            }

            if (item.transform.position.y >= destoryPoint.position.y)
            {
                return true;
            }

            return false;
        }

        public override Transform GetDestroyPoint()
        {
            if (destoryPoint != null)
            {
                return destoryPoint;
            }
            return base.GetDestroyPoint();
        }

        public override void PackData(SimpleJSON.JSONObject obj)
        {
            base.PackData(obj);
            obj[Const.AttributeName.STATE] = (int)state;
        }

        public enum State
        {
            Close,
            Open,
        }
    }
}
