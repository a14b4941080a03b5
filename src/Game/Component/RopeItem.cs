/*
 * Records each direct child of the model and its local position at Init; ResetJoint puts every
 * child back at its recorded position.
 */
using System.Collections.Generic;
using Game.Main.Model;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 绳子：模型里的各节
    /// A rope: the segments in its model
    /// </summary>
    public class RopeItem : BaseItem
    {
        private List<Transform> joints = new List<Transform>();
        private List<Vector3> jointPositions = new List<Vector3>();

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);

            // Only direct children of the model count as joints, in child order, matching the
            // indexes of jointPositions.
            for (int i = 0; i < this.model.childCount; i++)
            {
                this.joints.Add(this.model.GetChild(i));
                this.jointPositions.Add(this.model.GetChild(i).localPosition);
            }
        }

        //各节回到原来的位置
        public void ResetJoint()
        {
            for (int i = 0; i < this.joints.Count; i++)
            {
                this.joints[i].localPosition = this.jointPositions[i];
                // Rotation isn't recorded, so every joint is reset to zero local rotation rather
                // than its starting angle.
                this.joints[i].localEulerAngles = Vector3.zero;
            }
        }
    }
}
