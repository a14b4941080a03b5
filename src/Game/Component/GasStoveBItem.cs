/*
 * Runs an oven whose light pulses while it is on, with a looping sound playing while it is shown.
 * Touches and state changes come from ClickShowItem. This class adds the light fade in LateUpdate
 * and sends the sound to the drag-sound pair in SetState.
 */
using Game.Main.Model;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 烤炉
    /// </summary>
    public class GasStoveBItem : ClickShowItem
    {
        private bool isPlayAnim;
        private float animTimer;
        /// <summary>
        /// Found in Init under the Light child. When it has no SpriteRenderer, no pulse is played.
        /// </summary>
        private SpriteRenderer lightSprite;
        /// <summary>
        /// The pulse direction. True fades alpha up from 0.4 to 1, false fades it back down, and it
        /// flips each time animTimer reaches 1.
        /// </summary>
        private bool isAdd;

        public override void Init(Main.Model.ItemArchiveData data)
        {
            base.Init(data);
            lightSprite = model.Find("Light").GetComponent<SpriteRenderer>();
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (state == State.Show)
            {
                if (lightSprite != null)
                {
                    // Half-speed timer, so each fade takes about 2 seconds and a full pulse about
                    // 4.
                    animTimer += Time.deltaTime / 2;
                    if (isAdd)
                    {
                        lightSprite.color = new Color(1, 1, 1, Mathf.Lerp(0.4f, 1, animTimer));
                    }
                    else
                    {
                        lightSprite.color = new Color(1, 1, 1, Mathf.Lerp(1, 0.4f, animTimer));
                    }
                    if (animTimer >= 1)
                    {
                        isAdd = !isAdd;
                        animTimer = 0;
                    }
                }
            }
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            // Nothing in this class sets isPlayAnim, so this guard depends on its default value.
            if (isPlayAnim)
                return;
            base.QuicklyTouch(touchEventData);
            // Because the override below is empty, the base click sound is played directly here.
            // Calls that go through the virtual method stay silent.
            base.PlayQuicklyClickSound();
            animTimer = 0;
            // Each touch restarts the pulse from its dim end.
            isAdd = true;
        }

        public override void PlayQuicklyClickSound()
        {
            return;
        }

        public override void SetState(State val)
        {
            base.SetState(val);
            if (state == State.Show)
            {
                PlayDragSound();
            }
            else
            {
                StopDragSound();
            }
        }
    }
}
