/*
 * A Unity component placed on part of an item that makes it a typed trigger region pointing back
 * to its owning item. Init sets the owner, the type and optional callbacks. Only LeftLeg and
 * RightLeg triggers report item-layer colliders entering and leaving, while other types, such as
 * InfusionBagBox, are read by other items during their collision checks. The attach callback is
 * only stored here.
 */
using UnityEngine;
using Game.Const;

namespace Game.Component
{
    public class ItemComponentTrigger : MonoBehaviour
    {
        public Type type;
        public BaseItem owner;
        public EnterCollision OnEnterCollision;
        public ExitCollision OnExitCollision;
        public AttachItem OnAttachItem;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Only colliders on the item layer are considered.
            if (collision.gameObject.layer == LayerConst.ITEM)
            {
                if (this.type == Type.LeftLeg || this.type == Type.RightLeg)
                {
                    // The item script is looked for on the parent of the hit collider's object; if
                    // none is found, nothing is reported.
                    BaseItem item = collision.transform.parent.GetComponent<BaseItem>();
                    if (item != null && this.OnEnterCollision != null)
                    {
                        this.OnEnterCollision(item, this);
                    }
                }
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.gameObject.layer == LayerConst.ITEM)
            {
                if (this.type == Type.LeftLeg || this.type == Type.RightLeg)
                {
                    BaseItem item = collision.transform.parent.GetComponent<BaseItem>();
                    if (item != null && this.OnExitCollision != null)
                    {
                        this.OnExitCollision(item, this);
                    }
                }
            }
        }

        /// <summary>
        /// Any callback may be null, and the matching event then does nothing.
        /// </summary>
        public void Init(BaseItem owner, Type componentType, EnterCollision onEnterColl, ExitCollision onExitColl,AttachItem onAttachItem)
        {
            this.owner = owner;
            this.type = componentType;
            this.OnEnterCollision = onEnterColl;
            this.OnExitCollision = onExitColl;
            this.OnAttachItem = onAttachItem;
        }

        public enum Type
        {
            Default,
            LeftHand,
            RightHand,
            LeftLeg,
            RightLeg,
            Mouth,
            Head,
            Face,
            Body,
            LeftTyre,
            RightTyre,
            CarColor,
            WaterOutlet,
            ElectricMachineBox,
            InfusionBagBox
        }

        public delegate void EnterCollision(BaseItem item, ItemComponentTrigger trigger);
        public delegate void ExitCollision(BaseItem item, ItemComponentTrigger trigger);
        /// <summary>
        /// Unlike the other two delegates, this one returns a Transform.
        /// </summary>
        public delegate Transform AttachItem(BaseItem item, ItemComponentTrigger trigger);
    }
}
