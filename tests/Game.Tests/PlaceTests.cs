/*
 * Checks place 1 the same way: its items on opening, falls to the ground, dropping onto a tray or
 * shelf, the lamp, and state kept through Back, a new run on the same data folder, and the storage
 * box. Drags start on an item and end at a world point from the class comment, and Frames lets
 * falls and moves finish before each assert.
 */
using Game.Core;
using Game.Main.View;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    // Place 1 starts with: curtain1 (3), lamp1 (5), table1 (8) holding cup1 and apple1, tray1 (11),
    // orange1 (12.8), shelf1 (14.6, takes fruit only), holder1 (16.6), cabinet1 (19); the ground is at -2.6.
    public class PlaceTests
    {
        [Fact]
        public void PlaceOpensWithItsItems()
        {
            GameRun game = InPlace(1);
            Assert.Contains("Item/table1/Model ", game.Screen);
            Assert.Contains("Item/table1/Model/Platform/cup1/Model ", game.Screen);
            Assert.Contains("Item/cabinet1/Model ", game.Screen);
            // No MapView means the place is shown, not the map.
            Assert.DoesNotContain("MapView", game.Screen);
        }

        [Fact]
        public void ItemDroppedInTheAirFallsToTheGround()
        {
            GameRun game = InPlace(1);
            // The cup, lifted from the table and let go in the air at (9.6, 1.5), rests on the
            // ground at -2.6 after 60 frames with its x unchanged.
            game.Drag(new Vector2(7.5f, -0.8f), new Vector2(9.6f, 1.5f));
            game.Frames(60);
            Assert.Equal(-2.6f, Item("cup1").transform.position.y, 2);
            Assert.Equal(9.6f, Item("cup1").transform.position.x, 1);
        }

        [Fact]
        public void ItemDroppedOnATrayIsItsChildAndMovesWithIt()
        {
            GameRun game = InPlace(1);
            game.Drag(new Vector2(7.5f, -0.8f), new Vector2(11f, -1.5f));
            game.Frames(30);
            Assert.Same(Item("tray1"), Item("cup1").parentItem);
            // Dragging the tray from 11.8 to 13.8 carries the cup: it ends at the tray's x with a
            // z below the tray's.
            game.Drag(new Vector2(11.8f, -2.45f), new Vector2(13.8f, -2.45f));
            game.Frames(60);
            Assert.Equal(Item("tray1").transform.position.x, Item("cup1").transform.position.x, 1);
            Assert.True(Item("cup1").transform.position.z < Item("tray1").transform.position.z);
        }

        [Fact]
        public void ShelfTakesFruitAndRefusesTheCup()
        {
            GameRun game = InPlace(1);
            // The cup dropped on the shelf lands on the ground; the orange dropped at the same
            // spot ends on the shelf's platform.
            game.Drag(new Vector2(7.5f, -0.8f), new Vector2(14.6f, 0f));
            game.Frames(60);
            Assert.Equal(-2.6f, Item("cup1").transform.position.y, 2);
            game.Drag(new Vector2(12.8f, -2.35f), new Vector2(14.6f, 0f));
            game.Frames(60);
            Assert.Contains("shelf1/Model/Platform/orange1/Model ", game.Screen);
        }

        [Fact]
        public void TapShowsTheLampLightAndTapAgainHidesIt()
        {
            GameRun game = InPlace(1);
            game.Tap("lamp1/Model");
            Assert.Contains("lamp1/Model/Light ", game.Screen);
            game.Frames(20);
            game.Tap("lamp1/Model");
            Assert.DoesNotContain("lamp1/Model/Light ", game.Screen);
        }

        [Fact]
        public void PlaceIsSavedOnBackAndRestoredAfterARestart()
        {
            GameRun game = InPlace(1);
            game.Drag(new Vector2(7.5f, -0.8f), new Vector2(11f, -1.5f));
            game.Frames(30);
            game.Tap("lamp1/Model");
            // Back leaves for the map view, saving the place.
            Host.Back();
            game.Frames(60);
            Assert.Contains("MapView/BtnBack ", game.Screen);

            // A new run on the same dataFolder finds the cup still on the tray and the lamp still
            // lit.
            game = new GameRun(game.dataFolder);
            game.OpenPlace(1);
            Assert.Contains("tray1/Model/Platform/cup1/Model ", game.Screen);
            Assert.Contains("lamp1/Model/Light ", game.Screen);
        }

        [Fact]
        public void StorageBoxCarriesAnItemToAnotherPlace()
        {
            GameRun game = InPlace(1);
            // The apple goes from the table into the StorageBox; BtnSceneF then opens map 2, which
            // must hold apple1.
            game.Drag(new Vector2(8.6f, -0.85f), Host.Find("StorageBox").transform.position);
            game.Frames(30);
            Host.Back();
            game.Frames(60);
            game.Tap("BtnSceneF/Image");
            game.Frames(60);
            Assert.Equal(2, Singleton<Scene>.Instance.GetMapId());
            Assert.NotNull(Singleton<Scene>.Instance.GetItemById("apple1"));
        }

        // Every place's characters are saved with the storage box; place 6 has one at x 45
        [Fact]
        public void CharactersOfAnotherPlaceAreKeptButNotShown()
        {
            GameRun game = new GameRun();
            game.OpenPlace(6);
            Assert.Contains("character1/Model/Body/Sprite  (45.00", game.Screen);
            Host.Back();
            game.Frames(60);
            // The place opened by BtnSceneA must not show the x-45 character; the one opened by
            // BtnSceneE shows it again.
            game.Tap("BtnSceneA/Image");
            game.Frames(60);
            Assert.DoesNotContain("character1/Model/Body/Sprite  (45.00", game.Screen);
            Host.Back();
            game.Frames(60);
            game.Tap("BtnSceneE/Image");
            game.Frames(60);
            Assert.Contains("character1/Model/Body/Sprite  (45.00", game.Screen);
        }

        [Fact]
        public void AppleDroppedOnTheCupMakesJuice()
        {
            GameRun game = InPlace(1);
            // With the apple dropped on the cup, juice1 exists and both apple1 and cup1 are gone.
            game.Drag(new Vector2(8.6f, -0.85f), new Vector2(7.5f, -0.8f));
            game.Frames(30);
            Assert.NotNull(Singleton<Scene>.Instance.GetItemById("juice1"));
            Assert.Null(Singleton<Scene>.Instance.GetItemById("apple1"));
            Assert.Null(Singleton<Scene>.Instance.GetItemById("cup1"));
        }
    }
}
