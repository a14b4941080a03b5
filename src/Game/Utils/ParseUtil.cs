/*
 * Each read moves the stream position forward past what it consumed, so a caller must read fields
 * in exactly the order they were written.
 */
using System;
using System.IO;
using System.Text;

namespace Game.Utils
{
    /// <summary>
    /// 读取二进制配置：小端 int32 / float32，单字节，布尔，字符串（int32 字节长度 + UTF-8），数组（int32 个数 + 元素）
    /// Reads the binary config, all little-endian. An empty array reads as null (the items test `createIds != null`).
    /// </summary>
    public static class ParseUtil
    {
        /// <summary>
        /// The array always has count bytes; a short read leaves the remaining bytes at zero.
        /// </summary>
        private static byte[] ReadBytes(MemoryStream ms, int count)
        {
            byte[] bytes = new byte[count];
            ms.Read(bytes, 0, count);
            return bytes;
        }

        public static int ReadInt32(MemoryStream ms)
        {
            byte[] b = ReadBytes(ms, 4);
            // E.g. bytes 01 02 00 00 give 1 | 2<<8 = 513; a top byte of 0x80 or more sets the sign
            // bit, so FF FF FF FF gives -1.
            return b[0] | (b[1] << 8) | (b[2] << 16) | (b[3] << 24);
        }

        public static float ReadFloat32(MemoryStream ms)
        {
            // This reinterprets the same four bits as an IEEE 754 float rather than converting the
            // number, e.g. bytes 00 00 80 3F give 1.0f.
            return BitConverter.Int32BitsToSingle(ReadInt32(ms));
        }

        //一个字节 0-255
        public static byte ReadByte(MemoryStream ms)
        {
            // At the end of the stream ReadByte returns -1, which this cast turns into 255.
            return (byte)ms.ReadByte();
        }

        public static bool ReadBool(MemoryStream ms)
        {
            return ReadByte(ms) != 0;
        }

        public static string ReadString(MemoryStream ms)
        {
            int len = ReadInt32(ms);
            // A zero or negative length consumes only the four length bytes and gives an empty
            // string, not null.
            if (len <= 0)
            {
                return string.Empty;
            }
            return Encoding.UTF8.GetString(ReadBytes(ms, len));
        }

        public static string[] ReadStringArray(MemoryStream ms)
        {
            int count = ReadInt32(ms);
            if (count <= 0)
            {
                return null;
            }
            string[] arr = new string[count];
            for (int i = 0; i < count; i++)
            {
                // Each element carries its own length prefix, e.g. count 2 with "a" and "bc" takes
                // 4 + (4+1) + (4+2) = 15 bytes.
                arr[i] = ReadString(ms);
            }
            return arr;
        }

        public static int[] ReadInt32Array(MemoryStream ms)
        {
            int count = ReadInt32(ms);
            if (count <= 0)
            {
                return null;
            }
            int[] arr = new int[count];
            for (int i = 0; i < count; i++)
            {
                arr[i] = ReadInt32(ms);
            }
            return arr;
        }
    }
}
