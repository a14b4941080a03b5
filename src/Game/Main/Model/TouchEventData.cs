using Game.Component;
using UnityEngine;

namespace Game.Main.Model
{
    /// <summary>
    /// 触摸事件数据
    /// One touch as the items get it
    /// </summary>
    public class TouchEventData
    {
        public Vector2 curPos;              //世界坐标
        public int fingerId;
        public BaseItem selectItem;         //被选中的物件
    }
}
