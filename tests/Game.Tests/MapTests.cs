/*
 * Checks the flow from the title screen to the map by driving a GameRun and reading two text
 * records it keeps. Screen is a dump of the UI paths on show, and Output logs audio as "[audio]
 * name" lines. Saved state is tested by building a second GameRun over the first run's dataFolder,
 * so the second run starts from what the first one wrote there.
 */
using System.IO;
using Game.Core;
using Game.Manager;
using Xunit;

namespace Game.Tests
{
    public class MapTests
    {
        [Fact]
        public void StartButtonOpensTheMap()
        {
            GameRun game = new GameRun();
            game.OpenMap();
            // The trailing space makes the match end at BtnBack itself, so a longer path, such as
            // a child of the button, cannot satisfy it.
            Assert.Contains("MapView/BtnBack ", game.Screen);
            Assert.DoesNotContain("MainView", game.Screen);
            // Opening the map is also expected to start the main scene music.
            Assert.Contains("[audio] music_main_scene", game.Output);
        }

        [Fact]
        public void LampIsKeptAcrossARestart()
        {
            GameRun game = new GameRun();
            game.OpenMap();
            // The lamp's Image node is absent until the lamp button is tapped.
            Assert.DoesNotContain("BtnLight/Image ", game.Screen);
            game.Tap("BtnLight");
            Assert.Contains("BtnLight/Image ", game.Screen);

            // The new run reads the same dataFolder, so the lamp must show lit again without
            // another tap.
            game = new GameRun(game.dataFolder);
            game.OpenMap();
            Assert.Contains("BtnLight/Image ", game.Screen);
        }

        [Fact]
        public void LongPressOnResetClearsTheArchiveAndAShortOneDoesNot()
        {
            GameRun game = new GameRun();
            game.OpenMap();
            // An archive is written first so that archive.dat exists; the test then checks which
            // hold length removes it.
            Singleton<SaveManager>.Instance.SaveArchive("{}");
            // A 3-frame hold followed by 30 idle frames must leave the file in place; only the
            // later 45-frame hold may delete it.
            game.Hold("BtnReset", 3);
            game.Frames(30);
            Assert.True(File.Exists(Path.Combine(game.dataFolder, "archive.dat")));
            game.Hold("BtnReset", 45);
            Assert.False(File.Exists(Path.Combine(game.dataFolder, "archive.dat")));
        }

        [Fact]
        public void BackButtonReturnsToTheTitle()
        {
            GameRun game = new GameRun();
            game.OpenMap();
            game.Tap("BtnBack");
            // Sixty frames give the change of view time to finish before the title button and the
            // missing map are checked.
            game.Frames(60);
            Assert.Contains("MainView/BtnStart ", game.Screen);
            Assert.DoesNotContain("MapView", game.Screen);
        }
    }
}
