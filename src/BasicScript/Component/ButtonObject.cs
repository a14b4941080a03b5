/*
 * Eases a button's local scale toward one of two sizes set by InitParams; ZoomIn and ZoomOut only
 * change the target, and Update closes part of the remaining gap each frame.
 */
using UnityEngine;

namespace BasicScript.Component
{
    /// <summary>
    /// 按钮按下时缩放，松开时恢复
    /// A button that is scaled while it is pressed and scaled back when it is let go
    /// </summary>
    public class ButtonObject : MonoBehaviour
    {
        private const float SPEED = 10f;

        private Vector3 zoomInScale = Vector3.one;
        private Vector3 normalScale = Vector3.one;
        private Vector3 targetScale = Vector3.one;

        public void InitParams(float zoomInX, float zoomInY, float normalX, float normalY)
        {
            // z is always 1, so only x and y scale.
            this.zoomInScale = new Vector3(zoomInX, zoomInY, 1);
            this.normalScale = new Vector3(normalX, normalY, 1);
            this.targetScale = this.normalScale;
        }

        public void ZoomIn()
        {
            this.targetScale = this.zoomInScale;
        }

        public void ZoomOut()
        {
            this.targetScale = this.normalScale;
        }

        private void Update()
        {
            // The factor deltaTime * 10 is about 0.17 at 60 fps, so each frame closes a sixth of
            // the gap and the scale approaches the target without ever reaching it exactly; a
            // frame longer than 0.1 s clamps the factor to 1 and snaps.
            this.transform.localScale = Vector3.Lerp(this.transform.localScale, this.targetScale, Time.deltaTime * SPEED);
        }
    }
}
