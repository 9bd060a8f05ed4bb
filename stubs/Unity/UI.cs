// Stand-in for the Unity engine (not Unity's code): Canvas, CanvasGroup, RectTransformUtility and
// the UnityEngine.UI components. Nothing is drawn and no layout is computed: the values are stored.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        float _alpha = 1f;
        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
    }

    public static class RectTransformUtility
    {
        // Without a camera the screen point is taken as a point on the canvas plane; with one, the
        // ray through the screen point is cut with the rect's plane.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = screenPoint;
            if (cam == null) return true;
            Ray ray = cam.ScreenPointToRay(screenPoint);
            Vector3 n = rect.rotation * Vector3.back;
            float den = Vector3.Dot(ray.direction, n);
            if (Math.Abs(den) < 1e-6f) return false;
            float t = Vector3.Dot(rect.position - ray.origin, n) / den;
            if (t < 0) return false;
            worldPoint = ray.GetPoint(t);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get => _color; set => _color = value; }
        Color _color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
        // The placeholder sprites have no pixel size, so there is nothing to size from.
        public void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        float _fill = 1f;
        public float fillAmount { get => _fill; set => _fill = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
        public Font font { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Button : UIBehaviour
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick => m_OnClick;
    }

    [RequireComponent(typeof(RectTransform))]
    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 spacing { get; set; }
    }
}
