/*
 * Keeps a scene-wide displayer item in sync with the character and test tools set on this machine.
 * Each setter first updates its own field and then calls CheckDisplayer. CheckDisplayer looks up
 * the displayer in the scene, hides it when no character is set, and otherwise shows it with an
 * image id read from the most recently added tool's script parameters.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Const;

namespace Game.Component
{
    public class EyeMachineItem : BaseItem
    {
        private EyeMachineDisplayerItem displayer;
        private BaseItem targetCharacter;
        /// <summary>
        /// Tools are kept in the order they were added, and adding a tool that is already listed
        /// does nothing. Only the last entry decides the displayed image.
        /// </summary>
        private List<BaseItem> eyeTestTools = new List<BaseItem>();

        public EyeMachineItem() : base()
        {
        }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
        }

        public void SetTargetCharacter(BaseItem item)
        {
            this.targetCharacter = item;
            this.CheckDisplayer();
        }

        public void AddEyeTestTool(BaseItem item)
        {
            if (!this.eyeTestTools.Contains(item))
            {
                this.eyeTestTools.Add(item);
            }
            this.CheckDisplayer();
        }

        public void RemoveEyeTestTool(BaseItem item)
        {
            this.eyeTestTools.Remove(item);
            this.CheckDisplayer();
        }

        /// <summary>
        /// Can be called at any time. If no displayer item exists in the scene yet, the lookup is
        /// simply tried again on the next call.
        /// </summary>
        public void CheckDisplayer()
        {
            if (this.displayer == null)
            {
                BaseItem eyeMachineDisplayer = Main.View.Scene.Instance.GetItemByScriptType(ItemScriptTypeConst.EYE_MACHINE_DISPLAYER);
                if (eyeMachineDisplayer != null)
                {
                    this.displayer = (EyeMachineDisplayerItem)eyeMachineDisplayer;
                }
            }
            // Eye Displayer
            if (this.displayer != null)
            {
                // With no character set, the displayer is hidden whatever tools are present.
                if (this.targetCharacter == null)
                {
                    this.displayer.SetDisplayerActive(false);
                }
                else
                {
                    // The last tool's scriptParams must split into exactly three comma-separated
                    // parts, and the first part is parsed as the image id, so "4,a,b" shows image
                    // 4. An empty tool list, empty params or any other part count shows image 0,
                    // and int.Parse throws if the first part is not an integer.
                    if (this.eyeTestTools.Count > 0 && !string.IsNullOrEmpty(this.eyeTestTools[this.eyeTestTools.Count - 1].itemData.scriptParams))
                    {
                        string[] dataArray = this.eyeTestTools[this.eyeTestTools.Count - 1].itemData.scriptParams.Split(',');
                        if (dataArray.Length == 3)
                        {
                            this.displayer.SetImageId(int.Parse(dataArray[0]));
                        }
                        else
                        {
                            this.displayer.SetImageId(0);
                        }
                    }
                    else
                    {
                        this.displayer.SetImageId(0);
                    }
                    this.displayer.SetDisplayerActive(true);
                }
            }
        }
    }
}
