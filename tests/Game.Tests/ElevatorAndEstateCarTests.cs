/*
 * Checks the elevator and the estate car as players use them: by dragging things in, tapping floor
 * buttons and waiting frames. Each test reads the shown map id, which objects ride in each
 * vehicle, and whether scene touch is blocked. Several tests go back to the map with Host.Back and
 * wait 60 frames before reading SceneModel. That lets the place's archive be written, so the lists
 * show where each rider is saved. Most tests build GameRun and call OpenPlace directly instead of
 * using InPlace.
 */
using System.Collections.Generic;
using Game.Component;
using Game.Const;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    // The elevator and the estate car (ground at -2.6). Place 4: elevator14 (3.6) with its floor buttons "4" (6.05, 0.3)
    // and "6" (6.05, -0.3), elevatorbtn14 (8.4), estatecar14 (15.2) with estatecarbox14 on it (14, its platform at -2.1)
    // and the button "1" (15.5, -0.5); cup1 on table1 (23.2, -1). Place 6: elevator14 (30, buttons at 32.45),
    // character1 (45). Place 1: estatecar14 (110), its container's button "4" at (110.3, -0.5).
    public class ElevatorAndEstateCarTests
    {
        // What rides in the vehicle, by id (places hold other items of the same id)
        private static BaseItem Rider(string vehicleId, string id)
        {
            // Searches only the vehicle's direct child items. It returns null when none has the
            // id, which the NotNull asserts depend on.
            return Item(vehicleId).childItems.Find(item => item.itemData.id == id);
        }

        private static int MapId()
        {
            return Singleton<Scene>.Instance.GetMapId();
        }

        /// <summary>
        /// Matches archive entries by item index, not by id, because several items can share an id.
        /// </summary>
        private static bool Holds(List<ItemArchiveData> datas, uint index)
        {
            return datas.Exists(d => d.index == index);
        }

        /// <summary>
        /// The cup is moved from the table at 23.2 into the elevator at 3.6, landing 0.4 to its
        /// right. The floor-6 button is at (6.05, -0.3).
        /// </summary>
        [Fact]
        public void ElevatorTakesWhatStandsInItToTheFloorChosenWithTouchOffUntilTheDoorsOpen()
        {
            GameRun game = new GameRun();
            game.OpenPlace(4);
            game.Drop(23.2f, -1f, 4f, 0f);
            game.Tap(6.05f, -0.3f);
            Assert.False(Singleton<Scene>.Instance.canTouchScene);
            game.Frames(80);
            Assert.Equal(6, MapId());
            // The elevator in place 6 stands at 30, so the cup keeps its 0.4 offset and ends at
            // 30.4.
            Assert.Equal(30.4f, Rider("elevator14", "cup1").transform.position.x, 2);
            // Touch stays off even after the new place is shown, and only comes back in the next
            // 40 frames.
            Assert.False(Singleton<Scene>.Instance.canTouchScene);
            game.Frames(40);
            Assert.True(Singleton<Scene>.Instance.canTouchScene);
        }

        [Fact]
        public void ElevatorCarriesACharacterBackAndKeepsItThereAfterARestart()
        {
            GameRun game = new GameRun();
            game.OpenPlace(6);
            // Drags the character from 45 into the elevator at 30, then taps the floor-4 button at
            // (32.45, 0.3).
            game.Drop(45f, -1.5f, 29.5f, -1f);
            game.Tap(32.45f, 0.3f);
            game.Frames(120);
            Assert.Equal(4, MapId());
            Assert.NotNull(Rider("elevator14", "character1"));
            Host.Back();
            game.Frames(60);
            // A new GameRun is built here instead of calling Restart, because Restart would reopen
            // place 6, the place last passed to OpenPlace.
            game = new GameRun(game.dataFolder);
            game.OpenPlace(4);
            Assert.Equal(GameConst.MAP_ELEVATOR, Rider("elevator14", "character1").archiveData.mapId);
        }

        [Fact]
        public void ElevatorButtonShutsAndOpensTheDoorsWithItsLight()
        {
            GameRun game = new GameRun();
            game.OpenPlace(4);
            // Tapping by name holds the finger on the object's position for one frame.
            game.Tap("elevatorbtn14/Model");
            game.Frames(40);
            // The left door moves between local x -2.8 and -1.02 as the button is tapped twice.
            Assert.Equal(-1.02f, Item("elevator14").model.Find("LeftDoor").localPosition.x, 2);
            Assert.DoesNotContain("elevatorbtn14/Model/Light ", game.Screen);
            Assert.Contains("[audio] sound_elevator_door", game.Output);
            game.Tap("elevatorbtn14/Model");
            game.Frames(40);
            Assert.Equal(-2.8f, Item("elevator14").model.Find("LeftDoor").localPosition.x, 2);
            Assert.Contains("elevatorbtn14/Model/Light ", game.Screen);
        }

        [Fact]
        public void EstateCarTakesItsContainerAndWhatIsInItAndDrivesBackInWithTouchOffTillItStops()
        {
            GameRun game = new GameRun();
            game.OpenPlace(4);
            // Drops the cup at 13.5, near the container at 14, whose platform is at -2.1. The
            // button tapped next is "1" at (15.5, -0.5).
            game.Drop(23.2f, -1f, 13.5f, 0f);
            game.Tap(15.5f, -0.5f);
            game.Frames(80);
            Assert.Equal(1, MapId());
            Assert.NotNull(Rider("estatecarbox14", "cup1"));
            // In place 1 the car stands at 110. This is the container's button "4", and the car
            // sound must already be printed on the tap's own frames.
            game.Tap(110.3f, -0.5f);
            Assert.Contains("[audio] sound_car_1", game.Output);
            game.Frames(90);
            Assert.Equal(4, MapId());
            // After 90 frames place 4 is shown but the car is still short of x 10, so it is still
            // driving in.
            Assert.True(Item("estatecar14").transform.position.x < 10f);
            // Split gives one more piece than the number of times the sound appears. Comparing two
            // such lengths needs no correction, and equal lengths mean the tap below played no
            // button sound.
            int taps = game.Output.Split("sound_btn_1").Length;
            game.Tap(Item("estatecarbox14").transform.position.x + 1.5f, -0.5f);
            Assert.Equal(taps, game.Output.Split("sound_btn_1").Length);
            game.Frames(260);
            Assert.True(Singleton<Scene>.Instance.canTouchScene);
            // The car comes to rest at its place-4 position of 15.2, checked to whole units.
            Assert.Equal(15.2f, Item("estatecar14").transform.position.x, 0);
            Assert.NotNull(Rider("estatecarbox14", "cup1"));
        }

        [Fact]
        public void ContainerHidesTheButtonOfThePlaceItIsIn()
        {
            GameRun game = new GameRun();
            game.OpenPlace(4);
            // Place 4's own button "4" is absent from the screen while button "1" is shown.
            Assert.Contains("estatecarbox14/Model/Btns/1 ", game.Screen);
            Assert.DoesNotContain("estatecarbox14/Model/Btns/4 ", game.Screen);
        }

        [Fact]
        public void RidersAreSavedUnder101WhileTheElevatorIsThereAndKeptAsTheyAreWhereItIsNot()
        {
            GameRun game = new GameRun();
            game.OpenPlace(4);
            game.Drop(23.2f, -1f, 4f, 0f);
            uint cup = Rider("elevator14", "cup1").archiveData.index;
            // Read once. No new GameRun is built in this test, so the same SceneModel instance is
            // used after each Back.
            SceneModel model = Singleton<SceneModel>.Instance;
            Host.Back();
            game.Frames(60);
            Assert.True(Holds(model.elevatorData, cup));
            Assert.False(Holds(model.mapsData[4], cup));
            // BtnSceneF opens place 2, which is not a place where the elevator stands. So the cup
            // must not be in that scene, and must not be in place 2's saved data after leaving.
            game.Tap("BtnSceneF/Image");
            game.Frames(60);
            Assert.Null(Singleton<Scene>.Instance.GetItemByIndex(cup));
            Host.Back();
            game.Frames(60);
            Assert.True(Holds(model.elevatorData, cup));
            Assert.False(Holds(model.mapsData[2], cup));
        }

        [Fact]
        public void EstateCarLoadIsSavedUnder102AndReplacesTheLayoutsInANewPlace()
        {
            GameRun game = new GameRun();
            game.OpenPlace(4);
            uint box = Item("estatecarbox14").archiveData.index;
            Host.Back();
            game.Frames(60);
            Assert.True(Holds(Singleton<SceneModel>.Instance.estateCarData, box));
            // BtnSceneA opens place 1, which has an estate car of its own. After the car's saved
            // load is restored there, exactly one container exists, and it is the saved box
            // attached to estatecar14.
            game.Tap("BtnSceneA/Image");
            game.Frames(60);
            Assert.Single(Singleton<Scene>.Instance.GetItemsByScriptType(ItemScriptTypeConst.ESTATE_CAR_CONTAINER));
            Assert.Same(Item("estatecar14"), Singleton<Scene>.Instance.GetItemByIndex(box).parentItem);
        }
    }
}
