using Game.Component;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    // The water dispenser and the popcorn machine (ground at -2.6). Place 3: waterdispenser9 (95, its outlet at -2.1) with
    // a cup10 beside it (96.3), faucet9 (98, on the wall at -0.8, its outlet at 97.7, -1.4) with a cup10 under it (97.7).
    // Place 5: popper1 (114).
    public class WaterDispenserAndPopcornMachineTests
    {
        [Fact]
        public void WaterDispenserRunsAndFillsACupOnlyWhileTheCupIsHeldUnderItAndAFaucetRunsWhateverCupsDo()
        {
            GameRun game = InPlace(3);
            CupItem cup = (CupItem)Item("cup10");           //the first in the place: the one by the dispenser
            // The cup is held at the outlet (95, -2.1) long enough to fill past 0.2.
            game.Hold(96.3f, -2.25f, 95f, -2.1f, 20);
            Assert.Contains("waterdispenser9/Model/Water ", game.Screen);
            Assert.True(cup.fillAmount > 0.2f);
            Assert.Equal(new Color32(120, 200, 255, 255), (Color32)cup.model.Find("Water").GetComponent<SpriteRenderer>().color);
            // The touch is still held but moved off the outlet, so the water must stop within two
            // frames.
            Host.Touch(TouchPhase.Moved, new Vector2(96.5f, -1.2f));
            game.Frames(2);
            Assert.DoesNotContain("waterdispenser9/Model/Water ", game.Screen);
            game.Release(96.5f, -1.2f);
            // Once tapped on, the faucet's water must keep showing after the cup is let go.
            game.Tap("faucet9/Model");
            game.Hold(97.7f, -2.25f, 97.7f, -1.5f, 10);
            game.Release(97.7f, -1.5f);
            Assert.Contains("faucet9/Model/Water ", game.Screen);
        }

        [Fact]
        public void PopcornMachineShakesOnATapThenMakesAPopcornOnIt()
        {
            GameRun game = InPlace(5);
            BaseItem popper = Item("popper1");
            game.Tap("popper1/Model");
            game.Frames(5);
            // Mid-shake the model is off centre and no popcorn exists yet.
            Assert.NotEqual(0f, popper.model.localPosition.x);
            Assert.Empty(popper.childItems);
            game.Frames(30);
            Assert.Equal(0f, popper.model.localPosition.x);
            Assert.Equal("popcorn1", popper.childItems[0].itemData.id);
        }
    }
}
