/*
 * Shows an RGB24 image on a sprite and saves its raw pixel bytes in compressed form, together with
 * its width and height. Init decompresses the saved pixels and builds a texture only when the byte
 * count matches width*height*3. Other code can instead supply a texture through InitTexture and
 * later replace the bytes with SetPixels. UpdateTexture uploads the bytes only when the dirty flag
 * is set, and PackData writes the current bytes and size back.
 */
using UnityEngine;
using Game.Core;
using Game.Main.Model;
using Game.Const;
using Game.Manager;
using Game.Utils;
using SimpleJSON;

namespace Game.Component
{
    public class ImageDataItem : BaseItem
    {
        private int texWidth;
        private int texHeight;
        private Texture2D texture;
        private byte[] pixels;

        private bool textureNeedsUpdate;

        private SpriteRenderer spriteRender;

        public ImageDataItem()
            : base()
        {

        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            this.spriteRender = this.model.Find("Sprite").GetComponent<SpriteRenderer>();
            if (!string.IsNullOrEmpty(data.pixels))
            {
                this.pixels = Compressor.UncompressToBytes(data.pixels);
            }
            this.texWidth = data.intParam1;
            this.texHeight = data.intParam2;
            // RGB24 needs exactly 3 bytes per pixel; for example 64x32 requires 6144 bytes. On any
            // mismatch or zero size no texture is made, and the sprite keeps its authored image.
            if (this.pixels != null && this.pixels.Length == texWidth* texHeight*3 && this.texWidth!=0 && this.texHeight!=0)
            {
                this.InitTexture(new Texture2D(this.texWidth, this.texHeight, TextureFormat.RGB24, false),this.pixels);
                textureNeedsUpdate = true;
                this.UpdateTexture();
            }
        }

        public void InitTexture(Texture2D tex,byte[] bytes)
        {
            // Only the first texture is adopted; later calls leave the texture, sprite, size and
            // pixels unchanged.
            if (this.texture == null)
            {            
                this.texture = tex;
                // The sprite covers the whole texture with a centred pivot.
                this.spriteRender.sprite = Sprite.Create(tex, new Rect(0, 0, this.texture.width,this.texture.height), new Vector2(0.5f,0.5f));
                this.texWidth = this.texture.width;
                this.texHeight = this.texture.height;
                this.pixels = bytes;
            }
        }

        public void SetPixels(byte[] bytes)
        {
            // LoadRawTextureData needs the texture to exist already and enough bytes for its size
            // and format.
            this.pixels = bytes;
            textureNeedsUpdate = true;
            this.UpdateTexture();
        }

        private void UpdateTexture()
        {
            if (textureNeedsUpdate)
            {
                textureNeedsUpdate = false;
                this.texture.LoadRawTextureData(this.pixels);
                // Apply(false) uploads without recalculating mipmaps; the texture is created
                // without them in Init.
                this.texture.Apply(false);
            }
        }        

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            obj[AttributeName.PIXELS] = Compressor.CompressToString(this.pixels);
            // Width and height are saved beside the bytes because Init needs them to rebuild and
            // validate the texture.
            obj[AttributeName.INT_PARAM_1] = this.texWidth;
            obj[AttributeName.INT_PARAM_2] = this.texHeight;
        }
    }

}
