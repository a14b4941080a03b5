using System.Collections.Generic;
using BasicScript.Component;
using Game.Main.Model;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 面具机做出来的面具：模型Parts下的部件按选中的图片显示，选项存在intList（"48"）
    /// The mask the mask maker makes: the parts under Parts show the chosen sprites; the choices are kept in intList ("48")
    /// </summary>
    public class ComponentMaskItem : BaseItem
    {
        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            if (data.intList != null && data.intList.Count == 4)
            {
                this.InitMask(data.intList[0], data.intList[1], data.intList[2], data.intList[3]);
            }
        }

        public void InitMask(int part1, int part2, int part3, int part4)
        {
            this.archiveData.intList = new List<int> { part1, part2, part3, part4 };
            Transform parts = this.model.Find("Parts");
            for (int i = 0; i < parts.childCount && i < 4; i++)
            {
                Transform part = parts.GetChild(i);
                part.GetComponent<SpriteRenderer>().sprite = part.GetComponent<SpriteAssets>().GetSprite(this.archiveData.intList[i]);
            }
        }
    }
}
