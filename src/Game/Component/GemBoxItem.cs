/*
 * Runs a gem box that drops a random gem from its CreatePoint now and then when touched, until its
 * creation quota is used up. The counter of clicks that produced nothing is kept only in memory.
 * Each touch rolls for a drop only after at least two earlier clicks failed, and a drop resets
 * that counter.
 */
using Game.Main;
using Game.Main.Model;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 宝石雨箱子
    /// </summary>
    public class GemBoxItem : BaseItem
    {
        /// <summary>
        /// Counts the clicks since the last drop. It is not saved, so it starts at zero each time
        /// the item is loaded.
        /// </summary>
        private int clickNum = 0;
        public override void Init(Main.Model.ItemArchiveData data)
        {
            base.Init(data);          
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            // An item with no createIds, or one that has already created createAmount items, only
            // plays the error sound.
            if (itemData.createIds != null && archiveData.createIndexs.Count < itemData.createAmount)
            {
                int randomVal = UnityEngine.Random.Range(0, 100);
                // Random.Range(0, 100) on ints returns 0 to 99, so the chance is 20 percent once
                // clickNum is at least 2. For example, click 1 and click 2 always fail and raise
                // the counter to 2. On click 3, a roll of 13 drops a gem, while a roll of 57
                // raises the counter to 3 and tries again next time.
                if (randomVal < 20 && clickNum >= 2)
                {
                    clickNum = 0;
                    // The CreatePoint child is required at this point, because its position is
                    // used without a null check.
                    Transform createTF = model.Find("CreatePoint");
                    BaseItem item = Main.View.Scene.Instance.CreateItem(itemData.createIds[UnityEngine.Random.Range(0, itemData.createIds.Length)], createTF.position);
                    if(item != null)
                    {
                        // Counts the new gem toward the quota checked above.
                        AddCreateItem(item);
                        item.DropDown(createTF.position, true);
                    }
                    // The explode sound plays even when CreateItem returned null. The effects do
                    // not.
                    Manager.AudioManager.Instance.PlaySound(Game.Const.AudioConst.EXPLODE);
                    if(item != null)
                    {
                        Manager.EffectManager.Instance.ShowEffect(Const.PathConst.EFFECT + Const.EffectConst.EXPLODE_1, item.transform.position + new Vector3(0, 0.2f, -0.0004f), 1f);
                        Manager.EffectManager.Instance.ShowEffect(Const.PathConst.EFFECT + Const.EffectConst.BLINK_1, item.transform.position + new Vector3(0, 0, -0.0004f), 3);
                    }
                }
                else
                {
                    clickNum++;
                    // A click that produces nothing shows the item's configured effect 0.3 above
                    // the model and plays the box sound, so every touch gives feedback.
                    Manager.EffectManager.Instance.ShowEffect(Const.PathConst.EFFECT + itemData.effect, model.transform.position + new Vector3(0, 0.3f, -0.0004f), 1f);
                    Manager.AudioManager.Instance.PlaySound(Game.Const.AudioConst.GEM_BOX_1);
                }
            }
            else
            {
                Manager.AudioManager.Instance.PlaySound(Game.Const.AudioConst.ATM_ERROR);
            }
        }
    }
}
