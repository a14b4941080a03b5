/*
 * Lets a dragged brush draw on a paint board in the brush's own color. On touch down or move,
 * CheckPaintBoard looks for a board under the brush until it finds one, then starts a stroke on
 * it. Later moves are forwarded to that board, and touch up ends the stroke and forgets the board.
 * Pixel positions come from the touch position, not the brush position.
 */
using Game.Component;
using Game.Core;
using Game.Const;
using Game.Main.View;
using Game.Main.Model;
using UnityEngine;

namespace Game.Component {
    /// <summary>
    /// 画笔
    /// </summary>
    public class PaintBrushItem : BaseItem {
        /// <summary>
        /// Board the current stroke is on; null between strokes.
        /// </summary>
        private PaintBoardItem targetBoard;

        public PaintBrushItem () {

        }

        public override void Init (ItemArchiveData data) {
            base.Init (data);
        }

        public override void TouchDown (TouchEventData touchEventData) {
            base.TouchDown (touchEventData);
            CheckPaintBoard (touchEventData);
        }

        public override void TouchMove (TouchEventData touchEventData) {
            base.TouchMove (touchEventData);
            CheckPaintBoard (touchEventData);
        }

        public override void TouchUp (TouchEventData touchEventData) {
            base.TouchUp (touchEventData);
            if (targetBoard != null) {
                targetBoard.PaintUp (touchEventData, itemData.color);
                targetBoard = null;
            }
        }

        private void CheckPaintBoard (TouchEventData touchEventData) {
            if (targetBoard == null) {
                // A zero-length ray acts as a point test at the brush position against the ITEM
                // layer.
                var hit = Physics2D.Raycast (transform.position, Vector2.zero, 0, 1 << LayerConst.ITEM);
                if (hit.collider != null && hit.collider.transform != null && hit.collider.transform.parent != null) {
                    // The hit collider sits on a child of the item, so the item is looked up on
                    // the parent.
                    var item = hit.collider.transform.parent.GetComponent<BaseItem> ();
                    if (item != null && item.itemData.scriptType == ItemScriptTypeConst.PAINT_BOARD) {
                        targetBoard = (PaintBoardItem) item;
                        targetBoard.PaintDown (touchEventData, itemData.color);
                    }
                }
            } else {
                targetBoard.PaintMove (touchEventData, itemData.color);
            }
        }

    }
}
