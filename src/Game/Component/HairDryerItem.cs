/*
 * While the dryer is dragged, it looks each frame for a character's head in a box to its upper
 * left and keeps that character's blow-hair animation playing. The animation stops when the head
 * leaves the box, when another head is chosen, or when the touch ends. targetObject and targetItem
 * hold the current head collider and its character, and they are always set or cleared together.
 */
using Game.Const;
using Game.Main.Model;
using UnityEngine;

namespace Game.Component
{
    public class HairDryerItem : BaseItem
    {
        private Collider2D targetObject;
        private BaseItem targetItem;

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (isDrag)
            {
                // The box is 3 by 0.5, centred 1.6 left and 0.96 up from the dryer; with a zero
                // direction the cast only tests overlap.
                RaycastHit2D[] hit2Ds = Physics2D.BoxCastAll(transform.position + new Vector3(-1.6f, 0.96f, 0), new Vector2(3f, 0.5f), 0, Vector2.zero, 15f, 1 << LayerConst.ITEM_COMPONENT);//去找最近的物品
                if (hit2Ds.Length > 1)
                {
                    // A bubble sort by ascending z, so the head checked first has the lowest z.
                    for (int i = 0; i < hit2Ds.Length - 1; i++)
                    {
                        for (int j = hit2Ds.Length - 1; j > i; j--)
                        {
                            if (hit2Ds[j - 1].collider.transform.position.z > hit2Ds[j].collider.transform.position.z)
                            {
                                RaycastHit2D temp = hit2Ds[j];
                                hit2Ds[j] = hit2Ds[j - 1];
                                hit2Ds[j - 1] = temp;
                            }
                        }
                    }
                }

                bool targetObjectExists = false;
                for (int i = 0; i < hit2Ds.Length; i++)
                {
                    RaycastHit2D hit2D = hit2Ds[i];
                    // Only colliders named Head whose ItemComponentTrigger is of type Head and
                    // owned by a character count. GetComponent is not null-checked, so such
                    // colliders are expected to carry the trigger.
                    if (hit2D.collider != null && hit2D.collider.transform.name.Equals("Head"))
                    {
                        ItemComponentTrigger trigger2D = hit2D.collider.GetComponent<ItemComponentTrigger>();
                        if (trigger2D.type == ItemComponentTrigger.Type.Head && trigger2D.owner.itemData.scriptType == ItemScriptTypeConst.CHARACTER)
                        {
                            // Switching heads stops the old character's animation before starting
                            // the new one; staying on the same head changes nothing.
                            if (targetObject == null || targetObject != hit2D.collider)
                            {
                                if (targetItem != null)
                                {
                                    ((CharacterItem)targetItem).StopBlowHairAnim();
                                }
    
                                targetObject = hit2D.collider;
                                targetItem = trigger2D.owner;
                                ((CharacterItem)targetItem).PlayBlowHairAnim();
                            }
                            targetObjectExists = true;
                            break;
                        }
                    }
                }
                // No qualifying head was in the box this frame, so the current target is stopped
                // and forgotten.
                if (targetObject != null && !targetObjectExists)
                {
                    if (targetItem != null)
                    {
                        ((CharacterItem)targetItem).StopBlowHairAnim();
                    }
                    targetObject = null;
                    targetItem = null;
                }
            }
        }

        public override void TouchUp(TouchEventData touchEventData)
        {
            // The animation is stopped and the target cleared before the base touch handling runs.
            if (targetItem != null)
            {
                ((CharacterItem)targetItem).StopBlowHairAnim();
            }
            targetObject = null;
            targetItem = null;
            base.TouchUp(touchEventData);
        }
    }
}
