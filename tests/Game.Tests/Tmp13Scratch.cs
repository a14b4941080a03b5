using Game.Component;
using Game.Core;
using Game.Main.View;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class Tmp13Scratch
    {
        private readonly ITestOutputHelper o;
        public Tmp13Scratch(ITestOutputHelper o) { this.o = o; }

        [Fact]
        public void Scratch13()
        {
            GameRun game = new GameRun();
            game.OpenPlace(1);
            BaseItem c = Singleton<Scene>.Instance.GetItemById("wateringpot1");
            Host.Touch(TouchPhase.Began, new Vector2(66.5f, -2.25f));
            Host.Frame();
            Host.Touch(TouchPhase.Moved, new Vector2(67f, -1.8f));
            Host.Frame();
            Host.Touch(TouchPhase.Moved, new Vector2(69.666f, -1.2f));
            Host.Frame();
            o.WriteLine("isDrag " + c.isDrag + " pos " + c.transform.position);
            for (int i = 0; i < 65; i++) { Host.Touch(TouchPhase.Stationary, new Vector2(69.666f, -1.2f)); Host.Frame(); }
            o.WriteLine("isDrag " + c.isDrag + " pos " + c.transform.position);
            Host.Touch(TouchPhase.Ended, new Vector2(69.666f, -1.2f));
            game.Frames(30);
            o.WriteLine("pos " + c.transform.position + " parent " + c.parentItem);
            foreach (string l in game.Screen.Split('\n')) if (l.Contains("pot") || l.Contains("Mound") || l.Contains("flower")) o.WriteLine(l);
        }
    }
}
