/*
 * Handles dropping a test tool onto an eye machine box. If the box's allowed place types include
 * this tool's place type, the box first releases the tool it holds, then this tool is attached to
 * the box's place point and falls onto it. Returns true once a box accepts the tool, and false
 * when none does.
 */
using UnityEngine;
using Game.XH;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using Game.Const;

namespace Game.Component
{
    public class EyeTestToolItem : BaseItem
    {
        public EyeTestToolItem()
        {
        }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
        }

        protected override bool ScriptCheckCollsStart()
        {
            // Colliders are checked in list order, and the first matching box that accepts the
            // attach ends the search.
            for (int i = 0; i < this.platformColls.Count; i++)
            {
                BaseItem collItem = this.platformColls[i].item;
                if (collItem.itemData.scriptType == ItemScriptTypeConst.EYE_MACHINE_BOX)
                {
                    if (collItem.itemData.canPlaceTypes != null)
                    {
                        for (int j = 0; j < collItem.itemData.canPlaceTypes.Length; j++)
                        {
                            if (collItem.itemData.canPlaceTypes[j] == this.itemData.placeType)
                            {
                                ((EyeMachineBoxItem)this.platformColls[i].item).ReleaseEyeTestTool();
                                // The box's previous tool has already been released at this point,
                                // even if this AttachItem call fails.
                                if (collItem.AttachItem(this, (DepthType)collItem.itemData.placeSortType, AttachType.PlacePoint, false))
                                {
                                    // The fall starts from the tool's current position and ends at
                                    // the box's place point.
                                    this.FreeFall(this.transform.position, collItem.GetPlacePoint().position, true);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
