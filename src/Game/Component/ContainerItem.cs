/*
 * Keeps a door state, open or closed, that is read from the archive and written back, and drives
 * the door's FrameAnimation. A quick touch flips the state and plays the door forwards to open or
 * backwards to close, switching the platform and child colliders at once. While anim is Play
 * further taps are ignored, until LateUpdate sees that the door animation has stopped.
 */
using BasicScript.Component;
using Game.Const;
using Game.Main.Model;
using SimpleJSON;

namespace Game.Component
{
    /// <summary>
    /// 有门的容器：点击开门、关门（门的帧动画），开着时才能放进、拿出东西
    /// A container with a door: a tap opens or shuts it (the door's frame animation); things go in and come out only while it is open
    /// </summary>
    public class ContainerItem : BaseItem
    {
        public enum State
        {
            Close,
            Open
        }

        public enum Anim
        {
            Static,
            Play
        }

        public State state;
        public Anim anim;

        private FrameAnimation door;

        public ContainerItem()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            // The model must have a child named "Door" carrying a FrameAnimation.
            this.door = this.model.Find("Door").GetComponent<FrameAnimation>();
            this.state = (State)data.state;
            if (this.state == State.Open)
            {
                // A container loaded open jumps straight to the door's last frame instead of
                // playing.
                this.door.GotoLastFrame();
            }
            this.SetPlatformColliderEnable(this.state == State.Open);
        }

        //子物件挂好之后：关着门时里面的东西碰不到
        public override void ResetState()
        {
            base.ResetState();
            this.SetChildsColliderEnabled(this.state == State.Open);
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            // Taps during the door animation are dropped, so a half-opened door can't be reversed.
            if (this.anim != Anim.Static)
            {
                return;
            }
            this.anim = Anim.Play;
            if (this.state == State.Close)
            {
                this.state = State.Open;
                this.door.Play();
            }
            else
            {
                this.state = State.Close;
                this.door.PlayReversed();
            }
            // Colliders follow the new state right away, not when the door finishes moving.
            this.SetPlatformColliderEnable(this.state == State.Open);
            this.SetChildsColliderEnabled(this.state == State.Open);
        }

        //门的动画放完回到静止
        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (this.anim != Anim.Static && !this.door.isPlaying)
            {
                this.anim = Anim.Static;
            }
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            // Stored as the int that Init casts back from data.state.
            obj[AttributeName.STATE] = (int)this.state;
        }
    }
}
