using Game.Core;
using UnityEngine;

namespace Game.Manager
{
    /// <summary>
    /// 资源管理
    /// The game's resources
    /// </summary>
    public class AssetBundleManager : Singleton<AssetBundleManager>
    {
        private GameObject character;

        //人物部件库：人物从"Model/Body/..."复制各部件的图，"Icon/<id>"是衣服上的图标
        //The character parts library: the characters copy their parts' sprites from "Model/Body/..."; "Icon/<id>" are the tops icons
        public GameObject characterResource
        {
            get
            {
                if (this.character == null)
                {
                    this.character = Resources.Load<GameObject>("prefabs/character/character");
                }
                return this.character;
            }
        }

        public Sprite GetTopsIcon(int id)
        {
            Transform icon = this.characterResource.transform.Find("Icon/" + id);
            return icon != null ? icon.GetComponent<SpriteRenderer>().sprite : null;
        }

        public void UnloadUnusedAssets(bool unloadAll)
        {
            Resources.UnloadUnusedAssets();
        }
    }
}
