/*
 * A face mask that shows its plain sprite while lying free, and swaps to a "DragModel" child while
 * held or worn by a character. Touch down always switches to the drag look. Touch up and
 * ResetState choose the look by checking whether the parent item is a CharacterItem.
 */
using UnityEngine;
using Game.XH;
using Game.Main.Model;

namespace Game.Component
{
    public class FaceMaskItem : BaseItem
    {
        private enum State
        {
            State1,
            State2
        }

        private State state;

        public FaceMaskItem()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        public override void ResetState()
        {
            base.ResetState();
            // Keeps the look consistent with the current parent after the base reset.
            this.CheckState();
        }

        private void CheckState()
        {
            // A parent that is a CharacterItem or a subclass counts as being worn, so the drag
            // look stays on.
            if (this.parentItem != null && typeof(CharacterItem).IsAssignableFrom(this.parentItem.GetType()))
            {
                this.SetState(State.State2);
            }
            else
            {
                this.SetState(State.State1);
            }
        }

        public override void TouchDown(TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);
            this.SetState(State.State2);
        }

        public override void TouchUp(TouchEventData touchEventData)
        {
            base.TouchUp(touchEventData);
            this.CheckState();
        }

        /// <summary>
        /// An equal state returns early without touching either renderer.
        /// </summary>
        private void SetState(State val)
        {
            if (this.state == val)
            {
                return;
            }
            this.state = val;
            // Only one of the two looks is visible at a time: the model's own sprite, or the
            // DragModel child.
            if (this.state == State.State1)
            {
                this.model.GetComponent<SpriteRenderer>().enabled = true;
                this.model.transform.Find("DragModel").SetObjectActive(false);
            }
            else
            {
                this.model.GetComponent<SpriteRenderer>().enabled = false;
                this.model.transform.Find("DragModel").SetObjectActive(true);
            }
        }
    }
}
