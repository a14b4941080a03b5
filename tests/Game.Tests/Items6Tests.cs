using Game.Component;
using Game.Component.Character;
using Game.Core;
using Game.Main.View;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The character in place 6 (issue 6): bed1 (41.6), character1 (45), chair1 (47.4), a table (50) holding hat1,
    // mask1, bracelet1, trousers1 and a table (53.4) holding glass1, cake1, poison1, pill1; the ground is at -2.6.
    public class Items6Tests
    {
        // Place 6, scrolled left to the character's corner
        private static GameRun OpenPlace6(string dataFolder = null)
        {
            GameRun game = new GameRun(dataFolder);
            game.OpenPlace(6);
            game.Drag(new Vector2(55f, 3f), new Vector2(59f, 3f));
            return game;
        }

        private static BaseItem Item(string id)
        {
            foreach (BaseItem item in Singleton<Scene>.Instance.items)
            {
                if (item.itemData.id == id && item.transform.position.x < 56f)
                {
                    return item;
                }
            }
            return null;
        }

        private static CharacterItem Character()
        {
            return (CharacterItem)Item("character1");
        }

        // Drags an item by the middle of its model onto a point, and lets the moves end
        private static void DragTo(GameRun game, BaseItem item, Vector2 to)
        {
            game.Drag(item.coll.bounds.center, to);
            game.Frames(40);
        }

        private static Vector2 At(Transform part)
        {
            return part.GetComponent<BoxCollider2D>().bounds.center;
        }

        private static string Sprite(Transform part)
        {
            SpriteRenderer r = part.Find("Sprite").GetComponent<SpriteRenderer>();
            return r.sprite != null ? r.sprite.name : "";
        }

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
            Assert.NotEqual(30f, c.leftHand.upperArm.localEulerAngles.z, 0);
            Assert.NotEqual(0f, c.rightLeg.transform.Find("UpperLeg").localEulerAngles.z, 0);
        }

        [Fact]
        public void DroppedOnAChairItSitsAndOnABedItLiesDownAsleep()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            DragTo(game, c, new Vector2(47.4f, -0.5f));
            Assert.Same(Item("chair1"), c.parentItem);
            Assert.Equal(Leg.State.Sit, c.leftLeg.state);
            Assert.Equal(-2.6f, c.transform.position.y, 1);
            DragTo(game, c, new Vector2(41.6f, 0.2f));
            Assert.Same(Item("bed1"), c.parentItem);
            Assert.Equal(90f, c.transform.localEulerAngles.z, 0);
            Assert.Equal(Face.State.Sleep, c.face.state);
            Assert.Equal("eye_close", Sprite(c.face.eye));
        }

        [Fact]
        public void AGlassDroppedOnAHandIsHeldAndMovesWithIt()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            BaseItem glass = Item("glass1");
            DragTo(game, glass, At(c.leftHand.lowerArm));
            Assert.Same(c, glass.parentItem);
            Assert.True(glass.attachType == BaseItem.AttachType.LeftHandTake || glass.attachType == BaseItem.AttachType.RightHandTake);
            float gap = glass.transform.position.x - c.transform.position.x;
            DragTo(game, c, new Vector2(43.5f, -1.5f));
            Assert.Equal(gap, glass.transform.position.x - c.transform.position.x, 2);
        }

        [Fact]
        public void WornThingsGoOnTheirPartAndHideWhatTheirDataSays()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            DragTo(game, Item("hat1"), At(c.head.transform));
            DragTo(game, Item("mask1"), At(c.face.transform));
            DragTo(game, Item("bracelet1"), At(c.leftHand.lowerArm));
            DragTo(game, Item("trousers1"), At(c.leftLeg.transform) - new Vector2(0.1f, 0f));
            Assert.Equal(BaseItem.AttachType.PutHead, Item("hat1").attachType);
            Assert.Equal(BaseItem.AttachType.PutFace, Item("mask1").attachType);
            Assert.False(c.frontHair.IsVisibled());
            Assert.Equal(1, CountHidden(c.leftHand.lowerArmClothing, c.rightHand.lowerArmClothing));
            Assert.Equal(BaseItem.AttachType.PutLeftLeg, Item("trousers1").attachType);
            Assert.False(c.leftLeg.lowerLegClothing.gameObject.activeSelf || c.leftLeg.shoes.gameObject.activeSelf);
            DragTo(game, Item("hat1"), new Vector2(48f, 1f));
            Assert.True(c.frontHair.IsVisibled());
        }

        private static int CountHidden(Transform a, Transform b)
        {
            return (a.gameObject.activeSelf ? 0 : 1) + (b.gameObject.activeSelf ? 0 : 1);
        }

        [Fact]
        public void EachPartTakesOnlyTheThingsMadeForIt()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            DragTo(game, Item("glass1"), At(c.head.transform));
            DragTo(game, Item("hat1"), At(c.leftHand.lowerArm));
            DragTo(game, Item("bracelet1"), At(c.face.transform));
            Assert.Empty(c.childItems);
            Assert.Null(Item("glass1").parentItem);
        }

        [Fact]
        public void FoodAtTheMouthOpensItAndIsEaten()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            BaseItem cake = Item("cake1");
            Host.Touch(TouchPhase.Began, cake.coll.bounds.center);
            game.Frames(1);
            Host.Touch(TouchPhase.Moved, At(c.face.mouth));
            game.Frames(2);
            Assert.Equal("mouth_open", Sprite(c.face.mouth));
            Host.Touch(TouchPhase.Ended, At(c.face.mouth));
            game.Frames(2);
            Assert.Null(Item("cake1"));
            Assert.Equal(Face.State.Eat, c.face.state);
            Assert.Contains("[audio] sound_eat", game.Output);
        }

        [Fact]
        public void PoisonMakesTheCharacterIllAndAPillCuresIt()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            DragTo(game, Item("poison1"), At(c.face.mouth));
            Assert.Equal("eye_ill", Sprite(c.face.eye));
            DragTo(game, Item("pill1"), At(c.face.mouth));
            Assert.Equal("eye_happy", Sprite(c.face.eye));
            Assert.Contains("[audio] sound_blink", game.Output);
        }

        [Fact]
        public void ClothesHairColoursAndBedAreSavedAndComeBackAfterARestart()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            DragTo(game, Item("hat1"), At(c.head.transform));
            DragTo(game, Item("poison1"), At(c.face.mouth));
            c.SetHair(2);
            c.SetHairColor(new Color32(200, 40, 40, 255));
            c.SetBodyColor(new Color32(150, 100, 60, 255));
            DragTo(game, c, new Vector2(41.6f, 0.2f));
            Host.Back();
            game.Frames(60);

            OpenPlace6(game.dataFolder);
            c = Character();
            Assert.Same(c, Item("hat1").parentItem);
            Assert.False(c.frontHair.IsVisibled());
            Assert.Equal(2, c.GetHairId());
            Assert.Equal(new Color32(200, 40, 40, 255), c.GetHairColor());
            Assert.Equal(new Color32(150, 100, 60, 255), c.GetBodyColor());
            Assert.Equal("eye_ill", Sprite(c.face.eye));
            Assert.Equal(90f, c.transform.localEulerAngles.z, 0);
        }

        [Fact]
        public void AnAsleepOrLockedCharacterRefusesThings()
        {
            GameRun game = OpenPlace6();
            CharacterItem c = Character();
            c.IsLock(true);
            DragTo(game, Item("hat1"), At(c.head.transform));
            Assert.Null(Item("hat1").parentItem);
            c.IsLock(false);
            DragTo(game, c, new Vector2(41.6f, 0.2f));
            DragTo(game, Item("cake1"), At(c.face.mouth));
            DragTo(game, Item("glass1"), At(c.leftHand.lowerArm));
            Assert.NotNull(Item("cake1"));
            Assert.Empty(c.childItems);
        }
    }
}
