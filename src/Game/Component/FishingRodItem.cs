/*
 * Runs a fishing rod that drives the scene's fishing bait. On ResetState it finds and caches the
 * bait by script type and points the Line component on its Point child at the bait's model, so the
 * line runs from the rod to the bait. A quick touch on the rod then forwards to the bait's
 * StartFishing.
 */
using BasicScript.Component;
using Game.Core;
using Game.Main;
using Game.Main.Model;
using Game.Main.View;
using UnityEngine;
using Game.Const;

namespace Game.Component
{
    public class FishingRodItem : BaseItem
    {
        private FishingBaitItem bait;

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        public override void ResetState()
        {
            base.ResetState();
            InitBait();           
            if(bait != null)
            {
                Transform pointTF = model.Find("Point");
                Line line = pointTF.GetComponent<Line>();
                // Makes the line end on the bait. The Point child must have a Line component
                // whenever a bait exists.
                line.point2 = bait.model;
            }          
        }       

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            if(bait != null)
            {
                bait.StartFishing();
                // The button sound plays even when StartFishing refuses because the bait is busy
                // or has a catch attached.
                Manager.AudioManager.Instance.PlaySound(AudioConst.BTN_1);
            }
        }

        public void InitBait()
        {
            if(bait == null)
            {
                // Only the first lookup that finds a bait is cached. After that, the cached bait
                // is reused on every reset.
                BaseItem item = Scene.Instance.GetItemByScriptType(ItemScriptTypeConst.FISHING_BAIT);    
                if(item != null)
                {
                    // The cast assumes that any item with the fishing-bait script type is a
                    // FishingBaitItem.
                    bait = (FishingBaitItem)item;
                }
            }
        }
    }
}
