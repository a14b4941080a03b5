/*
 * Runs a gas stove whose knob turns between 0 and 90 degrees as the stove is switched. A looping
 * sound plays while it is shown. SetState snaps the knob to the angle for the new state and starts
 * or stops the sound. QuicklyTouch sets up a short LerpAngle swing that LateUpdate plays over
 * about half a second.
 */
using Game.Main.Model;
using Game.XH;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 燃气炉
    /// </summary>
    public class GasStoveItem : ClickShowItem
    {
        private const float CLOSE_ANGLE = 0;
        private const float OPEN_ANGLE = 90;

        private Transform button;
        /// <summary>
        /// Set by a touch, when a knob exists, and cleared when the swing ends. While set, further
        /// touches are ignored.
        /// </summary>
        private bool isPlayAnim;
        private float animTimer;
        private float curAngleVal;
        private float targetAngleVal;

        public override void Init(Main.Model.ItemArchiveData data)
        {
            base.Init(data);
            button = model.Find("Button");
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (isPlayAnim)
            {
                animTimer += Time.deltaTime * 2;
                // LerpAngle turns through the shorter way round between the two angles, and the
                // factor is clamped so the swing ends exactly on the target.
                button.SetLocalRotationZ(Mathf.LerpAngle(curAngleVal, targetAngleVal, animTimer));
                if (animTimer >= 1)
                {
                    isPlayAnim = false;
                }
            }
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            if (isPlayAnim)
                return;
            base.QuicklyTouch(touchEventData);
            base.PlayQuicklyClickSound();
            if(button != null)
            {
                isPlayAnim = true;
                animTimer = 0;
                // Reads the state as it stands after base.QuicklyTouch. Hide swings the knob from
                // open back to closed, and any other state swings it from closed to open.
                if(state == State.Hide)
                {
                    curAngleVal = OPEN_ANGLE;
                    targetAngleVal = CLOSE_ANGLE;
                }
                else
                {
                    curAngleVal = CLOSE_ANGLE;
                    targetAngleVal = OPEN_ANGLE;
                }
            }
        }

        public override void PlayQuicklyClickSound()
        {
            return;
        }

        public override void SetState(State val)
        {
            // Init caches the knob only after base.Init returns, so it is looked up here as well
            // in case SetState runs before that. Below, the knob is used without a null check.
            if (button == null)
                button = model.Find("Button");
            base.SetState(val);
            if (state == State.Show)
            {
                PlayDragSound();
                // Snaps the knob at once. When a touch is animating it, LateUpdate replaces this
                // angle over the following frames.
                button.SetLocalRotationZ(OPEN_ANGLE);
            }
            else
            {
                StopDragSound();
                button.SetLocalRotationZ(CLOSE_ANGLE);
            }
        }
    }
}
