using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The start: builds the example's scene, then plays frames with the keys read from standard input and
/// prints what the character does.
/// </summary>
public static class Program {
    public static void Main() {
        Run(Console.In, Console.Out);
    }

    /// <summary>
    /// Each line holds the keys held (letters of W A S D, or - for none) and a frame count, e.g. "WD 60".
    /// </summary>
    public static void Run(TextReader input, TextWriter output) {
        ExampleScene scene = new ExampleScene();
        scene.Play(1);
        output.WriteLine($"Land {Array.FindIndex(scene.lands, land => land.activeSelf)} is shown.");
        string line;
        while ((line = input.ReadLine()) != null) {
            Match keysAndFrames = Regex.Match(line, @"^([WASD]+|-) +(\d{1,9})$");
            if (!keysAndFrames.Success) {
                output.WriteLine($"Can't read \"{line}\": give the keys held (W A S D, or -) and a frame count, e.g. WD 60.");
                continue;
            }
            foreach (KeyCode key in Enum.GetValues<KeyCode>()) {
                Input.SetKey(key, keysAndFrames.Groups[1].Value.Contains(key.ToString()));
            }
            scene.Play(int.Parse(keysAndFrames.Groups[2].Value));
            output.WriteLine($"{line}: position {scene.gruv.transform.position}, Speed {scene.animator.GetFloat("Speed"):F2}");
        }
        scene.Close();
    }
}
