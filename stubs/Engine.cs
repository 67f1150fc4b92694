// Stand-in for Unity's player loop, Time, Input, Application, coroutines and Debug. Not the engine:
// the host (example/ or a test) builds the scenes and calls Engine.Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Host side: the frame loop and the build list.</summary>
    public static class Engine
    {
        /// <summary>The build list: each scene's name and the code that builds it.</summary>
        public static (string name, Action build)[] scenes = new (string, Action)[0];
        internal static readonly List<Component> created = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int pendingLoad = -1;
        internal static AsyncOperation pendingAsync;

        /// <summary>Destroys every object, builds scene index and restarts the level timer.</summary>
        public static void Load(int index)
        {
            foreach (GameObject g in GameObject.all)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            GameObject.all.Clear();
            created.Clear();
            coroutines.Clear();
            Physics2D.Reset();
            pendingLoad = -1;
            pendingAsync = null;
            Time.timeSinceLevelLoad = 0;
            Application.loadedLevelName = scenes[index].name;
            scenes[index].build();
        }

        public static void Load(string name) { Load(Array.FindIndex(scenes, s => s.name == name)); }

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Frame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Time.frameCount++;
            Input.BeginFrame();

            foreach (MonoBehaviour b in created.OfType<MonoBehaviour>().ToList())
                if (!b.awoken && b.gameObject.activeInHierarchy) { b.awoken = true; Send(b, "Awake"); }
            foreach (MonoBehaviour b in Live())
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy) { b.started = true; Send(b, "Start"); }
            Physics2D.Step();
            foreach (MonoBehaviour b in Live())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                if (Time.time >= c.resumeAt && !c.Step()) coroutines.Remove(c);
            }
            foreach (CanvasRenderer r in created.OfType<CanvasRenderer>().ToList()) r.Fade();
            GUI.drawn.Clear();
            foreach (MonoBehaviour b in Live())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnGUI");

            // An async load with activation allowed swaps scenes at the end of this same frame,
            // with no progress across frames as Unity's has.
            if (pendingAsync != null && pendingAsync.allowSceneActivation) pendingLoad = pendingAsync.scene;
            if (pendingLoad >= 0) Load(pendingLoad);
        }

        static List<MonoBehaviour> Live() { return created.OfType<MonoBehaviour>().Where(b => b.awoken && b).ToList(); }

        /// <summary>Calls a message by name, private ones included; an exception is printed to standard error and the loop goes on.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || m.GetParameters().Length != args.Length) return;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { PrintException(e.InnerException); }
        }

        internal static void PrintException(Exception e)
        {
            string[] frames = e.StackTrace.Split('\n').Where(f => !f.Trim().StartsWith("at System.")).ToArray();
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", frames));
        }

        /// <summary>Sends a message to every behaviour of an active object, enabled or not, as Unity does.</summary>
        internal static void SendToObject(GameObject g, string message, params object[] args)
        {
            if (!g.activeInHierarchy) return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Send(b, message, args);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;

        internal bool Step()
        {
            try
            {
                if (!routine.MoveNext()) return false;
            }
            catch (Exception e) { Engine.PrintException(e); return false; }
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime, time, timeSinceLevelLoad;
        internal static float unscaledDeltaTime;
        public static float timeScale = 1;
        public static int frameCount;
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>(), released = new HashSet<string>();
        static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        public static Vector3 mousePosition;

        /// <summary>Host side: sets an axis until it is set again.</summary>
        public static void SetAxis(string name, float value) { axes[name] = value; }
        /// <summary>Host side: presses or releases a button; the next frame sees it go down or up.</summary>
        public static void SetButton(string name, bool press)
        {
            if (press && held.Add(name)) pressed.Add(name);
            if (!press && held.Remove(name)) released.Add(name);
        }

        internal static void BeginFrame()
        {
            down = new HashSet<string>(pressed);
            up = new HashSet<string>(released);
            pressed.Clear();
            released.Clear();
        }

        /// <summary>
        /// An axis that was never set reads 0 here; Unity throws an ArgumentException for an axis
        /// missing from its input settings, and it smooths keyboard axes where this value changes
        /// at once.
        /// </summary>
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
        /// <summary>
        /// An unknown button name reads false here, where Unity throws an ArgumentException.
        /// </summary>
        public static bool GetButton(string name) { return held.Contains(name); }
        public static bool GetButtonDown(string name) { return down.Contains(name); }
        public static bool GetButtonUp(string name) { return up.Contains(name); }
    }

    public class AsyncOperation
    {
        internal int scene;
        public bool allowSceneActivation = true;
    }

    public static class Application
    {
        public static string loadedLevelName = "";
        /// <summary>Host side: set by Quit.</summary>
        public static bool quit;

        public static void LoadLevel(int index) { Engine.pendingLoad = index; }
        public static AsyncOperation LoadLevelAsync(int index) { return Engine.pendingAsync = new AsyncOperation { scene = index }; }
        /// <summary>
        /// Only sets the flag; the host's loop stops on it, while Unity's player closes the
        /// application.
        /// </summary>
        public static void Quit() { quit = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Draws nothing here, while Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
