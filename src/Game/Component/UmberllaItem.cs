/*
 * Shows an umbrella open while it is held in either hand and closed otherwise, by toggling its
 * "Open" and "Close" child objects. The state is recomputed from attachType after each attach
 * completes and after each release. An opening sound plays only when the umbrella turns open on an
 * attach that completes without updatePosition.
 */
using Game.Core;
using Game.Manager;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 雨伞
    /// </summary>
    public class UmberllaItem : BaseItem
    {
        // 状态
        public enum State { Close, Open }

        /// <summary>
        /// Defaults to Close, so a first CheckState that also yields Close leaves the children as
        /// the model sets them.
        /// </summary>
        public State state;

        public UmberllaItem()
        { }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
        }

        public override void OnAttachItemComplete(bool updatePosition)
        {
            base.OnAttachItemComplete(updatePosition);
            CheckState();

            // 只有从无到有时有音效，到出界重置后不播放音效
            if (state == UmberllaItem.State.Open && updatePosition == false)
            {
                Singleton<AudioManager>.Instance.PlaySound(Const.AudioConst.UMBERLLA, 0);
            }
        }

        public override void OnReleaseAttachItem(BaseItem oldParent)
        {
            CheckState();
        }

        private void CheckState()
        {
            // 检查自己的状态
            if (attachType == AttachType.LeftHandTake || attachType == AttachType.RightHandTake)
            {
                SetState(UmberllaItem.State.Open);
            }
            else
            {
                SetState(UmberllaItem.State.Close);
            }
        }

        private void SetState(State val)
        {
            if (state == val)
            {
                return;
            }
            state = val;
            model.Find("Open").gameObject.SetActive(state != UmberllaItem.State.Close);
            model.Find("Close").gameObject.SetActive(state == UmberllaItem.State.Close);
        }
    }
}
