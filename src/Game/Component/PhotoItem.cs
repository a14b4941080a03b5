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
                photoId = UnityEngine.Random.Range (1, 5);
            } else {
                photoId = data.state;
            }
            InitPhoto ();
        }

        private void InitPhoto () {
            var _sa = model.GetComponent<SpriteAssets> ();
            var _name = "photo_" + photoId;
            if (_sa != null && _sa.data != null && _sa.data.sprites != null) {
                for (int i = 0; i < _sa.data.sprites.Count; i++) {
                    if (_sa.data.sprites[i] != null && _sa.data.sprites[i].name.Equals (_name)) {
                        model.GetComponent<SpriteRenderer> ().sprite = _sa.data.sprites[i];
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
