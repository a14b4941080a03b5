/*
 * When a character is attached to this bed without a position update, and the bed's parent is a
 * face-lift machine, the character's face part ids and body colour are copied into that machine.
 * The machine's controls then start from the character's current look, and the base attach still
 * runs in every case.
 */
using UnityEngine;
using Game.Main.View;
using Game.XH;
using Game.Main.Model;
using Game.Manager;
using Game.Core;
using Game.Component;
using Game.Const;

namespace Game.Component
{
    public class FaceLiftMachineBedItem : BaseItem
    {
        public FaceLiftMachineBedItem() : base()
        {
        }

        public override void Init(Main.Model.ItemArchiveData data)
        {
            base.Init(data);
        }

        public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition)
        {
            // All four conditions must hold. Otherwise the attach goes straight to the base.
            if (!updatePosition && this.parentItem != null && this.parentItem.itemData.scriptType == ItemScriptTypeConst.FACE_LIFT_MACHINE && item.itemData.scriptType == ItemScriptTypeConst.CHARACTER)
            {
                CharacterItem character = (CharacterItem)item;
                FaceLiftMachineItem faceLiftMachine = (FaceLiftMachineItem)this.parentItem;
                // The arguments follow the machine's InitFace order: eye, nose, brow, mouth,
                // feature.
                faceLiftMachine.InitFace(character.GetEyeId(), character.GetNoseId(), character.GetBrowId(), character.GetMouthId(), character.GetFeatureId());
                faceLiftMachine.InitColor(character.GetBodyColor());
            }
            return base.AttachItem(item, depthType, attachType, updatePosition);
        }
    }
}
