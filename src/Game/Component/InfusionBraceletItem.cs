/*
 * A rope-held bracelet that can be attached to a character. When it attaches while its place item
 * sits on an infusion support, the character is cured and that support's bag drains every frame
 * for as long as the bracelet stays attached. Releasing it stops the drain, and letting go
 * anywhere but on a character sends it back to its place item. The support turns attaching off,
 * and pulls the bracelet back, while it is in the storage box layer.
 */
using UnityEngine;
using Game.Main.Model;
using Game.Main.View;
using Game.Core;
using Game.Manager;
using Game.Const;

namespace Game.Component
{
    public class InfusionBraceletItem : HadRopeItem
    {
        private bool attachToCharacter;
        private InfusionSupportItem support;
        /// <summary>
        /// Cleared by the support's SetLayer in the storage box layer; while false, collision
        /// checks are skipped so the bracelet cannot attach.
        /// </summary>
        private bool canAttach = true;

        public InfusionBraceletItem()
            : base()
        {

        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            this.UpdatePutBackAnim();
            if (attachToCharacter && support != null)
            {
                // Requests deltaTime/10 per frame and MinusFillAmount halves it, so the bag loses
                // 0.05 per second, and a full bag of 1 empties in about 20 seconds.
                support.MinusBagFill(Time.deltaTime / 10);
            }
        }

        public override void ResetState()
        {
            base.ResetState();
            this.InitPlaceItem();
        }

        public void SetCanAttach(bool val)
        {
            canAttach = val;
            // A bracelet already on a character is sent back at once rather than left attached.
            if (!canAttach && this.parentItem != null && typeof(CharacterItem).IsAssignableFrom(this.parentItem.GetType()))
            {
                this.PutBackPlaceItem();
            }
        }

        protected override void CheckColls()
        {
            if (!canAttach)
            {
                return;
            }
            base.CheckColls();
        }

        public override void OnAttachItemComplete(bool updatePosition)
        {
            base.OnAttachItemComplete(updatePosition);
            if (this.parentItem!=null && typeof(CharacterItem).IsAssignableFrom(this.parentItem.GetType()))
            {
                this.attachToCharacter = true;
                // The cure, the sound and the drain link happen only when the place item is
                // attached to an infusion support; otherwise just the attached flag is set.
                if (placeItem != null && placeItem.parentItem != null && placeItem.parentItem.itemData.scriptType == ItemScriptTypeConst.INFUSION_SUPPORT)
                {
                    ((CharacterItem)this.parentItem).Cure();
                    this.support = (InfusionSupportItem)placeItem.parentItem;
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.EMBED, 0);
                }
            }
        }

        public override void OnReleaseAttachItem(BaseItem oldParent)
        {
            base.OnReleaseAttachItem(oldParent);
            this.attachToCharacter = false;
        }

        public override void TouchUp(TouchEventData touchEventData)
        {
            base.TouchUp(touchEventData);
            if (this.parentItem != null && typeof(CharacterItem).IsAssignableFrom(this.parentItem.GetType()))
            {
                // On a character the bracelet stays where it is instead of returning.
                this.needBack = false;
            }
            else
            {
                this.PutBackPlaceItem();
            }
        }
    }
}
