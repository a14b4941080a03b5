/*
 * A cup that fills when popcorn lands in it. When it is empty and holds nothing, a popcorn item
 * entering its trigger is removed through game.remove_item and the cup switches to Full. Full
 * shows its Popcorn child, refuses further placed items and reports that it can be eaten. The
 * state is saved only when it is not Empty.
 */
using Game.Component;
using Game.Core;
using Game.Const;
using Game.Main.View;
using Game.Main.Model;
using System;
using UnityEngine;

namespace Game.Component {
    public class PopcornCupItem : BaseItem {

        public enum State {
            Empty,
            Full,
        }

        public State state;

        public PopcornCupItem () {

        }

        public override void Init (ItemArchiveData data) {
            base.Init (data);
            SetState ((State) data.state);
        }

        public override bool CanPlaceItem (BaseItem item) {
            if (state == State.Full) {
                return false;
            }
            return base.CanPlaceItem (item);
        }

        protected override void OnItemTriggerEnter (ColliderData collData) {
            base.OnItemTriggerEnter (collData);
            // childItems.Count < 1 keeps a cup that already holds an item from absorbing popcorn.
            if (state == State.Empty && collData.item.itemData.type == ItemTypeConst.POPCORN && childItems.Count < 1) {
                GlobalEventSystem.Fire (new BaseEvent ("game.remove_item", collData.item.archiveData.index));
                SetState (State.Full);
            }
        }

        public void SetState (State val) {
            // Repeated calls change nothing; in Init with a saved Empty state this leaves the
            // Popcorn child as the prefab has it.
            if (state == val) {
                return;
            }
            state = val;
            if (state == State.Empty) {
                model.Find ("Popcorn").gameObject.SetActive (false);
            } else {
                model.Find ("Popcorn").gameObject.SetActive (true);
            }
        }

        public override void PackData (SimpleJSON.JSONObject obj) {
            base.PackData (obj);

            // Empty is left out; it is the enum's zero value.
            if(state != State.Empty){
                obj[AttributeName.STATE] = (int)state;
            }
        }

        public override bool CanEat () {
            return state == State.Full;
        }

    }
}
