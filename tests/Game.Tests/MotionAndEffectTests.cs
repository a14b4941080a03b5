/*
 * Plays short scenes in places 1, 4, 5 and 6 and checks how items move and which effects show.
 * Each test starts a run with InPlace and acts through GameRun's Drop, Drag, Hold, Tap and Release
 * or through raw Host.Touch phases. It steps time with Frames and then reads item objects through
 * Item and Child. Positions are compared in world units against the layout in the comment below,
 * and the xUnit precision arguments round both sides before comparing.
 */
using Game.Component;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    // Through the game as it runs (ground at -2.6). Place 1: cup1 on table1 (7.5, -0.8). Place 4: character10 (146.5),
    // kiddieride10 (149.5). Place 5: slidingdoor1 (138, its wall at 139.9), scissor1 (167.5). Place 6: swing6 (94),
    // toothdisplayer6 (124.5), toothtool6b (130, game 2), toothbrush6 (132.5), stethoscopebox6 (135) with stethoscope6,
    // character1 (138.5: mouth 138.5, -0.5; left hand 138, -1.5), toothholder6c (141.5) with toothtool6c (game 3).
    public class MotionAndEffectTests
    {
        [Fact]
        public void ARiderBobsWithTheKiddieRideAndSwingsWithTheSwing()
        {
            GameRun game = InPlace(4);
            game.Drop(146.5f, -1.5f, 149.5f, -0.8f);
            // The character dropped onto the ride becomes its first child item; its height is
            // sampled before and after 10 frames.
            Transform rider = Item("kiddieride10").childItems[0].transform;
            float y = rider.position.y;
            game.Frames(10);
            // Precision 2 rounds both values to two decimals, so the rider must move by roughly
            // 0.005 or more for this to pass.
            Assert.NotEqual(y, rider.position.y, 2);
            game = InPlace(6);
            // The same check in place 6 drops character1 onto swing6 and watches the child's z
            // angle instead of its height.
            game.Drop(138.5f, -1.5f, 94f, -0.5f);
            rider = Item("swing6").childItems[0].transform;
            float angle = rider.eulerAngles.z;
            game.Frames(10);
            Assert.NotEqual(angle, rider.eulerAngles.z, 1);
        }

        [Fact]
        public void HeldScissorsSnipAndStayWhereTheyAre()
        {
            GameRun game = InPlace(5);
            // Only Began is sent, with no movement, so the scissors are pressed where they stand
            // and are not dragged.
            Host.Touch(TouchPhase.Began, new Vector2(167.5f, -2.4f));
            game.Frames(4);
            Assert.NotEqual(0f, Child("scissor1", "Right").localEulerAngles.z, 1);
            Host.Touch(TouchPhase.Ended, new Vector2(167.5f, -2.4f));
            game.Frames(4);
            // After Ended the blade is back at angle 0, and the item has not moved from its ground
            // position.
            Assert.Equal(0f, Child("scissor1", "Right").localEulerAngles.z, 1);
            Assert.Equal(new Vector2(167.5f, -2.6f), (Vector2)Item("scissor1").transform.position);
        }

        [Fact]
        public void AFallingItemBouncesOnceAndRestsWhereItLands()
        {
            GameRun game = InPlace(1);
            // The cup is dragged off its table and let go in the air at y 1.5, so it falls towards
            // the ground at -2.6.
            game.Drag(new Vector2(7.5f, -0.8f), new Vector2(9.6f, 1.5f));
            bool landed = false;
            bool bounced = false;
            for (int i = 0; i < 40; i++)
            {
                game.Frames(1);
                float y = Item("cup1").transform.position.y;
                // bounced is updated before landed, so the frame that first reaches the ground
                // cannot count as a bounce. For example, y -2.598 sets landed, and a later y of
                // -2.4 then sets bounced.
                bounced |= landed && y > -2.5f;
                landed |= y < -2.59f;
            }
            Assert.True(bounced);
            // After the bounce the cup must settle back at ground height within the 40 frames.
            Assert.Equal(-2.6f, Item("cup1").transform.position.y, 2);
        }

        [Fact]
        public void WhatAHeldBoxCarriesComesBackAsItWasLeft()
        {
            GameRun game = InPlace(6);
            // Drops stethoscopebox6 from the floor onto character1's left hand, carrying the
            // stethoscope inside the box with it.
            game.Drop(135f, -2.3f, 138f, -1.5f);
            Vector2 at = Item("stethoscope6").model.position;
            float angle = Item("stethoscope6").transform.eulerAngles.z;
            // The values are copied before Restart because Item then returns the objects of the
            // new run.
            game = game.Restart();
            Assert.Equal(angle, Item("stethoscope6").transform.eulerAngles.z, 1);
            Assert.Equal(at.x, Item("stethoscope6").model.position.x, 2);
            Assert.Equal(at.y, Item("stethoscope6").model.position.y, 2);
        }

        [Fact]
        public void TheSlidingDoorSlidesBehindAWallThatStaysPut()
        {
            GameRun game = InPlace(5);
            game.Tap(138f, -1.1f);
            game.Frames(40);
            // The door's model slides to 141.74 while its Mask child stays at the wall's x of
            // 139.9.
            Assert.Equal(141.74f, Item("slidingdoor1").model.position.x, 2);
            Assert.Equal(139.9f, Item("slidingdoor1").transform.Find("Mask").position.x, 2);
        }

        [Fact]
        public void ThirdToothToolPlaysGame3AndGoesBackToItsHolder()
        {
            GameRun game = InPlace(6);
            // Holds toothtool6c from its holder at the mouth for 85 frames, long enough for game 3
            // to finish before the release.
            game.Hold(141.5f, -1.55f, 138.5f, -0.5f, 85);
            Assert.Contains("[audio] sound_tooth_polish", game.Output);
            Assert.Contains("toothdisplayer6/Model/Displayer/Game3/CompleteSprite ", game.Screen);
            // With no Mask node under Game3, the completed sprite is fully uncovered.
            Assert.DoesNotContain("Game3/Mask", game.Screen);
            game.Release(138.5f, -0.5f);
            // Released at the mouth, the tool is expected back in its holder rather than left on
            // the character.
            Assert.Same(Item("toothholder6c"), Item("toothtool6c").parentItem);
        }

        [Fact]
        public void BlinkOverTheDoneGameGoesWhenTheToolLeavesTheMouthAndTheFoamHasItsPrefab()
        {
            GameRun game = InPlace(6);
            // toothtool6b finishes game 2, and its blink is drawn over the displayer at x 124.5.
            game.Hold(130f, -1.55f, 138.5f, -0.5f, 85);
            Assert.Contains("efc_blink_1  (124.50, -1.20)  sprite=efc_blink_1", game.Screen);
            // Moving the touch away from the mouth while still holding must clear the blink within
            // two frames.
            Host.Touch(TouchPhase.Moved, new Vector2(137f, 1f));
            game.Frames(2);
            Assert.DoesNotContain("efc_blink_1", game.Screen);
            game.Release(137f, 1f);
            // A 5-frame hold of toothbrush6 at the mouth is enough for the foam effect to appear
            // just below it.
            game.Hold(132.5f, -2.5f, 138.5f, -0.5f, 5);
            Assert.Contains("efc_foam  (138.50, -0.60)  sprite=efc_foam", game.Screen);
        }
    }
}
