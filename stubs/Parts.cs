// Stand-in for Unity's rendering, animation and sound parts. Not the engine: each keeps its state
// and draws or plays nothing; what a host must see is kept in a public member.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Material : Object { public Color color = Color.white; }
    public class RuntimeAnimatorController : Object { }
    public class AudioClip : Object { }
    public struct AnimatorStateInfo { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        Material mat;
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }
    }

    public class MeshFilter : Component
    {
        Mesh m;
        public Mesh mesh { get { return m ?? (m = new Mesh()); } set { m = value; } }
    }

    public class Light : Behaviour { }
    public class Canvas : Behaviour { }

    public class ParticleSystem : Component
    {
        /// <summary>Host side: how many particles were emitted.</summary>
        public int emitted;
        public void Emit(int count) { emitted += count; }
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        /// <summary>Host side: the triggers set and not yet reset.</summary>
        public readonly HashSet<int> triggers = new HashSet<int>();
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController;

        public static int StringToHash(string name)
        {
            int h = 17;
            foreach (char c in name) h = h * 31 + c;
            names[h] = name;
            return h;
        }
        /// <summary>Host side: the name behind a hash.</summary>
        public static string NameOf(int hash) { string n; return names.TryGetValue(hash, out n) ? n : hash.ToString(); }

        public void SetTrigger(int id) { triggers.Add(id); }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { triggers.Remove(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>Host side: every clip played, by Play or PlayOneShot.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void Play() { isPlaying = true; played.Add(clip); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { played.Add(c); }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    /// <summary>A pixel store.</summary>
    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public void Apply() { }
    }

    /// <summary>Plays for its length in seconds of game time.</summary>
    public class MovieTexture : Texture
    {
        /// <summary>Host side: the movie's length in seconds.</summary>
        public float duration;
        float end = -1;
        public void Play() { end = Time.time + duration; }
        public bool isPlaying { get { return Time.time < end; } }
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public static class GUI
    {
        /// <summary>Host side: the textures drawn in this frame's OnGUI.</summary>
        public static readonly List<(Rect rect, Texture texture)> drawn = new List<(Rect, Texture)>();
        public static void DrawTexture(Rect position, Texture image) { drawn.Add((position, image)); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode mode) { drawn.Add((position, image)); }
    }

    /// <summary>Keeps a graphic's alpha; a cross fade moves it to its target over its duration.</summary>
    public class CanvasRenderer : Component
    {
        float alpha = 1, from, target = 1, duration, elapsed;
        bool fading, unscaled;
        public float GetAlpha() { return alpha; }
        public void SetAlpha(float a) { alpha = a; fading = false; }

        internal void CrossFade(float to, float seconds, bool ignoreTimeScale)
        {
            from = alpha; target = to; duration = seconds; elapsed = 0; unscaled = ignoreTimeScale; fading = true;
        }
        internal void Fade()
        {
            if (!fading) return;
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            alpha = elapsed >= duration ? target : from + (target - from) * elapsed / duration;
            fading = elapsed < duration;
        }
    }
}
