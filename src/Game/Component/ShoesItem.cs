/*
 * A pair of shoes whose left and right sprites and local positions are copied, for
 * itemData.shoesId, from the shoe nodes of the shared character resource. When its collisions are
 * checked against a character's leg trigger at a close enough height, it puts the shoes on that
 * character and fires "game.remove_item" with its archive index. Otherwise the base collision
 * handling runs.
 */
using Game.Core;
using Game.Manager;
using UnityEngine;
using Game.Const;
using Game.XH;
using Game.Main.Model;
using Game.Main.View;

namespace Game.Component
{
    public class ShoesItem : BaseItem
    {
        public Transform body;

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            body = this.model.Find("Body");
            InitBody();
        }

        public void InitBody()
        {
            Transform character = AssetBundleManager.Instance.characterResource.transform;
            // The shoesId names a child under each leg's Shoe node of the character model.
            ChangeSprite(body.Find("Left/Sprite"), character.Find("Model/Body/LeftLeg/UpperLeg/LowerLeg/Shoe/" + itemData.shoesId));
            ChangeSprite(body.Find("Right/Sprite"), character.Find("Model/Body/RightLeg/UpperLeg/LowerLeg/Shoe/" + itemData.shoesId));
        }

        private void ChangeSprite(Transform targetTrans,Transform spriteTrans)
        {
            if (spriteTrans == null)
            {
                // When there is no matching shoe, the sprite is cleared so that side shows
                // nothing.
                targetTrans.GetComponent<SpriteRenderer>().sprite = null;
            }
            else
            {
                targetTrans.GetComponent<SpriteRenderer>().sprite = spriteTrans.GetComponent<SpriteRenderer>().sprite;
                // Copying the local position keeps the shoe lined up the way it sits on the
                // character.
                targetTrans.localPosition = spriteTrans.localPosition;
            }
        }

        protected override void CheckColls()
        {
            for (int i = 0; i < itemCompColls.Count; i++)
            {
                ItemComponentTrigger.Type compType = itemCompColls[i].trigger.type;
                if (compType == ItemComponentTrigger.Type.LeftLeg || compType == ItemComponentTrigger.Type.RightLeg)
                {
                    if (itemCompColls[i].trigger.owner.itemData.scriptType == ItemScriptTypeConst.CHARACTER)
                    {
                        Vector3 pos = itemCompColls[i].trigger.owner.transform.position;
                        //通过shoe和character的y轴距离来判断
                        if (pos.y - transform.position.y > -0.2f)
                        {
                            // Only a successful change removes the shoe item; the return then
                            // skips base.CheckColls for it.
                            if (((CharacterItem) itemCompColls[i].trigger.owner).ChangeShoes(itemData.shoesId))
                            {
                                GlobalEventSystem.Fire(new BaseEvent("game.remove_item", archiveData.index));
                                return;
                            }
                        }
                    }
                }
            }

            base.CheckColls();
        }

    }

}
