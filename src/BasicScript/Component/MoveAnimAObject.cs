/*
 * Moves the object in local space along the points given by SetPoints at speed units per second.
 * PlayAnim puts it on the first point and aims at the second; Update moves it straight toward the
 * current point in x and y only, keeping its own z, and advances index on arrival until every
 * point is passed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BasicScript.Component
{
    /// <summary>
    /// 沿一串本地坐标点匀速移动，走完停在最后一点
    /// Moves at a steady speed through a list of local points and stops at the last one
    /// </summary>
    public class MoveAnimAObject : MonoBehaviour
    {
        public float speed = 2f;

        private List<Vector3> points;
        private int index;
        private bool isPlaying;

        public void SetPoints(List<Vector3> points)
        {
            // Only the reference is kept, so later changes to the caller's list affect an
            // animation in progress.
            this.points = points;
        }

        public void PlayAnim()
        {
            if (this.points == null || this.points.Count == 0)
            {
                return;
            }
            this.index = 1;
            this.transform.localPosition = this.points[0];
            this.isPlaying = true;
        }

        public void DestroySelf()
        {
            Object.Destroy(this.gameObject);
        }

        private void Update()
        {
            if (!this.isPlaying)
            {
                return;
            }
            // With a single point, index 1 already equals Count and playback ends on the next
            // Update.
            if (this.index >= this.points.Count)
            {
                this.isPlaying = false;
                return;
            }
            Vector3 target = this.points[this.index];
            Vector3 pos = this.transform.localPosition;
            Vector3 dif = new Vector3(target.x - pos.x, target.y - pos.y, 0f);
            float step = this.speed * Time.deltaTime;
            // E.g. speed 2 and a 0.1 s frame give a step of 0.2; once the target is no farther
            // than that, the object snaps onto it, so it never overshoots.
            if (dif.magnitude <= step)
            {
                this.transform.localPosition = new Vector3(target.x, target.y, pos.z);
                this.index++;
            }
            else
            {
                this.transform.localPosition = pos + dif.normalized * step;
            }
        }
    }
}
