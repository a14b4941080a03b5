/*
 * Drives place 5's item scripts, all reachable without scrolling, through taps, drops and holds at
 * world coordinates. The facts check parent links, sprite names, child transforms, archived data
 * and the logged output. Sprite returns a sprite name by item id and child path, Child returns a
 * child Transform, and Count counts items by id or text in the output. Many facts call Restart and
 * check the new run again to confirm the state was saved.
 */
using System.Collections.Generic;
using Game.Component;
using Game.Core;
using Game.Main.View;
using Game.Utils;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    // Item scripts in place 5 (ground at -2.6): paintboard1 (89), brush1 (92), photo1 (94.5, 0.5),
    // scenephoto1 (97, 0.5), pos1 (100), packer1 (103.5), toy1 (106.5), popcorncup1 (109), popcorn1 (111.5),
    // popper1 (114), pushpull1 (117.5), scanner1 (121.5), scannerscreen1 (124.5), selectcreate1 (128), shower1 (131.5, 0.5),
    // sleepingbag1 (134.5), slidingdoor1 (138), slotmachine1 (146), speaker1 (149.5), specialplatform1 (153, -0.5),
    // apple1 (155.5), maskmaker1 (159.5), character1 (165), scissor1 (167.5), shoes2 (170), sitliebed1 (174.5, -1.6),
    // bodydata8 (178.5).
    public class Place5ItemTests
    {
        [Fact]
        public void MaskMakerMakesTheChosenMaskThatKeepsItsLookAfterARestart()
        {
            GameRun game = InPlace(5);
            // Two taps at 158.3 and one at 158.9 pick parts on the maker's buttons; the tap at
            // 160.9 is the one that makes a mask, as the next fact's loop relies on.
            game.Tap(158.3f, -0.9f);
            game.Tap(158.3f, -0.9f);
            game.Tap(158.9f, -0.9f);
            game.Tap(160.9f, -0.9f);
            game.Frames(200);
            // After 200 frames the mask is a child of the maker and sits right of x 160.
            Assert.Equal(Item("maskmaker1"), Item("makermask1").parentItem);
            Assert.True(Item("makermask1").transform.position.x > 160f);
            Assert.Contains("[audio] sound_mask_maker_2", game.Output);
            game = game.Restart();
            // After the restart the maker's eye icon and the mask's parts still show the picked
            // eye 3 and nose 2.
            Assert.Equal("mask_eye_3", Sprite("maskmaker1", "Btns/Eye/Icon"));
            Assert.Equal("mask_eye_3", Sprite("makermask1", "Parts/Eye"));
            Assert.Equal("mask_nose_2", Sprite("makermask1", "Parts/Nose"));
        }

        [Fact]
        public void MaskMakerRefusesAMaskOverItsAmount()
        {
            GameRun game = InPlace(5);
            // Three make taps, each followed by 200 frames, give only two masks, and the third tap
            // plays the error sound.
            for (int i = 0; i < 3; i++)
            {
                game.Tap(160.9f, -0.9f);
                game.Frames(200);
            }
            Assert.Equal(2, Count("makermask1"));
            Assert.Contains("[audio] sound_error", game.Output);
        }

        [Fact]
        public void PackerPacksAToyAndItsBoxBurstsOpenOnATap()
        {
            GameRun game = InPlace(5);
            // A toy dropped on the packer comes out inside a new box1 and is hidden.
            game.Drop(106.5f, -2.3f, 103.5f, -0.8f);
            BaseItem toy = Item("toy1");
            Assert.Equal(Item("box1"), toy.parentItem);
            Assert.False(toy.model.gameObject.activeSelf);
            // The box is dragged to the floor at 107.5 and tapped; after 30 frames it is gone and
            // the toy is free and visible again.
            game.Drop(103.5f, -1.05f, 107.5f, -2f);
            game.Tap(107.5f, -2.25f);
            game.Frames(30);
            Assert.Null(Item("box1"));
            Assert.Null(toy.parentItem);
            Assert.True(toy.model.gameObject.activeSelf);
        }

        [Fact]
        public void PackedToyStaysInItsBoxAfterARestartAndTheBoxIsNotPackedAgain()
        {
            GameRun game = InPlace(5);
            game.Drop(106.5f, -2.3f, 103.5f, -0.8f);
            game.Frames(60);
            // Sixty frames after packing there is still just one box, so the packer does not pack
            // the box again.
            Assert.Equal(1, Count("box1"));
            game = game.Restart();
            Assert.Equal(Item("box1"), Item("toy1").parentItem);
            Assert.False(Item("toy1").model.gameObject.activeSelf);
        }

        [Fact]
        public void PaintBoardKeepsFingerAndBrushStrokesAfterARestart()
        {
            GameRun game = InPlace(5);
            // A finger drag across the board from 88 to 90 and the brush dropped at 89.5 each
            // leave a stroke; the pixels are read from the archive after Restart.
            game.Drop(88f, -1.4f, 90f, -1f);
            game.Drop(92f, -1.9f, 89.5f, -1.2f);
            game = game.Restart();
            // The archive keeps the pixels compressed; once unpacked they are read as three bytes
            // per pixel.
            byte[] pixels = Compressor.UncompressToBytes(Item("paintboard1").archiveData.pixels);
            Dictionary<int, int> colours = new Dictionary<int, int>();
            for (int i = 0; i < pixels.Length; i += 3)
            {
                // Each pixel is packed into one int as 0xRRGGBB, so bytes 0, 0, 255 give 0x0000ff.
                int c = (pixels[i] << 16) | (pixels[i + 1] << 8) | pixels[i + 2];
                colours[c] = colours.ContainsKey(c) ? colours[c] + 1 : 1;
            }
            // More than 100 pure blue and more than 100 pure red pixels must be saved, one colour
            // per stroke.
            Assert.True(colours[0x0000ff] > 100);
            Assert.True(colours[0xff0000] > 100);
        }

        [Fact]
        public void PaintOnOneBoardStaysOffAnotherBoard()
        {
            GameRun game = InPlace(5);
            // A second board is made at the same x; after the finger drag on the first, its raw
            // texture must still contain no zero byte.
            BaseItem other = Singleton<Scene>.Instance.CreateItem("paintboard1", new Vector3(89f, 0.5f));
            game.Frames(2);
            game.Drop(88f, -1.4f, 90f, -1f);
            Assert.DoesNotContain((byte)0, other.model.GetComponent<SpriteRenderer>().sprite.texture.GetRawTextureData());
        }

        [Fact]
        public void PhotoPicksAPhotoAndKeepsIt()
        {
            GameRun game = InPlace(5);
            // The picked sprite is photo_1 to photo_4, and the archived state holds the number
            // that gives the same sprite after the restart.
            string photo = Sprite("photo1", null);
            Assert.Matches("^photo_[1-4]$", photo);
            game = game.Restart();
            Assert.Equal(photo, "photo_" + Item("photo1").archiveData.state);
            Assert.Equal(photo, Sprite("photo1", null));
        }

        [Fact]
        public void ScenePhotoShowsThePhotoItsConfigNames()
        {
            InPlace(5);
            Assert.Equal("scene_2_photo_3", Sprite("scenephoto1", null));
        }

        [Fact]
        public void PopcornCupDraggedOverPopcornFillsAndStaysFull()
        {
            GameRun game = InPlace(5);
            // Dragging the empty cup over the popcorn removes the popcorn item and shows the cup's
            // Popcorn child, which the restart keeps.
            game.Drop(109f, -2.25f, 111.5f, -2.2f);
            Assert.Null(Item("popcorn1"));
            Assert.True(Child("popcorncup1", "Popcorn").gameObject.activeSelf);
            game = game.Restart();
            Assert.True(Child("popcorncup1", "Popcorn").gameObject.activeSelf);
        }

        [Fact]
        public void PopcornCupTakesThingsInOnlyWhileEmptyAndFillsOnlyWithNothingInIt()
        {
            GameRun game = InPlace(5);
            // The toy dropped in the empty cup becomes its child, and the cup dragged over popcorn
            // then leaves the popcorn in place.
            game.Drop(106.5f, -2.3f, 109f, -1.2f);
            Assert.Equal(Item("popcorncup1"), Item("toy1").parentItem);
            game.Drop(109f, -2.25f, 111.5f, -2.2f);
            Assert.NotNull(Item("popcorn1"));
            // Once the toy is taken back out to 106.5, the empty cup fills at 111.8 and the
            // popcorn is gone; the toy dropped on the full cup is refused.
            game.Drop(111.5f, -1.6f, 106.5f, -2f);
            game.Drop(111.5f, -2.25f, 111.8f, -2.2f);
            Assert.Null(Item("popcorn1"));
            game.Drop(106.5f, -2.3f, 111.8f, -1.2f);
            Assert.Null(Item("toy1").parentItem);
        }

        [Fact]
        public void POSShowsARandomPriceOnATap()
        {
            GameRun game = InPlace(5);
            // Only output written after this point is searched, so a button sound logged earlier
            // cannot pass the check.
            int before = game.Output.Length;
            game.Tap(100f, -2.2f);
            // The three digit sprite names are joined and parsed, so 0, 4 and 2 read as 42.
            int price = int.Parse(Sprite("pos1", "Num/0") + Sprite("pos1", "Num/1") + Sprite("pos1", "Num/2"));
            Assert.InRange(price, 1, 999);
            Assert.Contains("[audio] sound_btn_1", game.Output.Substring(before));
        }

        [Fact]
        public void PushPullCabinetDoorSlidesOnATapAndStaysAfterARestart()
        {
            GameRun game = InPlace(5);
            game.Tap(116.75f, -1.8f);
            game.Frames(30);
            // A tap on the left door slides the right door to 118.25; after the restart the left
            // door is at 116.75 and the right at 118.25.
            Assert.Equal(118.25f, Child("pushpull1", "Front/RightDoor").position.x, 2);
            Assert.Contains("[audio] sound_push_pull_door_1", game.Output);
            game = game.Restart();
            Assert.Equal(116.75f, Child("pushpull1", "Front/LeftDoor").position.x, 2);
            Assert.Equal(118.25f, Child("pushpull1", "Front/RightDoor").position.x, 2);
        }

        [Fact]
        public void PushPullCabinetTakesThingsInWhileOpenAndShutsThemAway()
        {
            GameRun game = InPlace(5);
            // The toy dropped into the cabinet becomes its child; tapping the door then turns off
            // both the toy's collider and the platform's collider.
            game.Drop(106.5f, -2.3f, 118.25f, -0.5f);
            BaseItem toy = Item("toy1");
            Assert.Equal(Item("pushpull1"), toy.parentItem);
            game.Tap(116.75f, -1.8f);
            Assert.False(toy.coll.enabled);
            Assert.False(Item("pushpull1").GetPlatform().GetComponent<BoxCollider2D>().enabled);
        }

        [Fact]
        public void ScannerHeadPansTheDisplayerAndBothKeepTheirPlaceAfterARestart()
        {
            GameRun game = InPlace(5);
            game.Drop(121.5f, -1.6f, 121f, -1.1f);
            // Moving the head 0.5 left and 0.5 up moves the displayer from 124.5 to 124.65, with
            // its y between -2.06 and -2.05.
            Assert.Equal(121f, Item("scanner1").model.position.x, 2);
            Assert.Equal(124.65f, Child("scannerscreen1", "Displayer").position.x, 2);
            Assert.InRange(Child("scannerscreen1", "Displayer").position.y, -2.06f, -2.05f);
            game = game.Restart();
            Assert.Equal(-1.1f, Item("scanner1").model.position.y, 2);
            Assert.Equal(124.65f, Child("scannerscreen1", "Displayer").position.x, 2);
        }

        [Fact]
        public void ScannerHeadDoesNotGoRightOfWhereItStarts()
        {
            GameRun game = InPlace(5);
            // A drag right to 123 leaves the head at 121.5 and the displayer at 124.5.
            game.Drop(121.5f, -1.6f, 123f, -1.6f);
            Assert.Equal(121.5f, Item("scanner1").model.position.x, 2);
            Assert.Equal(124.5f, Child("scannerscreen1", "Displayer").position.x, 2);
        }

        [Fact]
        public void ItemChooserDropsTheShownItemTwiceThenRefuses()
        {
            GameRun game = InPlace(5);
            // Two taps at y -1.2 make juice1 the shown item; three taps at -2.1 make only two
            // juices, one at x 129.2, and the third plays the error sound.
            game.Tap(128f, -1.2f);
            game.Tap(128f, -1.2f);
            for (int i = 0; i < 3; i++)
            {
                game.Tap(128f, -2.1f);
            }
            game.Frames(30);
            Assert.Equal(2, Count("juice1"));
            Assert.Equal(129.2f, Item("juice1").transform.position.x, 2);
            Assert.Contains("[audio] sound_error", game.Output);
            game = game.Restart();
            // After the restart the displayer still shows juice1 and not apple1.
            Assert.True(Child("selectcreate1", "Displayer/juice1").gameObject.activeSelf);
            Assert.False(Child("selectcreate1", "Displayer/apple1").gameObject.activeSelf);
        }

        [Fact]
        public void ShowerHeadTurnsTheWaterOnAndOffAndKeepsItOn()
        {
            GameRun game = InPlace(5);
            game.Tap(131.5f, 0.5f);
            // The spray effect is found under Efc after the tap; the restart keeps it and plays
            // the water sound, and a second tap removes it.
            Assert.NotNull(Host.Find("Efc/efc_water_spray"));
            game = game.Restart();
            Assert.NotNull(Host.Find("Efc/efc_water_spray"));
            Assert.Contains("[audio] sound_water_2", game.Output);
            game.Tap(131.5f, 0.5f);
            Assert.Null(Host.Find("Efc/efc_water_spray"));
        }

        [Fact]
        public void SleepingBagUnrollsOnATapAndStaysOpenWithSomethingOnIt()
        {
            GameRun game = InPlace(5);
            // Tapping the rolled bag replaces sleepingbag1 with sleepingbag2.
            game.Tap(134.5f, -2.3f);
            game.Frames(30);
            Assert.Null(Item("sleepingbag1"));
            game.Drop(106.5f, -2.3f, 134.5f, -1.5f);
            Assert.Equal(Item("sleepingbag2"), Item("toy1").parentItem);
            // With the toy lying on it the bag stays sleepingbag2; once the toy is moved to 131,
            // the next tap rolls it back to sleepingbag1.
            game.Tap(133.8f, -2.5f);
            game.Frames(30);
            Assert.NotNull(Item("sleepingbag2"));
            game.Drop(134.5f, -2.2f, 131f, -2f);
            game.Tap(133.8f, -2.5f);
            game.Frames(30);
            Assert.NotNull(Item("sleepingbag1"));
        }

        [Fact]
        public void SlidingDoorSlidesOpenOnATapAndStaysOpen()
        {
            GameRun game = InPlace(5);
            game.Tap(138f, -1.1f);
            game.Frames(40);
            // After 40 frames the door is at 141.74, and it stays there after the restart.
            Assert.Equal(141.74f, Item("slidingdoor1").model.position.x, 2);
            Assert.Contains("[audio] sound_sliding_door", game.Output);
            game = game.Restart();
            Assert.Equal(141.74f, Item("slidingdoor1").model.position.x, 2);
        }

        [Fact]
        public void SlotMachineSpinsUntilAWinLeavesThePrizeShownOnTheReels()
        {
            GameRun game = InPlace(5);
            BaseItem machine = Item("slotmachine1");
            // The machine is spun up to 8 times, 450 frames each, stopping once it holds a child,
            // which is taken as the prize.
            for (int i = 0; i < 8 && machine.childItems.Count == 0; i++)
            {
                game.Tap(146f, -1f);
                game.Frames(450);
            }
            string prize = machine.childItems[0].itemData.id;
            Assert.Contains("[audio] sound_slot_machine_success", game.Output);
            // The middle symbol of each of the three lines is named slot_ plus the prize's id.
            for (int i = 1; i <= 3; i++)
            {
                Assert.Equal("slot_" + prize, Child("slotmachine1", "Line" + i).GetChild(1).GetComponent<SpriteRenderer>().sprite.name);
            }
        }

        [Fact]
        public void SlotMachineIgnoresATapWhileItSpins()
        {
            GameRun game = InPlace(5);
            game.Tap(146f, -1f);
            game.Frames(30);
            // The second tap comes 30 frames into the spin, and the spin sound is still logged
            // once only.
            game.Tap(146f, -1f);
            Assert.Equal(1, Count(game.Output, "[audio] sound_slot_machine_1"));
        }

        [Fact]
        public void SpeakerPlaysItsTracksInTurnThenStopsAndResumesAfterARestart()
        {
            GameRun game = InPlace(5);
            // Two taps have played track 1; after the restart track 2 plays with a note effect,
            // and the third tap removes the AudioSource and the note.
            game.Tap(149.5f, -1.9f);
            game.Tap(149.5f, -1.9f);
            Assert.Contains("[audio] sound_music_1", game.Output);
            game = game.Restart();
            Assert.Contains("[audio] sound_music_2", game.Output);
            Assert.NotNull(Host.Find("efc_music_note_1"));
            game.Tap(149.5f, -1.9f);
            Assert.Null(Item("speaker1").GetComponentInChildren<AudioSource>());
            Assert.Null(Host.Find("efc_music_note_1"));
        }

        [Fact]
        public void WallShelfTakesWhatComesFromAboveOnly()
        {
            GameRun game = InPlace(5);
            // An apple let go at -0.65, under the shelf at -0.5, is refused and falls to -2.6; let
            // go at -0.05, above it, it is taken.
            game.Drop(155.5f, -2.35f, 153.3f, -0.65f);
            Assert.Null(Item("apple1").parentItem);
            Assert.Equal(-2.6f, Item("apple1").transform.position.y, 2);
            game.Drop(153.3f, -2.35f, 153.3f, -0.05f);
            Assert.Equal(Item("specialplatform1"), Item("apple1").parentItem);
        }

        [Fact]
        public void ScissorsHeldOverAHeadCutANewHairstyle()
        {
            GameRun game = InPlace(5);
            // Holding the scissors at the head for 23 steps gives hair 2 or 3 and the explode
            // sound; 8 steps in the next fact leave hair 1.
            game.Hold(167.5f, -2.4f, 165f, 0.3f, 23);
            game.Release(165f, 0.3f);
            Assert.InRange(((CharacterItem)Item("character1")).GetHairId(), 2, 3);
            Assert.Contains("[audio] sound_explode", game.Output);
        }

        [Fact]
        public void ScissorsTakenAwayTooSoonCutNothing()
        {
            GameRun game = InPlace(5);
            game.Hold(167.5f, -2.4f, 165f, 0.3f, 8);
            game.Release(165f, 0.3f);
            Assert.Equal(1, ((CharacterItem)Item("character1")).GetHairId());
        }

        [Fact]
        public void ShoesDroppedOnTheFeetAreWornAndTheOldPairDrops()
        {
            GameRun game = InPlace(5);
            // New shoes let go at foot height -2.35 are worn, so shoes2 disappears and the old
            // pair appears as shoes1; at -1.95 nothing changes.
            game.Drop(170f, -2.45f, 165f, -2.35f);
            Assert.Null(Item("shoes2"));
            Assert.NotNull(Item("shoes1"));
            Assert.Equal("shoes2_left", Sprite("character1", "Body/LeftLeg/UpperLeg/LowerLeg/Shoe/Sprite"));
        }

        [Fact]
        public void ShoesDroppedHigherUpTheLegsAreNotWorn()
        {
            GameRun game = InPlace(5);
            game.Drop(170f, -2.45f, 165f, -1.95f);
            Assert.NotNull(Item("shoes2"));
            Assert.Equal("shoes1_left", Sprite("character1", "Body/LeftLeg/UpperLeg/LowerLeg/Shoe/Sprite"));
        }

        [Fact]
        public void BedRaisesALyingCharacterToSitAndStaysRaised()
        {
            GameRun game = InPlace(5);
            // The character dropped on the bed lies centred, and the bodydata8 display gets a
            // digit sprite.
            game.Drop(165f, -1.25f, 174.5f, 0.15f);
            BaseItem character = Item("character1");
            Assert.Equal(BaseItem.AttachType.LieCenter, character.attachType);
            Assert.NotNull(Child("bodydata8", "Displayer/Num1/0").GetComponent<SpriteRenderer>().sprite);
            // Tapping at 175.85, -2.1 raises the bed, so after 30 frames the character sits at
            // local y -0.852 and the bed's front is sitliebed1_front_3, also after the restart.
            game.Tap(175.85f, -2.1f);
            game.Frames(30);
            Assert.Equal(BaseItem.AttachType.Sit, character.attachType);
            Assert.Equal(-0.852f, character.transform.localPosition.y, 2);
            Assert.Contains("[audio] sound_bed_2", game.Output);
            game = game.Restart();
            Assert.Equal("sitliebed1_front_3", Sprite("sitliebed1", "Front"));
        }

        [Fact]
        public void RaisedBedLetsNoCharacterLieDown()
        {
            GameRun game = InPlace(5);
            game.Tap(175.85f, -2.1f);
            game.Frames(30);
            Assert.Equal("sitliebed1_front_3", Sprite("sitliebed1", "Front"));
            // On the raised bed the character dropped at 174.5 stays there but is not set to lie.
            game.Drop(165f, -1.25f, 174.5f, 0.15f);
            Assert.Equal(174.5f, Item("character1").transform.position.x, 2);
            Assert.NotEqual(BaseItem.AttachType.LieCenter, Item("character1").attachType);
        }
    }
}
