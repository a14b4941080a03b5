/*
 * A tappable box that cycles its key sprite through the SpriteAssets on its Key child. After each
 * tap it tells the scene's treasure key whether the current sprite's name equals this box's script
 * parameter. The chosen index, and whether taps are accepted, are saved.
 */
using System;
using BasicScript.Component;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using UnityEngine;
using Game.XH;

namespace Game.Component
{
    public class TreasureKeyBoxItem : BaseItem
    {
        private State state;

        private BaseItem treasureKey;
        private SpriteRenderer keySprite;
        private SpriteAssets spriteAssets;
        private int curIndex;

        public TreasureKeyBoxItem()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            var key = model.Find("Key");
            keySprite = key.GetComponent<SpriteRenderer>();
            spriteAssets = key.GetComponent<SpriteAssets>();
            state = (State)data.state;
            SetIndex(data.intParam1);
        }

        public override void TouchDown(TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);
            // A disabled box ignores taps entirely; TreasureKeyItem disables every box once the
            // door opens.
            if (state == State.Disabled)
            {
                return;
            }

            Singleton<AudioManager>.Instance.PlaySound(Const.AudioConst.BTN_1, 0);

            // Wraps to 0 past the last sprite, so with four sprites index 3 advances to 0.
            SetIndex(curIndex + 1);
            if (treasureKey == null)
            {
                treasureKey = Singleton<Scene>.Instance.GetItemByScriptType(Const.ItemScriptTypeConst.TREASURE_KEY);
            }

            if (treasureKey != null && keySprite != null && keySprite.sprite != null)
            {
                // A matching sprite name registers the box with the key, and any other sprite
                // unregisters it.
                if (keySprite.sprite.name.ToString().Equals(itemData.scriptParams))
                {
                    ((TreasureKeyItem)treasureKey).AddKeyBox(this);
                }
                else
                {
                    ((TreasureKeyItem)treasureKey).RemoveKeyBox(this);
                }
            }
        }

        private void SetIndex(int val)
        {
            // A saved index at or above the sprite count also falls back to 0.
            if (val >= spriteAssets.data.sprites.Count)
            {
                val = 0;
            }

            curIndex = val;
            keySprite.sprite = spriteAssets.GetSprite(curIndex);
        }

        public void IsEnabled(bool val)
        {
            if (val)
            {
                state = State.Enabled;
            }
            else
            {
                state = State.Disabled;
            }
        }

        public override void PackData(SimpleJSON.JSONObject obj)
        {
            base.PackData(obj);
            obj[Const.AttributeName.STATE] = (int)state;
            obj[Const.AttributeName.INT_PARAM_1] = curIndex;
        }

        private enum State
        {
            Enabled,
            Disabled,
        }
    }
}
