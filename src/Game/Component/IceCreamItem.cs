/*
 * An ice-cream holder with Empty and Full states, shown by turning its IceCream child off or on.
 * An Empty holder fills when it touches an ice-cream machine while it holds no child items, and a
 * Full holder refuses further placement. The state is restored from the archive in Init and saved
 * in PackData.
 */
using UnityEngine;
using Game.Main.Model;
using Game.Const;
using SimpleJSON;

namespace Game.Component
{
    public class IceCreamItem : BaseItem
    {
        public State state;
        public IceCreamItem()
            : base()
        {

        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            // The field starts as Empty (0), so a saved 0 returns early in SetState and the
            // IceCream child keeps its authored visibility.
            this.SetState((State)data.state);
        }

        public override bool CanPlaceItem(BaseItem item)
        {
            if (state == State.Full)
            {
                return false;
            }
            return base.CanPlaceItem(item);
        }

        protected override void OnItemTriggerEnter(ColliderData collData)
        {
            base.OnItemTriggerEnter(collData);
            // Filling needs all three conditions: currently Empty, the touching item is an
            // ice-cream machine, and nothing is placed on the holder.
            if (state == State.Empty && collData.item.itemData.type == ItemTypeConst.ICE_CREAM_MACHINE && childItems.Count < 1)
            {
                this.SetState(State.Full);
            }
        }

        public void SetState(State val)
        {
            // Repeated calls with the same state do nothing, so the child is toggled only on a
            // real change.
            if (this.state == val)
            {
                return;
            }
            this.state = val;
            if (this.state == State.Empty)
            {
                this.model.Find("IceCream").gameObject.SetActive(false);
            }
            else
            {
                this.model.Find("IceCream").gameObject.SetActive(true);
            }
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            // Only Full is written; Empty is left out of the saved data.
            if (state != State.Empty)
            {
                obj[AttributeName.STATE] = (int)state;
            }
        }

        public enum State
        {
            Empty,
            Full
        }
    }
}
