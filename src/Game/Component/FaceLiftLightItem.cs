/*
 * A tappable light whose joint swings between 0, 20 and 40 degrees in a four-step cycle:
 * 0→20→40→20→0. Each quick tap starts a one-second interpolation to the next angle, and taps are
 * ignored until it finishes. The current step is saved under STATE. Init restores the step by
 * setting the joint straight to its angle.
 */
using UnityEngine;
using Game.XH;
using Game.Main.View;
using Game.Main.Model;
using Game.Manager;
using Game.Core;
using Game.Component;
using Game.Const;

namespace Game.Component
{
    public class FaceLiftLightItem : BaseItem
    {
        public enum State
        {
            Point1,
            Point2,
            Point3,
            Point4
        }

        public enum Anim
        {
            Static,
            Roll
        }

        private Transform joint;
        /// <summary>
        /// Left at its default of 0 degrees.
        /// </summary>
        private float angle1;
        private float angle2 = 20f;
        private float angle3 = 40f;

        /// <summary>
        /// Point2 and Point4 share the 20-degree angle. They differ only in which way the next
        /// swing goes: up to 40 from Point2, down to 0 from Point4.
        /// </summary>
        private State state;
        private Anim anim;
        private float curAngleVal;
        private float targetAngleVal;
        private float animTimer;

        public FaceLiftLightItem()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            this.joint = this.model.transform.Find("Joint");
            // The joint is given a small positive local z offset.
            this.joint.SetLocalZ(0.00001f);
            this.SetState((State)data.state);
        }

        protected override void LateUpdate()
        {  
            if (this.anim == Anim.Roll)
            {
                this.animTimer += Time.deltaTime;
                // animTimer is used directly as the lerp fraction, so a swing lasts one second.
                // Mathf.Lerp clamps the fraction, so the last frame lands exactly on the target
                // angle.
                this.joint.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(this.curAngleVal, this.targetAngleVal, this.animTimer));
                if (this.animTimer >= 1)
                {
                    this.anim = Anim.Static;
                }
            }
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            // Taps during a swing return before the base QuicklyTouch runs.
            if (this.anim != Anim.Static)
            {
                return;
            }
            base.QuicklyTouch(touchEventData);
            if (this.state == State.Point1)
            {
                this.curAngleVal = angle1;
                this.targetAngleVal = angle2;
                this.state = State.Point2;
            }
            else if (this.state == State.Point2)
            {
                this.curAngleVal = angle2;
                this.targetAngleVal = angle3;
                this.state = State.Point3;
            }
            else if (this.state == State.Point3)
            {
                this.curAngleVal = angle3;
                this.targetAngleVal = angle2;
                this.state = State.Point4;
            }
            else if (this.state == State.Point4)
            {
                this.curAngleVal = angle2;
                this.targetAngleVal = angle1;
                this.state = State.Point1;
            }
            this.animTimer = 0;
            this.anim = Anim.Roll;
            AudioManager.Instance.PlaySound(AudioConst.FACE_LIFT_LIGHT, 0);
        }

        private void SetState(State val)
        {
            // An equal state returns early without changing the joint's rotation.
            if (this.state == val)
            { 
                return;
            }
            this.state = val;
            if (this.state == State.Point1)
            {
                this.joint.localEulerAngles = new Vector3(0, 0, this.angle1);
            }
            else if (this.state == State.Point2 || this.state == State.Point4)
            {
                this.joint.localEulerAngles = new Vector3(0, 0, this.angle2);
            }
            else if (this.state == State.Point3)
            {
                this.joint.localEulerAngles = new Vector3(0, 0, this.angle3);
            }
        }

        public override void PackData(SimpleJSON.JSONObject obj)
        {
            base.PackData(obj);
            // The step is stored as its int value, which Init casts back from data.state.
            obj[AttributeName.STATE] = (int)this.state;
        }
    }
}
