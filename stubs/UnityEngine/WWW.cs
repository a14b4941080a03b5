// Stand-in for Unity's UnityEngine.WWW (the engine is not here): an HTTP GET answered at once from files: with the
// environment variable WWW_ROOT set, from the file at WWW_ROOT + the URL's path; without it, the GET fails as "offline".
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        private byte[] data;
        private string failure;

        public WWW(string url)
        {
            string root = Environment.GetEnvironmentVariable("WWW_ROOT");
            if (string.IsNullOrEmpty(root))
            {
                this.failure = "offline";
                return;
            }
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                this.failure = "malformed URL";
                return;
            }
            string path = Path.Combine(root, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
            if (File.Exists(path))
            {
                this.data = File.ReadAllBytes(path);
            }
            else
            {
                this.failure = "404 Not Found";
            }
        }

        public bool isDone
        {
            get { return true; }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        // Null on success.
        public string error
        {
            get { return this.failure; }
        }

        public string text
        {
            get { return this.data == null ? "" : Encoding.UTF8.GetString(this.data); }
        }

        // A texture of the downloaded image's size (8x8 when it is no PNG); the pixels stay blank.
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(8, 8);
                LoadImageIntoTexture(t);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (this.data != null)
            {
                texture.LoadImage(this.data);
            }
        }

        /// <summary>
        /// Does nothing here; Unity's Dispose aborts the request.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
