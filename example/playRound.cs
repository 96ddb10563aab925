/*
 * Reads commands from standard input and plays them against a townScene. Each line is split on
 * whitespace, echoed with "> ", and turned into a button click, a simulated hit, a crash, a wait
 * or a bird move by play. show then prints the active UI texts, whether the two shoot buttons are
 * clickable, and each active world object with its position, velocity and label. A rejected
 * command prints its problem and skips show. The loop ends at the end of input, or once the
 * game-over menu is active after a command.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the town scene, plays one command a line from standard input and prints after
/// each what a player would see. Every number it prints is computed by the scripts.
/// </summary>
public static class playRound
{
    static void Main()
    {
        var scene = new townScene();
        // One frame runs before the first printout, so every script on an active object has
        // already had Start called.
        Engine.Frame(townScene.step);
        show(scene);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Null separators split on any whitespace and empty entries are dropped, so a blank or
            // all-space line gives zero words and is skipped without an echo.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            string problem = play(scene, words);
            if (problem != null)
            {
                Console.WriteLine("  " + problem);
                continue;
            }
            show(scene);
            if (scene.gameOverMenu.activeInHierarchy)
            {
                Console.WriteLine("GAME OVER");
                return;
            }
        }
    }

    static string play(townScene scene, string[] words)
    {
        // Each word after the first becomes a float, or NaN when it does not parse. So numbers has
        // one entry per argument, and the case guards below count arguments rather than valid
        // numbers: "wait abc" gives [NaN] and still reaches the wait case.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        switch (words[0])
        {
            case "start": scene.startButton.Click(); return null;
            case "shoot": scene.shootButton.Click(); return null;
            case "special": scene.shootSpecialButton.Click(); return null;
            case "hit" when words.Length == 2 || words.Length == 3 && words[2] == "special":
                return scene.hit(words[1], words.Length == 3);
            case "crash" when words.Length == 2: scene.scoreManager.gameOver(words[1]); return null;
            case "wait" when numbers.Length == 1:
                // The negated comparison is also true for NaN, so both "wait -1" and "wait abc"
                // are rejected here.
                if (!(numbers[0] >= 0)) return "bad number: " + words[1];
                scene.wait(numbers[0]);
                return null;
            case "move" when numbers.Length == 2:
                if (numbers.Any(float.IsNaN)) return "bad number in: " + string.Join(" ", words.Skip(1));
                scene.bird.transform.position = new Vector3(numbers[0], numbers[1], scene.bird.transform.position.z);
                return null;
        }
        // A known command with the wrong number of words, such as "move 1", also ends up here.
        return "unknown command: " + string.Join(" ", words) + " (start, wait S, shoot, special, hit TAG [special], move X Y, crash REASON)";
    }

    static void show(townScene scene)
    {
        var texts = Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Text>()).Where(t => t != null);
        Console.WriteLine("  ui: " + string.Join(" | ", texts.Select(t => t.text)));
        Console.WriteLine("  shoot button: " + clickable(scene.shootButton) + ", special button: " + clickable(scene.shootSpecialButton)
            + " (alpha " + scene.shootSpecialButton.GetComponent<SpriteRenderer>().color.a + ")");
        if (scene.mainMenu.activeInHierarchy) Console.WriteLine("  menu at " + format(scene.mainMenu.transform.position));
        foreach (GameObject o in scene.world())
        {
            string line = "  " + o.name + " at " + format(o.transform.position);
            Rigidbody2D body = o.GetComponent<Rigidbody2D>();
            if (body != null) line += " moving " + format(body.velocity);
            TextMeshPro label = o.transform.childCount > 0 ? o.transform.GetChild(0).GetComponent<TextMeshPro>() : null;
            if (label != null) line += " \"" + label.text + "\"";
            Console.WriteLine(line);
        }
    }

    static string clickable(Button b) => b.isActiveAndEnabled && b.interactable ? "clickable" : "not clickable";

    /// <summary>
    /// Adding 0.0 turns a rounded negative zero into positive zero, so -0.001 prints as 0 rather
    /// than -0.
    /// </summary>
    static string format(Vector2 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", Math.Round(v.x, 2) + 0.0, Math.Round(v.y, 2) + 0.0);
}
