using System;
using System.Collections.Generic;
using Game.Const;
using Game.Core;
using Game.Core.ResourceLoad;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using UnityEngine;
using XHTools.Runtime.Common;

namespace Game.Component
{
    public class TreasureKeyItem : BaseItem
    {
        private List<TreasureKeyBoxItem> keyBoxs = new List<TreasureKeyBoxItem>();
        public TreasureKeyItem()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        public void AddKeyBox(TreasureKeyBoxItem keyBox)
        {
            if (!keyBoxs.Contains(keyBox))
            {
                keyBoxs.Add(keyBox);
                CheckState();
            }
        }

        public void RemoveKeyBox(TreasureKeyBoxItem keyBox)
        {
            keyBoxs.Remove(keyBox);
        }

        public void CheckState()
        {
            if (keyBoxs.Count >= 4)
            {
                BaseItem islandDoor = Singleton<Scene>.Instance.GetItemByScriptType(ItemScriptConst.IslandDoor);
                if (islandDoor != null)
                {
                    ((IslandDoorItem)islandDoor).OpenDoor();
                    Singleton<AudioManager>.Instance.PlaySound("sound_blink", 0);

                    int i;
                    for (i = 0; i < keyBoxs.Count; i++)
                    {
                        Singleton<EffectManager>.Instance.ShowEffect(
                            PathConst.EFFECT + "efc_blink_1", keyBoxs[i].transform.position, 3);
                    }

                    //Block Click
                    var items = Singleton<Scene>.Instance.GetItemsByScriptType(ItemScriptConst.TreasureKeyBox);
                    for (i = 0; i < items.Count; i++)
                    {
                        ((TreasureKeyBoxItem)items[i]).IsEnabled(false);
                    }
                }
            }
        }
    }
}
