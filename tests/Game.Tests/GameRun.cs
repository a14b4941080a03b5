using System;
using System.IO;
using System.Reflection;
using Game.Component;
using Game.Core;
using Game.Main.Event;
using Game.Main.Controller;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Starts the game afresh as the example does (a new engine, new singletons, an empty archive folder) and drives it.
    public class GameRun
    {
        private StringWriter output = new StringWriter();

        public string dataFolder;

        // A new archive folder, or the one of an earlier run to start again over what it saved
        public GameRun(string dataFolder = null)
        {
            Console.SetOut(this.output);
            Host.Reset();
            foreach (Type type in typeof(Client).Assembly.GetTypes())
            {
                Type baseType = type.BaseType;
                if (baseType != null && baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(Singleton<>))
                {
                    baseType.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                }
            }
            typeof(GlobalEventSystem).GetField("dispatcher", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new EventObject());
            this.dataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.dataFolder);
            Environment.SetEnvironmentVariable("GAME_DATA", this.dataFolder);
            new GameObject("Client").AddComponent<Client>();
            Frames(1);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Host.Frame();
            }
        }

        public void Tap(string name)
        {
            this.Hold(name, 1);
        }

        // Touches the object, keeps the finger there for the frames, and lets go
        public void Hold(string name, int frames)
        {
            Vector2 point = Host.Find(name).transform.position;
            Host.Touch(TouchPhase.Began, point);
            this.Frames(frames);
            Host.Touch(TouchPhase.Ended, point);
            Host.Frame();
        }

        // Title -> map
        public void OpenMap()
        {
            this.Frames(40);
            this.Tap("BtnStart");
            this.Frames(60);
        }

        // Title -> map -> the place's sign on the map (MapView: A->1, B->5, C->4, D->3, E->6, F->2)
        public void OpenPlace(int mapId)
        {
            this.OpenMap();
            this.Tap("BtnScene" + "AFDCBE"[mapId - 1] + "/Image");
            this.Frames(60);
        }

        public void Drag(Vector2 from, Vector2 to)
        {
            Host.Touch(TouchPhase.Began, from);
            Host.Frame();
            for (int i = 1; i <= 6; i++)
            {
                Host.Touch(TouchPhase.Moved, Vector2.Lerp(from, to, i / 6f));
                Host.Frame();
            }
            Host.Touch(TouchPhase.Ended, to);
            Host.Frame();
        }

        public string Screen
        {
            get { return Host.Describe(); }
        }

        // What the game printed: its log and its sounds
        public string Output
        {
            get { return this.output.ToString(); }
        }
    }
}
