/*
 * Tests for the place 3 items: each test starts a fresh GameRun in place 3, acts through taps,
 * drags, raw touches and frame steps, then checks the scene listing in Screen, the audio log in
 * Output, transforms and item state. Coordinates used in drags and touches come from the layout
 * comment below. Many tests call Restart partway through and assert the same state again, so saved
 * item state is exercised along with live behaviour. Child, Item and Host come from the static
 * GameRun import and query the running scene directly rather than through the game variable.
 */
using Game.Component;
using Game.Const;
using Game.Core;
using Game.Main.View;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    // Item scripts in place 3 (ground at -2.6): fan9 (89), faceliftlight9 (92), waterdispenser9 (95),
    // faucet9 (98, on the wall at -0.8), grill9 (101.5), a table (105.5) with sausage9 and egg9, a table (110) with
    // bun9, patty9 and bun9b, gasstove9 (114), gasstoveb9 (117), gembox9 (120), gashaponmachine9 (123) with two
    // gashapon9 capsules, flodingchair9 (126.5), flodingchairbox9 (129.5), fishingrod9 (133), fishingbait9 (134.8, 1.6),
    // Flowerpot9 (138), two growplant9 (140.5, 143), wateringpot1 (146); on the left: character1 (76), faceliftmachine9 (69.5, buttons at
    // 69.05-69.95) with its bed (71.8), a table (64.5) with facemask9 and facespray9, character1 (61), eyemachine9 (56)
    // with its seat (57.2), eyemachinedisplayer8 (52), a table (48) with eyetesttool9 and eyetesttool9b.
    public class Place3ItemTests
    {
        /// <summary>
        /// The fan is given 45 frames to spin up before its angle is sampled; the 10 frames after
        /// the restart must move it again, which holds only if the reloaded fan resumes spinning
        /// without a new tap.
        /// </summary>
        [Fact]
        public void FanSpinsUpOnATapAndKeepsSpinningAfterARestart()
        {
            GameRun game = InPlace(3);
            game.Tap("fan9/Model");
            game.Frames(45);
            Assert.Contains("[audio] sound_fan_1", game.Output);
            float angle = Child("fan9", "Fan").eulerAngles.z;
            Assert.NotEqual(0f, angle);
            // Restart returns a new run, so game is reassigned and every later call acts on the
            // reloaded scene.
            game = game.Restart();
            Assert.Contains("[audio] sound_fan_1", game.Output);
            game.Frames(10);
            Assert.NotEqual(angle, Child("fan9", "Fan").eulerAngles.z);
        }

        /// <summary>
        /// The 90 frames after the second tap let the fan come to rest; an angle unchanged over the
        /// next 10 frames shows it has stopped rather than merely slowed.
        /// </summary>
        [Fact]
        public void FanSpinsDownOnASecondTap()
        {
            GameRun game = InPlace(3);
            game.Tap("fan9/Model");
            game.Frames(45);
            game.Tap("fan9/Model");
            game.Frames(90);
            float angle = Child("fan9", "Fan").eulerAngles.z;
            game.Frames(10);
            Assert.Equal(angle, Child("fan9", "Fan").eulerAngles.z);
        }

        /// <summary>
        /// The second tap lands while the first swing is still running, so it must be ignored:
        /// after 35 frames the joint is at 20 degrees, not 40. The third tap comes after the swing
        /// ends and adds another 20.
        /// </summary>
        [Fact]
        public void FaceLiftLightSwingsAStepATapAndIgnoresATapWhileSwinging()
        {
            GameRun game = InPlace(3);
            game.Tap("faceliftlight9/Model");
            game.Tap("faceliftlight9/Model");
            game.Frames(35);
            // The last argument of Assert.Equal here is a precision, so angles are compared to one
            // decimal place.
            Assert.Equal(20f, Child("faceliftlight9", "Joint").localEulerAngles.z, 1);
            game.Tap("faceliftlight9/Model");
            game.Frames(35);
            Assert.Equal(40f, Child("faceliftlight9", "Joint").localEulerAngles.z, 1);
            game = game.Restart();
            Assert.Equal(40f, Child("faceliftlight9", "Joint").localEulerAngles.z, 1);
        }

        /// <summary>
        /// The trailing space in a Screen path check matches that exact object only, so "Water "
        /// cannot match the longer WaterOutlet entry.
        /// </summary>
        [Fact]
        public void WaterDispenserTintsItsWaterAndItsOutletIsAWaterTrigger()
        {
            GameRun game = InPlace(3);
            Assert.DoesNotContain("waterdispenser9/Model/Water ", game.Screen);
            Assert.Equal(new Color32(120, 200, 255, 255), (Color32)Child("waterdispenser9", "Water").GetComponent<SpriteRenderer>().color);
            Transform outlet = Child("waterdispenser9", "WaterOutlet");
            // The outlet must be on the item component layer and carry the WaterOutlet trigger
            // type for it to be found as a water source.
            Assert.Equal(LayerConst.ITEM_COMPONENT, outlet.gameObject.layer);
            Assert.Equal(ItemComponentTrigger.Type.WaterOutlet, outlet.GetComponent<ItemComponentTrigger>().type);
        }

        /// <summary>
        /// Twenty frames give the faucet handle time to turn to 270 degrees and the water to
        /// appear; after the restart both the water and its sound are present with no tap.
        /// </summary>
        [Fact]
        public void FaucetRunsOnATapAndStillRunsAfterARestart()
        {
            GameRun game = InPlace(3);
            Assert.DoesNotContain("faucet9/Model/Water ", game.Screen);
            game.Tap("faucet9/Model");
            game.Frames(20);
            Assert.Contains("faucet9/Model/Water ", game.Screen);
            Assert.Contains("[audio] sound_water_2", game.Output);
            Assert.Equal(270f, Child("faucet9", "Faucet").eulerAngles.z, 1);
            game = game.Restart();
            Assert.Contains("faucet9/Model/Water ", game.Screen);
            Assert.Contains("[audio] sound_water_2", game.Output);
        }

        /// <summary>
        /// The sausage at 104.5 on the table is dragged onto the grill top at 101.2. The 210 frames
        /// are enough to reach the burnt tint, and dragging it off to 99.5 must remove the smoke
        /// effect.
        /// </summary>
        [Fact]
        public void GrillSmokesAndBurnsTheSausageUntilItIsTakenOff()
        {
            GameRun game = InPlace(3);
            game.Drop(104.5f, -1f, 101.2f, -0.9f);
            Assert.Contains("[audio] sound_grilling", game.Output);
            Assert.NotNull(Host.Find("Efc2/efc_smoke_1"));
            game.Frames(210);
            Assert.Equal(new Color32(255, 190, 160, 255), (Color32)Item("sausage9").model.GetComponent<SpriteRenderer>().color);
            game.Drop(101.2f, -1.3f, 99.5f, -1.5f);
            Assert.Null(Host.Find("Efc2/efc_smoke_1"));
        }

        /// <summary>
        /// The saved tint shows in Screen as fractions: 255/255 gives 1.00, 190/255 rounds to 0.75
        /// and 160/255 rounds to 0.63, matching the burnt colour checked in the grill test.
        /// </summary>
        [Fact]
        public void BurntFoodKeepsItsColourAfterARestart()
        {
            GameRun game = InPlace(3);
            game.Drop(104.5f, -1f, 101.2f, -0.9f);
            game.Frames(210);
            game = game.Restart();
            Assert.Contains("sausage9/Model  (101.20, -1.30)  sprite=sausage1  color=1.00,0.75,0.63,1.00", game.Screen);
        }

        /// <summary>
        /// The bun is moved to the ground first, then the patty and the second bun are dropped onto
        /// it; the nested StackPoint path in Screen proves each piece became a child of the one
        /// below.
        /// </summary>
        [Fact]
        public void StackFoodStacksOnFoodOnTheGroundAndTheStackIsKept()
        {
            GameRun game = InPlace(3);
            game.Drop(109f, -0.95f, 107.75f, -2f);
            game.Drop(110f, -1f, 107.75f, -2.35f);
            game.Drop(111f, -0.9f, 107.75f, -2.1f);
            Assert.Contains("Item/bun9/Model/StackPoint/patty9/Model/StackPoint/bun9b/Model ", game.Screen);
            Assert.Contains("[audio] sound_explode", game.Output);
            game = game.Restart();
            Assert.Contains("Item/bun9/Model/StackPoint/patty9/Model/StackPoint/bun9b/Model ", game.Screen);
        }

        /// <summary>
        /// The patty is dropped onto the bun while the bun is still on the table; both keeping the
        /// same parent proves no stack was formed.
        /// </summary>
        [Fact]
        public void StackFoodDoesNotStackOnFoodLyingOnATable()
        {
            GameRun game = InPlace(3);
            game.Drop(110f, -1f, 109f, -0.8f);
            Assert.Same(Item("bun9").parentItem, Item("patty9").parentItem);
            Assert.DoesNotContain("[audio] sound_explode", game.Output);
        }

        /// <summary>
        /// A release at -0.4, just above the table, leaves the egg whole; a release at 2.5 removes
        /// egg9 and puts egg9b on the table platform instead.
        /// </summary>
        [Fact]
        public void EggDroppedFromHighBreaksAndFromLowDoesNot()
        {
            GameRun game = InPlace(3);
            game.Drop(106.3f, -0.9f, 106.3f, -0.4f);
            Assert.NotNull(Item("egg9"));
            game.Drop(106.3f, -0.9f, 106.3f, 2.5f);
            Assert.Null(Item("egg9"));
            Assert.Contains("table1/Model/Platform/egg9b/Model ", game.Screen);
        }

        /// <summary>
        /// Two taps are made, and after 20 frames the fire is visible and the knob sits at 90
        /// degrees; both are checked again after the restart.
        /// </summary>
        [Fact]
        public void GasStoveLightsOnATapAndKeepsItsFlameAndKnobAfterARestart()
        {
            GameRun game = InPlace(3);
            game.Tap("gasstove9/Model");
            game.Tap("gasstove9/Model");
            game.Frames(20);
            Assert.Contains("gasstove9/Model/Fire ", game.Screen);
            Assert.Equal(90f, Child("gasstove9", "Button").localEulerAngles.z, 1);
            Assert.Contains("[audio] sound_gas_stove", game.Output);
            game = game.Restart();
            Assert.Contains("gasstove9/Model/Fire ", game.Screen);
            Assert.Equal(90f, Child("gasstove9", "Button").localEulerAngles.z, 1);
        }

        /// <summary>
        /// After 30 frames the light's alpha is about 0.7; it is still shown after the restart, and
        /// a further tap hides it at once with no frames stepped.
        /// </summary>
        [Fact]
        public void OvenLightShowsOnATapAndPulses()
        {
            GameRun game = InPlace(3);
            game.Tap("gasstoveb9/Model");
            Assert.Contains("[audio] sound_gas_stove", game.Output);
            game.Frames(30);
            Assert.Contains("gasstoveb9/Model/Light ", game.Screen);
            Assert.Equal(0.7f, Child("gasstoveb9", "Light").GetComponent<SpriteRenderer>().color.a, 1);
            game = game.Restart();
            Assert.Contains("gasstoveb9/Model/Light ", game.Screen);
            game.Tap("gasstoveb9/Model");
            Assert.DoesNotContain("gasstoveb9/Model/Light ", game.Screen);
        }

        /// <summary>
        /// Twenty taps are far more than the box gives: createIndexs holding two entries shows only
        /// two gems were made, and the error sound marks the refused taps.
        /// </summary>
        [Fact]
        public void GemBoxSparklesGivesTwoGemsAndThenRefuses()
        {
            GameRun game = InPlace(3);
            for (int i = 0; i < 20; i++)
            {
                game.Tap("gembox9/Model");
            }
            Assert.Contains("[audio] sound_gem_box_1", game.Output);
            Assert.Equal(2, Item("gembox9").archiveData.createIndexs.Count);
            Assert.Contains("[audio] sound_atm_error", game.Output);
        }

        /// <summary>
        /// Of the two capsules on the machine, only the tapped one opens into toy9, so exactly one
        /// gashapon item must remain.
        /// </summary>
        [Fact]
        public void CapsuleOnTheGashaponMachinePopsIntoItsPrize()
        {
            GameRun game = InPlace(3);
            game.Tap("gashaponmachine9/Model/Platform/gashapon9/Model");
            game.Frames(30);
            Assert.Contains("gashaponmachine9/Model/Platform/toy9/Model ", game.Screen);
            Assert.Single(Singleton<Scene>.Instance.GetItemsByScriptType(ItemScriptTypeConst.GASHAPON));
            Assert.Contains("[audio] sound_explode", game.Output);
        }

        /// <summary>
        /// Dropping the chair into its box makes the box its parent, shows the Close model, shrinks
        /// the collider to 0.4 by 1.4 and blocks sitting. After the restart it is still closed;
        /// dragging it out of the box shows Open at the top level and allows sitting again.
        /// </summary>
        [Fact]
        public void FoldingChairFoldsInItsBoxAndOpensOutside()
        {
            GameRun game = InPlace(3);
            game.Drop(126.5f, -2f, 129.5f, -1.2f);
            Assert.Same(Item("flodingchairbox9"), Item("flodingchair9").parentItem);
            Assert.Contains("flodingchair9/Model/Close ", game.Screen);
            Assert.Equal(new Vector2(0.4f, 1.4f), Item("flodingchair9").coll.size);
            Assert.False(Item("flodingchair9").CanSit());
            game = game.Restart();
            Assert.Contains("flodingchair9/Model/Close ", game.Screen);
            game.Drop(129.15f, -1.5f, 126.5f, -1.5f);
            Assert.Contains("Item/flodingchair9/Model/Open ", game.Screen);
            Assert.True(Item("flodingchair9").CanSit());
        }

        /// <summary>
        /// A toy from an opened capsule is first placed on the open chair; the box must then refuse
        /// the chair, which stays top level and open.
        /// </summary>
        [Fact]
        public void FoldingChairBoxRefusesAChairWithSomethingOnIt()
        {
            GameRun game = InPlace(3);
            game.Tap("gashaponmachine9/Model/Platform/gashapon9/Model");
            game.Frames(30);
            game.Drop(122.65f, -1.6f, 126.5f, -1.4f);
            Assert.Contains("flodingchair9/Model/Open/Platform/toy9/Model ", game.Screen);
            game.Drop(126.5f, -2.2f, 129.5f, -1.4f);
            Assert.Null(Item("flodingchair9").parentItem);
            Assert.Contains("Item/flodingchair9/Model/Open ", game.Screen);
        }

        /// <summary>
        /// The bait falls from 1.6 to 0.8 within 45 frames and is back at 1.6 after 90 more,
        /// carrying exactly one child item, the catch.
        /// </summary>
        [Fact]
        public void FishingRodLowersTheBaitThatComesUpWithAFish()
        {
            GameRun game = InPlace(3);
            game.Tap("fishingrod9/Model");
            game.Frames(45);
            Assert.Contains("fishingbait9/Model  (134.80, 0.80)", game.Screen);
            Assert.Contains("Point/Rope  (134.80, 1.33)", game.Screen);
            game.Frames(90);
            Assert.Contains("fishingbait9/Model  (134.80, 1.60)", game.Screen);
            Assert.Single(Item("fishingbait9").childItems);
            Assert.Contains("[audio] sound_fishing_rod_1", game.Output);
        }

        /// <summary>
        /// Tapping the bait directly starts it sinking; after 15 frames it is below 1.5, and the
        /// restart puts it back at its resting height of 1.6.
        /// </summary>
        [Fact]
        public void BaitLeftWhileSinkingIsBackAtItsPlaceAfterARestart()
        {
            GameRun game = InPlace(3);
            game.Tap("fishingbait9/Model");
            game.Frames(15);
            Assert.True(Item("fishingbait9").transform.position.y < 1.5f);
            game = game.Restart();
            Assert.Contains("fishingbait9/Model  (134.80, 1.60)", game.Screen);
        }

        /// <summary>
        /// Each round runs the bait down and up over 130 frames, taps it again, checks that one
        /// more item has been created, then drags the catch away, to a different x each round. Only
        /// after two rounds does a third tap bring the error sound.
        /// </summary>
        [Fact]
        public void BaitWaitsForItsCatchToBeTakenAndGivesTwoFishAtMost()
        {
            GameRun game = InPlace(3);
            for (int i = 0; i < 2; i++)
            {
                game.Tap("fishingbait9/Model");
                game.Frames(130);
                game.Tap("fishingbait9/Model");
                Assert.Equal(i + 1, Item("fishingbait9").archiveData.createIndexs.Count);
                game.Drop(134.8f, 1.3f, 137f + i, 0f);
            }
            Assert.DoesNotContain("[audio] sound_error", game.Output);
            game.Tap("fishingbait9/Model");
            Assert.Contains("[audio] sound_error", game.Output);
        }
        /// <summary>
        /// The confirm button with an empty bed gives the error sound. The character at 76 is then
        /// laid on the bed, Btn1 twice and Btn6 leave the display on eye3, and after confirming and
        /// 100 frames the character has eye 3 and the expected body colour.
        /// </summary>
        [Fact]
        public void FaceLiftMachineRefusesAnEmptyBedAndGivesTheChosenFaceToTheOneLyingOnIt()
        {
            GameRun game = InPlace(3);
            game.Tap("faceliftmachine9/Model/Btns/BtnConfirm/Up");
            Assert.Contains("[audio] sound_error", game.Output);
            game.Drop(76f, -1.25f, 71.8f, 0f);
            game.Tap("faceliftmachine9/Model/Btns/Btn1/Up");
            game.Tap("faceliftmachine9/Model/Btns/Btn1/Up");
            game.Tap("faceliftmachine9/Model/Btns/Btn6/Up");
            Assert.Contains("faceliftmachine9/Model/Head/Face/Eye/Sprite  (69.50, -0.35)  sprite=eye3", game.Screen);
            game.Tap("faceliftmachine9/Model/Btns/BtnConfirm/Up");
            game.Frames(100);
            Assert.Equal(3, ((CharacterItem)Item("character1", 73f)).GetEyeId());
            Assert.Equal(new Color32(255, 222, 194, 255), ((CharacterItem)Item("character1", 73f)).GetBodyColor());
            Assert.Contains("[audio] sound_face_lift_machine_2", game.Output);
            game = game.Restart();
            // The display keeps eye3 after the restart.
            Assert.Contains("faceliftmachine9/Model/Head/Face/Eye/Sprite  (69.50, -0.35)  sprite=eye3", game.Screen);
        }

        /// <summary>
        /// One Btn1 tap moves the display to eye2; laying the character on the bed switches it to
        /// eye1.
        /// </summary>
        [Fact]
        public void FaceLiftBedShowsTheFaceOfTheOneLaidOnItOnTheMachine()
        {
            GameRun game = InPlace(3);
            game.Tap("faceliftmachine9/Model/Btns/Btn1/Up");
            Assert.Contains("faceliftmachine9/Model/Head/Face/Eye/Sprite  (69.50, -0.35)  sprite=eye2", game.Screen);
            game.Drop(76f, -1.25f, 71.8f, 0f);
            Assert.Same(Item("faceliftmachinebed9"), Item("character1", 73f).parentItem);
            Assert.Contains("faceliftmachine9/Model/Head/Face/Eye/Sprite  (69.50, -0.35)  sprite=eye1", game.Screen);
        }

        /// <summary>
        /// On the character's face the mask shows its DragModel child and hides its own sprite;
        /// moved off the face to 58, -1 it loses its parent and shows its plain model again.
        /// </summary>
        [Fact]
        public void FaceMaskKeepsItsWornLookOnAFaceAndNotElsewhere()
        {
            GameRun game = InPlace(3);
            game.Drop(63.7f, -0.95f, 61f, -0.35f);
            Assert.Same(Item("character1", 61f), Item("facemask9").parentItem);
            Assert.Contains("facemask9/Model/DragModel ", game.Screen);
            Assert.False(Item("facemask9").model.GetComponent<SpriteRenderer>().enabled);
            game.Drop(61f, -0.35f, 58f, -1f);
            Assert.Null(Item("facemask9").parentItem);
            Assert.DoesNotContain("facemask9/Model/DragModel ", game.Screen);
            Assert.Contains("facemask9/Model ", game.Screen);
        }

        /// <summary>
        /// Raw touches keep the spray held over the face while frames pass. Twenty frames in, the
        /// head colour is not yet changed; after 40 frames and the release it has the green tint
        /// and the ill eye sprite.
        /// </summary>
        [Fact]
        public void FaceSprayHeldOnAFaceForASecondTintsItAndMakesItIll()
        {
            GameRun game = InPlace(3);
            Host.Touch(TouchPhase.Began, new Vector2(65.3f, -0.8f));
            Host.Touch(TouchPhase.Moved, new Vector2(62.5f, -1.2f));
            game.Frames(20);
            Assert.NotEqual(new Color32(120, 200, 120, 255), ((CharacterItem)Item("character1", 61f)).headColor);
            game.Frames(20);
            Host.Touch(TouchPhase.Ended, new Vector2(62.5f, -1.2f));
            game.Frames(2);
            Assert.Equal(new Color32(120, 200, 120, 255), ((CharacterItem)Item("character1", 61f)).headColor);
            Assert.Contains("Head/Face/Eye/Sprite  (61.00, -0.30)  sprite=eye_ill", game.Screen);
            Assert.Contains("[audio] sound_explode", game.Output);
        }
        /// <summary>
        /// A chart on the empty seat does not show the blurred image. Only once the character sits
        /// is it shown, and moving the character off removes every Displayer entry.
        /// </summary>
        [Fact]
        public void EyeMachineShowsTheChartOnItsDisplayerOnlyWhileSomeoneSits()
        {
            GameRun game = InPlace(3);
            game.Drop(47.2f, -0.9f, 57.2f, -1.2f);
            Assert.DoesNotContain("eyemachinedisplayer8/Model/Displayer/BlurImage ", game.Screen);
            game.Drop(61f, -1.25f, 57.2f, -0.85f);
            Assert.Same(Item("eyemachinebox9"), Item("character1", 57.2f).parentItem);
            Assert.Contains("eyemachinedisplayer8/Model/Displayer/BlurImage  (52.00, -1.60)  sprite=1", game.Screen);
            game.Drop(57.2f, -1.25f, 61f, -1.25f);
            Assert.DoesNotContain("eyemachinedisplayer8/Model/Displayer", game.Screen);
        }

        /// <summary>
        /// The second chart dropped on the seat takes the place of the first, which loses its
        /// parent and falls to the ground at -2.6, checked to two decimals.
        /// </summary>
        [Fact]
        public void EyeChartDroppedOnTheSeatReplacesTheOneThere()
        {
            GameRun game = InPlace(3);
            game.Drop(47.2f, -0.9f, 57.2f, -1.2f);
            Assert.Same(Item("eyemachinebox9"), Item("eyetesttool9").parentItem);
            game.Drop(48.8f, -0.9f, 57.2f, -1.2f);
            Assert.Same(Item("eyemachinebox9"), Item("eyetesttool9b").parentItem);
            Assert.Null(Item("eyetesttool9").parentItem);
            Assert.Equal(-2.6f, Item("eyetesttool9").transform.position.y, 2);
        }

        /// <summary>
        /// Two sprouts are dropped into the pot but it keeps only one. The watering pot is held
        /// over it for 70 frames, and 40 frames after release the sprout has become flower9, which
        /// cannot grow further.
        /// </summary>
        [Fact]
        public void FlowerpotTakesOneSproutThatGrowsInItWhenWatered()
        {
            GameRun game = InPlace(3);
            game.Drop(140.5f, -2.3f, 138f, -1.2f);
            game.Drop(143f, -2.3f, 138f, -1f);
            Assert.Single(Item("Flowerpot9").childItems);
            Host.Touch(TouchPhase.Began, new Vector2(146f, -2.25f));
            Host.Touch(TouchPhase.Moved, new Vector2(138.7f, -0.85f));
            game.Frames(70);
            Host.Touch(TouchPhase.Ended, new Vector2(138.7f, -0.85f));
            game.Frames(40);
            Assert.Contains("Flowerpot9/Model/Platform/flower9/Model ", game.Screen);
            Assert.False(((FlowerpotItem)Item("Flowerpot9")).CanGrowUp());
        }
    }
}
