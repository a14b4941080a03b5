/*
 * Cycles a TV's screen picture through the sprites listed on the SpriteAssets of its "Light"
 * child. Init restores the saved picture index. Each quick touch moves it forward by one and plays
 * a change sound. PackData stores the current index under the STATE key.
 */
using Game.Core;
using Game.Manager;
using UnityEngine;

namespace Game.Component
{
    public class TVItem : BaseItem
    {
        private Transform display;
        /// <summary>
        /// Index into the sprite list of the picture shown. SetDisplay wraps it into range.
        /// </summary>
        private int index = 0;

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
            display = model.Find("Light");
            SetDisplay(data.state);
        }

        public override void QuicklyTouch(Game.Main.Model.TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            SetDisplay(index + 1);

            Singleton<AudioManager>.Instance.PlaySound(Const.AudioConst.TV_CHANGE, 0);
        }

        private void SetDisplay(int val)
        {
            // A value equal to the current index leaves the sprite untouched. Because index starts
            // at 0, Init with a saved state of 0 keeps whatever sprite the model already shows.
            if (index == val)
            {
                return;
            }
            index = val;
            BasicScript.Component.SpriteAssets spriteAssets = display.GetComponent<BasicScript.Component.SpriteAssets>();
            // Wraps values that are out of range. With 4 sprites, 4 becomes 0 and -1 becomes 3, so
            // repeated touches loop through the list.
            if (index < 0)
            {
                index = spriteAssets.data.sprites.Count - 1;
            }
            else if (index >= spriteAssets.data.sprites.Count)
            {
                index = 0;
            }
            SpriteRenderer spriteRenderer = display.GetComponent<SpriteRenderer>();
            spriteRenderer.sprite = spriteAssets.data.sprites[index];
        }

        public override void PackData(SimpleJSON.JSONObject obj)
        {
            base.PackData(obj);
            obj[Const.AttributeName.STATE] = index;
        }
    }
}
