/*
 * Writes the archive as GZip-compressed UTF-8 to one file under the app's persistent data path. It
 * reads the file back as raw bytes, which the caller decompresses with Compressor.UnCompress. The
 * unlock flag and the map lamp switch are kept in PlayerPrefs as the ints 0 and 1 and are saved to
 * disk on every set.
 */
using System;
using System.IO;
using Game.Core;
using Game.Utils;
using UnityEngine;

namespace Game.Manager
{
    /// <summary>
    /// 存档管理：压缩后的存档文件在 Application.persistentDataPath 下，解锁和地图灯的开关在 PlayerPrefs 里
    /// The archive file (compressed JSON) and the two saved settings
    /// </summary>
    public class SaveManager : Singleton<SaveManager>
    {
        private const string ARCHIVE_FILE = "archive.dat";
        private const string UNLOCK = "unlock";
        private const string MAP_VIEW_LAMP_OPEN = "mapViewLampOpen";

        private string ArchivePath
        {
            get { return Path.Combine(Application.persistentDataPath, ARCHIVE_FILE); }
        }

        //是否已解锁全部内容：只有商店确认的购买才会设置
        public bool IsUnlock
        {
            // A missing key reads as 0, so a fresh install starts locked.
            get { return PlayerPrefs.GetInt(UNLOCK, 0) == 1; }
            set
            {
                PlayerPrefs.SetInt(UNLOCK, value ? 1 : 0);
                // PlayerPrefs.Save writes at once, so the flag is already on disk if the app stops
                // right after a purchase.
                PlayerPrefs.Save();
            }
        }

        //地图界面的灯是否打开
        public bool IsMapViewLampOpen
        {
            // A missing key reads as 0, so the lamp starts off.
            get { return PlayerPrefs.GetInt(MAP_VIEW_LAMP_OPEN, 0) == 1; }
            set
            {
                PlayerPrefs.SetInt(MAP_VIEW_LAMP_OPEN, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        //压缩并写入存档，失败时返回 false
        public bool SaveArchive(string json)
        {
            try
            {
                // Any exception here is caught, logged and returned as false, so callers must
                // check the result.
                File.WriteAllBytes(ArchivePath, Compressor.Compress(json));
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("save archive failed: " + e.Message);
                return false;
            }
        }

        //存档文件的内容，没有存档时返回 null
        public byte[] LoadArchive()
        {
            string path = ArchivePath;
            try
            {
                if (!File.Exists(path))
                {
                    // Null means there is no archive; a file that exists but hits an IOException
                    // also gives null, so the two cases differ only in the log.
                    return null;
                }
                return File.ReadAllBytes(path);
            }
            catch (IOException e)
            {
                Debug.LogError("load archive failed: " + e.Message);
                return null;
            }
        }

        public void ClearArchive()
        {
            try
            {
                if (File.Exists(ArchivePath))
                {
                    File.Delete(ArchivePath);
                }
            }
            catch (IOException e)
            {
                Debug.LogError("clear archive failed: " + e.Message);
            }
        }
    }
}
