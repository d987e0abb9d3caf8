// The start: the host's part of the engine. It loads the splash scene, turns each typed line into
// one host event, runs frames of 1/30 s and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Length of every simulated frame; at 1/30 s, "wait 2" runs Math.Round(2 / (1/30)) = 60
    /// frames.
    /// </summary>
    public const float FrameTime = 1.0f / 30.0f;

    public static void Main()
    {
        // Numbers print in invariant form, so output such as ToString("F2") reads the same
        // whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // register fills Engine.scenes with the scene builders, so it has to run before the first
        // load by name.
        Scenes.register();
        Engine.load("Splash");

        string line;
        // Reading stops at end of input, when ReadLine returns null, or once the game asks to
        // quit; blank lines run no frame and print nothing.
        while (false == Application.quitRequested && null != (line = Console.ReadLine()))
        {
            if (0 < line.Trim().Length)
            {
                Console.WriteLine("> " + line.Trim());
                command(line);
                printScreen();
            }
        }
    }

    /// <summary>
    /// One host event, then one frame; "wait S" runs S seconds of frames.
    /// </summary>
    public static void command(string line)
    {
        // Main passes only non-blank lines, so words has at least one entry.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string argument = 1 < words.Length ? words[1] : string.Empty;
        // A missing or non-numeric argument leaves value at 0: "press" alone holds the pointer at
        // x 0, and "wait" alone runs no frame.
        float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float value);
        int frames = 1;

        switch (words[0])
        {
            case "tap":
                // Buttons are matched by their GameObject name as Scenes gives it, such as "start"
                // or "retry"; the first match is tapped.
                Button button = Array.Find(Object.FindObjectsOfType<Button>(), shown => argument == shown.name);
                if (button)
                {
                    button.onClick.Invoke();
                }
                else
                {
                    Console.WriteLine("No button \"" + argument + "\" on screen");
                }
                break;

            case "press":
            case "drag":
                // Press and drag share this path: the pointer is held down at screen x = value.
                Input.setPointer(true, value);
                break;

            case "release":
                // Release keeps the pointer's last x, so it lifts where the last press or drag
                // left it.
                Input.setPointer(false, Input.mousePosition.x);
                break;

            case "land":
                // The physics' part: every block that is free to move touches the stack.
                foreach (Block block in Object.FindObjectsOfType<Block>())
                {
                    if (false == block.IsKinematic)
                    {
                        // The typed Y becomes the contact height that Block passes on to
                        // GameManager.requestNextBlock.
                        block.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(new Vector2(block.Position.x, value)));
                    }
                }
                break;

            case "fall":
                foreach (GameOverHelper edge in Object.FindObjectsOfType<GameOverHelper>())
                {
                    // Stands for a block crossing the game-over edge; the trigger carries no
                    // collider.
                    edge.gameObject.SendMessage("OnTriggerEnter2D", null);
                }
                break;

            case "back":
                Input.pressKey(KeyCode.Escape);
                break;

            case "wait":
                // "wait 0.5" gives Math.Round(15) = 15 frames; the loop below still stops early
                // once quitting is requested.
                frames = (int)Math.Round(value / FrameTime);
                break;

            default:
                Console.WriteLine("Unknown command; try tap NAME, press X, drag X, release, land Y, fall, back or wait S");
                break;
        }

        for (int i = 0; i < frames && false == Application.quitRequested; ++i)
        {
            Engine.frame(FrameTime);
        }
    }

    private static void printScreen()
    {
        List<string> shown = new List<string>();
        Array.ForEach(Object.FindObjectsOfType<Text>(), text => shown.Add(text.name + " \"" + text.text + "\""));
        Array.ForEach(Object.FindObjectsOfType<Button>(), button => shown.Add("[" + button.name + "]"));
        Console.WriteLine("Screen: " + string.Join(", ", shown));

        Camera camera = Camera.main;
        if (camera)
        {
            Console.WriteLine("Camera: at " + camera.transform.position + ", size " + camera.orthographicSize.ToString("F2"));
        }

        foreach (Block block in Object.FindObjectsOfType<Block>())
        {
            Console.WriteLine("Block " + block.name + " at " + block.Position + ", turned " + block.Rotation.eulerAngles.z
                + ", " + block.Color + (block.IsKinematic ? ", kinematic" : string.Empty));
        }
    }
}
