/*
 * While the dye bottle is dragged, it finds a character's head in a box to its upper left and
 * fades that character's hair color to the item's color over 3 seconds. The fade starts from the
 * color the hair had when the head was found. Moving to a new head restarts the fade from that
 * head's current color. Losing the head or releasing the touch clears the target and leaves any
 * partial color in place. PlayDragEffect tints the drag particles with the dye color.
 */
using Game.Const;
using Game.Main.Model;
using UnityEngine;

namespace Game.Component
{
    public class HairDyeItem : BaseItem
    {
        /// <summary>
        /// Reused output color; only r, g and b are written, so alpha stays 255.
        /// </summary>
        private Color32 newColor = new Color32(255, 255, 255, 255);
        private Collider2D targetObject;
        private BaseItem targetItem;
        
        /// <summary>
        /// Hair color captured when the current head was first found; the fade starts from it.
        /// </summary>
        private Color32 originalColor;
        /// <summary>
        /// Seconds the bottle has stayed on the current head; the fade runs while this is at most
        /// 3.
        /// </summary>
        private float stayTime;

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (isDrag)
            {
                // The box is 3 by 0.86, centred 1.5 left and 1.12 up from the bottle.
                RaycastHit2D[] hit2Ds = Physics2D.BoxCastAll(transform.position + new Vector3(-1.5f, 1.12f, 0), new Vector2(3f, 0.86f), 0, Vector2.zero, 15f, 1 << LayerConst.ITEM_COMPONENT);//去找最近的物品
                if (hit2Ds.Length > 1)
                {
                    // A bubble sort by ascending z, so the first matching head has the lowest z.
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
                    if (hit2D.collider != null && hit2D.collider.transform.name.Equals("Head"))
                    {
                        ItemComponentTrigger trigger2D = hit2D.collider.GetComponent<ItemComponentTrigger>();
                        if (trigger2D.type == ItemComponentTrigger.Type.Head && trigger2D.owner.itemData.scriptType == ItemScriptTypeConst.CHARACTER)
                        {
                            // A new head resets the fade, while staying on the same head lets
                            // stayTime keep growing.
                            if (targetObject == null || targetObject != hit2D.collider)
                            {
                                targetObject = hit2D.collider;
                                targetItem = trigger2D.owner;

                                originalColor = ((CharacterItem)targetItem).GetHairColor();
                                stayTime = 0;
                            }
                            targetObjectExists = true;
                            break;
                        }
                    }
                }
                // The head left the box, so dyeing stops. Coming back later starts a new fade from
                // the partly dyed color.
                if (targetObject != null && !targetObjectExists)
                {
                    targetObject = null;
                    targetItem = null;
                    stayTime = 0;
                }
            }

            // This runs outside the drag check, but targetItem is only set during a drag and is
            // cleared on TouchUp. Example: original red 200, dye red 100; after 1.5 s, t is 0.5
            // and red is 150. The last step can push t past 1, which Mathf.Lerp clamps, so the
            // final color equals the dye color.
            if (targetItem != null)
            {
                //逐渐染色
                if (stayTime <= 3)
                {
                    stayTime += Time.deltaTime;
                    newColor.r = (byte)Mathf.Lerp(originalColor.r, itemData.color.r, stayTime / 3);
                    newColor.g = (byte)Mathf.Lerp(originalColor.g, itemData.color.g, stayTime / 3);
                    newColor.b = (byte)Mathf.Lerp(originalColor.b, itemData.color.b, stayTime / 3);
                    ((CharacterItem)targetItem).SetHairColor(newColor);
                }
            }
        }

        /// <summary>
        /// When base.PlayDragEffect leaves a dragEfc, every particle system under it starts with a
        /// random color between the dye color and white.
        /// </summary>
        protected override void PlayDragEffect(float z = -0.0004f)
        {
            base.PlayDragEffect(z);
            if (dragEfc != null)
            {
                ParticleSystem[] partices = dragEfc.GetComponentsInChildren<ParticleSystem>();
                ParticleSystem.MinMaxGradient color = new ParticleSystem.MinMaxGradient();
                color.colorMin = itemData.color;
                color.colorMax = new Color32(255, 255, 255, 255);
                color.mode = ParticleSystemGradientMode.TwoColors;
                for (int i = 0; i < partices.Length; i++)
                {
                    ParticleSystem.MainModule main = partices[i].main;
                    main.startColor = color;
                }
            }
        }

        public override void TouchUp(TouchEventData touchEventData)
        {
            // The target is cleared without restoring the original color, so partial dye stays.
            targetObject = null;
            targetItem = null;
            stayTime = 0;
            base.TouchUp(touchEventData);
        }
    }
}
