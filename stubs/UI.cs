// Stand-in for UnityEngine.UI's Image, RawImage and Text. Not the engine: they keep their state and
// draw nothing.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
        }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.CrossFade(alpha, duration, ignoreTimeScale); }
    }

    public class Image : Graphic { public Sprite sprite; }
    public class RawImage : Graphic { }
    public class Text : Graphic { }
}
