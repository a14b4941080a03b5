/*
 * Plays a wind bell's frame animation once per quick touch, only if it is not already playing,
 * along with a sound.
 */
using Game.Core;
using Game.Manager;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 风铃
    /// </summary>
    public class WindBellItem : BaseItem
    {
        BasicScript.Component.FrameAnimation frameAnim;

        public WindBellItem()
        {
        }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
            frameAnim = model.GetComponent<BasicScript.Component.FrameAnimation>();
        }

        public override void QuicklyTouch(Game.Main.Model.TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            if (frameAnim != null && frameAnim.isPlaying == false)
            {
                // A configured click sound is played through the base method, because this class's
                // own PlayClickSound override is empty. Otherwise the wind bell sound plays.
                if (itemData.clickSound != null)
                {
                    base.PlayClickSound();
                }
                else
                {
                    Singleton<AudioManager>.Instance.PlayAudio(Const.AudioConst.WIND_BELL, false, GetAudioPlayer(true));
                }
                frameAnim.Play();
            }
        }

        /// <summary>
        /// Empty, so any call that goes through this override plays nothing. QuicklyTouch calls the
        /// base version directly instead.
        /// </summary>
        public override void PlayClickSound()
        {
        }
    }
}
