using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Game.Component;
using Game.Core;
using Game.Main.Event;
using Game.Main.View;
using Game.Main.Controller;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Starts the game afresh as the example does (a new engine, new singletons, an empty archive folder) and drives it.
    public class GameRun
    {
        /// <summary>
        /// Collects everything the game writes to the console for this run. Output reads it back,
        /// so a run made by Restart starts with an empty log.
        /// </summary>
        private StringWriter output = new StringWriter();

        public string dataFolder;
        private int mapId;

        // A new archive folder, or the one of an earlier run to start again over what it saved
        public GameRun(string dataFolder = null)
        {
            // The console writer is process-wide. The assembly attribute turns off parallel tests
            // so that two runs never redirect it at the same time.
            Console.SetOut(this.output);
            Host.Reset();
            // Only types whose direct base is Singleton<T> are matched. Their static "instance" is
            // set to null so the next Instance call builds a fresh object instead of one left over
            // from an earlier test.
            foreach (Type type in typeof(Client).Assembly.GetTypes())
            {
                Type baseType = type.BaseType;
                if (baseType != null && baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(Singleton<>))
                {
                    baseType.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                }
            }
            // A new dispatcher drops the listeners registered by earlier runs; without it their
            // handlers would still fire.
            typeof(GlobalEventSystem).GetField("dispatcher", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new EventObject());
            // Each run gets its own folder by default ("N" gives 32 hex digits without hyphens),
            // so one test's archive never shows up in another.
            this.dataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.dataFolder);
            // This must be set before the Client is created below, so that the archive
            // (archive.dat) is read and written in this folder.
            Environment.SetEnvironmentVariable("GAME_DATA", this.dataFolder);
            new GameObject("Client").AddComponent<Client>();
            // One frame lets the Client start before the first step runs.
            Frames(1);
        }

        /// <summary>
        /// A count of zero or less runs no frame.
        /// </summary>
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

        /// <summary>
        /// Costs two frames: one with the finger down and one after it is lifted.
        /// </summary>
        public void Tap(float x, float y)
        {
            Host.Touch(TouchPhase.Began, new Vector2(x, y));
            Host.Frame();
            Host.Touch(TouchPhase.Ended, new Vector2(x, y));
            Host.Frame();
        }

        // Picks up at (x1, y1), moves to (x2, y2) and keeps the finger there for the frames
        public void Hold(float x1, float y1, float x2, float y2, int frames)
        {
            Host.Touch(TouchPhase.Began, new Vector2(x1, y1));
            Host.Frame();
            // The finger passes the midpoint on its own frame before reaching the end. Counting
            // that frame, it is down for frames + 2 frames, and it stays down until Release or the
            // next Touch.
            Host.Touch(TouchPhase.Moved, new Vector2((x1 + x2) / 2f, (y1 + y2) / 2f));
            Host.Frame();
            Host.Touch(TouchPhase.Moved, new Vector2(x2, y2));
            this.Frames(frames);
        }

        // Lets go of a held touch and lets what was dropped settle
        public void Release(float x, float y)
        {
            Host.Touch(TouchPhase.Ended, new Vector2(x, y));
            // Thirty frames give a dropped item time to fall and settle before the next assertion.
            this.Frames(30);
        }

        // Touches the object, keeps the finger there for the frames, and lets go
        public void Hold(string name, int frames)
        {
            // The finger goes to the object's transform position, which is not always where it is
            // drawn. Tests therefore name parts such as "trashcanb1/Model". The object must exist,
            // or this line throws.
            Vector2 point = Host.Find(name).transform.position;
            Host.Touch(TouchPhase.Began, point);
            this.Frames(frames);
            Host.Touch(TouchPhase.Ended, point);
            Host.Frame();
        }

        // Title -> map
        public void OpenMap()
        {
            // These are fixed frame counts, not waits for a condition. A slower title or map
            // transition would need larger numbers.
            this.Frames(40);
            this.Tap("BtnStart");
            this.Frames(60);
        }

        // Title -> map -> the place's sign on the map (MapView: A->1, B->5, C->4, D->3, E->6, F->2)
        public void OpenPlace(int mapId)
        {
            this.mapId = mapId;
            this.OpenMap();
            // The index is mapId - 1, so only 1..6 are valid. For example, mapId 4 picks 'C' and
            // taps "BtnScene C/Image" (written "BtnSceneC/Image"), matching the table above.
            this.Tap("BtnScene" + "AFDCBE"[mapId - 1] + "/Image");
            this.Frames(60);
        }

        // Runs the steps on a device whose numbers have a decimal comma (French)
        public static void OnACommaDecimalDevice(Action steps)
        {
            // The old culture is put back in finally, even if a step throws, so later tests never
            // run under French number formatting.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                steps();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        // A new game, opened at the place
        public static GameRun InPlace(int mapId)
        {
            GameRun game = new GameRun();
            game.OpenPlace(mapId);
            return game;
        }

        // Goes back to the map (saving the place), starts the game again over the same archive and reopens the place
        public GameRun Restart()
        {
            // Going back to the map saves the place first. The new run then reads that save from
            // the same folder, and the place id is carried over.
            Host.Back();
            this.Frames(60);
            GameRun game = new GameRun(this.dataFolder);
            game.OpenPlace(this.mapId);
            return game;
        }

        public static BaseItem Item(string id)
        {
            return Singleton<Scene>.Instance.GetItemById(id);
        }

        // The item with this id nearest to x
        public static BaseItem Item(string id, float x)
        {
            BaseItem found = null;
            foreach (BaseItem item in Singleton<Scene>.Instance.items)
            {
                // The strict < keeps the first item found when two are equally near. The result is
                // null when no item has this id.
                if (item.itemData.id == id && (found == null || Mathf.Abs(item.transform.position.x - x) < Mathf.Abs(found.transform.position.x - x)))
                {
                    found = item;
                }
            }
            return found;
        }

        // How many items with this id the place has
        public static int Count(string id)
        {
            int n = 0;
            foreach (BaseItem item in Singleton<Scene>.Instance.items)
            {
                // Null entries in the item list are skipped rather than counted.
                n += item != null && item.itemData.id == id ? 1 : 0;
            }
            return n;
        }

        // How many times the part is in the text
        public static int Count(string text, string part)
        {
            // Matches do not overlap. "a,b,a" split on "a" gives 3 pieces, so 2; "aaa" split on
            // "aa" gives 2 pieces, so 1.
            return text.Split(part).Length - 1;
        }

        // A part of the item's model; null is the model itself
        public static Transform Child(string id, string path)
        {
            // The item must exist. Find gives null when the path does not match any child.
            return path == null ? Item(id).model : Item(id).model.Find(path);
        }

        // The name of the sprite the object shows, null for none
        public static string Sprite(Transform t)
        {
            // The object must carry a SpriteRenderer; only its sprite may be null.
            Sprite sprite = t.GetComponent<SpriteRenderer>().sprite;
            return sprite != null ? sprite.name : null;
        }

        public static string Sprite(string id, string path)
        {
            return Sprite(Child(id, path));
        }

        // Drags from one point to the other and lets what was dropped settle
        public void Drop(float x1, float y1, float x2, float y2)
        {
            this.Drop(new Vector2(x1, y1), new Vector2(x2, y2));
        }

        public void Drop(Vector2 from, Vector2 to)
        {
            this.Drag(from, to);
            this.Frames(30);
        }

        public void Drag(Vector2 from, Vector2 to)
        {
            Host.Touch(TouchPhase.Began, from);
            Host.Frame();
            // Six moves of 1/6 each, the last landing exactly on "to". A Drag takes 8 frames and a
            // Drop 38.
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
