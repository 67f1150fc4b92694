using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: loads scene 0, or the scene named as the argument, and runs the frame loop
/// on typed controller input, one step a line, printing what the screen shows after each step.
/// </summary>
public static class Program
{
    public const float FrameLength = 1 / 30f;

    public static void Main(string[] args)
    {
        Engine.scenes = Scenes.BuildList;
        Engine.Load(args.Length > 0 ? args[0] : Scenes.BuildList[0].Item1);
        Engine.Frame(FrameLength);
        Console.WriteLine(Screen());
        string line;
        while (!Application.quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            Step(line);
            Console.WriteLine(Screen());
        }
    }

    /// <summary>
    /// One step: NAME=VALUE sets an axis ('_' for a space), mouse=X,Y puts the mouse, a bare name holds
    /// that button through the step, a number is how many frames the step lasts.
    /// </summary>
    public static void Step(string line)
    {
        int frames = 1;
        string[] buttons = new string[0];
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] pair = word.Split('=');
            if (pair.Length == 2 && pair[0] == "mouse")
            {
                string[] xy = pair[1].Split(',');
                Input.mousePosition = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0);
            }
            else if (pair.Length == 2) Input.SetAxis(pair[0].Replace('_', ' '), float.Parse(pair[1]));
            else if (int.TryParse(word, out int n)) frames = n;
            else buttons = buttons.Append(word).ToArray();
        }
        foreach (string b in buttons) Input.SetButton(b, true);
        for (int i = 0; i < frames && !Application.quit; i++) Engine.Frame(FrameLength);
        foreach (string b in buttons) Input.SetButton(b, false);
    }

    /// <summary>The scene, the time, the heroine's position, the inventory and the UI elements showing.</summary>
    public static string Screen()
    {
        Player player = UnityEngine.Object.FindObjectOfType<Player>();
        GameObject canvas = GameObject.Find("Canvas");
        string showing = canvas == null || Time.timeSinceLevelLoad == 0 ? "" : string.Join(", ", canvas.GetComponentsInChildren<Graphic>().Where(g => g.enabled).Select(g => g.name));
        return "[" + Application.loadedLevelName + " " + Time.timeSinceLevelLoad.ToString("F2") + "s] Ingrid "
            + (player == null ? "-" : player.transform.position.ToString())
            + " | inventory: " + (player == null || player.inventory == null ? "" : player.inventory.toString().Trim())
            + " | showing: " + showing;
    }
}
