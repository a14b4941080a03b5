/*
 * An item that adds nothing to BaseItem and relies wholly on the base behaviour.
 */
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 完全自主实现的空实现类
    /// </summary>
    public class ZNullItem : BaseItem
    {
        public ZNullItem()
        { 
        }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
        }
    }
}
