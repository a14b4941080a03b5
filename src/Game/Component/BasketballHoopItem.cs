/*
 * Lets attached items fall through the hoop. Any attached child whose position reaches or goes
 * below the CheckPoint transform is released and dropped from where it is. The hoop animation and
 * sound then play unless the animation is already running. Items can only be placed on the hoop
 * from above the DropPoint transform.
 */
using UnityEngine;
using Game.Main.Model;
using Game.Manager;
using Game.Main.View;
using Game.Const;
using BasicScript.Component;
using Game.Core;
using Game.Component.Character;
using Game.XH;

namespace Game.Component
{
    public class BasketballHoopItem : BaseItem
    {
        private Transform dropPoint;
        private Transform checkPoint;
        private FrameAnimation anim;

        public BasketballHoopItem() : base() { }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);

            dropPoint = model.Find("DropPoint");
            checkPoint = model.Find("CheckPoint");
            anim = model.Find("Animation").GetComponent<FrameAnimation>();
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            if (childItems.Count <= 0)
                return;

            // Walking backwards keeps the loop valid if releasing a child shrinks childItems.
            for (int i = childItems.Count - 1; i >= 0; i--)
            {
                var childItem = childItems[i];
                if (childItem == null)
                    continue;

                Vector3 pos = childItem.transform.position;
                if (pos.y <= checkPoint.position.y)
                {
                    //落地
                    ReleaseAttachItem(childItem);
                    childItem.DropDown(childItem.transform.position, false);
                    // The isPlaying check stops several balls passing close together from
                    // restarting the sound and animation.
                    if (!anim.isPlaying)
                    {
                        Singleton<AudioManager>.Instance.PlaySound(AudioConst.BASKETBALL_HOOP);
                        anim.Play();
                    }
                }
            }
        }

        public override bool CanPlaceItem(BaseItem item)
        {
            if (item.transform.position.y < dropPoint.position.y)
                return false;
            return base.CanPlaceItem(item);
        }
    }
}
