/*
 * Drives place 6 through GameRun and checks each item's behaviour by reading the printed scene
 * text in Screen, the log in Output, and item state such as parentItem, fillAmount and transform
 * angles. Each test opens the place fresh with InPlace(6), then acts with taps, drops, holds and
 * raw touches at the world positions listed in the class comment. It advances a set number of
 * frames before asserting. Several tests call Restart and assert again to show that a state was
 * saved and loaded back. MOUTH and MouthSprite give the tooth, brush and thermometer tests a
 * shared target on character1.
 */
using Game.Component;
using Game.Core;
using Game.Main.View;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    // Item scripts in place 6 (ground at -2.6): Mound6 with sprout6 (66, 71) and sprinkler6 (68.5), stretcher6 (75),
    // patient6 (78), pillow6 (80.5), suitcase6 (83), surfboard6 (86), swimring6 (89), duck6 (91.5), swing6 (94), phone6 (97),
    // telescope6 (99.5), telescopeb6 (102), testtube6b (104.5, half blue), testtube6a (107, full red), thermometerb6 (109.5),
    // thermometer6 (112), tissueboxb6 (114.5), bin6 (117), tissuebox6 (119.5), touchmove6 (122), toothdisplayer6 (124.5),
    // toothholder6a/b (127.5, 130) with toothtool6a/b, toothbrush6 (132.5), stethoscopebox6 (135) with rope6 and
    // stethoscope6, character1 (138.5: mouth 138.5, -0.5; body 138.5, -1.25; left hand 138, -1.5); sun6 and star6 in the sky.
    public class Place6ItemTests
    {
        /// <summary>
        /// Mouth point of character1 from the class comment; the holds and releases in the mouth
        /// tests aim here.
        /// </summary>
        private static readonly Vector2 MOUTH = new Vector2(138.5f, -0.5f);

        // The mouth of the character beside the tooth tools
        private static string MouthSprite()
        {
            // Takes the first character whose x is past 100, which is character1 at 138.5 and not
            // the place-6 character at x 45 named in PlaceTests; returns null when no character is
            // that far right.
            foreach (BaseItem item in Singleton<Scene>.Instance.GetItemsByScriptType(Game.Const.ItemScriptTypeConst.CHARACTER))
            {
                if (item.transform.position.x > 100f)
                {
                    // Reads the name of the mouth sprite, such as "mouth_open" while a tool is in
                    // the mouth and "mouth1" once it leaves.
                    return Sprite(item.model.Find("Body/Head/Face/Mouth/Sprite"));
                }
            }
            return null;
        }

        [Fact]
        public void SprinklerWatersTheMoundsInTurnWhileOpenAndStopsOnASecondTap()
        {
            GameRun game = InPlace(6);
            game.Tap("sprinkler6/Model");
            // The trailing space in the searched text keeps it from matching a longer path that
            // only begins with the same name.
            Assert.Contains("efc_water_spray ", game.Screen);
            // With sprouts at 66 and 71, each 125-frame wait turns one more into a flower: 1 after
            // the first wait, 2 after the second, with no sprout6 left.
            game.Frames(125);
            Assert.Equal(1, Count("flower6"));
            game.Frames(125);
            Assert.Equal(2, Count("flower6"));
            Assert.Equal(0, Count("sprout6"));
            game.Tap("sprinkler6/Model");
            Assert.DoesNotContain("efc_water_spray ", game.Screen);
        }

        [Fact]
        public void SprinklerSkipsAMoundWithNoPlantInIt()
        {
            GameRun game = InPlace(6);
            // Moves the sprout at 71 to x 60, leaving its mound empty; 260 frames covers two
            // 125-frame turns, yet only the sprout at 66 flowers and the moved one stays a sprout
            // at 60.
            game.Drop(71f, -2.0f, 60f, -2.0f);
            game.Tap("sprinkler6/Model");
            game.Frames(260);
            Assert.Equal(1, Count("flower6"));
            Assert.Equal(60f, Item("sprout6").transform.position.x, 1);
        }

        [Fact]
        public void StarsSpreadAcrossThePlaceComeOutAtNightAndTwinkle()
        {
            GameRun game = InPlace(6);
            Transform stars = Item("star6").model;
            Assert.False(stars.gameObject.activeSelf);
            // More than 20 child stars, and the last one lies past x 130, so they reach the far
            // end of the place near the character at 138.5.
            Assert.True(stars.childCount > 20);
            game.Tap("sun6/Model");
            game.Frames(130);
            Assert.True(stars.gameObject.activeSelf);
            Assert.True(stars.GetChild(stars.childCount - 1).position.x > 130f);
            game.Frames(300);
            // The colour text stops at "0." so it matches only an alpha below 1, a star6_2 drawn
            // faded after 300 more frames.
            Assert.Contains("sprite=star6_2  color=1.00,1.00,1.00,0.", game.Screen);
        }

        [Fact]
        public void SunSetsOnATapDarkensThePlaceAndItIsStillNightAfterARestart()
        {
            GameRun game = InPlace(6);
            game.Tap("sun6/Model");
            // 130 frames let the sun set: Moon shown, Sun gone, background tinted 0.35 grey.
            game.Frames(130);
            Assert.Contains("sun6/Model/Moon ", game.Screen);
            Assert.DoesNotContain("sun6/Model/Sun ", game.Screen);
            Assert.Contains("Bg  (72.50, 0.00)  sprite=map6_bg  color=0.35,0.35,0.35,1.00", game.Screen);
            // The tint is still there after Restart, so night was saved.
            game = game.Restart();
            Assert.Contains("Bg  (72.50, 0.00)  sprite=map6_bg  color=0.35,0.35,0.35,1.00", game.Screen);
            game.Tap("sun6/Model");
            game.Frames(130);
            Assert.Contains("sun6/Model/Sun ", game.Screen);
            // A second tap brings back the Sun, and the background line ends right after the
            // sprite name with no colour field, unlike the 0.35 tint printed at night.
            Assert.Contains("Bg  (72.50, 0.00)  sprite=map6_bg\n", game.Screen);
        }

        [Fact]
        public void SunFollowsTheCameraAcrossTheSky()
        {
            GameRun game = InPlace(6);
            float x = Item("sun6").transform.position.x;
            // A drag across the sky at y 3 from 62 to 58 moves the view; the sun's x must grow
            // with it, and Output must hold no "[error]" line.
            game.Drop(62f, 3f, 58f, 3f);
            Assert.True(Item("sun6").transform.position.x > x);
            Assert.DoesNotContain("[error]", game.Output);
        }

        [Fact]
        public void StethoscopeBoxOpensWhilePressedOrHeldByACharacter()
        {
            GameRun game = InPlace(6);
            // A raw began touch on the box with no end keeps it pressed; three frames later the
            // Unfold sprite and the stethoscope inside show.
            Host.Touch(TouchPhase.Began, new Vector2(135f, -2.3f));
            game.Frames(3);
            Assert.Contains("stethoscopebox6/Model/Unfold ", game.Screen);
            Assert.Contains("stethoscopebox6/stethoscope6/Model ", game.Screen);
            // Ending the touch folds the box and hides the stethoscope.
            Host.Touch(TouchPhase.Ended, new Vector2(135f, -2.3f));
            game.Frames(3);
            Assert.Contains("stethoscopebox6/Model/Fold ", game.Screen);
            Assert.DoesNotContain("stethoscope6/Model ", game.Screen);
            // Dropping the box on the left hand at (138, -1.5) makes character1 its parent, and
            // being held opens it again.
            game.Drop(135f, -2.3f, 138f, -1.5f);
            Assert.Equal("character1", Item("stethoscopebox6").parentItem.itemData.id);
            Assert.Contains("stethoscopebox6/Model/Unfold ", game.Screen);
        }

        [Fact]
        public void StethoscopeListensOnTheChestAndGoesBackToItsBox()
        {
            GameRun game = InPlace(6);
            // The box goes into the hand first; the stethoscope's start position is kept for the
            // check after release.
            game.Drop(135f, -2.3f, 138f, -1.5f);
            Vector2 at = Item("stethoscope6").model.position;
            // Held 15 frames at (138.4, -1.3), near the body at (138.5, -1.25), it must play the
            // heartbeat.
            game.Hold(at.x, at.y, 138.4f, -1.3f, 15);
            Assert.Contains("[audio] sound_heartbeat", game.Output);
            game.Release(138.4f, -1.3f);
            // After release it is a child of the box again and back at its start y to one decimal.
            Assert.Same(Item("stethoscopebox6"), Item("stethoscope6").parentItem);
            Assert.Equal(at.y, Item("stethoscope6").model.position.y, 1);
        }

        [Fact]
        public void StretcherTakesAPatientAndRefusesAPillow()
        {
            GameRun game = InPlace(6);
            // The patient from 78 becomes the stretcher's child; the pillow dropped on the same
            // stretcher gets no parent and falls to the ground at -2.6.
            game.Drop(78f, -2.4f, 75f, -1f);
            Assert.Same(Item("stretcher6"), Item("patient6").parentItem);
            game.Drop(80.5f, -2.4f, 75.8f, -0.8f);
            Assert.Null(Item("pillow6").parentItem);
            Assert.Equal(-2.6f, Item("pillow6").transform.position.y, 2);
        }

        [Fact]
        public void SuitcaseOpensOnATapTakesThingsAndIsStillOpenAfterARestart()
        {
            GameRun game = InPlace(6);
            // One tap opens the case; the pillow dropped into it becomes its child.
            game.Tap("suitcase6/Model");
            Assert.Contains("suitcase6/Model/Open ", game.Screen);
            Assert.DoesNotContain("suitcase6/Model/Close ", game.Screen);
            game.Drop(80.5f, -2.4f, 83f, -1.5f);
            Assert.Same(Item("suitcase6"), Item("pillow6").parentItem);
            // Restart keeps it open; a tap on it at (83, -1.2) closes it with the close sound.
            game = game.Restart();
            Assert.Contains("suitcase6/Model/Open ", game.Screen);
            game.Tap(83f, -1.2f);
            Assert.Contains("suitcase6/Model/Close ", game.Screen);
            Assert.Contains("[audio] sound_suitcase_close", game.Output);
        }

        [Fact]
        public void SurfboardHoldsOneThingAtATime()
        {
            GameRun game = InPlace(6);
            // The duck goes onto the empty board; a pillow dropped on the board afterwards is left
            // with no parent.
            game.Drop(91.5f, -2.35f, 86f, -1.8f);
            Assert.Same(Item("surfboard6"), Item("duck6").parentItem);
            game.Drop(80.5f, -2.4f, 86.5f, -1.8f);
            Assert.Null(Item("pillow6").parentItem);
        }

        [Fact]
        public void SwimRingTakesOnlyTheBathDuck()
        {
            GameRun game = InPlace(6);
            // The pillow is refused and the duck, dropped on the same spot, is taken, so the ring
            // chooses by item and not by position.
            game.Drop(80.5f, -2.4f, 89f, -1.5f);
            Assert.Null(Item("pillow6").parentItem);
            game.Drop(91.5f, -2.35f, 89f, -1.5f);
            Assert.Same(Item("swimring6"), Item("duck6").parentItem);
        }

        [Fact]
        public void SwingRocksWhileSomethingSitsOnItAndComesToRestWhenItIsTakenOff()
        {
            GameRun game = InPlace(6);
            // The pillow on the seat makes the swing rock.
            game.Drop(80.5f, -2.4f, 94f, -1.2f);
            Assert.Same(Item("swing6"), Item("pillow6").parentItem);
            float max = 0f;
            for (int i = 0; i < 60; i++)
            {
                game.Frames(1);
                // DeltaAngle maps the Euler z, which runs 0 to 360, to -180 to 180, so a tilt of
                // 355 reads as -5 and counts as 5; the largest tilt over 60 frames must pass 4.
                max = Mathf.Max(max, Mathf.Abs(Mathf.DeltaAngle(0f, Item("swing6").model.localEulerAngles.z)));
            }
            Assert.True(max > 4f);
            // With the pillow taken off to (91, -1), 300 frames must bring the angle back to 0
            // within two decimals.
            game.Drop(Item("pillow6").model.position.x, Item("pillow6").model.position.y, 91f, -1f);
            game.Frames(300);
            Assert.Equal(0f, Mathf.DeltaAngle(0f, Item("swing6").model.localEulerAngles.z), 2);
        }

        [Fact]
        public void PhoneRingsOnTheFirstPressOnly()
        {
            GameRun game = InPlace(6);
            game.Tap("phone6/Model");
            game.Tap("phone6/Model");
            // Split gives one more piece than there are matches: one ring gives 2 pieces and two
            // rings would give 3, so Length 2 means the second tap did not ring.
            Assert.Equal(2, game.Output.Split("[audio] sound_phone_ring").Length);
        }

        [Fact]
        public void TelescopeTiltsItsTubeBackAndForthAndKeepsItsAngle()
        {
            GameRun game = InPlace(6);
            Transform pole = Item("telescope6").model.Find("Pole");
            // The tube starts tilted 15 degrees.
            Assert.Equal(15f, Mathf.DeltaAngle(0f, pole.localEulerAngles.z), 1);
            // Each tap plus 15 frames steps the angle through 0, -15, 0, 15, 0, so the sweep
            // reverses at each end.
            float[] angles = { 0f, -15f, 0f, 15f, 0f };
            foreach (float angle in angles)
            {
                game.Tap("telescope6/Model");
                game.Frames(15);
                Assert.Equal(angle, Mathf.DeltaAngle(0f, pole.localEulerAngles.z), 1);
            }
            game = game.Restart();
            // After Restart the angle is still 0, and the next tap goes to -15, the step that
            // follows 15, 0 in the cycle, so the direction is kept as well as the angle.
            Assert.Equal(0f, Mathf.DeltaAngle(0f, Item("telescope6").model.Find("Pole").localEulerAngles.z), 1);
            game.Tap("telescope6/Model");
            game.Frames(15);
            Assert.Equal(-15f, Mathf.DeltaAngle(0f, Item("telescope6").model.Find("Pole").localEulerAngles.z), 1);
        }

        [Fact]
        public void TelescopeBSlidesUpWhileItsPoleStaysAndIsStillUpAfterARestart()
        {
            GameRun game = InPlace(6);
            game.Tap("telescopeb6/Model");
            // 35 frames after the tap the body sits at y -1.40 while its Pole child stays at
            // -2.20; Restart keeps the body up.
            game.Frames(35);
            Assert.Contains("[audio] sound_telescope_1", game.Output);
            Assert.Contains("telescopeb6/Model  (102.00, -1.40)", game.Screen);
            Assert.Contains("telescopeb6/Model/Pole  (102.00, -2.20)", game.Screen);
            game = game.Restart();
            Assert.Contains("telescopeb6/Model  (102.00, -1.40)", game.Screen);
        }

        [Fact]
        public void TestTubePoursIntoAnEmptierTubeOnItsLeftMixingTheColour()
        {
            GameRun game = InPlace(6);
            CupItem red = (CupItem)Item("testtube6a");
            CupItem blue = (CupItem)Item("testtube6b");
            // The full red tube, held 45 frames at (104.8, -1.6) just above the half-full blue one
            // to its left, fills blue from 0.5 to 1 and drops red below 0.6.
            game.Hold(107f, -2.1f, 104.8f, -1.6f, 45);
            Assert.Equal(1f, blue.fillAmount, 2);
            Assert.True(red.fillAmount < 0.6f);
            // The blue tube's water becomes the mixed colour 0.53, 0.24, 0.53.
            Assert.Contains("testtube6b/Model/Water  (104.50, -2.20)  sprite=test_tube6_water  color=0.53,0.24,0.53", game.Screen);
            game.Release(104.8f, -1.6f);
            // After Restart blue is still full and keeps the mixed colour.
            game = game.Restart();
            Assert.Equal(1f, ((CupItem)Item("testtube6b")).fillAmount, 2);
            Assert.Contains("testtube6b/Model/Water  (104.50, -2.20)  sprite=test_tube6_water  color=0.53,0.24,0.53", game.Screen);
        }

        [Fact]
        public void TestTubeDoesNotPourIntoATubeOnItsRight()
        {
            GameRun game = InPlace(6);
            // The mirror case, with blue held to the right of red: both fill amounts stay at their
            // starting 0.5 and 1.
            game.Hold(104.5f, -2.1f, 106.8f, -1.6f, 45);
            Assert.Equal(0.5f, ((CupItem)Item("testtube6b")).fillAmount, 2);
            Assert.Equal(1f, ((CupItem)Item("testtube6a")).fillAmount, 2);
        }

        [Fact]
        public void ThermometerBColumnMovesOnATapAndKeepsItsLevel()
        {
            GameRun game = InPlace(6);
            ThermometerBItem item = (ThermometerBItem)Item("thermometerb6");
            Assert.Equal(0.5f, item.fillAmount, 2);
            game.Tap("thermometerb6/Model");
            game.Frames(70);
            Assert.Contains("[audio] sound_btn_1", game.Output);
            float level = item.fillAmount;
            Assert.NotEqual(0.5f, level, 2);
            // The WaterFill material's _Fill must match fillAmount to three decimals, so the drawn
            // column follows the stored level.
            Assert.Equal(level, item.model.Find("WaterFill").GetComponent<SpriteRenderer>().material.GetFloat("_Fill"), 3);
            game = game.Restart();
            Assert.Equal(level, ((ThermometerBItem)Item("thermometerb6")).fillAmount, 2);
        }

        [Fact]
        public void ThermometerInAMouthShowsATemperatureThatIsKept()
        {
            GameRun game = InPlace(6);
            // The thermometer is held 25 frames in the mouth, then released there.
            game.Hold(112f, -2.5f, MOUTH.x, MOUTH.y, 25);
            game.Release(MOUTH.x, MOUTH.y);
            Transform num = Item("thermometer6").model.Find("Num");
            // Each digit sprite is named by its digit, so joining the names, such as "3" and "8",
            // gives "38", which must lie between 36 and 42.
            string temp = num.Find("0").GetComponent<SpriteRenderer>().sprite.name + num.Find("1").GetComponent<SpriteRenderer>().sprite.name;
            Assert.InRange(int.Parse(temp), 36, 42);
            game = game.Restart();
            num = Item("thermometer6").model.Find("Num");
            Assert.Equal(temp, num.Find("0").GetComponent<SpriteRenderer>().sprite.name + num.Find("1").GetComponent<SpriteRenderer>().sprite.name);
        }

        [Fact]
        public void TissueBoxBGivesTwoTissuesAndOneMoreWhenOneIsThrownAway()
        {
            GameRun game = InPlace(6);
            // Three taps on box b, 30 frames apart.
            for (int i = 0; i < 3; i++)
            {
                game.Tap(114.5f, -2.1f);
                game.Frames(30);
            }
            // Count also includes the tissue already in tissuebox6 at 119.5, hence the minus one:
            // the three taps yield only two, and the emptied box shows no Tissue sprite.
            Assert.Equal(2, Count("tissue6") - 1);
            Assert.DoesNotContain("tissueboxb6/Model/Tissue ", game.Screen);
            // Dropping one tissue on the bin at 117 lowers the count by one and the box shows a
            // Tissue again.
            game.Drop(114.5f, -2.45f, 117f, -1.8f);
            Assert.Equal(1, Count("tissue6") - 1);
            Assert.Contains("tissueboxb6/Model/Tissue ", game.Screen);
        }

        [Fact]
        public void TissueBoxGivesTheNextTissueWhenOneIsPulledOut()
        {
            GameRun game = InPlace(6);
            Assert.Contains("tissuebox6/tissue6/Model  (119.50, -1.80)", game.Screen);
            // Pulling the tissue out to (121, 0) plays the paper sound and leaves two tissue6: the
            // pulled one and a new one at the same spot in the box.
            game.Drop(119.5f, -1.8f, 121f, 0f);
            Assert.Contains("[audio] sound_paper", game.Output);
            Assert.Equal(2, Count("tissue6"));
            Assert.Contains("tissuebox6/tissue6/Model  (119.50, -1.80)", game.Screen);
        }

        [Fact]
        public void ToothBrushOpensTheMouthWhileItBrushes()
        {
            GameRun game = InPlace(6);
            // Held 10 frames at the mouth, the brush opens it and plays its sound; moved away to
            // (137, 1), the mouth closes back to mouth1.
            game.Hold(132.5f, -2.5f, MOUTH.x, MOUTH.y, 10);
            Assert.Equal("mouth_open", MouthSprite());
            Assert.Contains("[audio] sound_tooth_brush", game.Output);
            game.Hold(MOUTH.x, MOUTH.y, 137f, 1f, 10);
            Assert.Equal("mouth1", MouthSprite());
            game.Release(137f, 1f);
        }

        [Fact]
        public void ToothToolInAMouthPlaysItsGameAndGoesBackToItsHolder()
        {
            GameRun game = InPlace(6);
            // Tool a, lifted from its holder and held 15 frames in the mouth, opens it, plays the
            // drill sound and makes the displayer show Game1 with Hole1.
            game.Hold(127.5f, -1.55f, MOUTH.x, MOUTH.y, 15);
            Assert.Equal("mouth_open", MouthSprite());
            Assert.Contains("[audio] sound_tooth_drill", game.Output);
            Assert.Contains("toothdisplayer6/Model/Displayer/Game1/Hole1 ", game.Screen);
            // On release the mouth closes, the tool is back under toothholder6a at x 127.5, and
            // Game1 is gone.
            game.Release(MOUTH.x, MOUTH.y);
            Assert.Equal("mouth1", MouthSprite());
            Assert.Same(Item("toothholder6a"), Item("toothtool6a").parentItem);
            Assert.Equal(127.5f, Item("toothtool6a").transform.position.x, 2);
            Assert.DoesNotContain("toothdisplayer6/Model/Displayer/Game1", game.Screen);
        }

        [Fact]
        public void ToothDisplayerFillsInItsGameAndBlinksWhenDone()
        {
            GameRun game = InPlace(6);
            // A 130-frame hold with tool a finishes Game1: the blink sound plays and Hole2 shows
            // at full alpha.
            game.Hold(127.5f, -1.55f, MOUTH.x, MOUTH.y, 130);
            Assert.Contains("[audio] sound_blink", game.Output);
            Assert.Contains("Game1/Hole2  (124.90, -1.20)  sprite=tooth_hole6  color=1.00,1.00,1.00,1.0", game.Screen);
            game.Release(MOUTH.x, MOUTH.y);
            // Then tool b from (130, -1.55), held 100 frames, completes Game2: its CompleteSprite
            // shows and no Tile remains.
            game.Hold(130f, -1.55f, MOUTH.x, MOUTH.y, 100);
            Assert.Contains("Game2/CompleteSprite ", game.Screen);
            Assert.DoesNotContain("Game2/Tile", game.Screen);
            game.Release(MOUTH.x, MOUTH.y);
        }

        [Fact]
        public void TouchMoveSlidesUpAndDownWithinItsRangeAndKeepsItsPlace()
        {
            GameRun game = InPlace(6);
            // Dragging up to y 1 stops the body at -0.60, the top of its range.
            game.Drop(122f, -2.1f, 122f, 1f);
            Assert.Contains("touchmove6/Model  (122.00, -0.60)", game.Screen);
            // Dragging down from -0.1 to -0.9 moves it by the same 0.8: -0.60 - 0.80 = -1.40,
            // which Restart keeps.
            game.Drop(122f, -0.1f, 122f, -0.9f);
            Assert.Contains("touchmove6/Model  (122.00, -1.40)", game.Screen);
            game = game.Restart();
            Assert.Contains("touchmove6/Model  (122.00, -1.40)", game.Screen);
        }

        [Fact]
        public void TouchMoveKeepsItsPlaceOnACommaDecimalDevice()
        {
            // The same drag and restart run inside OnACommaDecimalDevice; the saved -0.60 must
            // load back unchanged.
            OnACommaDecimalDevice(() =>
            {
                GameRun game = InPlace(6);
                game.Drop(122f, -2.1f, 122f, 1f);
                game = game.Restart();
                Assert.Contains("touchmove6/Model  (122.00, -0.60)", game.Screen);
            });
        }
    }
}
