using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 扭蛋机
    /// </summary>
    public class GashaponMachineItem : BaseItem
    {
    }
}
