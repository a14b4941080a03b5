/*
 * Exercises the item scripts of place 1 one by one through a running game. Each test starts with
 * InPlace(1) and acts with taps, drags, holds and raw touches. It then checks the Screen dump of
 * node paths on show, the Output log of audio lines, and fields of item objects read through Item,
 * Child and Sprite. Many tests also call Restart and repeat their checks on the new run, showing
 * which item state is saved and restored. The coordinates come from the layout in the comment
 * below.
 */
using Game.Component;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    // Item scripts in place 1 (ground at -2.6): paper1 (26), trashcanb1 (28.5), tv1 (31), tvb1 (33.5),
    // vendingmachine1 (36.5) with its button vendingbox1 (37.1, -1.2), washer1 (40), towelrack1 (43), towelrack2 (45.5,
    // scriptParams 1), towel1 (48), water1 (52.5, surface -1.8), duck1 (56.5, floats), stone1 (59), waxingmachine1 (61.5),
    // waterbottle1 (64), wateringpot1 (66.5), Flowerpot13 (69) with growplant9, Mound6 (71.5) with sprout6,
    // waterpipe1 (75.5, -6.5: its nozzle at 74.6, 1.5), windbell1 (79, 2.7), windbell2 (81.5, 2.7), boat1 (52, 0.8),
    // treasure1 (85), treasurekey1 (88), keybox1..4 (90.5, 93, 95.5, 98: key_2, key_3, key_4, key_2), islanddoor10 (102),
    // umbrella1 (116), character13 (119), vibrator1 (122.5), scannerscreen1 (126, -1).
    public class Place1ItemTests
    {
        [Fact]
        public void TrashcanBOpensOnATapTakesWhatIsDroppedInAndStaysOpenAfterARestart()
        {
            GameRun game = InPlace(1);
            // Tapping the can's Model opens it; only then does a drop onto its top at y -1.3
            // destroy paper1, so Item returns null.
            game.Tap("trashcanb1/Model");
            Assert.Contains("[audio] sound_trashcan_open", game.Output);
            Assert.Contains("trashcanb1/Model/Open ", game.Screen);
            game.Drop(26f, -2.4f, 28.5f, -1.3f);
            Assert.Null(Item("paper1"));
            // The open lid is part of the saved state, so it shows again after the restart, and
            // the next tap closes it with its sound.
            game = game.Restart();
            Assert.Contains("trashcanb1/Model/Open ", game.Screen);
            game.Tap("trashcanb1/Model");
            Assert.Contains("[audio] sound_trashcan_close", game.Output);
        }

        [Fact]
        public void TrashcanBKeepsWhatIsDroppedWhileShutOrBelowItsDestroyPoint()
        {
            GameRun game = InPlace(1);
            // With the lid still shut, the same drop leaves paper1 in place.
            game.Drop(26f, -2.4f, 28.5f, -1.3f);
            Assert.NotNull(Item("paper1"));
            game.Tap("trashcanb1/Model");
            // Once the lid is open, a drop released at -2.2, lower on the can than the -1.3 above,
            // still keeps the paper, which ends on the ground at -2.6.
            game.Drop(28.5f, -2.4f, 28.5f, -2.2f);
            Assert.NotNull(Item("paper1"));
            Assert.Equal(-2.6f, Item("paper1").transform.position.y, 2);
        }

        [Fact]
        public void TvShowsTheNextPictureOnATapWrapsAroundAndKeepsItAfterARestart()
        {
            GameRun game = InPlace(1);
            game.Tap("tv1/Model");
            // One tap moves the screen from its first picture to tv1_2.
            Assert.Equal("tv1_2", Sprite("tv1", "Light"));
            Assert.Contains("[audio] sound_tv_change", game.Output);
            game = game.Restart();
            Assert.Equal("tv1_2", Sprite("tv1", "Light"));
            // Two more taps end on tv1_1, which holds only with three pictures: 2 goes to 3, then
            // wraps to 1.
            game.Tap("tv1/Model");
            game.Tap("tv1/Model");
            Assert.Equal("tv1_1", Sprite("tv1", "Light"));
        }

        [Fact]
        public void TvBFreezesItsPictureOnATapKeepsItAfterARestartAndPlaysOnAtTheNextTap()
        {
            GameRun game = InPlace(1);
            // Seven frames let the picture animation move first; the tap then freezes whatever
            // frame is showing.
            game.Frames(7);
            game.Tap("tvb1/Model");
            string frozen = Sprite("tvb1", "Light");
            game.Frames(20);
            Assert.Equal(frozen, Sprite("tvb1", "Light"));
            game = game.Restart();
            // Twenty frames after the restart the frozen frame still shows, so the freeze is
            // saved; the next tap starts the animation again.
            game.Frames(20);
            Assert.Equal(frozen, Sprite("tvb1", "Light"));
            game.Tap("tvb1/Model");
            game.Frames(6);
            Assert.NotEqual(frozen, Sprite("tvb1", "Light"));
        }

        [Fact]
        public void VendingMachineGivesThreeSodasThenItsButtonHidesAlsoAfterARestart()
        {
            GameRun game = InPlace(1);
            // Four presses of the button at (37.1, -1.2), 30 frames apart, yield three sodas, so
            // the fourth press gives nothing.
            for (int i = 0; i < 4; i++)
            {
                game.Tap(37.1f, -1.2f);
                game.Frames(30);
            }
            // The pattern ends with a space, so only each soda's own Model line matches and not
            // the nodes beneath it.
            Assert.Equal(3, Count(game.Screen, "vendingmachine1/Model/Platform/soda1/Model "));
            Assert.DoesNotContain("vendingbox1/Model ", game.Screen);
            // Both the hidden button and the three sodas on the platform come back after the
            // restart.
            game = game.Restart();
            Assert.DoesNotContain("vendingbox1/Model ", game.Screen);
            Assert.Equal(3, Count(game.Screen, "vendingmachine1/Model/Platform/soda1/Model "));
        }

        [Fact]
        public void VendingMachineButtonComesBackWhenASodaIsThrownAway()
        {
            GameRun game = InPlace(1);
            for (int i = 0; i < 3; i++)
            {
                // Three presses empty the machine, which hides the button.
                game.Tap("vendingbox1/Model");
                game.Frames(30);
            }
            Assert.DoesNotContain("vendingbox1/Model ", game.Screen);
            game.Tap("trashcanb1/Model");
            // One soda is dragged from the platform into the opened trashcan; destroying it brings
            // the button back.
            game.Drop(36.2f, -1.95f, 28.5f, -1.2f);
            Assert.Contains("vendingbox1/Model ", game.Screen);
        }

        [Fact]
        public void WasherWashesWhatIsShutInsideAlsoAfterARestartAndSparklesWhenOpened()
        {
            GameRun game = InPlace(1);
            // The first tap opens the washer, the towel is dropped inside, and the second tap
            // shuts it, which starts the wash.
            game.Tap("washer1/Model");
            game.Frames(10);
            game.Drop(48f, -2.45f, 40f, -1.5f);
            game.Tap("washer1/Model");
            game.Frames(10);
            Assert.Contains("[audio] sound_washing_machine", game.Output);
            Assert.Contains("efc_washing ", game.Screen);
            // The wash sound plays again after the restart, so a running wash is saved. Opening
            // the washer then plays the blink sound and ends the wash effect.
            game = game.Restart();
            Assert.Contains("[audio] sound_washing_machine", game.Output);
            game.Tap("washer1/Model");
            game.Frames(10);
            Assert.Contains("[audio] sound_blink", game.Output);
            Assert.DoesNotContain("efc_washing ", game.Screen);
        }

        [Fact]
        public void WasherShutEmptyDoesNotWashAndTakesNothingWhileShut()
        {
            GameRun game = InPlace(1);
            // Opening and shutting the washer with nothing inside must not start a wash.
            game.Tap("washer1/Model");
            game.Frames(10);
            game.Tap("washer1/Model");
            game.Frames(10);
            Assert.DoesNotContain("sound_washing_machine", game.Output);
            // The towel dropped on the shut washer is not taken in, so it has no parent item.
            game.Drop(48f, -2.45f, 40f, -1.5f);
            Assert.Null(Item("towel1").parentItem);
        }

        [Fact]
        public void TowelHangsOnARackWideOnTheOtherAndFoldsWhenPickedUp()
        {
            GameRun game = InPlace(1);
            // On towelrack1 the towel shows State2. Moved to towelrack2, whose scriptParams is 1,
            // it shows State3. Put on the floor, it shows State1 under the Item root, and no
            // State3 remains.
            game.Drop(48f, -2.45f, 43f, -0.8f);
            Assert.Contains("towelrack1/Model/Platform/towel1/Model/State2 ", game.Screen);
            game.Drop(43f, -1.35f, 45.5f, -0.8f);
            Assert.Contains("towelrack2/Model/Platform/towel1/Model/State3 ", game.Screen);
            game.Drop(45.5f, -1.25f, 48f, -2.3f);
            Assert.Contains("Item/towel1/Model/State1 ", game.Screen);
            Assert.DoesNotContain("State3", game.Screen);
        }

        [Fact]
        public void WaterFloatsTheDuckAtItsSurfaceAndLetsTheStoneKeepItsOwnHeight()
        {
            GameRun game = InPlace(1);
            // Drops the duck and then the stone into water1.
            game.Drop(56.5f, -2.35f, 52f, -1.5f);
            game.Drop(59f, -2.4f, 53f, -1.5f);
            Assert.Same(Item("water1"), Item("duck1").parentItem);
            Assert.True(Item("duck1").inWater && Item("stone1").inWater);
            // Only the duck takes the surface height of -1.8; the stone is in the water with a
            // waterHeight of 0 and keeps its own height.
            Assert.Equal(-1.8f, Item("duck1").waterHeight, 3);
            Assert.Equal(0f, Item("stone1").waterHeight);
            Assert.Contains("[audio] sound_water", game.Output);
        }

        [Fact]
        public void WaxingMachineShakesWhileHeldAndStopsWhenLetGo()
        {
            GameRun game = InPlace(1);
            // A null path gives the model's transform; its resting local position is stored for
            // the exact comparison at the end.
            Vector3 rest = Child("waxingmachine1", null).localPosition;
            // A Began touch with no Ended holds the machine, and three frames later its model has
            // moved from rest.
            Host.Touch(TouchPhase.Began, new Vector2(61.5f, -2.1f));
            game.Frames(3);
            Assert.NotEqual(rest, Item("waxingmachine1").model.localPosition);
            Host.Touch(TouchPhase.Ended, new Vector2(61.5f, -2.1f));
            game.Frames(1);
            // One frame after Ended the model is back at exactly the stored position.
            Assert.Equal(rest, Item("waxingmachine1").model.localPosition);
        }

        [Fact]
        public void WaterBottleShowsItsDropsWhileHeld()
        {
            GameRun game = InPlace(1);
            Host.Touch(TouchPhase.Began, new Vector2(64f, -2.2f));
            game.Frames(2);
            // DragEfc shows while the bottle is pressed and is gone one frame after the release.
            Assert.Contains("waterbottle1/Model/DragEfc ", game.Screen);
            Host.Touch(TouchPhase.Ended, new Vector2(64f, -2.2f));
            game.Frames(1);
            Assert.DoesNotContain("waterbottle1/Model/DragEfc ", game.Screen);
        }

        [Fact]
        public void WaterPipeNozzleFollowsTheFingerWithinItsBoxSpraysWhileHeldAndKeepsItsPlaceAfterARestart()
        {
            GameRun game = InPlace(1);
            Host.Touch(TouchPhase.Began, new Vector2(74.6f, 1.5f));
            game.Frames(2);
            Assert.Contains("efc_water_spray ", game.Screen);
            Assert.Contains("[audio] sound_car_water", game.Output);
            // The nozzle is pulled towards (70, 3) and let go; the spray stops with the release.
            game.Hold(74.6f, 1.5f, 70f, 3f, 2);
            game.Release(70f, 3f);
            Assert.DoesNotContain("efc_water_spray ", game.Screen);
            // The nozzle's model ends at local (-2.4, 9) while the pipe's own x stays at 75.5, so
            // only the nozzle moved. The same local position comes back after the restart.
            Assert.Equal(new Vector2(-2.4f, 9f), (Vector2)Item("waterpipe1").model.localPosition);
            Assert.Equal(75.5f, Item("waterpipe1").transform.position.x);
            game = game.Restart();
            Assert.Equal(new Vector2(-2.4f, 9f), (Vector2)Item("waterpipe1").model.localPosition);
        }

        [Fact]
        public void WindBellRingsOnceAPlayAndTheOtherRingsItsClickSound()
        {
            GameRun game = InPlace(1);
            game.Tap("windbell1/Model");
            // Three frames after a tap, windbell1's sprite is no longer its first frame, so it is
            // playing.
            game.Frames(3);
            Assert.NotEqual("windbell1_1", Sprite("windbell1", null));
            // A second tap comes during that play, then a tap on windbell2. The newline in the
            // pattern keeps sound_wind_bell_2 from counting, so windbell1 must have rung exactly
            // once.
            game.Tap("windbell1/Model");
            game.Tap("windbell2/Model");
            Assert.Equal(1, Count(game.Output, "[audio] sound_wind_bell\n"));
            Assert.Contains("[audio] sound_wind_bell_2", game.Output);
        }

        [Fact]
        public void TouristBoatSailsLeftOnATapIsStillThereAfterARestartAndSailsBack()
        {
            GameRun game = InPlace(1);
            game.Tap("boat1/Model");
            // 1150 frames are enough for the boat to sail from x 52 to 33 and face left, shown by
            // a negative x scale.
            game.Frames(1150);
            Assert.Equal(33f, Item("boat1").transform.position.x, 2);
            Assert.True(Item("boat1").model.localScale.x < 0f);
            game = game.Restart();
            Assert.Equal(33f, Item("boat1").transform.position.x, 2);
            // After the restart the boat is still at 33, and a tap sails it back to 52 facing
            // right.
            game.Tap("boat1/Model");
            game.Frames(1150);
            Assert.Equal(52f, Item("boat1").transform.position.x, 2);
            Assert.True(Item("boat1").model.localScale.x > 0f);
        }

        // Nothing in the game calls OpenStatue: the test does, and the open chest is kept
        [Fact]
        public void TreasureOpenedShowsItsLastDoorFrameAndTakesThingsAlsoAfterARestart()
        {
            GameRun game = InPlace(1);
            // Before the chest is opened its Platform collider is off, so nothing can be put in
            // it.
            Assert.False(Child("treasure1", "Platform").GetComponent<BoxCollider2D>().enabled);
            ((TreasureItem)Item("treasure1")).OpenStatue();
            game.Frames(10);
            Assert.Equal("treasure1_door_3", Sprite("treasure1", "FrontMask/Door"));
            game = game.Restart();
            Assert.Equal("treasure1_door_3", Sprite("treasure1", "FrontMask/Door"));
            // After the restart the chest's own collider is off and its Platform collider is on,
            // so items can be placed inside.
            Assert.False(Item("treasure1").coll.enabled);
            Assert.True(Child("treasure1", "Platform").GetComponent<BoxCollider2D>().enabled);
        }

        [Fact]
        public void FourKeyBoxesShowingTheirKeysOpenTheIslandDoorAndThenStayAsTheyAre()
        {
            GameRun game = InPlace(1);
            // Each box starts at key_1 and moves one key per tap, so one, two, three and one taps
            // bring the four boxes to key_2, key_3, key_4 and key_2.
            foreach (string id in new string[] { "keybox1", "keybox2", "keybox2", "keybox3", "keybox3", "keybox3", "keybox4" })
            {
                game.Tap(id + "/Model");
            }
            // When the last box matches, every box blinks, and over 130 frames the island door
            // opens to a TopDoor y of 6.47.
            Assert.Equal(4, Count(game.Screen, "efc_blink_1 "));
            Assert.Contains("[audio] sound_blink", game.Output);
            game.Frames(130);
            Assert.Equal(6.47f, Child("islanddoor10", "TopDoor").localPosition.y, 2);
            game = game.Restart();
            // Once solved, the boxes stay as they are: a tap after the restart leaves keybox1 on
            // key_2.
            game.Tap("keybox1/Model");
            Assert.Equal("key_2", Sprite("keybox1", "Key"));
        }

        [Fact]
        public void KeyBoxTurnedPastItsKeyIsTakenOffTheKeyUntilItComesRound()
        {
            GameRun game = InPlace(1);
            // keybox4 is tapped twice, from key_1 to key_3, past its key_2, so the three boxes
            // that do match give no blink.
            foreach (string id in new string[] { "keybox4", "keybox4", "keybox1", "keybox2", "keybox2", "keybox3", "keybox3", "keybox3" })
            {
                game.Tap(id + "/Model");
            }
            Assert.DoesNotContain("sound_blink", game.Output);
            // Two more taps reach key_5, and one more wraps to key_1, so each box has five keys.
            // The fourth tap lands on key_2 and completes the set.
            game.Tap("keybox4/Model");
            game.Tap("keybox4/Model");
            Assert.Equal("key_5", Sprite("keybox4", "Key"));
            game.Tap("keybox4/Model");
            Assert.Equal("key_1", Sprite("keybox4", "Key"));
            game.Tap("keybox4/Model");
            Assert.Contains("[audio] sound_blink", game.Output);
        }

        [Fact]
        public void UmbrellaOpensInACharactersHandWithItsSoundAndShutsWhenTakenAway()
        {
            GameRun game = InPlace(1);
            // Drops the umbrella into character13's hand, where it opens under the TakePoint node
            // with its sound.
            game.Drop(116f, -2f, 118.5f, -1.5f);
            Assert.Contains("TakePoint/umbrella1/Model/Open ", game.Screen);
            Assert.Contains("[audio] sound_umberlla", game.Output);
            // Taking it from the hand to the floor at x 115 closes it under the Item root.
            game.Drop(119.15f, -0.49f, 115f, -1f);
            Assert.Contains("Item/umbrella1/Model/Close ", game.Screen);
            Assert.DoesNotContain("umbrella1/Model/Open ", game.Screen);
        }

        [Fact]
        public void UmbrellaHeldAtARestartIsOpenAgainWithoutItsSound()
        {
            GameRun game = InPlace(1);
            game.Drop(116f, -2f, 118.5f, -1.5f);
            // The umbrella is still in the hand after the restart and shows open again, but the
            // opening sound is not played.
            game = game.Restart();
            Assert.Contains("TakePoint/umbrella1/Model/Open ", game.Screen);
            Assert.DoesNotContain("sound_umberlla", game.Output);
        }

        [Fact]
        public void VibratorShakesACharacterOnItLightsTheDisplayerAndHumsUntilItIsTakenOff()
        {
            GameRun game = InPlace(1);
            Vector3 rest = Child("vibrator1", "Platform").localPosition;
            // Character13 is dropped onto the vibrator: it hums, the scanner screen's Displayer
            // shows with the color entry given, and the Platform leaves its rest position.
            game.Drop(119f, -1.25f, 122.5f, -0.2f);
            Assert.Contains("[audio] sound_vibrator", game.Output);
            Assert.Contains("scannerscreen1/Model/Displayer  (126.00, 0.00)  sprite=scannerscreen1_image  color=255.00", game.Screen);
            Assert.NotEqual(rest, Child("vibrator1", "Platform").localPosition);
            // Taking the character off to x 128.5 changes the Displayer's color entry and returns
            // the Platform to exactly its rest position.
            game.Drop(122.5f, -0.8f, 128.5f, -1f);
            Assert.Contains("scannerscreen1_image  color=0.00,0.00,0.00", game.Screen);
            Assert.Equal(rest, Child("vibrator1", "Platform").localPosition);
        }

        [Fact]
        public void WateringPotHeldOverAPlantTwoSecondsMakesItGrowInAFlowerpotAndInAMound()
        {
            GameRun game = InPlace(1);
            // 66 frames over the flowerpot turn growplant9 into flower9, and the pot's DragEfc is
            // gone after the release.
            game.Hold(66.5f, -2.25f, 69.666f, -1.2f, 66);
            game.Release(69.666f, -1.2f);
            Assert.Contains("Flowerpot13/Model/Platform/flower9/Model ", game.Screen);
            Assert.DoesNotContain("wateringpot1/Model/DragEfc ", game.Screen);
            // The pot, now on the ground at 69.666, is held over Mound6 for another 66 frames to
            // grow flower6 there; each growth plays one explode sound.
            game.Hold(69.666f, -2.25f, 72.166f, -1.2f, 66);
            game.Release(72.166f, -1.2f);
            Assert.Contains("Mound6/Model/Platform/flower6/Model ", game.Screen);
            Assert.Equal(2, Count(game.Output, "[audio] sound_explode"));
        }

        [Fact]
        public void WateringPotGrowsNothingInUnderTwoSecondsNorWhatHasGrown()
        {
            GameRun game = InPlace(1);
            // 51 frames are too short, so growplant9 is still there after the release.
            game.Hold(66.5f, -2.25f, 69.666f, -1.2f, 51);
            game.Release(69.666f, -1.2f);
            Assert.Contains("Flowerpot13/Model/Platform/growplant9/Model ", game.Screen);
            // The pot is then held 131 frames at the same spot. growplant9 grows into flower9, and
            // only one explode sound in total shows that the grown flower did not grow again.
            game.Hold(69.666f, -2.25f, 69.666f, -1.2f, 131);
            game.Release(69.666f, -1.2f);
            Assert.Contains("Flowerpot13/Model/Platform/flower9/Model ", game.Screen);
            Assert.Equal(1, Count(game.Output, "[audio] sound_explode"));
        }
    }
}
