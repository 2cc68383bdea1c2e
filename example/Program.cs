/*
 * Runs the scene as a built player at the console. It builds the scene, then loops forever: it
 * runs one frame, prints the view every 30th frame and sleeps to keep pace. A background thread
 * queues standard-input lines, and each frame takes at most one of them as that frame's mouse
 * state.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for a built player: builds the scene, runs the frame loop at the target frame
/// rate, prints the view every 30 frames, and turns each "drag DX DY" line on standard input into
/// one frame with the left mouse button held.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Application.isEditor = false;
        Screen.currentResolution = new Resolution { width = 1920, height = 1080 };
        Scene.Build();

        var lines = new ConcurrentQueue<string>();
        // ReadLine blocks, so lines are read on a background thread, which ends at end of input.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Enqueue(line);
            }
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        for (long frame = 1; ; ++frame)
        {
            string line;
            var drag = lines.TryDequeue(out line) ? line.Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
            float mouseX = 0f;
            float mouseY = 0f;
            // This needs exactly three tokens with invariant-culture numbers, so "drag 2.5 -1"
            // holds the button with X 2.5 and Y -1. Any other line, or no line at all, leaves the
            // button up for this frame.
            bool isDrag = drag.Length == 3 && drag[0] == "drag"
                && float.TryParse(drag[1], NumberStyles.Float, CultureInfo.InvariantCulture, out mouseX)
                && float.TryParse(drag[2], NumberStyles.Float, CultureInfo.InvariantCulture, out mouseY);
            Input.SetMouse(isDrag, mouseX, mouseY);

            FrameLoop.RunFrame();
            if (frame % 30 == 0)
            {
                PrintView(frame);
            }
            var frameRate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
            // Frame n is due n*1000/rate ms after the start. At 30 fps frame 30 is due at 1000 ms,
            // so at 980 ms elapsed it sleeps 20. A late frame sleeps 0 and is not caught up. The
            // rate is read every frame because it can change after Start, and 30 stands in while
            // it is unset.
            Thread.Sleep((int)Math.Max(0, frame * 1000 / frameRate - clock.ElapsedMilliseconds));
        }
    }

    private static void PrintView(long frame)
    {
        Console.WriteLine("--- frame " + frame);
        Console.WriteLine("ConnectText: " + GameObject.Find("Canvas/ConnectText").GetComponent<Text>().text);
        Console.WriteLine("FrameText: " + GameObject.Find("Canvas/FrameText").GetComponent<Text>().text);
        var camera = GameObject.Find("Main Camera").transform;
        Console.WriteLine("Main Camera: position " + Format(camera.position, "F2") + " angles " + Format(camera.eulerAngles, "F1"));
        foreach (var name in Scene.Bones)
        {
            var bone = GameObject.Find(name);
            Console.WriteLine(name + ": angles " + Format(bone.transform.eulerAngles, "F1") + " position "
                + Format(bone.transform.position, "F2") + " material " + bone.GetComponent<Renderer>().material?.name);
        }
        Console.Out.Flush();
    }

    private static string Format(Vector3 v, string format)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:" + format + "}, {1:" + format + "}, {2:" + format + "})", v.x, v.y, v.z);
    }
}
