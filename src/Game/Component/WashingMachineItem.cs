/*
 * A container that runs a washing effect and looping sound while it is closed with items inside.
 * LateUpdate does nothing while the animation is static. Once the base animation step settles, an
 * open machine with items gets a blink sound and effect and stops washing, while a closed one
 * rechecks washing. ResetState also rechecks, so a restored state gets the matching effect.
 */
using Game.Const;
using Game.Core;
using Game.Main.View;
using Game.Manager;
using UnityEngine;
using static Game.Component.ContainerItem;

namespace Game.Component
{
    public class WashingMachineItem : ContainerItem
    {
        public WashingMachineItem()
        {
        }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
        }

        public override void ResetState()
        {
            base.ResetState();
            CheckIsWashing();
        }

        protected override void LateUpdate()
        {
            // Checking before and after the base step means the settle actions run only on the
            // frame the animation becomes static.
            if (anim == Anim.Static)
            {
                return;
            }
            base.LateUpdate();

            if (anim == Anim.Static)
            {
                if (childItems.Count > 0)
                {
                    if (state == State.Open)
                    {
                        Singleton<AudioManager>.Instance.PlaySound(AudioConst.BLINK, 0);
                        Singleton<EffectManager>.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, transform.position + new Vector3(0, -2.4f, -0.0004f), 3);
                        StopDragEffect();
                        RemoveAudioPlayer();
                    }
                    else if (state == State.Close)
                    {
                        CheckIsWashing();
                    }
                }
            }
        }

        private void CheckIsWashing()
        {
            // Washing needs at least one child item and the Close state. Any other combination
            // stops the effect and the sound.
            if (childItems.Count > 0 && state == State.Close)
            {
                PlayDragEffect(0f);
                Singleton<AudioManager>.Instance.PlayAudio(AudioConst.WASHING_MACHINE, true, GetAudioPlayer(true));
            }
            else
            {
                StopDragEffect();
                RemoveAudioPlayer();
            }
        }
    }
}
