/*
 * A massage platform that jiggles a character standing on it. AttachItem remembers an attached
 * character. When the scene holds a scanner displayer, it also shows that displayer and starts a
 * looping sound. ReleaseAttachItem undoes both for the same character. LateUpdate reads the
 * remembered character each frame to shake the first platform or put it back.
 */
using System;
using Game.Main.View;
using Game.Main.Model;
using Game.Core;
using UnityEngine;
using Game.Manager;
using Game.Const;
using Game.XH;

namespace Game.Component
{
    /// <summary>
    /// 按摩机
    ///（仅代码生成）
    /// </summary>
    public class VibratorItem : BaseItem
    {
        /// <summary>
        /// The character currently on the platform. A later character attachment replaces this
        /// reference, and only releasing the remembered character clears it.
        /// </summary>
        private CharacterItem character;
        Transform targetPlatform;
        Vector3 originalPosition;
        bool isChangeToOriginal;

        public VibratorItem()
        {

        }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
            targetPlatform = platforms[0];
            // Rest position of the first platform. Each shake offset is added to this point rather
            // than accumulated, so the platform never drifts.
            originalPosition = targetPlatform.localPosition;
        }

        protected override void LateUpdate()
        {
            if (character != null && character.IsStatic())
            {
                // Offsets of up to 0.05 horizontally and 0.02 vertically are drawn fresh each
                // frame while the character is static.
                float x = UnityEngine.Random.Range(-0.05f, 0.05f);
                float y = UnityEngine.Random.Range(-0.02f, 0.02f);
                platforms[0].localPosition = originalPosition + new Vector3(x, y);
                isChangeToOriginal = false;
            }
            else
            {
                // The flag makes the reset to rest happen once after shaking stops, instead of on
                // every frame.
                if (isChangeToOriginal == false)
                {
                    targetPlatform.localPosition = originalPosition;
                    isChangeToOriginal = true;
                }
            }
        }

        public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition)
        {
            if (item.itemData.scriptType == ItemScriptTypeConst.CHARACTER)
            {
                character = (CharacterItem)item;
                ScannerDisplayerItem displayerItem = (ScannerDisplayerItem)Singleton<Scene>.Instance.GetItemByScriptType(ItemScriptTypeConst.SCANNER_DISPLAYER);
                if (displayerItem != null)
                {
                    displayerItem.IsShowDisplayer(true);
                    // The looping sound starts only when a displayer exists. Its removal on
                    // release is guarded by the same displayer check.
                    Singleton<AudioManager>.Instance.PlayAudio(AudioConst.VIBRATOR, true, GetAudioPlayer(true));
                }
            }
            return base.AttachItem(item, depthType, attachType, updatePosition);
        }

        public override void ReleaseAttachItem(BaseItem item)
        {
            if (item == character)
            {
                character = null;
                ScannerDisplayerItem displayerItem = (ScannerDisplayerItem)Singleton<Scene>.Instance.GetItemByScriptType(ItemScriptTypeConst.SCANNER_DISPLAYER);
                if (displayerItem != null)
                {
                    displayerItem.IsShowDisplayer(false);
                    RemoveAudioPlayer();
                }
            }
            base.ReleaseAttachItem(item);
        }
    }
}
