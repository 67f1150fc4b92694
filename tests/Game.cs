using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene as the program does and drives it with typed input.</summary>
static class Game
{
    /// <summary>Loads a scene; inspector, when given, sets fields before the scene's first frame.</summary>
    public static void Load(string scene, Action inspector = null)
    {
        foreach (string axis in new[] { "LeftJoystickX", "LeftJoystickY", "Left Trigger", "Right Trigger" }) Input.SetAxis(axis, 0);
        foreach (string button in new[] { "A", "B", "Y", "Start", "Back" }) Input.SetButton(button, false);
        Time.timeScale = 1;
        Application.quit = false;
        UnityEngine.Random.source = new System.Random(1);
        Engine.scenes = Scenes.BuildList;
        Engine.Load(scene);
        if (inspector != null) inspector();
        Engine.Frame(Program.FrameLength);
    }

    /// <summary>One line of typed input, as the program reads it.</summary>
    public static void Run(string line) { Program.Step(line); }

    /// <summary>Runs frames until done, at most so many; gives how many it ran.</summary>
    public static int Until(Func<bool> done, int most)
    {
        int frames = 0;
        for (; !done() && frames < most; frames++) Run("");
        Assert.True(done(), "not done in " + most + " frames");
        return frames;
    }

    /// <summary>Pushes the stick for so many frames, then lets it go.</summary>
    public static void Walk(float x, float y, int frames)
    {
        Run("LeftJoystickX=" + x + " LeftJoystickY=" + y + " " + frames);
        Run("LeftJoystickX=0 LeftJoystickY=0");
    }

    /// <summary>Goes to a note, reads it with A and puts it away with B.</summary>
    public static void Read(float x, float y)
    {
        Place(x, y);
        Run("");
        Run("A");
        Run("B");
    }

    /// <summary>What the scripts print to standard error, their exceptions, while the action runs.</summary>
    public static string Errors(Action action)
    {
        StringWriter errors = new StringWriter();
        Console.SetError(errors);
        action();
        Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
        return errors.ToString();
    }

    public static GameObject Find(string name) { return GameObject.Find(name); }
    public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
    public static Player Ingrid { get { return Get<Player>("Ingrid"); } }
    public static GameScreen Hud { get { return Get<GameScreen>("Canvas"); } }

    /// <summary>Puts her at a place of the map; the next frame sees her there.</summary>
    public static void Place(float x, float y)
    {
        Find("Ingrid Controller").transform.position = new Vector3(x, y, 0);
        Find("Ingrid").transform.localPosition = Vector3.zero;
    }

    public static bool Triggered(Animator animator, string trigger) { return animator.triggers.Contains(Animator.StringToHash(trigger)); }
    public static bool Showing(string name) { return Find("Canvas").GetComponentsInChildren<UnityEngine.UI.Graphic>().Any(g => g.enabled && g.name == name); }
}
