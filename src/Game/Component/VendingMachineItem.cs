/*
 * Supplies the spawn position for vending machine products, read from a "CreatePoint" child of the
 * model.
 */
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 自动售货机
    /// </summary>
    public class VendingMachineItem : BaseItem
    {
        public VendingMachineItem()
        {
        }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
        }

        public Vector3 GetCreatePosition()
        {
            Transform createPoint = model.Find("CreatePoint");
            Vector3 result;
            if (createPoint != null)
            {
                result = createPoint.position;
            }
            else
            {
                // Without a CreatePoint child, the item's own world position is used and an error
                // naming the item id is logged.
                result = transform.position;
                Trace.LogError(itemData.id + "未配置创建点");
            }
            return result;
        }
    }
}
