/*
 * A sliding door whose model moves between local x 0 (Left) and 3.74 (Right) over one second after
 * a quick tap. The state changes as the slide starts, so PackData always saves the destination.
 * Taps during a slide are ignored.
 */
using Game.Core;
using Game.Manager;
using UnityEngine;
using Game.Const;
using Game.XH;
using Game.Main.Model;
using SimpleJSON;

namespace Game.Component
{
    public class SlidingDoorItem : BaseItem
    {
        public enum State
        {
            Left,Right
        }

        public enum Anim
        {
            Static,
            MoveRight,
            MoveLeft
        }

        public State state;
        public Anim anim;
        private float animTimer;


        private const float RIGHT_POSITION = 3.74f;

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            // A saved Right state jumps to the right position without animating.
            state = (State) data.state;
            if (state == State.Right)
            {
                model.SetLocalX(RIGHT_POSITION);
            }

            Transform trans = transform.Find("Mask");
            // "Mask" is found under the item's transform, not the model, so it stays put while the
            // door slides.
            trans.SetLocalZ(-0.00001f);
        }

        protected override void LateUpdate()
        {
            if (anim == Anim.Static) return;
            animTimer +=  Time.deltaTime;
            if (anim == Anim.MoveRight)
            {
                // Halfway through, at animTimer 0.5, the door is at x 1.87.
                model.SetLocalX(Mathf.Lerp(0, RIGHT_POSITION, animTimer));
            }
            else
            {
                model.SetLocalX(Mathf.Lerp(RIGHT_POSITION, 0, animTimer));
            }

            // Lerp clamps t at 1, so the last frame lands exactly on the end position.
            if (animTimer >= 1)
            {
                anim = Anim.Static;
            }
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            if (anim != Anim.Static) return;

            if (this.state == State.Left)
            {
                anim = Anim.MoveRight;
                state = State.Right;
            }
            else
            {
                anim = Anim.MoveLeft;
                state = State.Left;
            }
            AudioManager.Instance.PlaySound(AudioConst.SLIDING_DOOR);
            animTimer = 0;
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            obj[AttributeName.STATE] = (int) state;
        }

    }

}
