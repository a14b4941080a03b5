/*
 * Box that sits on an eye machine and forwards what is attached to it: characters become the
 * machine's target character and other items its test tools, and releasing undoes the same.
 * Forwarding happens only when the parent's script type is EYE_MACHINE.
 */
using Game.Main.Model;
using UnityEngine;
using Game.Const;

namespace Game.Component {
    public class EyeMachineBoxItem : BaseItem {
        // 初始化，只调用一次
        public override void Init(ItemArchiveData data) {
            base.Init(data);
        }

        public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition) {
            var result = base.AttachItem(item, depthType, attachType, updatePosition);
            if(parentItem != null && parentItem.itemData.scriptType == ItemScriptTypeConst.EYE_MACHINE) {
                if(item.itemData.scriptType == ItemScriptTypeConst.CHARACTER) {
                    ((EyeMachineItem)parentItem).SetTargetCharacter(item);
                } else {
                    ((EyeMachineItem)parentItem).AddEyeTestTool(item);
                }
            }
            return result;
        }

        public override void ReleaseAttachItem(BaseItem item) {
            base.ReleaseAttachItem(item);
            if(parentItem != null && parentItem.itemData.scriptType == ItemScriptTypeConst.EYE_MACHINE) {
                if(item.itemData.scriptType == ItemScriptTypeConst.CHARACTER) {
                    ((EyeMachineItem)parentItem).SetTargetCharacter(null);
                } else {
                    ((EyeMachineItem)parentItem).RemoveEyeTestTool(item);
                }
            }
        }

        public void ReleaseEyeTestTool() {
            // Walks backward so the loop stays correct if releasing drops the child from
            // childItems. Every child, characters included, is released and dropped at its own x
            // and z but at the box's y.
            for(int i = childItems.Count - 1; i >= 0; i--) {
                var childItem = childItems[i];
                ReleaseAttachItem(childItem);
                childItem.DropDown(new Vector3(childItem.transform.position.x, transform.position.y, childItem.transform.position.z), false);
            }
        }
    }
}
