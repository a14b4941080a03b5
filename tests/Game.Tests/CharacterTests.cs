/*
 * Checks the character in place 6 by driving touches through GameRun and reading back what the
 * game did. Each test starts a new game, scrolls to the character's corner and takes the character
 * nearest x 45. It then drops items on the character's parts, or moves the character itself. The
 * asserts check parent, attach type, state, sprite names, colours and the sounds in the printed
 * output. Drop is a six-step Drag followed by thirty frames, so an assert written just after a
 * Drop sees the settled result.
 */
using Game.Component;
using Game.Component.Character;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    // The character in place 6: bed1 (41.6), character1 (45), chair1 (47.4), a table (50) holding hat1,
    // mask1, bracelet1, trousers1 and a table (53.4) holding glass1, cake1, poison1, pill1; the ground is at -2.6.
    public class CharacterTests
    {
        // Place 6, scrolled left to the character's corner
        private static GameRun OpenPlace6()
        {
            // InPlace builds a fresh GameRun, so no state from an earlier test survives into this
            // one.
            GameRun game = InPlace(6);
            // Drag, not Drop, so no settling frames follow. The finger moves from x 55 to 59, and
            // the later touches aimed at x 41.6 to 53.4 rely on the view this leaves.
            game.Drag(new Vector2(55f, 3f), new Vector2(59f, 3f));
            return game;
        }

        // The character of this corner (place 6 has another at 138.5)
        private static CharacterItem Character()
        {
            // Item(id, x) keeps the candidate whose x is closest to 45, so the other character at
            // 138.5 is never picked. The cast throws if the item found is not a CharacterItem.
            return (CharacterItem)Item("character1", 45f);
        }

        /// <summary>
        /// Returns the world-space centre of the part's box collider. Drops aim here so the finger
        /// ends on that part rather than somewhere else on the character.
        /// </summary>
        private static Vector2 At(Transform part)
        {
            return part.GetComponent<BoxCollider2D>().bounds.center;
        }

        /// <summary>
        /// The touch begins on the character and moves right by 0.5 four times, one frame each,
        /// ending near x 47. It is never released, so the limbs are read mid-drag.
        /// </summary>
        [Fact]
        public void DraggingTheCharacterSwingsItsLimbs()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            Host.Touch(TouchPhase.Began, new Vector2(45f, -1.5f));
            game.Frames(1);
            for (int i = 1; i <= 4; i++)
            {
                Host.Touch(TouchPhase.Moved, new Vector2(45f + i * 0.5f, -1.5f));
                game.Frames(1);
            }
            // With precision 0 both angles are rounded to whole degrees before comparing. An arm
            // still at 30.4 would therefore count as unchanged and fail the test.
            Assert.NotEqual(30f, c.leftHand.upperArm.localEulerAngles.z, 0);
            Assert.NotEqual(0f, c.rightLeg.transform.Find("UpperLeg").localEulerAngles.z, 0);
        }

        [Fact]
        public void DroppedOnAChairItSitsAndOnABedItLiesDownAsleep()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            // Each drag starts from the collider centre read at that moment, so it grabs the
            // character wherever the previous step left it.
            game.Drop(c.coll.bounds.center, new Vector2(47.4f, -0.5f));
            Assert.Same(Item("chair1"), c.parentItem);
            Assert.Equal(Leg.State.Sit, c.leftLeg.state);
            // Sitting puts the character's position at the ground line of -2.6, checked to one
            // decimal place.
            Assert.Equal(-2.6f, c.transform.position.y, 1);
            game.Drop(c.coll.bounds.center, new Vector2(41.6f, 0.2f));
            Assert.Same(Item("bed1"), c.parentItem);
            Assert.Equal(90f, c.transform.localEulerAngles.z, 0);
            Assert.Equal(Face.State.Sleep, c.face.state);
            Assert.Equal("eye_close", Sprite(c.face.eye.Find("Sprite")));
        }

        [Fact]
        public void AGlassDroppedOnAHandIsHeldAndMovesWithIt()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            BaseItem glass = Item("glass1");
            game.Drop(glass.coll.bounds.center, At(c.leftHand.lowerArm));
            Assert.Same(c, glass.parentItem);
            Assert.True(glass.attachType == BaseItem.AttachType.LeftHandTake || glass.attachType == BaseItem.AttachType.RightHandTake);
            // The horizontal offset is measured before the character is moved to 43.5. It must
            // match to two decimals afterwards, which shows the held glass moved with the
            // character.
            float gap = glass.transform.position.x - c.transform.position.x;
            game.Drop(c.coll.bounds.center, new Vector2(43.5f, -1.5f));
            Assert.Equal(gap, glass.transform.position.x - c.transform.position.x, 2);
        }

        [Fact]
        public void WornThingsGoOnTheirPartAndHideWhatTheirDataSays()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            game.Drop(Item("hat1").coll.bounds.center, At(c.head.transform));
            game.Drop(Item("mask1").coll.bounds.center, At(c.face.transform));
            game.Drop(Item("bracelet1").coll.bounds.center, At(c.leftHand.lowerArm));
            // The target is 0.1 to the left of the leg's collider centre.
            game.Drop(Item("trousers1").coll.bounds.center, At(c.leftLeg.transform) - new Vector2(0.1f, 0f));
            Assert.Equal(BaseItem.AttachType.PutHead, Item("hat1").attachType);
            Assert.Equal(BaseItem.AttachType.PutFace, Item("mask1").attachType);
            Assert.False(c.frontHair.IsVisibled());
            // Only the count is fixed: exactly one of the two lower-arm clothing parts is inactive
            // after the bracelet goes on. Which arm it is is not checked.
            Assert.Equal(1, CountHidden(c.leftHand.lowerArmClothing, c.rightHand.lowerArmClothing));
            Assert.Equal(BaseItem.AttachType.PutLeftLeg, Item("trousers1").attachType);
            Assert.False(c.leftLeg.lowerLegClothing.gameObject.activeSelf || c.leftLeg.shoes.gameObject.activeSelf);
            // Dragging the hat to (48, 1), away from the head, must bring the front hair back.
            game.Drop(Item("hat1").coll.bounds.center, new Vector2(48f, 1f));
            Assert.True(c.frontHair.IsVisibled());
        }

        /// <summary>
        /// Gives 0, 1 or 2: one for each of the two objects whose GameObject is not active itself.
        /// </summary>
        private static int CountHidden(Transform a, Transform b)
        {
            return (a.gameObject.activeSelf ? 0 : 1) + (b.gameObject.activeSelf ? 0 : 1);
        }

        /// <summary>
        /// Each item is dropped on a part that should not take it. Each must stay at the drop
        /// point's x, within two decimals, instead of being attached. So none becomes a child of
        /// the character.
        /// </summary>
        [Fact]
        public void EachPartTakesOnlyTheThingsMadeForIt()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            game.Drop(Item("glass1").coll.bounds.center, At(c.head.transform));
            Assert.Equal(At(c.head.transform).x, Item("glass1").transform.position.x, 2);
            game.Drop(Item("hat1").coll.bounds.center, At(c.leftHand.lowerArm));
            Assert.Equal(At(c.leftHand.lowerArm).x, Item("hat1").transform.position.x, 2);
            game.Drop(Item("bracelet1").coll.bounds.center, At(c.face.transform));
            Assert.Equal(At(c.face.transform).x, Item("bracelet1").transform.position.x, 2);
            Assert.Empty(c.childItems);
            Assert.Null(Item("glass1").parentItem);
        }

        [Fact]
        public void FoodAtTheMouthOpensItAndIsEaten()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            BaseItem cake = Item("cake1");
            // Uses raw touches instead of Drop so the mouth can be checked while the cake is still
            // held over it.
            Host.Touch(TouchPhase.Began, cake.coll.bounds.center);
            game.Frames(1);
            Host.Touch(TouchPhase.Moved, At(c.face.mouth));
            game.Frames(2);
            Assert.Equal("mouth_open", Sprite(c.face.mouth.Find("Sprite")));
            Host.Touch(TouchPhase.Ended, At(c.face.mouth));
            game.Frames(2);
            // Item returns null here because the eaten cake is no longer among the scene's items.
            Assert.Null(Item("cake1"));
            Assert.Equal(Face.State.Eat, c.face.state);
            Assert.Contains("[audio] sound_eat", game.Output);
        }

        [Fact]
        public void PoisonMakesTheCharacterIllAndAPillCuresIt()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            game.Drop(Item("poison1").coll.bounds.center, At(c.face.mouth));
            Assert.Equal("eye_ill", Sprite(c.face.eye.Find("Sprite")));
            game.Drop(Item("pill1").coll.bounds.center, At(c.face.mouth));
            Assert.Equal("eye_happy", Sprite(c.face.eye.Find("Sprite")));
            Assert.Contains("[audio] sound_blink", game.Output);
        }

        [Fact]
        public void APillTakesAwayAFaceTintThatHasNoBlue()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            // The tint is set directly rather than through the game, and its blue channel is 0.
            c.ChangeHeadColor(new Color32(200, 120, 0, 255));
            game.Drop(Item("pill1").coll.bounds.center, At(c.face.mouth));
            game.Frames(10);
            // Ten frames after the pill, the head colour is expected to be all zero, every channel
            // and alpha included.
            Assert.Equal(new Color32(0, 0, 0, 0), c.headColor);
        }

        [Fact]
        public void ClothesHairColoursAndBedAreSavedAndComeBackAfterARestart()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            game.Drop(Item("hat1").coll.bounds.center, At(c.head.transform));
            game.Drop(Item("poison1").coll.bounds.center, At(c.face.mouth));
            c.SetHair(2);
            c.SetHairColor(new Color32(200, 40, 40, 255));
            c.SetBodyColor(new Color32(150, 100, 60, 255));
            game.Drop(c.coll.bounds.center, new Vector2(41.6f, 0.2f));
            // Restart goes back to the map, waits 60 frames, and starts a new GameRun over the
            // same archive folder. It then reopens place 6 without the scroll drag.
            game = game.Restart();
            // The old reference belongs to the run whose singletons were cleared, so the character
            // is looked up again in the new scene.
            c = Character();
            Assert.Same(c, Item("hat1").parentItem);
            Assert.False(c.frontHair.IsVisibled());
            Assert.Equal(2, c.GetHairId());
            Assert.Equal(new Color32(200, 40, 40, 255), c.GetHairColor());
            Assert.Equal(new Color32(150, 100, 60, 255), c.GetBodyColor());
            Assert.Equal("eye_ill", Sprite(c.face.eye.Find("Sprite")));
            Assert.Equal(90f, c.transform.localEulerAngles.z, 0);
        }

        [Fact]
        public void AnAsleepOrLockedCharacterRefusesThings()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            // While locked, the hat dropped on the head must stay unattached.
            c.IsLock(true);
            game.Drop(Item("hat1").coll.bounds.center, At(c.head.transform));
            Assert.Null(Item("hat1").parentItem);
            c.IsLock(false);
            // Unlocked and moved onto the bed, the character is asleep, so both the cake at the
            // mouth and the glass at the hand must be refused.
            game.Drop(c.coll.bounds.center, new Vector2(41.6f, 0.2f));
            game.Drop(Item("cake1").coll.bounds.center, At(c.face.mouth));
            game.Drop(Item("glass1").coll.bounds.center, At(c.leftHand.lowerArm));
            Assert.NotNull(Item("cake1"));
            // Also covers the hat refused earlier, since nothing at all may be a child.
            Assert.Empty(c.childItems);
        }
    }
}
