/*
 * Drives the game from typed lines: Main adds Client to a new GameObject, runs one Host.Frame,
 * then reads lines until input ends or "quit" comes. Run turns each line into Host calls, and
 * every touch is followed by exactly one frame, so each touch phase gets a frame of its own.
 * ReadPoint supplies the points, either as two invariant-culture numbers or as a name passed to
 * Host.Find. A line that doesn't parse is echoed back with "can't read".
 */
using System;
using System.Globalization;
using Game.Main.Controller;
using UnityEngine;

// Plays Unity's part and no more: creates the first scene's GameObject with Client, runs frames,
// feeds the touches typed on the input (one command a line) and prints the screen as text.
public static class Program
{
    /// <summary>
    /// Number of Moved touches sent between Began and Ended in a drag.
    /// </summary>
    private const int DRAG_STEPS = 6;

    public static void Main()
    {
        new GameObject("Client").AddComponent<Client>();
        Host.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splitting with null separators splits on whitespace, and RemoveEmptyEntries drops
            // runs of spaces, so a blank or space-only line gives zero words and is skipped.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "quit")
            {
                break;
            }
            if (!Run(words))
            {
                Console.WriteLine("can't read: " + line);
            }
        }
        Host.Quit();
    }

    private static bool Run(string[] words)
    {
        // Index of the first argument word; ReadPoint moves it past the words it uses, and each
        // command then requires next == words.Length, so "tap 1 2 3" is rejected for its trailing
        // word.
        int next = 1;
        Vector2 from, to;
        switch (words[0])
        {
            case "frames":
                int count;
                // Exactly one integer is needed; zero or a negative count parses but runs no
                // frames.
                if (words.Length != 2 || !int.TryParse(words[1], out count))
                {
                    return false;
                }
                Frames(count);
                return true;
            case "down":
            case "move":
            case "up":
                if (!ReadPoint(words, ref next, out from) || next != words.Length)
                {
                    return false;
                }
                // The command word picks the phase: down is Began, move is Moved, anything else
                // reaching here (up) is Ended.
                Touch(words[0] == "down" ? TouchPhase.Began : words[0] == "move" ? TouchPhase.Moved : TouchPhase.Ended, from);
                return true;
            case "tap":
                if (!ReadPoint(words, ref next, out from) || next != words.Length)
                {
                    return false;
                }
                Touch(TouchPhase.Began, from);
                Touch(TouchPhase.Ended, from);
                return true;
            case "drag":
                if (!ReadPoint(words, ref next, out from) || !ReadPoint(words, ref next, out to) || next != words.Length)
                {
                    return false;
                }
                // The finger moves over the screen: the points follow the camera if the drag scrolls it
                Vector2 camera = Camera.main.transform.position;
                Touch(TouchPhase.Began, from);
                for (int i = 1; i <= DRAG_STEPS; i++)
                {
                    // Step i goes i/6 of the way, e.g. from (0,0) to (6,0) gives x = 1..6, plus
                    // however far the camera has moved since the drag began; the last Moved
                    // already lands on the end point and Ended repeats it.
                    Touch(TouchPhase.Moved, Vector2.Lerp(from, to, (float)i / DRAG_STEPS) + (Vector2)Camera.main.transform.position - camera);
                }
                Touch(TouchPhase.Ended, to + (Vector2)Camera.main.transform.position - camera);
                return true;
            case "back":
                Host.Back();
                // Unlike look, back also steps one frame so its effect shows up on the next look.
                Host.Frame();
                return true;
            case "look":
                Console.Write(Host.Describe());
                return true;
        }
        return false;
    }

    private static void Touch(TouchPhase phase, Vector2 point)
    {
        Host.Touch(phase, point);
        Host.Frame();
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Frame();
        }
    }

    // A point is "X Y" in world units, or the name (or path) of an object on the screen.
    private static bool ReadPoint(string[] words, ref int next, out Vector2 point)
    {
        point = Vector2.zero;
        if (next >= words.Length)
        {
            return false;
        }
        float x, y;
        // Numbers are tried first: "tap 3 4" is the point (3,4); if only one word is left or the
        // second word isn't a number, the current word is looked up as a name instead.
        if (next + 1 < words.Length && float.TryParse(words[next], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && float.TryParse(words[next + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
        {
            point = new Vector2(x, y);
            next += 2;
            return true;
        }
        GameObject go = Host.Find(words[next]);
        if (go == null)
        {
            return false;
        }
        // The object's world position, with z dropped by the conversion to Vector2.
        point = go.transform.position;
        next++;
        return true;
    }
}
