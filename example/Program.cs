/*
 * Builds a scene by name, steps frames and prints what is on screen, all driven by commands read
 * from standard input. Main fixes the culture and resolution, registers the scenes, loads the
 * first command-line argument (or "MainMenu") and runs one frame before reading anything. Each
 * command line goes through Run, which maps its first word onto Input, Application or the print
 * helpers. Commands that act on the game are usually followed by one paced frame. Frames shares a
 * single stopwatch across calls, so the pause before each frame counts all time since the previous
 * paced frame.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// The engine host's part: registers the scenes, builds the first one and runs its first frame, then reads commands from standard
/// input, one a line, echoes each and runs frames through the engine stand-in.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Invariant culture for later threads and for this one, so float.Parse and ToString("F2")
        // always use a dot: under a comma-decimal culture "0.5" would not parse as one half.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Screen.SetResolution(1024, 768, false);
        Scenes.Register();
        List<string> rest = new List<string>(args);
        // Remove returns whether the flag was found and takes it out of the list, so "--commentary
        // level1" leaves ["level1"] and the flag is never read as a scene name.
        bool commentary = rest.Remove("--commentary");
        // Only the first remaining argument is used; any others are ignored.
        Host.LoadScene(rest.Count > 0 ? rest[0] : "MainMenu");
        if (commentary)
            Host.Build(() => new GameObject("Commentary").AddComponent<Commentary>().m_bEnabled = true);
        // One frame runs before the first command, so the starting scene has already been stepped
        // when commands begin.
        Host.Frame();
        string line;
        // QuitRequested is tested before ReadLine, so once it is set no further line is consumed;
        // a null from ReadLine (end of input) also ends the loop.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" are skipped without being echoed.
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            Run(line);
        }
        Host.WaitForRequests(5);
    }

    /// <summary>
    /// Restarted after each paced wait, so time spent between Frames calls counts toward the next
    /// frame's wait.
    /// </summary>
    static readonly Stopwatch s_Clock = Stopwatch.StartNew();

    /// <summary>Frames take their time, as the engine's do, so that replies from servers arrive in step.</summary>
    static void Frames(int n)
    {
        for (int i = 0; i < n && !Host.QuitRequested; i++)
        {
            // FrameTime is treated as seconds, since it is scaled by 1000 against milliseconds:
            // with FrameTime 0.02 and 5 ms elapsed the wait is 15 ms. If more time has passed, the
            // wait is not positive and no sleep happens.
            int wait = (int)(Host.FrameTime * 1000 - s_Clock.ElapsedMilliseconds);
            if (wait > 0)
                Thread.Sleep(wait);
            // Restarting before Host.Frame means the frame's own run time counts toward the next
            // wait.
            s_Clock.Restart();
            Host.Frame();
        }
    }

    static void Run(string line)
    {
        // Splits only at the first space, so the argument keeps its inner spaces, for example a
        // label or axis name made of several words.
        string[] w = line.Split(' ', 2);
        string arg = w.Length > 1 ? w[1].Trim() : string.Empty;
        // Only the coordinate commands use nums; a missing second number makes the indexing throw.
        string[] nums = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            // A missing or non-numeric count makes int.Parse throw, and Run does not catch it.
            case "frames": Frames(int.Parse(arg)); break;
            case "click": ClickLabel(arg); break;
            case "clickat": Input.Click(float.Parse(nums[0]), float.Parse(nums[1])); Frames(1); break;
            // The mouse, hold, release and axis commands only change input state and run no frame;
            // a later "frames" command makes the change take effect.
            case "mouse": Input.SetMouse(float.Parse(nums[0]), float.Parse(nums[1])); break;
            case "hold": Input.Hold(arg); break;
            case "release": Input.Release(arg); break;
            case "press": Input.Press(arg); Frames(1); break;
            // The last space separates the axis name from its value, so "axis Mouse X 0.5" sets
            // "Mouse X" to 0.5. With no space, LastIndexOf gives -1 and Substring throws.
            case "axis": Input.SetAxis(arg.Substring(0, arg.LastIndexOf(' ')), float.Parse(arg.Substring(arg.LastIndexOf(' ') + 1))); break;
            // Parsing ignores case, so "key escape" gives KeyCode.Escape.
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Frames(1); break;
            case "load": Application.LoadLevel(arg); Frames(1); break;
            case "screen": PrintScreen(); break;
            case "objects": PrintObjects(); break;
            // No frame runs here; the input loop in Main checks QuitRequested before reading the
            // next line.
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
    }

    /// <summary>Clicks the middle of the control last drawn with that text, in the next frame.</summary>
    public static void ClickLabel(string label)
    {
        // FindLast picks the latest entry in GUI.Drawn whose text matches exactly, so a control
        // drawn twice with the same text is clicked at its last position.
        GUIEntry found = GUI.Drawn.FindLast(e => e.Text == label);
        if (found == null)
        {
            Console.WriteLine("no control \"" + label + "\" on the screen");
            return;
        }
        // Clicks the rectangle's centre: for x 100, y 50, width 80 and height 20 the click is at
        // (140, 60).
        Input.Click(found.Rect.x + found.Rect.width / 2, found.Rect.y + found.Rect.height / 2);
        Frames(1);
    }

    static void PrintScreen()
    {
        Console.WriteLine("scene " + Application.loadedLevelName + ", time " + Time.time.ToString("F2") + ", timeScale " + Time.timeScale.ToString("F2"));
        foreach (GUIEntry e in GUI.Drawn)
            Console.WriteLine("  " + e);
        // Lists only enabled GUIText components with non-empty text. Newlines are escaped so that
        // each text stays on one output line.
        foreach (GameObject go in Host.Objects())
            foreach (GUIText text in go.GetComponents<GUIText>())
                if (text.enabled && text.text != string.Empty)
                    Console.WriteLine("  GUIText " + go.name + ": \"" + text.text.Replace("\n", "\\n") + "\"");
    }

    static void PrintObjects()
    {
        foreach (GameObject go in Host.Objects())
        {
            string parts = string.Empty;
            foreach (Component c in go.GetComponents<Component>())
            {
                // Transforms are skipped; each object's position, rotation and scale are printed
                // separately below.
                if (c is Transform)
                    continue;
                parts += " " + c.GetType().Name;
                AudioSource sound = c as AudioSource;
                if (sound != null && sound.isPlaying)
                    parts += "[playing " + sound.clip.name + " at " + sound.volume.ToString("F2") + "]";
                RageSpline spline = c as RageSpline;
                if (spline != null)
                    parts += "[" + spline.GetPointCount() + " points, " + (spline.GetFill() == RageSpline.Fill.None ? "no fill, " : string.Empty) + spline.GetFillColor1() + "]";
                Camera cam = c as Camera;
                if (cam != null)
                    parts += "[size " + cam.orthographicSize.ToString("F2") + "]";
                Renderer renderer = c as Renderer;
                if (renderer != null && renderer.sharedMaterial != null)
                    parts += "[" + renderer.sharedMaterial.color + "]";
            }
            // Scale is printed only when it differs from one.
            string scale = go.transform.localScale != Vector3.one ? " scale " + go.transform.localScale : string.Empty;
            // Only the y rotation is printed, rounded to whole degrees.
            Console.WriteLine("  " + go.name + " <" + go.tag + "> at " + go.transform.position + " y " + go.transform.rotation.eulerAngles.y.ToString("F0") + scale + ":" + parts);
        }
    }
}
