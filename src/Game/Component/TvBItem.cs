/*
 * Lets a touch freeze or resume the frame animation on the TV's "Light" child. The public state is
 * 0 while the animation runs. While it is frozen, state holds the frame number plus one, so a
 * frozen frame 0 is stored as 1. QuicklyTouch toggles between the two, SetState applies a saved
 * value at Init, and PackData writes it under the STATE key.
 */
using Game.Core;
using Game.Manager;
using Game.XH;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 电视玩具BItem
    /// </summary>
    public class TVBItem : BaseItem
    {
        // 0--正常状态
        // 非0，表示随机出来的第几个图片
        public int state;
        private BasicScript.Component.FrameAnimation frameAnim;

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
            Transform light = model.Find("Light");
            frameAnim = light.GetComponent<BasicScript.Component.FrameAnimation>();
            SetState(data.state);
        }

        public override void QuicklyTouch(Game.Main.Model.TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            if (frameAnim == null)
            {
                return;
            }
            if (state == 0)
            {
                frameAnim.Stop();
                // Records curFrame plus one so the value stays non-zero. SetState can later jump
                // back to that frame with state minus one.
                state = frameAnim.curFrame + 1;
            }
            else
            {
                frameAnim.Continue();
                state = 0;
            }
            Singleton<AudioManager>.Instance.PlaySound(Const.AudioConst.BTN_1, 0);
        }

        public void SetState(int val)
        {
            // Since state starts at 0, Init with a saved 0 returns here and leaves the animation
            // as it already is.
            if (state == val)
            {
                return;
            }
            state = val;
            if (state == 0)
            {
                frameAnim.Continue();
            }
            else
            {
                frameAnim.Stop();
                frameAnim.JumpToFrame(state - 1);
            }
        }

        public override void PackData(SimpleJSON.JSONObject obj)
        {
            base.PackData(obj);
            obj[Const.AttributeName.STATE] = state;
        }
    }
}
