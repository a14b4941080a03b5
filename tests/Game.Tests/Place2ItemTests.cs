/*
 * Exercises the item scripts of place 2 through a running game, with a few cases in places 3 and
 * 5. Tests drive the game with taps, drops, holds and raw touches, then read the Screen dump, the
 * Output audio log and item objects. Private fields, such as a drink's fill amount or a board's
 * pixel bytes, are read by reflection through the Field helper. Most tests also call Restart and
 * check that the changed state comes back from the save.
 */
using System;
using System.Reflection;
using BasicScript.Component;
using Game.Component;
using Game.Const;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    // Item scripts in place 2 (ground at -2.6): trashcan8 (30), closestool8 (32.5), clocka8 (35, 0),
    // clockb8 (37.5, 0), chocolatefountain8 (40), chocolatefood8 (52.5), camera8 (55, lens at 55.2, -1.8), cartool8 (57.5),
    // carspray8 (60), tyre8a (62.5), tyre8b (65), car8 (69, left wheel at 67.9, -2.4), carbrush8 (76), catmachinebox8 with
    // a cup behind catmachine8 (82), bodyscanner8 (87, buttons at 86.2 / 87.8, -2.3), bodyscannerdisplayer8 (90), a tray
    // (92.5), pill8 (95), bodydata8 (97.5), eyemachinedisplayer8 (102, knobs at 101.1 / 102.9), paintboard1 (106),
    // boarderaser8 (109.5), camerac8 (113, 0), basketballhoop8 (117), ball8 (119.5), bmachinedisplayer8 (123) with its
    // probe bmachine8, character1 (127), beverage8 (130), shirt8 (132.5), pants8 (135), hook8 (138, 0) with linkrope8.
    public class Place2ItemTests
    {
        /// <summary>
        /// Reads a private instance field by name through reflection. If there is no such field,
        /// GetField returns null and the GetValue call throws NullReferenceException; a wrong T
        /// throws InvalidCastException.
        /// </summary>
        private static T Field<T>(object obj, string name)
        {
            return (T)obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
        }

        [Fact]
        public void TrashcanDestroysWhatIsDroppedIntoItButNotWhatIsDroppedAtItsFoot()
        {
            GameRun game = InPlace(2);
            // The pill dropped at the can's foot, at y -2.05, survives; dropped from the top, at y
            // -1.6, it is destroyed with an explode sound.
            game.Drop(95f, -2.45f, 30f, -2.05f);
            Assert.Equal(1, Count("pill8"));
            game.Drop(30f, -2.45f, 30f, -1.6f);
            Assert.Equal(0, Count("pill8"));
            Assert.Contains("[audio] sound_explode", game.Output);
        }

        [Fact]
        public void ClosestoolTakesItemsOnlyWithItsLidOpenAndKeepsTheLidOpen()
        {
            GameRun game = InPlace(2);
            // With the lid shut, the pill dropped on the closestool stays. Tapping at (32.5, -2)
            // opens the lid, and after that the same drop removes it.
            game.Drop(95f, -2.45f, 32.5f, -1.4f);
            Assert.Equal(1, Count("pill8"));
            game.Tap(32.5f, -2f);
            Assert.Contains("closestool8/Model/Open ", game.Screen);
            Assert.Contains("[audio] sound_closestool_open_close", game.Output);
            game.Drop(32.5f, -2.45f, 32.5f, -1.2f);
            Assert.Equal(0, Count("pill8"));
            // The open lid is saved, so after the restart the Open node shows and the Close node
            // does not.
            game = game.Restart();
            Assert.Contains("closestool8/Model/Open ", game.Screen);
            Assert.DoesNotContain("closestool8/Model/Close ", game.Screen);
        }

        [Fact]
        public void TyresOnACarWheelChangeItAndPopTheOldTyreOut()
        {
            GameRun game = InPlace(2);
            // tyre8a dropped on the left wheel becomes tyre_1 and leaves the scene.
            game.Drop(62.5f, -2.2f, 67.9f, -2.4f);
            Assert.Equal("tyre_1", Sprite("car8", "FrontMask/Body/LeftTyre"));
            Assert.Equal(0, Count("tyre8a"));
            // tyre8b then replaces it with tyre_2, and the old tyre8a comes back as an item, so it
            // counts as one again.
            game.Drop(65f, -2.2f, 67.9f, -2.4f);
            Assert.Equal("tyre_2", Sprite("car8", "FrontMask/Body/LeftTyre"));
            Assert.Equal(1, Count("tyre8a"));
            Assert.Contains("[audio] sound_embed", game.Output);
            game = game.Restart();
            Assert.Equal("tyre_2", Sprite("car8", "FrontMask/Body/LeftTyre"));
            // After the restart the left wheel keeps tyre_2, and the right wheel, never touched,
            // is still tyre_0.
            Assert.Equal("tyre_0", Sprite("car8", "FrontMask/Body/RightTyre"));
        }

        [Fact]
        public void CarTurnsItsWheelsWithItsSoundWhileDragged()
        {
            GameRun game = InPlace(2);
            // Dragging the car three units to the right over two frames turns the left tyre away
            // from 0 and plays the car sound.
            game.Hold(69f, -1.8f, 72f, -1.8f, 2);
            Assert.NotEqual(0f, Child("car8", "FrontMask/Body/LeftTyre").eulerAngles.z);
            Assert.Contains("[audio] sound_car_2", game.Output);
            game.Release(72f, -1.8f);
        }

        [Fact]
        public void CarSprayHeldOverTheCarBodyPaintsItInThreeSeconds()
        {
            GameRun game = InPlace(2);
            // After 45 frames of spraying over the body, Color1 is only part-way: its green byte
            // lies between 60 and 160, while the finished color has green 0.
            game.Hold(60f, -2.2f, 70.5f, -2.2f, 45);
            Color32 half = Child("car8", "FrontMask/Color1/Paint").GetComponent<SpriteRenderer>().color;
            Assert.InRange(half.g, 60, 160);
            // Fifty more frames finish the paint. Color1 and Color2 both show their final colors,
            // and Color1's color survives the restart.
            game.Frames(50);
            game.Release(70.5f, -2.2f);
            Assert.Contains("car8/Model/FrontMask/Color1/Paint  (69.00, -1.50)  sprite=car8_color1  color=1.00,0.00,0.00,1.00", game.Screen);
            Assert.Contains("Color2/Paint  (69.00, -2.05)  sprite=car8_color2  color=0.24,0.24,0.78,1.00", game.Screen);
            game = game.Restart();
            Assert.Contains("Color1/Paint  (69.00, -1.50)  sprite=car8_color1  color=1.00,0.00,0.00,1.00", game.Screen);
        }

        [Fact]
        public void CarToolRocksItsHeadWhileDraggedAndStopsOnRelease()
        {
            GameRun game = InPlace(2);
            // The tool head tilts while it is dragged and is back at angle 0 right after the
            // release.
            game.Hold(57.5f, -2.3f, 58.5f, -1.5f, 5);
            Assert.NotEqual(0f, Child("cartool8", "Tool").localEulerAngles.z);
            game.Release(58.5f, -1.5f);
            Assert.Equal(0f, Child("cartool8", "Tool").localEulerAngles.z);
        }

        [Fact]
        public void CarBrushRisesSpinsAndLowersSparklingTheCarUnderIt()
        {
            GameRun game = InPlace(2);
            // The car is moved under the brush at 76. Three taps at (73, -2.2) step the brush: it
            // lowers to -2.4, then spins, then, after the restart, rises to -6.6 with a blink for
            // the car under it.
            game.Drop(69f, -1.8f, 76f, -1.8f);
            game.Tap(73f, -2.2f);
            game.Frames(40);
            Assert.Equal(-2.4f, Child("carbrush8", "Brush").position.y, 2);
            game.Tap(73f, -2.2f);
            game.Frames(60);
            Assert.Contains("[audio] sound_car_brush_2", game.Output);
            game = game.Restart();
            // The lowered brush position is saved, so the brush is still at -2.4 after the
            // restart.
            Assert.Equal(-2.4f, Child("carbrush8", "Brush").position.y, 2);
            game.Tap(73f, -2.2f);
            game.Frames(130);
            Assert.Equal(-6.6f, Child("carbrush8", "Brush").position.y, 2);
            Assert.Contains("[audio] sound_blink", game.Output);
        }

        [Fact]
        public void CarBrushWithNoCarUnderItSparklesNothing()
        {
            GameRun game = InPlace(2);
            // Three full cycles with nothing under the brush end with it raised at -6.6 and never
            // blinking.
            for (int i = 0; i < 3; i++)
            {
                game.Tap(73f, -2.2f);
                game.Frames(130);
            }
            Assert.Equal(-6.6f, Child("carbrush8", "Brush").position.y, 2);
            Assert.DoesNotContain("[audio] sound_blink", game.Output);
        }

        [Fact]
        public void CameraLensDropsTwoPhotosAtMostAndItsBodyNone()
        {
            GameRun game = InPlace(2);
            // A tap on the camera body at (54.6, -2.3) takes no photo.
            game.Tap(54.6f, -2.3f);
            Assert.Equal(0, Count("photo8"));
            // Three lens taps, 30 frames apart, give only two photos, and createIndexs in
            // camera8's archive data holds one entry for each.
            for (int i = 0; i < 3; i++)
            {
                game.Tap(55.2f, -1.7f);
                game.Frames(30);
            }
            Assert.Equal(2, Count("photo8"));
            Assert.Equal(2, Item("camera8").archiveData.createIndexs.Count);
            Assert.Contains("[audio] sound_take_photo", game.Output);
        }

        [Fact]
        public void CameraCSlidesOnItsRailAndTakesTwoPhotosThenErrs()
        {
            GameRun game = InPlace(2);
            // Dragged towards (117, -1), the camera stops at x 114.5 and keeps y 0, so it moves
            // only along its rail.
            game.Hold(113f, 0.5f, 117f, -1f, 20);
            game.Release(117f, -1f);
            Assert.Equal(0, Count("imagedata10"));
            Assert.Equal(114.5f, Item("camerac8").transform.position.x, 2);
            Assert.Equal(0f, Item("camerac8").transform.position.y, 2);
            game.Tap(114.5f, 0.5f);
            game.Frames(30);
            game.Tap(114.5f, 0.5f);
            game.Frames(30);
            // Each of the first two taps drops an imagedata10 to the ground; the third tap gives
            // no photo and plays the error sound instead.
            Assert.Equal(2, Count("imagedata10"));
            Assert.Equal(-2.6f, Item("imagedata10").transform.position.y, 2);
            Assert.DoesNotContain("[audio] sound_error", game.Output);
            game.Tap(114.5f, 0.5f);
            Assert.Contains("[audio] sound_error", game.Output);
        }

        [Fact]
        public void CatMachineDoorOpensTheBoxSoWhatIsInItCanBeTaken()
        {
            GameRun game = InPlace(2);
            // The cup is the box's first child. While the door is shut, a drag leaves it in the
            // box with its collider off.
            BaseItem cup = Item("catmachinebox8").childItems[0];
            game.Hold(82f, -1.8f, 86f, -1f, 20);
            game.Release(86f, -1f);
            Assert.Same(Item("catmachinebox8"), cup.parentItem);
            Assert.False(cup.coll.enabled);
            // Tapping the door at (82, -1.6) slides catmachine8 to x 83.42, where it stays after
            // the restart.
            game.Tap(82f, -1.6f);
            game.Frames(40);
            Assert.Contains("catmachine8/Model  (83.42, -1.60)", game.Screen);
            Assert.Contains("[audio] sound_cat_door_move_open", game.Output);
            game = game.Restart();
            Assert.Contains("catmachine8/Model  (83.42, -1.60)", game.Screen);
            cup = Item("catmachinebox8").childItems[0];
            // With the door open the cup can be dragged out: it has no parent and rests at x 85.
            game.Drop(82f, -1.8f, 85f, -1f);
            Assert.Null(cup.parentItem);
            Assert.Equal(85f, cup.transform.position.x, 2);
        }

        [Fact]
        public void ChocolateFoodHeldInTheFountainASecondGetsCoated()
        {
            GameRun game = InPlace(2);
            // 20 frames in the fountain are too short for a coating.
            game.Hold(52.5f, -2.3f, 40f, -1.8f, 20);
            game.Release(40f, -1.8f);
            Assert.DoesNotContain("chocolatefood8/Model/ChocolateState ", game.Screen);
            // 35 frames held at the fountain are enough: the ChocolateState node appears with an
            // explode sound.
            game.Hold(40f, -2.3f, 40f, -1.6f, 35);
            Assert.Contains("chocolatefood8/Model/ChocolateState ", game.Screen);
            Assert.Contains("[audio] sound_explode", game.Output);
            game.Release(40f, -1.6f);
            game = game.Restart();
            Assert.Contains("chocolatefood8/Model/ChocolateState ", game.Screen);
            // After the restart the coating is kept, and the plain model sprite stays off.
            Assert.False(Item("chocolatefood8").model.GetComponent<SpriteRenderer>().enabled);
        }

        [Fact]
        public void ClocksShowTheDeviceTimeTheHandsTwoHoursAhead()
        {
            // The times taken before and after start-up bracket the moment the clocks were set, so
            // a minute changing during start-up still passes.
            DateTime before = DateTime.Now;
            GameRun game = InPlace(2);
            DateTime after = DateTime.Now;
            // The four digit sprites are named after their digits, so together they read as the
            // HHmm of one of the two times.
            string digits = Sprite("clockb8", "Num1/0") + Sprite("clockb8", "Num1/1") + Sprite("clockb8", "Num2/0") + Sprite("clockb8", "Num2/1");
            Assert.Contains(digits, new[] { before.ToString("HHmm"), after.ToString("HHmm") });
            Assert.True(HandsShow(before) || HandsShow(after));
        }

        private static bool HandsShow(DateTime time)
        {
            // The hands show the time two hours ahead in 12-hour form: at 11:30 the hour is 11 + 2
            // = 13, reduced to 1, and the minute fraction is 0.5.
            float hour = time.Hour % 12 + 2;
            hour = hour > 12 ? hour - 12 : hour;
            float minute = time.Minute / 60f;
            // Each hand's z angle must be within 0.01 degrees of -360 times its fraction of the
            // dial. For 1:30 the hour hand aims at -45 and the minute hand at -180, and DeltaAngle
            // lets a stored 315 match -45.
            return Mathf.Abs(Mathf.DeltaAngle(Child("clocka8", "Hour").localEulerAngles.z, -360f * (hour + minute) / 12f)) < 0.01f
                && Mathf.Abs(Mathf.DeltaAngle(Child("clocka8", "Minute").localEulerAngles.z, -360f * minute)) < 0.01f;
        }

        [Fact]
        public void BodyDataArmFoldsOutOnATapAndStaysSo()
        {
            GameRun game = InPlace(2);
            // Tapping the arm at (98.95, -1.12) folds it out over 40 frames; the displayer sprite
            // and the item's collider move with it and stay there after the restart.
            game.Tap(98.95f, -1.12f);
            game.Frames(40);
            Assert.Contains("bodydata8/Model/Displayer/Sprite  (98.39, -1.08)", game.Screen);
            game = game.Restart();
            Assert.Contains("bodydata8/Model/Displayer/Sprite  (98.39, -1.08)", game.Screen);
            Assert.Equal(98.4f, Item("bodydata8").coll.bounds.center.x, 2);
        }

        [Fact]
        public void BodyDataCountsWhileSomeoneLiesOnItsBedUntilItsArmFoldsOut()
        {
            GameRun game = InPlace(5);
            // In place 5 a character is dropped onto the bed at (174.5, 0.15). The ECG animation
            // starts, and the rate reads a two-digit number from 60 to 99.
            game.Drop(165f, -1.25f, 174.5f, 0.15f);
            FrameAnimation ecg = Child("bodydata8", "Displayer/ECG").GetComponent<FrameAnimation>();
            Assert.True(ecg.isPlaying);
            Assert.Contains("[audio] sound_ecg", game.Output);
            Assert.InRange(int.Parse(Sprite("bodydata8", "Displayer/Num1/0") + Sprite("bodydata8", "Displayer/Num1/1")), 60, 99);
            // Tapping the arm at (179.95, -1.12) stops the ECG and resets the first digit to 0.
            game.Tap(179.95f, -1.12f);
            Assert.False(ecg.isPlaying);
            Assert.Equal("0", Sprite("bodydata8", "Displayer/Num1/0"));
        }

        [Fact]
        public void BodyScannerButtonsPickTheGameItsScreenShows()
        {
            GameRun game = InPlace(2);
            // Tapping the right button at 87.8 selects game 2, so BtnGame2's sprite shows in place
            // of BtnGame1's.
            game.Tap(87.8f, -2.3f);
            Assert.Contains("bodyscanner8/Model/BtnGame2/Sprite ", game.Screen);
            Assert.DoesNotContain("bodyscanner8/Model/BtnGame1/Sprite ", game.Screen);
            // Once the tray is on the scanner, the displayer shows Game2. Dropping the pill then
            // adds a clone as the second child of Game2/Anim, placed below local y 0.895.
            game.Drop(92.5f, -2.45f, 87f, -1.5f);
            Assert.True(Child("bodyscannerdisplayer8", "Displayer/Game2").gameObject.activeSelf);
            game.Drop(95f, -2.45f, 87f, -0.8f);
            Transform clone = Child("bodyscannerdisplayer8", "Displayer/Game2/Anim").GetChild(1);
            Assert.Equal("Copy(Clone)", clone.name);
            Assert.True(clone.localPosition.y < 0.895f);
            game = game.Restart();
            // The chosen game is saved, so BtnGame2's sprite still shows after the restart.
            Assert.Contains("bodyscanner8/Model/BtnGame2/Sprite ", game.Screen);
        }

        [Fact]
        public void BodyScannerScreenDissolvesAPillPutOnWhatLiesOnIt()
        {
            GameRun game = InPlace(2);
            // The tray on the scanner shows Game1 with its water line, and the pill dropped on the
            // tray appears on the screen with the blink sound.
            game.Drop(92.5f, -2.45f, 87f, -1.5f);
            Assert.Contains("bodyscannerdisplayer8/Model/Displayer/Game1/WaterLine  (90.00, -0.64)", game.Screen);
            game.Drop(95f, -2.45f, 87f, -0.8f);
            Assert.Contains("bodyscannerdisplayer8/Model/Displayer/Game1/Pill  (90.00, -1.10)  sprite=pill8", game.Screen);
            Assert.Contains("[audio] sound_blink", game.Output);
            // 150 frames later the pill has shrunk below scale 1 and the water line has dropped
            // below local y 0.46.
            game.Frames(150);
            Assert.True(Child("bodyscannerdisplayer8", "Displayer/Game1/Pill").localScale.x < 1f);
            Assert.True(Child("bodyscannerdisplayer8", "Displayer/Game1/WaterLine").localPosition.y < 0.46f);
            // Lifting the tray off the scanner hides Game1.
            game.Drop(87f, -1.45f, 92.5f, -2f);
            Assert.DoesNotContain("bodyscannerdisplayer8/Model/Displayer/Game1 ", game.Screen);
        }

        [Fact]
        public void EyeMachineDisplayerKnobsSlideWithinTheirRangeAndStaySo()
        {
            GameRun game = InPlace(2);
            // The left knob let go at -1 stays there, while the right knob pulled to -4 stops at
            // -2.4; both positions survive the restart.
            game.Drop(101.1f, -1.6f, 101.1f, -1f);
            Assert.Equal(-1f, Child("eyemachinedisplayer8", "BtnLeft/Scale").position.y, 2);
            game.Drop(102.9f, -1.6f, 102.9f, -4f);
            Assert.Equal(-2.4f, Child("eyemachinedisplayer8", "BtnRight/Scale").position.y, 2);
            Assert.Contains("[audio] sound_btn_1", game.Output);
            game = game.Restart();
            Assert.Equal(-1f, Child("eyemachinedisplayer8", "BtnLeft/Scale").position.y, 2);
            Assert.Equal(-2.4f, Child("eyemachinedisplayer8", "BtnRight/Scale").position.y, 2);
        }

        [Fact]
        public void EyeMachineBoxTellsTheMachineWhoSitsAndWhichChartIsOn()
        {
            // In place 3, a character dropped into eyemachinebox9 turns on the eye displayer with
            // no blur image.
            GameRun game = InPlace(3);
            game.Drop(61f, -1.25f, 57.2f, -0.85f);
            BaseItem patient = Item("eyemachinebox9").childItems.Find(item => item.itemData.scriptType == ItemScriptTypeConst.CHARACTER);
            Assert.True(Child("eyemachinedisplayer8", "Displayer").gameObject.activeSelf);
            Assert.DoesNotContain("eyemachinedisplayer8/Model/Displayer/BlurImage ", game.Screen);
            // Dropping the chart eyetesttool9b into the box turns the displayer off.
            game.Drop(48.8f, -0.9f, 57.2f, -1.2f);
            Assert.Same(Item("eyemachinebox9"), Item("eyetesttool9b").parentItem);
            Assert.Null(patient.parentItem);            //a new chart drops whoever sits there too
            Assert.False(Child("eyemachinedisplayer8", "Displayer").gameObject.activeSelf);
            // Putting the character back turns the displayer on again, now showing a BlurImage
            // with sprite 2.
            game.Drop(57.2f, -1.25f, 57.2f, -0.85f);
            Assert.Contains("eyemachinedisplayer8/Model/Displayer/BlurImage  (52.00, -1.60)  sprite=2", game.Screen);
        }

        [Fact]
        public void LinkRopeStaysOnACharacterAndGoesBackToItsHookFromTheFloor()
        {
            GameRun game = InPlace(2);
            // The rope dropped from its hook onto character1 stays on the character.
            game.Drop(138f, 0.15f, 127f, -1.2f);
            Assert.Same(Item("character1"), Item("linkrope8").parentItem);
            // Dropped from the character onto the floor, the rope goes back to hook8 at the hook's
            // point (138, 0.15).
            game.Drop(127f, -1.45f, 133f, -2f);
            Assert.Same(Item("hook8"), Item("linkrope8").parentItem);
            Assert.Contains("hook8/linkrope8/Model  (138.00, 0.15)", game.Screen);
        }

        [Fact]
        public void ProbeOnABodyShowsItOnTheScreenOnlyWhileHeld()
        {
            GameRun game = InPlace(2);
            // While the probe is held over the floor, the screen shows nothing.
            game.Hold(124.2f, -1.2f, 130f, -2.2f, 5);
            Assert.DoesNotContain("bmachinedisplayer8/Model/Displayer", game.Screen);
            // Moved onto the body, the probe makes the screen show Image3 and not Image1. After
            // the release the screen goes dark, but the probe stays on character1.
            Host.Touch(TouchPhase.Moved, new Vector2(127f, -1.25f));
            game.Frames(5);
            Assert.Contains("bmachinedisplayer8/Model/Displayer/Image3 ", game.Screen);
            Assert.DoesNotContain("bmachinedisplayer8/Model/Displayer/Image1 ", game.Screen);
            game.Release(127f, -1.25f);
            Assert.DoesNotContain("bmachinedisplayer8/Model/Displayer", game.Screen);
            Assert.Same(Item("character1"), Item("bmachine8").parentItem);
        }

        [Fact]
        public void ProbeLetGoOnTheFloorGoesBackToItsMachine()
        {
            GameRun game = InPlace(2);
            // Let go on the floor at x 121, the probe goes back to probeholder8 at (124.2, -1.4).
            game.Drop(124.2f, -1.2f, 121f, -2f);
            Assert.Same(Item("probeholder8"), Item("bmachine8").parentItem);
            Assert.Equal(124.2f, Item("bmachine8").transform.position.x, 2);
            Assert.Equal(-1.4f, Item("bmachine8").transform.position.y, 2);
        }

        [Fact]
        public void BeverageHeldAtTheMouthIsDrunkEmpty()
        {
            GameRun game = InPlace(2);
            // Held at the mouth for 30 frames, the drink plays its sound and tilts to 30 degrees.
            game.Hold(130f, -2.2f, 127f, -0.3f, 30);
            Assert.Contains("[audio] sound_drinking", game.Output);
            Assert.Equal(30f, Item("beverage8").transform.localEulerAngles.z, 0);
            game.Frames(40);
            game.Release(127f, -0.3f);
            // After 40 more frames the private fillAmount is 0, and it is still 0 after the
            // restart. Holding the empty drink at the mouth again makes no drinking sound.
            Assert.Equal(0f, Field<float>(Item("beverage8"), "fillAmount"));
            game = game.Restart();
            Assert.Equal(0f, Field<float>(Item("beverage8"), "fillAmount"));
            game.Hold(127f, -2.2f, 127f, -0.3f, 10);
            Assert.DoesNotContain("[audio] sound_drinking", game.Output);
        }

        [Fact]
        public void BasketballHoopLetsABallThroughOnlyFromAbove()
        {
            GameRun game = InPlace(2);
            // Let go at y 0, the ball does not go through the hoop: it falls to the ground with no
            // hoop sound.
            game.Drop(119.5f, -2.35f, 117f, 0f);
            Assert.Equal(-2.6f, Item("ball8").transform.position.y, 2);
            Assert.DoesNotContain("[audio] sound_basketball_hoop", game.Output);
            // Let go from y 0.6 the ball passes through: it has no parent, lands at -2.6, plays
            // the hoop sound and moves the hoop animation past frame 0.
            game.Drop(117f, -2.35f, 117f, 0.6f);
            Assert.Null(Item("ball8").parentItem);
            Assert.Equal(-2.6f, Item("ball8").transform.position.y, 2);
            Assert.Contains("[audio] sound_basketball_hoop", game.Output);
            Assert.True(Child("basketballhoop8", "Animation").GetComponent<FrameAnimation>().curFrame > 0);
        }

        [Fact]
        public void BoardEraserRubsOutThePaintItPassesOver()
        {
            GameRun game = InPlace(2);
            // The drop from (105, -1.4) to (107, -1.4) leaves painted pixels on paintboard1,
            // counted here as the baseline.
            game.Drop(105f, -1.4f, 107f, -1.4f);
            int painted = Painted();
            Assert.True(painted > 0);
            // The eraser is held at (107.5, -1.3), then sent left by Moved touches in steps of 0.5
            // down to 104.5, one frame each. After these seven positions, fewer than half of the
            // painted pixels may remain.
            game.Hold(109.5f, -2.45f, 107.5f, -1.3f, 1);
            for (float x = 107.5f; x >= 104.5f; x -= 0.5f)
            {
                Host.Touch(TouchPhase.Moved, new Vector2(x, -1.3f));
                Host.Frame();
            }
            game.Release(104.5f, -1.3f);
            Assert.True(Painted() < painted / 2);
        }

        private static int Painted()
        {
            // pixels holds three bytes per pixel. A pixel counts as painted when its first byte is
            // 0 and its third is 255, and the length must be a multiple of three for i + 2 to stay
            // in range.
            byte[] pixels = Field<byte[]>(Item("paintboard1"), "pixels");
            int n = 0;
            for (int i = 0; i < pixels.Length; i += 3)
            {
                n += pixels[i] == 0 && pixels[i + 2] == 255 ? 1 : 0;
            }
            return n;
        }

        [Fact]
        public void ClothesOnACharacterAreWornAndTheOldShirtDropsOut()
        {
            GameRun game = InPlace(2);
            // The shirt dropped on character1 is worn: the body shows tops2, the shirt's own model
            // is hidden, and the old shirt appears as shirt8b.
            game.Drop(132.5f, -2.4f, 127f, -1.25f);
            Assert.Equal("tops2", Sprite("character1", "Body/Tops/Sprite"));
            Assert.Equal(BaseItem.AttachType.Wear, Item("shirt8").attachType);
            Assert.DoesNotContain("shirt8/Model", game.Screen);
            Assert.Equal(1, Count("shirt8b"));
            // Pants dropped at the legs are worn as pants2, and pants8 leaves the scene. The worn
            // shirt is still attached to the character after the restart.
            game.Drop(135f, -2.4f, 126.8f, -2.2f);
            Assert.Equal("pants2", Sprite("character1", "Body/Pants/Sprite"));
            Assert.Equal(0, Count("pants8"));
            game = game.Restart();
            Assert.Equal("tops2", Sprite("character1", "Body/Tops/Sprite"));
            Assert.Same(Item("character1"), Item("shirt8").parentItem);
        }

        [Fact]
        public void ClothingUnfoldsWhenPickedUpAndFoldsWhereItIsDropped()
        {
            GameRun game = InPlace(2);
            // While held, the shirt shows its unfolded Body sprite and hides Icon; once let go, it
            // shows Icon again and its Body is gone.
            game.Hold(132.5f, -2.4f, 131f, -1f, 2);
            Assert.Contains("shirt8/Model/Body/Tops/Sprite ", game.Screen);
            Assert.Equal("tops_icon1", Sprite("shirt8", "Body/Tops/Icon/Sprite"));
            Assert.DoesNotContain("shirt8/Model/Icon ", game.Screen);
            game.Release(131f, -1f);
            Assert.Contains("shirt8/Model/Icon ", game.Screen);
            Assert.DoesNotContain("shirt8/Model/Body", game.Screen);
        }
    }
}
