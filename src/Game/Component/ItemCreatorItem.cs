/*
 * A machine that, on a quick tap, creates a random item from its list at its CreatePoint child and
 * drops it there, until createAmount items have been made, counted by the archive's createIndexs.
 * When the item data names an effect, a sound and two effects also play above the new item. A tap
 * when nothing can be made plays an error sound.
 */
using UnityEngine;
using Game.Main.Model;
using Game.Manager;
using Game.Const;
using Game.Core;
using Game.Main.View;

namespace Game.Component
{
    public class ItemCreatorItem : BaseItem
    {
        public ItemCreatorItem()
            : base()
        { 
        
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            if (this.itemData.createIds != null && this.archiveData.createIndexs.Count < this.itemData.createAmount)
            {
                Transform createPos = this.model.Find("CreatePoint");
                // The position is cast to Vector2 for creation, while DropDown receives the full
                // position including z.
                BaseItem item = Singleton<Scene>.Instance.CreateItem(this.itemData.createIds[Random.Range(0, this.itemData.createIds.Length)], (Vector2)createPos.position,0);
                if (item != null)
                {
                    this.AddCreateItem(item);
                    item.DropDown(createPos.position, true);
                }

                // Nothing plays when creation returned null, even though the tap passed the limit
                // check.
                if (!string.IsNullOrEmpty(this.itemData.effect) && item != null)
                {
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.EXPLODE, 0);
                    Singleton<EffectManager>.Instance.ShowEffect(PathConst.EFFECT + this.itemData.effect, item.transform.position + new Vector3(0, 0.4f, -0.0004f), 1f);
                    Singleton<EffectManager>.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, item.transform.position + new Vector3(0, 0.4f, -0.0004f), 3f);
                }        
            }
            else
            {
                // Reached when there is no id list or the creation limit has been reached.
                Singleton<AudioManager>.Instance.PlaySound(AudioConst.ATM_ERROR, 0);
            }
        }
    }
}
