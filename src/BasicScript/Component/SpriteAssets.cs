/*
 * Holds a list of sprites and looks one up by index or by name, returning null when the index is
 * out of range or no name matches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BasicScript.Component
{
    /// <summary>
    /// 一组图片，脚本按序号或名字取
    /// A set of sprites that the scripts take by number or by name
    /// </summary>
    public class SpriteAssets : MonoBehaviour
    {
        public List<Sprite> sprites = new List<Sprite>();

        //图片数据（data.sprites）
        public SpriteAssets data
        {
            // Returns the component itself, so data.sprites is the same list as sprites.
            get { return this; }
        }

        public Sprite GetSprite(int index)
        {
            if (index < 0 || index >= this.sprites.Count)
            {
                return null;
            }
            return this.sprites[index];
        }

        public Sprite GetSprite(string name)
        {
            // A linear search that skips null entries; with duplicate names the first in the list
            // wins.
            for (int i = 0; i < this.sprites.Count; i++)
            {
                if (this.sprites[i] != null && this.sprites[i].name == name)
                {
                    return this.sprites[i];
                }
            }
            return null;
        }
    }
}
