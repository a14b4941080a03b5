/*
 * A tyre item that picks its sprite by tyre id. When it is dropped onto a car's tyre slot, it
 * hands that id to the car and removes itself. Init searches the model's SpriteAssets for a sprite
 * named "tyre_" plus the id. CheckColls scans the current component triggers and falls back to the
 * base handling when none of them belongs to a car.
 */
using Game.Main.View;
using Game.Core;
using Game.Manager;

namespace Game.Component
{
    /// <summary>
    /// 轮胎
    /// </summary>
    public class TyreItem : BaseItem
    {
        public TyreItem()
        {

        }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
            // For a tyreId of 3 the sprite looked up is "tyre_3". If no sprite matches, the
            // renderer keeps its current sprite.
            string name = "tyre_" + itemData.tyreId;
            BasicScript.Component.SpriteAssets spriteAssets = model.GetComponent<BasicScript.Component.SpriteAssets>();
            for (int i = 0; i < spriteAssets.data.sprites.Count; i++)
            {
                if (spriteAssets.data.sprites[i].name.Equals(name))
                {
                    model.GetComponent<UnityEngine.SpriteRenderer>().sprite = spriteAssets.data.sprites[i];
                    break;
                }
            }
        }

        protected override void CheckColls()
        {
            for (int i = 0; i < itemCompColls.Count; i++)
            {
                ItemComponentTrigger.Type type = itemCompColls[i].trigger.type;
                if (type == ItemComponentTrigger.Type.LeftTyre
                        || type == ItemComponentTrigger.Type.RightTyre)
                {
                    BaseItem item = itemCompColls[i].trigger.owner;
                    if (item.itemData.scriptType == Const.ItemScriptTypeConst.CAR)
                    {
                        // 改变轮胎造型
                        CarItem carItem = (CarItem)item;
                        bool isLeft = (type == ItemComponentTrigger.Type.LeftTyre);
                        carItem.ChangeTyre(isLeft, itemData.tyreId);
                        // After the car takes the tyre id, a game.remove_item event carrying this
                        // item's archive index removes the tyre. The early return then skips the
                        // base collision handling.
                        GlobalEventSystem.Fire(new Core.BaseEvent("game.remove_item", archiveData.index));
                        return;
                    }
                }
            }
            base.CheckColls();
        }
    }
}
