/*
 * Box that stays open while pressed or while attached to a character, and closed otherwise.
 * SetState swaps the Fold and Unfold child visuals, copies the matching child's BoxCollider2D size
 * and offset into the item's collider, and hides or shows attached items. The box remembers the
 * stethoscope attached to it, so closing the box can send a stethoscope that has been taken out
 * straight back to its place item and hide it.
 */
using Game.Const;
using Game.Main.Model;
using UnityEngine;

namespace Game.Component
{
    public class StethoscopeBoxItem : BaseItem
    {
        private enum State
        {
            /// <summary>
            /// None is the initial value, so the first SetState call always takes effect.
            /// </summary>
            None = 0,
            Fold = 1,
            Unfold = 2,
        }

        private State state;

        private StethoscopeItem stethoscope;

        public StethoscopeBoxItem() : base()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        public override void ResetState()
        {
            base.ResetState();
            CheckState();
        }

        private void CheckState()
        {
            // IsAssignableFrom also matches subclasses of CharacterItem.
            if (parentItem != null && typeof(CharacterItem).IsAssignableFrom(parentItem.GetType()))
            {
                SetState(State.Unfold);
            }
            else
            {
                SetState(State.Fold);
            }
        }

        public override void TouchDown(TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);
            // Opening on press shows the contents while the box is held; TouchUp then decides
            // again from the parent.
            SetState(State.Unfold);
        }

        public override void TouchUp(TouchEventData touchEventData)
        {
            base.TouchUp(touchEventData);
            CheckState();
        }

        public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition)
        {
            var ret = base.AttachItem(item, depthType, attachType, updatePosition);
            if (ret)
            {
                // Items attached while the box is closed are hidden at once; opening shows them
                // again through SetChildsVisible.
                if (state == State.Fold)
                {
                    item.SetVisible(false);
                }

                if (item.itemData.scriptType == ItemScriptTypeConst.STETHOSCOPE)
                {
                    stethoscope = (StethoscopeItem)item;
                }
            }
            return ret;
        }

        private void SetState(State val)
        {
            if (state == val)
            {
                return;
            }

            // state is stored before the children are looked up, so if Fold or Unfold is missing,
            // the new state is kept but nothing visual changes.
            state = val;
            var fold = model.Find("Fold");
            var unfold = model.Find("Unfold");
            if (fold == null || unfold == null)
            {
                return;
            }

            fold.gameObject.SetActive(state == State.Fold);
            unfold.gameObject.SetActive(state == State.Unfold);

            if (state == State.Fold)
            {
                SetChildsVisible(false);
                // A stethoscope that is no longer a child of the box is moved back to its place
                // item without animation and hidden.
                if (stethoscope != null && !ContainsChild(stethoscope))
                {
                    stethoscope.PutBackPlaceItemImmediately();
                    stethoscope.SetVisible(false);
                }

                coll.offset = fold.localPosition;
                coll.size = fold.GetComponent<BoxCollider2D>().size;
            }
            else if (state == State.Unfold)
            {
                SetChildsVisible(true);
                coll.offset = unfold.localPosition;
                coll.size = unfold.GetComponent<BoxCollider2D>().size;
                
                // Only the first rope child has its joint reset.
                for (int i = 0; i < childItems.Count; ++i)
                {
                    if (childItems[i] != null && childItems[i].itemData.scriptType == ItemScriptTypeConst.ROPE)
                    {
                        ((RopeItem)childItems[i]).ResetJoint();
                        break;
                    }
                }
            }
        }
    }
}
