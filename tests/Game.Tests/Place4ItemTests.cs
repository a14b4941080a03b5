/*
 * Drives place 4's item scripts through the game's own input loop. Each fact opens the place,
 * drags the sky so the camera reaches the item, then taps, drops or holds at world coordinates. It
 * then checks transforms, sprite names, parent links, archived data and the logged output. Many
 * facts call Restart, which returns a new GameRun, and repeat their checks on the new run to
 * confirm the state was saved. Each restart is followed by another ScrollTo before items are
 * touched, and items are looked up again rather than reusing objects from the old run.
 */
using Game.Component;
using Game.Const;
using Game.Core;
using Game.Main.View;
using Game.Manager;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    // Item scripts in place 4 (ground at -2.6): lamp10 (33), lift10 (36.5) with an apple, camerac10 (40, on the
    // wall), icecream10 (43), icecreammachine10 (45.5), apple1 (48.5), idplatform10 (51), orange1 (53.5),
    // heightmachine10 (56.5), itemcreator10 (59.5), itemcreatorb10 (63), bin10 (65.5), jewelryholder10 (68.5), hat1 (70.8),
    // mask1 (72.6), cup10 (75, 75.8), kettle10 (79), cup10 (81), treasurekey1 (84), keybox1..4 (86.5-94), islanddoor10 (97),
    // island10 (112) with islandplatform10 (110), hairdressingmachine10 (126) with chair1, character10 (132.5),
    // hairdryer10 (135), hairdye10 (137.5), infusionsupport10 (140) with its hook and a bag, infusionbag10 (142.5),
    // infusionbracelet10 (on the hook), character10 (146.5), kiddieride10 (149.5), Mound6 (153, 158) with
    // growplant10, sprinkler6 (155.5).
    public class Place4ItemTests
    {
        // Opens place 4 and scrolls the camera to x with a drag on the empty sky
        private static GameRun Open(float x)
        {
            GameRun game = InPlace(4);
            // ScrollTo reads the live camera position, so it can only run once InPlace has built
            // the place.
            ScrollTo(game, x);
            return game;
        }

        private static void ScrollTo(GameRun game, float x)
        {
            // The drag length is measured from wherever the camera is now, so repeated calls with
            // the same x need no bookkeeping and a second call drags by zero.
            float cam = Singleton<CameraManager>.Instance.cameraTrans.position.x;
            // The finger starts 5 units from the camera on the side of the target, at y 3.3 in the
            // sky, so the drag begins on empty space and not on an item; for example, cam 0 and x
            // 33 give a start of (5, 3.3).
            Vector2 from = new Vector2(x > cam ? cam + 5f : cam - 5f, 3.3f);
            Host.Touch(TouchPhase.Began, from);
            // A frame after each phase lets Began, Moved and Ended reach the game as separate
            // touches rather than collapsing into one.
            Host.Frame();
            // The finger moves opposite to the target by x - cam, so cam 0 and x 33 drag from (5,
            // 3.3) to (-28, 3.3).
            Host.Touch(TouchPhase.Moved, from - new Vector2(x - cam, 0f));
            Host.Frame();
            Host.Touch(TouchPhase.Ended, from - new Vector2(x - cam, 0f));
            // Two more frames let the scroll settle before the caller looks up or touches items.
            game.Frames(2);
        }

        [Fact]
        public void LampTurnsOnAndOffOnATapAndStaysOnAfterARestart()
        {
            GameRun game = Open(33f);
            // The light is taken from this run's lamp; after Restart it is looked up again on the
            // new item.
            Transform light = Item("lamp10", 33f).model.Find("LightFront");
            game.Tap(33f, -1.6f);
            Assert.True(light.gameObject.activeSelf);
            Assert.Contains("[audio] sound_lamp_open_close", game.Output);
            // Restart hands back a new run, so game is reassigned and the camera is scrolled back
            // before the lamp is tapped.
            game = game.Restart();
            ScrollTo(game, 33f);
            Assert.True(Item("lamp10", 33f).model.Find("LightFront").gameObject.activeSelf);
            game.Tap(33f, -1.6f);
            Assert.False(Item("lamp10", 33f).model.Find("LightFront").gameObject.activeSelf);
        }

        [Fact]
        public void LampAndRailCameraReadTheirDecimalSettingsOnACommaDecimalDevice()
        {
            // The body runs with a comma as the decimal separator, and it must still light the
            // lamp, end the camera drag at 41.5 and log no [error].
            OnACommaDecimalDevice(() =>
            {
                GameRun game = Open(36f);
                game.Tap(33f, -1.6f);
                Assert.True(Item("lamp10", 33f).model.Find("LightFront").gameObject.activeSelf);
                // The wall camera is dragged from 40 towards 45 in 5 steps, yet the assertion
                // expects it to stop at 41.5.
                game.Hold(40f, 0.5f, 45f, 0.5f, 5);
                game.Release(45f, 0.5f);
                Assert.Equal(41.5f, Item("camerac10").transform.position.x, 2);
                Assert.DoesNotContain("[error]", game.Output);
            });
        }

        [Fact]
        public void LiftRisesAStepATapCarryingWhatIsOnItAndComesDownOnTheThird()
        {
            GameRun game = Open(36.5f);
            BaseItem apple = Item("apple1", 36.5f);
            float appleY = apple.transform.position.y;
            // Two taps with 30 frames after each are expected to leave the lift at 0.6, so each
            // step here is 0.3.
            game.Tap(36.5f, -2.1f);
            game.Frames(30);
            game.Tap(36.5f, -2.1f);
            game.Frames(30);
            Assert.Equal(0.6f, Item("lift10", 36.5f).model.Find("Lift").localPosition.y, 3);
            // The apple's world y rises by the same 0.6 as the lift, so whatever stands on the
            // lift is carried with it.
            Assert.Equal(appleY + 0.6f, apple.transform.position.y, 3);
            game = game.Restart();
            ScrollTo(game, 36.5f);
            Assert.Equal(0.6f, Item("lift10", 36.5f).model.Find("Lift").localPosition.y, 3);
            // This tap is at -1.8, 0.3 above the first ones at -2.1, because the lift surface has
            // risen by that much; this third tap brings it back to 0.
            game.Tap(36.5f, -1.8f);
            game.Frames(30);
            Assert.Equal(0f, Item("lift10", 36.5f).model.Find("Lift").localPosition.y, 3);
        }

        [Fact]
        public void KiddieRideBobsTwiceOnATapAndKeepsBobbingWithARider()
        {
            GameRun game = Open(148f);
            Transform mask = Item("kiddieride10", 149.5f).model.Find("FrontMask");
            game.Tap(149.5f, -1.7f);
            Assert.Contains("[audio] sound_kiddie_ride", game.Output);
            game.Frames(10);
            // Ten frames after the tap the mask is up, and 60 frames later it is exactly back at
            // 0, so a tap alone gives a bounded bob.
            Assert.True(mask.localPosition.y > 0f);
            game.Frames(60);
            Assert.Equal(0f, mask.localPosition.y);
            // Dropping the character from 146.5 onto the ride seats a rider; the mask still moves
            // between two reads 5 frames apart after 100 frames, so bobbing continues.
            game.Drop(146.5f, -1.25f, 149.5f, -0.9f);
            game.Frames(100);
            float y = mask.localPosition.y;
            game.Frames(5);
            Assert.NotEqual(y, mask.localPosition.y);
        }

        [Fact]
        public void PhotoFromTheWallCameraKeepsItsPictureAfterARestart()
        {
            GameRun game = Open(40f);
            game.Tap(40f, 0.5f);
            game.Frames(40);
            // The shot appears as a new imagedata10 item near the camera, with a texture 120
            // pixels wide.
            Sprite photo = Item("imagedata10", 40f).model.Find("Sprite").GetComponent<SpriteRenderer>().sprite;
            Assert.Equal(120, photo.texture.width);
            game = game.Restart();
            ScrollTo(game, 40f);
            photo = Item("imagedata10", 40f).model.Find("Sprite").GetComponent<SpriteRenderer>().sprite;
            // After the restart the raw data holds 120 * 80 * 3 = 28800 bytes, a 120 by 80 picture
            // at three bytes per pixel, so it is restored at full size.
            Assert.Equal(120 * 80 * 3, photo.texture.GetRawTextureData().Length);
        }

        [Fact]
        public void ConeFillsOverTheIceCreamMachineAndStaysFullAfterARestart()
        {
            GameRun game = Open(45f);
            Assert.False(Item("icecream10", 43f).model.Find("IceCream").gameObject.activeSelf);
            // The cone is dragged from 43 onto the machine at 45.5, so from here on it is looked
            // up at 45.5.
            game.Drop(43f, -2.25f, 45.5f, -1.2f);
            Assert.True(Item("icecream10", 45.5f).model.Find("IceCream").gameObject.activeSelf);
            game = game.Restart();
            ScrollTo(game, 45f);
            Assert.True(Item("icecream10", 45.5f).model.Find("IceCream").gameObject.activeSelf);
        }

        [Fact]
        public void FullConeTakesNothingButAnEmptyOneDoes()
        {
            GameRun game = Open(46f);
            // The apple dropped on the empty cone at 43 becomes its child.
            game.Drop(48.5f, -2.35f, 43f, -1.6f);
            Assert.Equal(Item("icecream10", 43f), Item("apple1", 43f).parentItem);
            // The apple is first taken back off to 48.5 and the cone filled on the machine; the
            // apple dropped on the now full cone is then left unparented.
            game.Drop(43f, -1.6f, 48.5f, -2f);
            game.Drop(43f, -2.25f, 45.5f, -1.2f);
            game.Drop(48.5f, -2.35f, 45.5f, -1.6f);
            Assert.Null(Item("apple1", 45.5f).parentItem);
        }

        [Fact]
        public void OrangeStandTakesTheOrangeAndNotTheApple()
        {
            GameRun game = Open(51f);
            game.Drop(48.5f, -2.35f, 51f, -1.5f);
            Assert.Null(Item("apple1", 51f).parentItem);
            // The orange is released at 51.3 rather than 51, and the stand still takes it.
            game.Drop(53.5f, -2.35f, 51.3f, -1.5f);
            Assert.Equal(Item("idplatform10", 51f), Item("orange1", 51f).parentItem);
        }

        [Fact]
        public void HeightMachinePoleFollowsTheFingerShowsTheHeightAndIsKept()
        {
            GameRun game = Open(57f);
            // The pole top is dragged from -1 to 0.95 in a single step.
            game.Hold(56.5f, -1f, 56.5f, 0.95f, 1);
            game.Release(56.5f, 0.95f);
            Transform num = Item("heightmachine10", 56.5f).model.Find("Num");
            // The three digit sprites are named 0, 9 and 9, a reading of 99.
            Assert.Equal("0 9 9", num.Find("0").GetComponent<SpriteRenderer>().sprite.name + " " + num.Find("1").GetComponent<SpriteRenderer>().sprite.name + " " + num.Find("2").GetComponent<SpriteRenderer>().sprite.name);
            game = game.Restart();
            ScrollTo(game, 57f);
            // After the restart the pole keeps local y 2.55 and the last digit still shows 9.
            Assert.Equal(2.55f, Item("heightmachine10", 56.5f).model.Find("Pole").localPosition.y, 3);
            Assert.Equal("9", Item("heightmachine10", 56.5f).model.Find("Num/2").GetComponent<SpriteRenderer>().sprite.name);
        }

        [Fact]
        public void HeightMachinePoleStopsAtItsTop()
        {
            GameRun game = Open(57f);
            game.Hold(56.5f, -1f, 56.5f, 3.5f, 1);
            game.Release(56.5f, 3.5f);
            // Dragging to 3.5 stops the pole at local 4.5, and the first digit then shows 2.
            Assert.Equal(4.5f, Item("heightmachine10", 56.5f).model.Find("Pole").localPosition.y, 3);
            Assert.Equal("2", Item("heightmachine10", 56.5f).model.Find("Num/0").GetComponent<SpriteRenderer>().sprite.name);
        }

        [Fact]
        public void FruitMachineDropsThreeFruitsThenRefuses()
        {
            GameRun game = Open(60f);
            // The item count is taken before tapping, so only items the machine creates are
            // counted.
            int count = Singleton<Scene>.Instance.items.Count;
            for (int i = 0; i < 4; i++)
            {
                game.Tap(59.5f, -1.6f);
                game.Frames(20);
            }
            // Four taps give three new items, the machine's createIndexs records three entries,
            // and the fourth tap plays the error sound.
            Assert.Equal(count + 3, Singleton<Scene>.Instance.items.Count);
            Assert.Equal(3, Item("itemcreator10", 59.5f).archiveData.createIndexs.Count);
            Assert.Contains("[audio] sound_atm_error", game.Output);
        }

        [Fact]
        public void JuiceBoxHandsOutAJuiceUnderTheFingerAndItsPictureFollowsTheStock()
        {
            GameRun game = Open(63f);
            Transform state = Item("itemcreatorb10", 63f).model.Find("State");
            // Each drag starting on the box at y -1.8 hands out a juice where the finger lets go,
            // and one is expected at 62 afterwards.
            game.Drop(63f, -1.8f, 64.3f, 0f);
            game.Drop(63f, -1.8f, 62f, 0f);
            Assert.NotNull(Item("juice1", 62f));
            Assert.True(state.Find("2").gameObject.activeSelf);
            // Dropping that juice into the bin at 65.5 switches the active State picture from 2 to
            // 4.
            game.Drop(62f, -2.25f, 65.5f, -1.8f);
            Assert.True(state.Find("4").gameObject.activeSelf);
            Assert.False(state.Find("2").gameObject.activeSelf);
        }

        [Fact]
        public void JewelryHolderWearsOneThingAtATimeAndKeepsItAfterARestart()
        {
            GameRun game = Open(71f);
            BaseItem holder = Item("jewelryholder10", 68.5f);
            game.Drop(70.8f, -2.4f, 68.5f, -1f);
            Assert.Equal(holder, Item("hat1", 68.5f).parentItem);
            // The hat is placed under the holder's Head transform as well as having the holder as
            // parent item; the mask dropped next is refused.
            Assert.Equal(holder.model.Find("Head"), Item("hat1", 68.5f).transform.parent);
            game.Drop(72.6f, -2.45f, 68.5f, -1.5f);
            Assert.Null(Item("mask1", 68.5f).parentItem);
            game = game.Restart();
            ScrollTo(game, 71f);
            Assert.Equal(Item("jewelryholder10", 68.5f).model.Find("Head"), Item("hat1", 68.5f).transform.parent);
        }

        [Fact]
        public void KettleFillsTheNearestCupOnItsLeftThenTheNext()
        {
            GameRun game = Open(78f);
            // Two cups stand left of the kettle: near at 75.8 and far at 75.
            CupItem near = (CupItem)Item("cup10", 75.8f);
            CupItem far = (CupItem)Item("cup10", 75f);
            // The kettle is held at 76.2 for 45 steps, which fills the near cup past half while
            // the far one stays empty.
            game.Hold(79f, -2.1f, 76.2f, -2f, 45);
            Assert.True(near.fillAmount > 0.5f && far.fillAmount == 0f);
            game.Frames(90);
            game.Release(76.2f, -2f);
            // After 90 more frames both cups are full, and the near cup's water has a green
            // channel of 80/255.
            Assert.True(near.isFull() && far.isFull());
            Assert.Equal(80f / 255f, near.model.Find("Water").GetComponent<SpriteRenderer>().color.g, 2);
        }

        [Fact]
        public void KettlePoursNothingIntoACupOnItsRight()
        {
            GameRun game = Open(78f);
            // Held at 75.5, the kettle has the cup at 75 on its left and the one at 75.8 on its
            // right, and only the left one gets water.
            game.Hold(79f, -2.1f, 75.5f, -2f, 30);
            Assert.True(((CupItem)Item("cup10", 75f)).fillAmount > 0f);
            Assert.Equal(0f, ((CupItem)Item("cup10", 75.8f)).fillAmount);
        }

        [Fact]
        public void SprinklerGrowsTheSproutsIntoFlowers()
        {
            GameRun game = Open(155.5f);
            game.Tap(155.5f, -2.35f);
            // The sound is checked after 130 frames, and the flowers after 130 more.
            game.Frames(130);
            Assert.Contains("[audio] sound_explode", game.Output);
            game.Frames(130);
            // Each mound's first child is now flower10, and no growplant10 remains near 155.
            Assert.Equal("flower10", Item("Mound6", 153f).childItems[0].itemData.id);
            Assert.Equal("flower10", Item("Mound6", 158f).childItems[0].itemData.id);
            Assert.Null(Item("growplant10", 155f));
        }

        // Turns each key box to its key (keybox1 1 tap, keybox2 2, keybox3 3, keybox4 1): the treasure key opens the door
        private static void OpenIslandDoor(GameRun game)
        {
            float[] boxes = { 86.5f, 89f, 89f, 91.5f, 91.5f, 91.5f, 94f };
            for (int i = 0; i < boxes.Length; i++)
            {
                game.Tap(boxes[i], -2.2f);
            }
            // 130 frames give the door time to finish opening before callers check its final
            // position.
            game.Frames(130);
        }

        [Fact]
        public void IslandDoorFireGoesOutOnATapAndTheFourKeysOpenTheDoor()
        {
            GameRun game = Open(92f);
            BaseItem door = Item("islanddoor10", 97f);
            // Tapping the fire at y 1.8 on the top door turns it off and plays the candle sound.
            game.Tap(97f, 1.8f);
            Assert.False(door.model.Find("TopDoor/Fire").gameObject.activeSelf);
            Assert.Contains("[audio] sound_candle_close", game.Output);
            OpenIslandDoor(game);
            // TopDoor ends at local y 6.47 and the door's BoxCollider2D is off; both are checked
            // again after the restart.
            Assert.Equal(6.47f, door.model.Find("TopDoor").localPosition.y, 2);
            Assert.False(door.model.GetComponent<BoxCollider2D>().enabled);
            game = game.Restart();
            ScrollTo(game, 92f);
            Assert.Equal(6.47f, Item("islanddoor10", 97f).model.Find("TopDoor").localPosition.y, 2);
        }

        [Fact]
        public void IslandPlatformIsOffUntilTheDoorOpens()
        {
            GameRun game = Open(92f);
            // Platform carries two BoxCollider2D components, read in component order.
            BoxCollider2D[] colls = Item("island10", 112f).model.Find("Platform").GetComponents<BoxCollider2D>();
            Assert.False(Item("islandplatform10", 110f).coll.enabled);
            // Before the door opens, the platform item's collider is off and the island's second
            // collider is on; opening the door swaps both, and the first collider is then 22.24
            // wide.
            Assert.True(colls[1].enabled);
            OpenIslandDoor(game);
            Assert.True(Item("islandplatform10", 110f).coll.enabled);
            Assert.False(colls[1].enabled);
            Assert.Equal(22.24f, colls[0].size.x, 2);
        }

        [Fact]
        public void HairMachineGivesTheSeatedCharacterTheHairPickedOnItsDisplay()
        {
            GameRun game = Open(129f);
            // The character at 132.5 is dropped onto the machine's seat at 126.
            game.Drop(132.5f, -1.25f, 126f, -0.9f);
            CharacterItem character = (CharacterItem)Item("character10", 126f);
            // A tap at 128.9 sets the display to front_hair2; the tap at 127.2, 1.2 then starts
            // the machine.
            game.Tap(128.9f, -1.3f);
            Assert.Equal("front_hair2", Item("hairdressingmachine10", 126f).model.Find("Display/Head/FrontHair/Sprite").GetComponent<SpriteRenderer>().sprite.name);
            game.Tap(127.2f, 1.2f);
            game.Frames(100);
            // After 100 frames the seated character has hair 2, and both the hair and the display
            // are kept across the restart.
            Assert.Equal(2, character.GetHairId());
            Assert.Contains("[audio] sound_hair_change", game.Output);
            game = game.Restart();
            ScrollTo(game, 129f);
            Assert.Equal(2, ((CharacterItem)Item("character10", 126f)).GetHairId());
            Assert.Equal("front_hair2", Item("hairdressingmachine10", 126f).model.Find("Display/Head/FrontHair/Sprite").GetComponent<SpriteRenderer>().sprite.name);
        }

        [Fact]
        public void HairMachineWithNobodySeatedBouncesWithAnErrorAndItsArrowsWrap()
        {
            GameRun game = Open(129f);
            // A tap at 127.9 also lands the display on front_hair2, which by the test's name is
            // the arrows wrapping.
            game.Tap(127.9f, -1.3f);
            Assert.Equal("front_hair2", Item("hairdressingmachine10", 126f).model.Find("Display/Head/FrontHair/Sprite").GetComponent<SpriteRenderer>().sprite.name);
            game.Tap(127.2f, 1.2f);
            Assert.Contains("[audio] sound_error", game.Output);
            // With no one seated, starting gives the error sound and leaves the head cover below y
            // 5; the character standing at 132.5 keeps hair 1.
            Assert.True(Item("hairdressingmachine10", 126f).model.Find("HeadCover").localPosition.y < 5f);
            Assert.Equal(1, ((CharacterItem)Item("character10", 132.5f)).GetHairId());
        }

        [Fact]
        public void HairDryerBlowsTheHairOfTheHeadItReachesUntilLetGo()
        {
            GameRun game = Open(133f);
            Transform hair = Item("character10", 132.5f).model.Find("Body/Head/FrontHair");
            // The dryer is held at the head for 10 steps, which tilts the front hair; releasing
            // returns its z angle to 0.
            game.Hold(135f, -2.3f, 134.1f, -0.56f, 10);
            Assert.NotEqual(0f, hair.localEulerAngles.z);
            game.Release(134.1f, -0.56f);
            Assert.Equal(0f, hair.localEulerAngles.z);
        }

        [Fact]
        public void HairDyeColoursTheHairItIsHeldOverAndTheColourIsKept()
        {
            GameRun game = Open(133f);
            // After 100 steps held over the head, the hair colour is exactly (230, 60, 170), and
            // the restart keeps it.
            game.Hold(137.5f, -2.25f, 134f, -0.67f, 100);
            game.Release(134f, -0.67f);
            Assert.Equal(new Color32(230, 60, 170, 255), ((CharacterItem)Item("character10", 132.5f)).GetHairColor());
            game = game.Restart();
            ScrollTo(game, 133f);
            Assert.Equal(new Color32(230, 60, 170, 255), ((CharacterItem)Item("character10", 132.5f)).GetHairColor());
        }

        [Fact]
        public void ABagDroppedOnTheDripStandPipeHangsThereAndTheOldOneFalls()
        {
            GameRun game = Open(140f);
            BaseItem support = Item("infusionsupport10", 140f);
            BaseItem old = Item("infusionbag10", 140.45f);
            BaseItem bag = Item("infusionbag10", 142.5f);
            // The new bag is dropped on the pipe at 140.45; the bag already hanging there is freed
            // and falls to the ground at -2.6, with the explode sound.
            game.Drop(142.5f, -2.2f, 140.45f, 0f);
            Assert.Equal(support, bag.parentItem);
            Assert.Null(old.parentItem);
            Assert.Equal(-2.6f, old.transform.position.y, 2);
            Assert.Contains("[audio] sound_explode", game.Output);
        }

        [Fact]
        public void DripBraceletOnAnArmDrainsTheBagAndTheDrainIsKept()
        {
            GameRun game = Open(143f);
            InfusionBagItem bag = (InfusionBagItem)Item("infusionbag10", 140.45f);
            // The bracelet is taken from its hook at 139.55, -0.7 and dropped on the character's
            // arm at 146.3; its parent is then a CharacterItem.
            game.Drop(139.55f, -0.7f, 146.3f, -1.45f);
            Assert.IsAssignableFrom<CharacterItem>(Item("infusionbracelet10", 146.5f).parentItem);
            Assert.Contains("[audio] sound_embed", game.Output);
            game.Frames(300);
            float fill = bag.fillAmount;
            // After 300 frames the bag holds under 0.6, and after the restart it is at most that
            // level, so the drained amount is saved.
            Assert.True(fill < 0.6f);
            game = game.Restart();
            ScrollTo(game, 143f);
            Assert.True(((InfusionBagItem)Item("infusionbag10", 140.45f)).fillAmount <= fill);
        }

        [Fact]
        public void DripBraceletLetGoOnTheFloorGoesBackToItsHook()
        {
            GameRun game = Open(143f);
            BaseItem bracelet = Item("infusionbracelet10", 139.55f);
            // Released on the floor at 143.5, after 30 frames the bracelet is back on the holder
            // at x 139.55.
            game.Drop(139.55f, -0.7f, 143.5f, -2f);
            game.Frames(30);
            Assert.Equal(Item("infusionholder10", 139.55f), bracelet.parentItem);
            Assert.Equal(139.55f, bracelet.transform.position.x, 2);
        }

        [Fact]
        public void DripStandPutInTheStorageBoxTakesItsBraceletBack()
        {
            GameRun game = Open(143f);
            BaseItem bracelet = Item("infusionbracelet10", 139.55f);
            game.Drop(139.55f, -0.7f, 146.3f, -1.45f);
            // With the bracelet still on the arm, the stand is dragged to 137.8, 2.4; its archived
            // layer becomes the storage box, and the bracelet is parented to the holder again.
            game.Drop(140f, -1.1f, 137.8f, 2.4f);
            Assert.Equal(GameConst.LAYER_STORAGE_BOX, Item("infusionsupport10", 140f).archiveData.layer);
            Assert.Equal(Item("infusionholder10", 138f), bracelet.parentItem);
        }
    }
}
