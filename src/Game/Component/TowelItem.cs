/*
 * Switches a towel between three visual states held as the children State1, State2 and State3 of
 * its model. When its parent is a wash-face group, the towel shows State3 if the group's script
 * parameters are "1" and State2 otherwise. In any other parent, and whenever it is touched, it
 * shows State1. Each switch copies the active state's box collider onto the item's collider, and
 * only State1 keeps platforms active and accepts items.
 */
using System;
using Game.XH;
using UnityEngine;

namespace Game.Component
{
    public class TowelItem : BaseItem
    {
        /// <summary>
        /// Starts as State1 by default, so a first SetState(State1) returns early and leaves the
        /// model as authored.
        /// </summary>
        private State state;

        private Transform state1;
        private Transform state2;
        private Transform state3;

        /// <summary>
        /// Back child of the active state, whose depth UpdateBackDepth pushes past the parent
        /// group.
        /// </summary>
        private Transform back;
        public TowelItem()
        {
        }

        public override void Init(Main.Model.ItemArchiveData data)
        {
            base.Init(data);
        }

        public override void ResetState()
        {
            base.ResetState();
            CheckState();
        }

        public override void TouchDown(Main.Model.TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);
            // Picking the towel up always shows State1; TouchUp re-reads the parent to choose the
            // resting state.
            SetState(State.State1);
        }
        public override void TouchUp(Main.Model.TouchEventData touchEventData)
        {
            base.TouchUp(touchEventData);
            CheckState();
        }

        private void CheckState()
        {
            if ((parentItem != null) && (parentItem.itemData.type == Const.ItemTypeConst.WASH_FACE_GROUP))
            {
                if (parentItem.itemData.scriptParams.Equals("1"))
                {
                    SetState(State.State3);
                }
                else
                {
                    SetState(State.State2);
                }
            }
            else
            {
                SetState(State.State1);
            }
        }

        public override bool CanPlaceItem(BaseItem item)
        {
            // Items can only go onto a towel in State1 that holds nothing yet.
            if ((state != State.State1) || childItems.Count > 0)
            {
                return false;
            }

            return base.CanPlaceItem(item);
        }
        protected override bool CanPlaceOnPlatform(BaseItem item)
        {
            // Refuses a wash-face group as the item while the towel carries children; everything
            // else goes to the base rule.
            if (childItems.Count > 0 && item.itemData.type == Const.ItemTypeConst.WASH_FACE_GROUP)
            {
                return false;
            }

            return base.CanPlaceOnPlatform(item);
        }

        private void SetState(State val)
        {
            if (state == val)
            {
                return;
            }

            state = val;

            Transform curState = null;
            Transform other1 = null;
            Transform other2 = null;

            if (state == State.State1)
            {
                curState = model.Find("State1");
                other1 = model.Find("State2");
                other2 = model.Find("State3");
            }
            else if (state == State.State2)
            {
                curState = model.Find("State2");
                other1 = model.Find("State1");
                other2 = model.Find("State3");
            }
            else if (state == State.State3)
            {
                curState = model.Find("State3");
                other1 = model.Find("State1");
                other2 = model.Find("State2");

            }

            // All three children must exist; otherwise the state field changes but nothing visual
            // does.
            if ((curState != null) && (other1 != null) && (other2 != null))
            {
                back = curState.Find("Back");
                back.SetLocalZ(0.00001f);
                other1.SetObjectActive(false);
                other2.SetObjectActive(false);
                curState.SetObjectActive(true);
                var curColl = curState.GetComponent<BoxCollider2D>();
                // The child's local position is added to its collider offset, so offset (0.1, 0)
                // on a child at (0, 0.5) gives (0.1, 0.5).
                coll.offset = curColl.offset + (Vector2)curState.localPosition;
                coll.size = curColl.size;
                if (platforms != null)
                {
                    for (var i = 0; i < platforms.Count; i++)
                    {
                        // Platforms are live only in State1, matching the rule in CanPlaceItem.
                        platforms[i].SetObjectActive(state == State.State1);
                    }
                }

                if (state != State.State1)
                {
                    UpdateBackDepth();
                }
            }
        }

        public override void UpdateBackDepth()
        {
            base.UpdateBackDepth();
            if ((back != null) && (parentItem != null) && (parentItem.itemData.type == Const.ItemTypeConst.WASH_FACE_GROUP))
            {
                // Applies only while parented to a wash-face group, keeping the towel's back
                // layered just past that group's back thickness.
                back.SetZ(parentItem.transform.position.z + parentItem.depthSystem.backThickness + 0.0001f);
            }
        }
        
        public enum State
        {
            State1,
            State2,
            State3,
        }
    }
}
