/*
 * A popcorn machine that shakes for one second when tapped and then creates a popcorn item on
 * itself. QuicklyTouch starts the shake only while the machine is idle. LateUpdate jitters the
 * model around its stored position until the time runs out, then restores the position and calls
 * CreatePopcorn.
 */
using Game.Component;
using Game.Core;
using Game.Main.View;
using Game.Main.Model;
using Game.Const;
using Game.Manager;
using System;
using UnityEngine;

namespace Game.Component {
    public class PopperItem : BaseItem {

        public enum Anim {
            Static,
            Shake,
        }

        private Anim anim;
        private float animTime;
        private Vector3 originalPos;

        public PopperItem () {

        }

        public override void Init (ItemArchiveData data) {
            base.Init (data);
        }

        protected override void LateUpdate () {
            base.LateUpdate ();
            if (anim == Anim.Static) {
                return;
            }
            animTime -= Time.deltaTime;
            if (animTime > 0) {
                // Each frame draws a fresh offset of up to 0.04 on each axis from the stored
                // position, so the jitter does not drift.
                model.localPosition = originalPos + new Vector3 (UnityEngine.Random.Range (-0.04f, 0.04f), UnityEngine.Random.Range (-0.04f, 0.04f));
                return;
            }
            anim = Anim.Static;
            model.localPosition = originalPos;
            CreatePopcorn ();
        }

        public override void QuicklyTouch (TouchEventData touchEventData) {
            base.QuicklyTouch (touchEventData);
            // Taps during a shake are ignored, so originalPos is not overwritten with a jittered
            // position.
            if (anim == Anim.Static) {
                anim = Anim.Shake;
                animTime = 1f;
                originalPos = model.localPosition;
            }
        }

        private void CreatePopcorn () {
            // Uses the first configured id, placed at a random offset over the machine.
            var item = Singleton<Scene>.Instance.CreateItem (itemData.createIds[0], transform.position + new Vector3 (UnityEngine.Random.Range (-0.39f, 0.36f), UnityEngine.Random.Range (0, 0.18f)));
            if (item != null) {
                // Attached as Place, behind the machine, keeping its spawn position.
                AttachItem (item, DepthType.Back, AttachType.Place, false);
                item.depthSystem.SortBaseNode ();
            }
        }
    }
}
