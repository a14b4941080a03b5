using Game.Core;
using Game.Main.View;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 出物件的机器（纸巾盒）：CreatePoint上总挂着一个createIds里的物件，拿走一个就再出一个
    /// A machine that hands out items (a tissue box): one of its createIds always sits at CreatePoint; take it and another comes
    /// </summary>
    public class CreateItemMachineItem : BaseItem
    {
        public override void ResetState()
        {
            base.ResetState();
            this.CheckCreate();
        }

        public override void ReleaseAttachItem(BaseItem item)
        {
            base.ReleaseAttachItem(item);
            this.CheckCreate();
        }

        //没挂着物件时出一个
        private void CheckCreate()
        {
            if (this.itemData.createIds == null || this.itemData.createIds.Length == 0 || this.childItems.Count > 0)
            {
                return;
            }
            Transform t = this.model.Find("CreatePoint");
            BaseItem item = Singleton<Scene>.Instance.CreateItem(this.itemData.createIds[Random.Range(0, this.itemData.createIds.Length)], t.position, this.archiveData.layer);
            if (item != null)
            {
                this.AttachItem(item, DepthType.Back, AttachType.Place, false);
            }
        }
    }
}
