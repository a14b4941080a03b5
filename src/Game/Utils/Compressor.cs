/*
 * Wraps GZip for two uses: strings to and from compressed bytes, and bytes to and from compressed
 * base64 text. Zip and Unzip work only in memory. Compress and UnCompress add UTF-8 around them,
 * and CompressToString and UncompressToBytes add base64.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Game.Utils
{
    /// <summary>
    /// 压缩工具：GZip 压缩，存档是压缩后的 UTF-8 文本，图片像素是压缩后再 base64 的字符串
    /// GZip: the archive is compressed UTF-8 text; pixels are stored compressed then base64
    /// </summary>
    public static class Compressor
    {
        private static byte[] Zip(byte[] bytes)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(output, CompressionLevel.Optimal))
                {
                    gzip.Write(bytes, 0, bytes.Length);
                }
                // ToArray is read after the GZipStream is disposed, because only closing it writes
                // the final block; a closed MemoryStream still allows ToArray.
                return output.ToArray();
            }
        }

        private static byte[] Unzip(byte[] bytes)
        {
            using (MemoryStream input = new MemoryStream(bytes))
            using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                gzip.CopyTo(output);
                return output.ToArray();
            }
        }

        //文本 -> 压缩数据
        public static byte[] Compress(string text)
        {
            return Zip(Encoding.UTF8.GetBytes(text));
        }

        //压缩数据 -> 文本；数据损坏时返回空字符串（存档读作没有内容）
        public static string UnCompress(byte[] bytes)
        {
            try
            {
                return Encoding.UTF8.GetString(Unzip(bytes));
            }
            catch (InvalidDataException)
            {
                return string.Empty;
            }
        }

        //字节 -> 压缩后的 base64 字符串
        public static string CompressToString(byte[] bytes)
        {
            return Convert.ToBase64String(Zip(bytes));
        }

        //压缩后的 base64 字符串 -> 字节
        public static byte[] UncompressToBytes(string text)
        {
            // Bad base64 throws FormatException and bad GZip data throws as well; unlike
            // UnCompress, nothing is caught here.
            return Unzip(Convert.FromBase64String(text));
        }
    }
}
