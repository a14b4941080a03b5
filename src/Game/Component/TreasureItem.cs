/*
 * A treasure chest that opens once: OpenStatue plays the door's frame animation. Opening turns off
 * the main collider and enables the platform collider. The state is saved, and a chest loaded open
 * jumps its door to the last frame instead of replaying.
 */
using BasicScript.Component;
using Game.Main.Model;
using Game.XH;
using UnityEngine;

namespace Game.Component
{
    public class TreasureItem : BaseItem
    {
        private Transform door;

        private State state;

        public TreasureItem()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            door = frontMask.Find("Door");
            door.SetLocalZ(-0.00002f);
            // Close is the default value, so loading a closed chest changes nothing here.
            SetState((State)data.state);
            if (state == State.Open)
            {
                door.GetComponent<FrameAnimation>().GotoLastFrame();
            }
        }

        private void SetState(State val)
        {
            if (state == val)
            {
                return;
            }

            state = val;
            if (state == State.Open)
            {
                SetColliderEnabled(false);
                SetPlatformColliderEnable(true);
            }
        }

        public void OpenStatue()
        {
            // Calls after the first are ignored, so the animation plays only once.
            if (state == State.Open)
            {
                return;
            }

            SetState(State.Open);

            this.door.GetComponent<FrameAnimation>().Play();
        }

        public override void PackData(SimpleJSON.JSONObject obj)
        {
            base.PackData(obj);
            obj[Const.AttributeName.STATE] = (int)state;
        }

        public enum State
        {
            Close,
            Open
        }
    }
}
