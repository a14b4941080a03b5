/*
 * Collects key boxes whose sprite matches and, once at least four are registered, opens the
 * scene's island door. TreasureKeyBoxItem adds a box when its sprite matches and removes it when
 * it no longer does.
 */
using System;
using System.Collections.Generic;
using Game.Const;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using UnityEngine;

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
            // The check runs only when a new box joins, so removals never open the door.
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
                BaseItem islandDoor = Singleton<Scene>.Instance.GetItemByScriptType(ItemScriptTypeConst.ISLAND_DOOR);
                // Without an island door in the scene nothing happens, and the boxes stay enabled.
                if (islandDoor != null)
                {
                    ((IslandDoorItem)islandDoor).OpenDoor();
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.BLINK, 0);

                    int i;
                    for (i = 0; i < keyBoxs.Count; i++)
                    {
                        Singleton<EffectManager>.Instance.ShowEffect(
                            PathConst.EFFECT + EffectConst.BLINK_1, keyBoxs[i].transform.position, 3);
                    }

                    //Block Click
                    var items = Singleton<Scene>.Instance.GetItemsByScriptType(ItemScriptTypeConst.TREASURE_KEY_BOX);
                    // Every key box in the scene is disabled, not only the registered ones, so the
                    // solved pattern can no longer change.
                    for (i = 0; i < items.Count; i++)
                    {
                        ((TreasureKeyBoxItem)items[i]).IsEnabled(false);
                    }
                }
            }
        }
    }
}
