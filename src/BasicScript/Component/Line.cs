using UnityEngine;

namespace BasicScript.Component
{
    /// <summary>
    /// 一条线：从自己拉到point2，用第一个子节点的图片画（放在中间，转向point2，拉长）
    /// A line from this object to point2, drawn with its first child's sprite (put halfway, turned to point2, stretched)
    /// </summary>
    public class Line : MonoBehaviour
    {
        public Transform point2;

        private void LateUpdate()
        {
            if (this.point2 == null || this.transform.childCount < 1)
            {
                return;
            }
            Transform line = this.transform.GetChild(0);
            Vector3 from = this.transform.position;
            Vector3 to = this.point2.position;
            Vector2 dir = to - from;
            line.position = new Vector3((from.x + to.x) / 2f, (from.y + to.y) / 2f, line.position.z);
            line.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90f);
            line.localScale = new Vector3(line.localScale.x, dir.magnitude, 1f);
        }
    }
}
