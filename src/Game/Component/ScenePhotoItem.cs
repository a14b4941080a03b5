/*
 * Chooses the item's sprite from its SpriteAssets using scriptParams in the form
 * "sceneId,photoId". If the component is missing, the entry count is not two, or either value is
 * not an integer, it logs an error with the item id.
 */
using Game.Core;
using Game.Manager;
using UnityEngine;
using Game.Const;
using Game.XH;
using Game.Main.View;
using Game.Main.Model;
using BasicScript.Component;

namespace Game.Component
{
    public class ScenePhotoItem : BaseItem
    {
        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            InitSprite();
        }

        private void InitSprite()
        {
            SpriteAssets assets = model.GetComponent<SpriteAssets>();
            string[] strs = itemData.scriptParams.Split(',');
            if (strs.Length==2 && assets != null)
            {
                int sceneId = 0, photoId = 0;
                if (int.TryParse(strs[0], out sceneId) && int.TryParse(strs[1], out photoId))
                {
                    // For example, scriptParams "3,5" asks for the sprite "scene_3_photo_5".
                    model.GetComponent<SpriteRenderer>().sprite = assets.GetSprite("scene_" + sceneId + "_photo_" + photoId);
                    return;
                }
                
            }
            Trace.LogError("ScenePhoto配置错误" + itemData.id);
        }
    }
}
