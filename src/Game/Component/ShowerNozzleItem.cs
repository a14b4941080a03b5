/*
 * A shower nozzle that switches between Close and Open on each quick tap. Open loops a bubble
 * effect (itemData.dragEfc) under the "Efc" child and plays looping water audio on the item's own
 * audio player. Close stops the effect loop and removes the audio player. The state is saved as an
 * int and restored through SetState.
 */
using Game.Core;
using Game.Manager;
using UnityEngine;
using Game.Const;
using Game.XH;
using Game.Main.Model;
using Game.Main.View;
using SimpleJSON;

namespace Game.Component
{
    public class ShowerNozzleItem:BaseItem
    {
        public enum State
        {
            Close,Open
        }

        /// <summary>
        /// Starts as Close, so a saved state of 0 makes the SetState call in Init do nothing.
        /// </summary>
        private State state;
        private Transform bubbleEfc;

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            SetState((State)data.state);
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            if (state == State.Close)
            {
                SetState(State.Open);
            }
            else
            {
                SetState(State.Close);
            }
        }

        private void SetState(State val)
        {
            // Repeated calls with the current state return early, which avoids playing the audio
            // twice.
            if (this.state == val) return;
            this.state = val;
            if (state == State.Close)
            {
                StopBubbleEffect();
                RemoveAudioPlayer();
            }
            else
            {
                PlayBubbleEffect();
                AudioManager.Instance.PlayAudio(AudioConst.WATER_2,true,GetAudioPlayer(true));
            }
        }

        private void PlayBubbleEffect()
        {
            if (!string.IsNullOrEmpty(itemData.dragEfc))
            {
                // The effect is spawned once and then reused, only switching its looping on and
                // off.
                if (bubbleEfc == null)
                {
                    Transform efcPos = model.Find("Efc");
                    if (efcPos != null)
                    {
                        efcPos.SetLocalZ(-0.00024999998f);
                        // It is spawned from the pool and parented under "Efc" with zero position
                        // and unit scale, so it follows the nozzle.
                        bubbleEfc = GamePoolManager.Instance.Spawn(PathConst.EFFECT + itemData.dragEfc);
                        if (bubbleEfc != null)
                        {
                            bubbleEfc.SetParent(efcPos);
                            bubbleEfc.localPosition = Vector3.zero;
                            bubbleEfc.localScale = Vector3.one;
                        }
                    }
                }
                SetEffectLoop(bubbleEfc,true);
            }
        }
        
        private void StopBubbleEffect()
        {
            SetEffectLoop(bubbleEfc,false);
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            obj[AttributeName.STATE] = (int) state;
        }
    }
}
