using UnityEngine;

namespace Game.Component
{
    public class FlodingChairItem : BaseItem
    {
        public enum State
        {
            Open,
            Close
        }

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
            Transform openTF = null;
            Transform closeTF = null;
            if (state == State.Close)
            {
                openTF = model.Find("Open");
                closeTF = model.Find("Close");
            }
            else if (state == State.Open)
            {
                openTF = model.Find("Close");
                closeTF = model.Find("Open");
            }
            if(openTF != null && closeTF != null)
            {
                Game.XH.XHTransform.SetObjectActive(openTF, false);
                Game.XH.XHTransform.SetObjectActive(closeTF, true);
                BoxCollider2D coll2 = closeTF.GetComponent<BoxCollider2D>();
                coll.offset = coll2.offset + (Vector2)closeTF.localPosition;
                coll.size = coll2.size;
            }     
        }
    }
}
