using System.Collections.Generic;
using Game.Core;
using Game.Main.Model;
using Game.Manager;
using Game.Utils;
using SimpleJSON;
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

        [Fact]
        public void ArchiveDataSurvivesJsonTextBothWays()
        {
            new GameRun();
            ItemData cup = Singleton<SceneModel>.Instance.GetItemData("cup1");
            ItemArchiveData data = new ItemArchiveData(cup);
            data.index = 1005;
            data.x = 1.5f;
            data.state = 2;
            data.createIndexs.Add(1006);
            data.floatParam1 = 0.25f;
            JSONObject json = new JSONObject();
            data.PackData(json);
            string text = json.ToString();

            ItemArchiveData back = ItemArchiveData.UnpackData(JSONNode.Parse(text).AsObject, cup);
            Assert.Equal(1005u, back.index);
            Assert.Equal(1.5f, back.x);
            Assert.Equal(2, back.state);
            Assert.Equal(1006u, back.createIndexs[0]);
            Assert.Equal(0.25f, back.floatParam1);
            JSONObject again = new JSONObject();
            back.PackData(again);
            Assert.Equal(text, again.ToString());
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
