// Stand-in for Unity's UnityEngine.Texture2D (the engine is not here): a size, a format and raw pixel bytes (blank until set);
// nothing is drawn, so ReadPixels leaves the pixels as they are.
using System;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        private byte[] data;

        public TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.w = width;
            this.h = height;
            this.format = textureFormat;
        }

        private int BytesPerPixel
        {
            get { return this.format == TextureFormat.RGB24 ? 3 : 4; }
        }

        // Made on first use: placeholders cost nothing until read.
        private byte[] Data
        {
            get
            {
                if (this.data == null || this.data.Length != this.w * this.h * BytesPerPixel)
                {
                    this.data = new byte[this.w * this.h * BytesPerPixel];
                }
                return this.data;
            }
        }

        public byte[] GetRawTextureData()
        {
            return (byte[])Data.Clone();
        }

        public void LoadRawTextureData(byte[] bytes)
        {
            byte[] d = Data;
            Array.Copy(bytes, d, Math.Min(bytes.Length, d.Length));
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        // Takes the size from a PNG header; the pixels stay blank.
        public bool LoadImage(byte[] bytes)
        {
            if (bytes != null && bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == (byte)'P' && bytes[2] == (byte)'N' && bytes[3] == (byte)'G')
            {
                this.w = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
                this.h = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
                this.data = null;
            }
            return true;
        }
    }
}
