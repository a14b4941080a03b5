using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// Runs a folding chair that folds (Close) when its parent accepts its place type and unfolds
    /// (Open) anywhere else. It updates after every attach and release. A folded chair cannot be
    /// sat on, and each state shows a matching child object whose collider shape is copied onto the
    /// chair's own collider.
    /// </summary>
    public class FlodingChairItem : BaseItem
    {
        public enum State
        {
            Open,
            Close
        }

        /// <summary>
        /// Starts as Open, the enum's zero value. SetState(Open) is then a no-op, so the model must
        /// already show the Open child at first.
        /// </summary>
        private State state;

        public override void Init(Main.Model.ItemArchiveData data)
        {
            base.Init(data);          
        }

        public override bool CanSit()
        {
            if (state == State.Close)
                return false;
            return base.CanSit();
        }

        public override void OnAttachItemComplete(bool updatePosition)
        {
            base.OnAttachItemComplete(updatePosition);
            CheckState();
        }

        public override void OnReleaseAttachItem(BaseItem oldParent)
        {
            base.OnReleaseAttachItem(oldParent);
            CheckState();
        }

        private void CheckState()
        {
            // Closes when the parent lists this chair's placeType among its canPlaceTypes, for
            // example when the chair is put back in a box that accepts that type. With no parent,
            // or no list, the chair opens.
            if(parentItem != null && parentItem.itemData.canPlaceTypes != null)
            {
                for(int i = 0; i < parentItem.itemData.canPlaceTypes.Length; ++i)
                {
                    if(parentItem.itemData.canPlaceTypes[i] == itemData.placeType)
                    {
                        SetState(State.Close);
                        return;
                    }
                }
            }
            SetState(State.Open);
        }

        private void SetState(State val)
        {
            if (state == val)
                return;
            state = val;
            Transform hideTF = null;
            Transform showTF = null;
            if (state == State.Close)
            {
                hideTF = model.Find("Open");
                showTF = model.Find("Close");
            }
            else if (state == State.Open)
            {
                hideTF = model.Find("Close");
                showTF = model.Find("Open");
            }
            // If either child is missing, the state still changes but the visuals and collider
            // stay as they were.
            if(hideTF != null && showTF != null)
            {
                Game.XH.XHTransform.SetObjectActive(hideTF, false);
                Game.XH.XHTransform.SetObjectActive(showTF, true);
                BoxCollider2D coll2 = showTF.GetComponent<BoxCollider2D>();
                // The child collider's offset is relative to the child, so the child's local
                // position is added. For example, a child at (0, 0.5) with offset (0, 0.1) gives a
                // collider offset of (0, 0.6) on the chair.
                coll.offset = coll2.offset + (Vector2)showTF.localPosition;
                coll.size = coll2.size;
            }     
        }
    }
}
