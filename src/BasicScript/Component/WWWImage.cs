/*
 * Downloads url with WWW in a coroutine started by Load, so Init must be called first. On success
 * the bytes become a texture and a centre-pivoted sprite on image; on an error or a null image a
 * warning is logged. In both cases the WWW is disposed and onComplete receives this component.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BasicScript.Component
{
    /// <summary>
    /// 从网址下载图片放到Image上，结束后(成功或失败)回调
    /// Downloads a picture into an Image; calls back when it is over, loaded or not
    /// </summary>
    public class WWWImage : MonoBehaviour
    {
        private string url;
        private Image image;
        private Action<WWWImage> onComplete;

        public void Init(string url, Image image, Action<WWWImage> onComplete)
        {
            this.url = url;
            this.image = image;
            this.onComplete = onComplete;
        }

        public void Load()
        {
            StartCoroutine(LoadImage());
        }

        private IEnumerator LoadImage()
        {
            WWW www = new WWW(url);
            yield return www;
            if (www.error == null && image != null)
            {
                // The 2x2 size is only a placeholder; LoadImageIntoTexture resizes the texture to
                // the downloaded picture.
                Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                www.LoadImageIntoTexture(texture);
                texture.wrapMode = TextureWrapMode.Clamp;
                // The name is whatever follows the last '/', e.g. ".../icons/a.png" gives "a.png";
                // a url without '/' is used whole.
                texture.name = url.Substring(url.LastIndexOf('/') + 1);
                image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            else
            {
                Debug.LogWarning("icon not loaded: " + url + " " + www.error);
            }
            www.Dispose();

            if (onComplete != null)
            {
                onComplete(this);
            }
        }
    }
}
