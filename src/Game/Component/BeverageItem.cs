/*
 * Drinkable item whose liquid level is a shader fill value. When it touches a character's mouth
 * trigger while not empty, it tilts to 30 degrees, opens that mouth and loops a drinking sound. It
 * then drains in LateUpdate until empty, the mouth leaves, or the item is released. The level is
 * saved as floatParam1 minus one and restored by adding one, so a stored 0 gives a full drink of
 * 1.
 */
using UnityEngine;
using Game.Core;
using Game.Main.Model;
using Game.XH;
using SimpleJSON;
using Game.Main.View;
using Game.Manager;
using Game.Const;

namespace Game.Component
{
    public class BeverageItem : BaseItem
    {
        private SpriteRenderer waterSprite;
        private float fillAmount;
        private ItemComponentTrigger targetItem;

        private bool isDrinking;

        public BeverageItem() : base() { }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);

            // The shader receives the sprite's vertical range within its texture so fill is
            // measured over this sprite alone. For example, a rect from 256 to 384 on a 512-high
            // texture gives _StartY 0.5 and _TotalY 0.25.
            Transform water = model.Find("WaterFill");
            if (water != null)
            {
                water.SetLocalZ(0.00001f);
                waterSprite = water.GetComponent<SpriteRenderer>();

                var texture = waterSprite.sprite.texture;
                int height = texture.height;
                Rect rect = waterSprite.sprite.textureRect;
                float startY = rect.yMin / height;
                float totalY = rect.yMax / height - startY;
                waterSprite.material.SetFloat("_StartY", startY);
                waterSprite.material.SetFloat("_TotalY", totalY);
            }

            SetFillAmount(data.floatParam1 + 1);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            if (isDrinking)
            {
                // Draining at half a unit per second empties a full drink of 1 in about two
                // seconds.
                MinusFill(Time.deltaTime / 2);
                if (fillAmount <= 0)
                {
                    // Once empty, the drinker's mouth closes and the item turns back to angle 0.
                    RecoverNormal();
                    RemoveAudioPlayer();
                }
            }
        }

        public void MinusFill(float val)
        {
            // Clamps at zero, so an empty drink stays at 0 and SetFillAmount is no longer called.
            if (fillAmount > 0)
            {
                fillAmount -= val;
                if (fillAmount <= 0)
                    fillAmount = 0;
                SetFillAmount(fillAmount);
            }
        }

        protected override void OnItemCompTriggerEnter(ColliderData collData)
        {
            base.OnItemCompTriggerEnter(collData);

            // An empty drink ignores mouths entirely, so no drinking starts.
            if (fillAmount <= 0)
                return;

            if (collData.trigger.type == ItemComponentTrigger.Type.Mouth && typeof(CharacterItem).IsAssignableFrom(collData.item.GetType()))
            {
                isDrinking = true;
                // A previous drinker's mouth is set back to normal before switching to the new
                // one, so this item keeps only one mouth open.
                if (targetItem != null)
                {
                    ((CharacterItem)targetItem.owner).SetMouthState(Game.Component.Character.Face.MouthState.Normal);
                    targetItem = null;
                }
                targetItem = collData.trigger;
                ((CharacterItem)targetItem.owner).SetMouthState(Game.Component.Character.Face.MouthState.Open);
                this.RotateToAngle(30);

                Singleton<AudioManager>.Instance.PlayAudio(AudioConst.DRINKING, true, GetAudioPlayer(true));
            }
        }

        protected override void OnItemCompTriggerExit(ColliderData collData)
        {
            base.OnItemCompTriggerExit(collData);

            // Only the mouth currently drinking ends the drinking. Other triggers leaving change
            // nothing.
            if (collData.trigger == targetItem)
            {
                RecoverNormal();
            }
        }

        public override void TouchUp(TouchEventData touchEventData)
        {
            base.TouchUp(touchEventData);
            RecoverNormal();
        }

        private void SetFillAmount(float val)
        {
            fillAmount = val;

            if (waterSprite != null)
                waterSprite.material.SetFloat("_Fill", fillAmount);
        }

        private void RecoverNormal()
        {
            isDrinking = false;
            // Without a drinker, only isDrinking is reset. Rotation and audio are left as they
            // are.
            if (targetItem != null)
            {
                if (typeof(CharacterItem).IsAssignableFrom(targetItem.owner.GetType()))
                {
                    ((CharacterItem)targetItem.owner).SetMouthState(Game.Component.Character.Face.MouthState.Normal);
                    this.RotateToAngle(0);
                }
                targetItem = null;
                RemoveAudioPlayer();
            }
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            // Stored with one subtracted, matching the plus one applied in Init.
            obj[AttributeName.FLOAT_PARAM_1] = fillAmount - 1;
        }
    }
}
