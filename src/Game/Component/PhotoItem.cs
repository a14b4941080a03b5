/*
 * A hanging picture that shows one of four photos. A new picture picks a photo number at random,
 * and a saved one reuses its stored state. PackData writes the number back so the choice lasts
 * across loads.
 */
using Game.Component;
using Game.Core;
using Game.Const;
using Game.Main.View;
using Game.Main.Model;
using BasicScript.Component;
using System;
using UnityEngine;
using SimpleJSON;

namespace Game.Component {

    /// <summary>
    /// 挂画
    /// </summary>
    public class PhotoItem : BaseItem {
        private int photoId;

        public PhotoItem () {

        }

        public override void Init (ItemArchiveData data) {
            base.Init (data);
            if (data.state == 0) {
                // Int Random.Range excludes the upper bound, so this yields 1 to 4; 0 is never
                // chosen and so always means unset.
                photoId = UnityEngine.Random.Range (1, 5);
            } else {
                photoId = data.state;
            }
            InitPhoto ();
        }

        private void InitPhoto () {
            var spriteAssets = model.GetComponent<SpriteAssets> ();
            var spriteName = "photo_" + photoId;
            if (spriteAssets != null && spriteAssets.data != null && spriteAssets.data.sprites != null) {
                for (int i = 0; i < spriteAssets.data.sprites.Count; i++) {
                    // Matches the sprite named photo_ plus the number; without a match the model
                    // keeps its current sprite.
                    if (spriteAssets.data.sprites[i] != null && spriteAssets.data.sprites[i].name.Equals (spriteName)) {
                        model.GetComponent<SpriteRenderer> ().sprite = spriteAssets.data.sprites[i];
                    }
                }
            }
        }

        public override void PackData (SimpleJSON.JSONObject obj) {
            base.PackData (obj);
            obj[AttributeName.STATE] = photoId;
        }

    }
}
