using Game.Const;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using Game.XH;

namespace Game.Component
{
    /// <summary>
    /// 电梯旁边的按钮：点击开门、关门，门开着时灯亮
    /// The button beside the elevator: a tap opens or shuts its doors; its light is on while they are open
    /// </summary>
    public class ElevatorButtonItem : BaseItem
    {
        public enum State
        {
            Open,
            Close
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            ElevatorItem elevator = Singleton<Scene>.Instance.GetItemByScriptType(ItemScriptTypeConst.ELEVATOR) as ElevatorItem;
            if (elevator != null)
            {
                elevator.OCDoor(true);
            }
        }

        //电梯门开关时由电梯调用
        public void SetState(State val)
        {
            this.model.Find("Light").SetObjectActive(val == State.Open);
        }
    }
}
