using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Game.Core;
using Game.Main.Model;
using Game.Manager;
using Game.Utils;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ModelTests
    {
        [Fact]
        public void StartLoadsTheItemAndComposeConfig()
        {
            new GameRun();
            SceneModel model = Singleton<SceneModel>.Instance;
            Assert.Equal("Cup", model.GetItemData("cup1").name);
            Assert.False(model.GetItemData("table1").canDrag);
            List<ComposeData> compose = model.GetComposeData("cup1");
            Assert.Equal("juice1", compose[0].id3);
            Assert.Null(model.GetComposeData("table1"));
        }

        // A row that sets every field to its own value, made by the config script and read by SceneModel
        [Fact]
        public void ConfigRowCarryingEveryFieldIsReadBack()
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-config-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources/prefabs/config/make_config.py"), Path.Combine(folder, "make_config.py"));
            File.WriteAllText(Path.Combine(folder, "compose.txt"), "");
            FieldInfo[] fields = typeof(ItemData).GetFields();
            StringBuilder row = new StringBuilder("[all1]\n");
            for (int k = 1; k < fields.Length; k++)
            {
                row.Append(fields[k].Name).Append(" = ").Append(Text(fields[k].FieldType, k)).Append('\n');
            }
            File.WriteAllText(Path.Combine(folder, "items.txt"), row.ToString());
            Process.Start(new ProcessStartInfo("python3", "make_config.py") { WorkingDirectory = folder }).WaitForExit();

            SceneModel model = new SceneModel();
            model.ParseItemConfig(new MemoryStream(File.ReadAllBytes(Path.Combine(folder, "item.bytes"))));
            ItemData data = model.GetItemData("all1");
            for (int k = 1; k < fields.Length; k++)
            {
                object value = fields[k].GetValue(data);
                string text = value is Array ? string.Join(", ", (IEnumerable<object>)ToObjects((Array)value))
                    : value is Color32 ? ((Color32)value).r + ", " + ((Color32)value).g + ", " + ((Color32)value).b
                    : Convert.ToString(value, CultureInfo.InvariantCulture).ToLowerInvariant();
                Assert.True(Text(fields[k].FieldType, k) == text, fields[k].Name + ": " + text);
            }
        }

        private static string Text(Type type, int k)
        {
            if (type == typeof(bool))
            {
                return k % 2 == 0 ? "true" : "false";
            }
            if (type == typeof(float))
            {
                return k + ".5";
            }
            if (type == typeof(string))
            {
                return "s" + k;
            }
            if (type == typeof(string[]))
            {
                return "s" + k + ", t" + k;
            }
            return type == typeof(int) ? k.ToString() : k + ", " + (k + 1) + (type == typeof(Color32) ? ", " + (k + 2) : "");
        }

        private static List<object> ToObjects(Array array)
        {
            List<object> list = new List<object>();
            foreach (object o in array)
            {
                list.Add(o);
            }
            return list;
        }

        // Every field set to its own value, written as JSON text, read back
        [Fact]
        public void ArchiveDataKeepsEachFieldThroughJsonText()
        {
            new GameRun();
            ItemData cup = Singleton<SceneModel>.Instance.GetItemData("cup1");
            ItemArchiveData data = new ItemArchiveData(cup);
            FieldInfo[] fields = typeof(ItemArchiveData).GetFields();
            for (int k = 0; k < fields.Length; k++)
            {
                if (fields[k].FieldType != typeof(ItemData))
                {
                    fields[k].SetValue(data, Value(fields[k].FieldType, k));
                }
            }
            JSONObject json = new JSONObject();
            data.PackData(json);

            ItemArchiveData back = ItemArchiveData.UnpackData(JSONNode.Parse(json.ToString()).AsObject, cup);
            for (int k = 0; k < fields.Length; k++)
            {
                Assert.True(Text(fields[k].GetValue(data)) == Text(fields[k].GetValue(back)), fields[k].Name);
            }
        }

        private static object Value(Type type, int k)
        {
            if (type == typeof(int))
            {
                return k;
            }
            if (type == typeof(uint))
            {
                return (uint)(1000 + k);
            }
            if (type == typeof(float))
            {
                return k + 0.25f;
            }
            if (type == typeof(bool))
            {
                return true;
            }
            if (type == typeof(string))
            {
                return "s" + k;
            }
            if (type == typeof(Color32))
            {
                return new Color32(k, k + 1, k + 2, 255);
            }
            if (type == typeof(List<uint>))
            {
                return new List<uint> { (uint)k, (uint)k + 1 };
            }
            if (type == typeof(List<int>))
            {
                return new List<int> { k, k + 1 };
            }
            return new List<ItemArchiveData.ChildNode> { new ItemArchiveData.ChildNode((uint)k, 2) };
        }

        private static string Text(object value)
        {
            if (value is string || !(value is System.Collections.IEnumerable))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            StringBuilder text = new StringBuilder();
            foreach (object o in (System.Collections.IEnumerable)value)
            {
                ItemArchiveData.ChildNode node = o as ItemArchiveData.ChildNode;
                text.Append(node != null ? node.index + "/" + node.attachType : o.ToString()).Append(' ');
            }
            return text.ToString();
        }

        [Fact]
        public void ArchiveFileIsCompressedAndCleared()
        {
            new GameRun();
            SaveManager save = Singleton<SaveManager>.Instance;
            Assert.Null(save.LoadArchive());
            Assert.True(save.SaveArchive("{\"mapsData\":[]}"));
            Assert.Equal("{\"mapsData\":[]}", Compressor.UnCompress(save.LoadArchive()));
            save.ClearArchive();
            Assert.Null(save.LoadArchive());
        }
    }
}
