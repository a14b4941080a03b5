/*
 * Cycles a speaker through silence and its looping tracks: the saved state selects the track on
 * load, each quick touch steps to the next one, and PackData writes the index back.
 */
using Game.Manager;
using Game.Main.Model;
using SimpleJSON;
using UnityEngine;

namespace Game.Component
{
    public class SpeakerItem : BaseItem
    {
        public int musicIndex;

        public SpeakerItem() : base()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);

            musicIndex = data.state;
            PlayMusic();
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);

            musicIndex++;
            PlayMusic();
        }

        private void PlayMusic()
        {
            // Without drag sounds, touches still increment the index but nothing plays.
            if (itemData.dragSound == null)
            {
                return;
            }

            // Index 0 is silence, and 1..Length play dragSound[index - 1]; stepping past Length
            // wraps to 0. With three sounds, touches go 0, 1, 2, 3, 0.
            if (musicIndex < 0 || musicIndex > itemData.dragSound.Length)
            {
                musicIndex = 0;
            }

            if (musicIndex < 1)
            {
                RemoveAudioPlayer();
                StopDragEffect();
            }
            else
            {
                PlayDragEffect(-0.0004f);
                AudioManager.Instance.PlayAudio(itemData.dragSound[musicIndex - 1], true, GetAudioPlayer(false));
            }
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            obj[Const.AttributeName.STATE] = musicIndex;
        }
    }
}
