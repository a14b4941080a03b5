/*
 * A toggleable fan whose blade speeds up at 180 degrees per second² to 360 degrees per second
 * while on. When off, it slows down at the same rate until it stops. A quick tap toggles between
 * the two states. A looping fan sound plays only when scriptParams is "1". Both the on/off state
 * and the blade angle are saved and restored.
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
    public class FanItem : BaseItem
    {
        public enum State
        {
            Static,
            Rotate
        }

        private State state;
        /// <summary>
        /// Speed is in degrees per second, and acceleration in degrees per second².
        /// </summary>
        private float MAX_SPEED = 360f;
        private float ACCELERATION = 180f;
        private Transform fan;
        /// <summary>
        /// The blade angle in degrees. It keeps accumulating while the fan turns.
        /// </summary>
        private float angle;
        private float speed;

        public FanItem()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            this.fan = this.model.transform.Find("Fan");
            this.SetState((State)data.state);
            // intParam1 holds the saved blade angle in degrees. A value of 0 leaves the blade at
            // its model rotation.
            angle = data.intParam1;
            if (angle != 0)
            {
                this.fan.eulerAngles = new Vector3(0, 0, angle);
            }
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (this.state == State.Static)
            {
                // After switching off, the blade coasts to a stop. From full speed it takes 360 /
                // 180 = 2 seconds and turns about 360² / (2 × 180) = 360 degrees more.
                if (this.speed > 0)
                {
                    this.speed -= Time.deltaTime * this.ACCELERATION;
                    if (this.speed <= 0)
                    {
                        this.speed = 0;
                    }
                    angle -= this.speed * Time.deltaTime;
                    this.fan.eulerAngles = new Vector3(0, 0, angle);
                }
            }
            else if (this.state == State.Rotate)
            {
                // From rest, the blade reaches full speed in 2 seconds and is then clamped there.
                if (this.speed < this.MAX_SPEED)
                {
                    this.speed += Time.deltaTime * this.ACCELERATION;
                    if (this.speed >= this.MAX_SPEED)
                    {
                        this.speed = this.MAX_SPEED;
                    }
                }
                // Subtracting from the angle turns the blade toward negative z rotation.
                angle -= this.speed * Time.deltaTime;
                this.fan.eulerAngles = new Vector3(0, 0, angle);
            }
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            if (this.state == State.Static)
            {
                this.SetState(State.Rotate);
            }
            else if (this.state == State.Rotate)
            {
                this.SetState(State.Static);
            }
        }

        private void SetState(State val)
        {
            if (this.state == val)
            {
                return;
            }
            this.state = val;
            if (this.state != State.Rotate)
            {
                // Turning off stops the fan sound at once, while the blade keeps coasting.
                this.RemoveAudioPlayer();
            }
            else
            {
                // The looping sound starts only when scriptParams is exactly "1". Otherwise the
                // fan spins silently.
                if (this.itemData.scriptParams.Equals("1"))
                {
                    AudioManager.Instance.PlayAudio(AudioConst.FAN, true, this.GetAudioPlayer(true));
                }
            }
        }

        public override void PackData(SimpleJSON.JSONObject obj)
        {
            base.PackData(obj);
            // STATE is written only when the fan is rotating.
            if (this.state != State.Static)
            {
                obj[AttributeName.STATE] = (int)this.state;
            }
            // Saves eulerAngles.z truncated to an int. Unity reports this in the 0 to 360 range,
            // not as the accumulated angle field.
            obj[AttributeName.INT_PARAM_1] = (int)this.fan.eulerAngles.z;
        }
    }
}
