using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    // Issue 17, points 4 and 7, in place 6 (ground at -2.6): toothdisplayer6 (124.5), toothtool6b (130, game 2),
    // toothbrush6 (132.5), character1 (138.5, mouth 138.5, -0.5), toothholder6c (141.5) with toothtool6c (game 3).
    public class Items17Tests
    {
        [Fact]
        public void ThirdToothToolPlaysGame3AndGoesBackToItsHolder()
        {
            GameRun game = InPlace(6);
            game.Hold(141.5f, -1.55f, 138.5f, -0.5f, 85);
            Assert.Contains("[audio] sound_tooth_polish", game.Output);
            Assert.Contains("toothdisplayer6/Model/Displayer/Game3/CompleteSprite ", game.Screen);
            Assert.DoesNotContain("Game3/Mask", game.Screen);
            game.Release(138.5f, -0.5f);
            Assert.Same(Item("toothholder6c"), Item("toothtool6c").parentItem);
        }

        [Fact]
        public void BlinkOverTheDoneGameGoesWhenTheToolLeavesTheMouthAndTheFoamHasItsPrefab()
        {
            GameRun game = InPlace(6);
            game.Hold(130f, -1.55f, 138.5f, -0.5f, 85);
            Assert.Contains("efc_blink_1  (124.50, -1.20)  sprite=efc_blink_1", game.Screen);
            Host.Touch(TouchPhase.Moved, new Vector2(137f, 1f));
            game.Frames(2);
            Assert.DoesNotContain("efc_blink_1", game.Screen);
            game.Release(137f, 1f);
            game.Hold(132.5f, -2.5f, 138.5f, -0.5f, 5);
            Assert.Contains("efc_foam  (138.50, -0.60)  sprite=efc_foam", game.Screen);
        }
    }
}
