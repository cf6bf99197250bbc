// Stand-in for the Unity engine's UnityEngine.UI: Graphic, Image, Text, Button (a click on a
// non-interactable button does nothing), ScrollRect, Canvas. Nothing is drawn. Not Unity itself.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image ?? GetComponent<Image>(); } }
        public bool IsInteractable() { return interactable && isActiveAndEnabled; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored here, so any pointer button clicks, unlike Unity, where only
            // the left button does.
            if (!IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool _isOn;
        public bool isOn { get { return _isOn; } set { if (_isOn != value) { _isOn = value; onValueChanged.Invoke(value); } } }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f;
        float _value;
        public float value { get { return _value; } set { float v = Mathf.Clamp(value, minValue, maxValue); if (v != _value) { _value = v; onValueChanged.Invoke(v); } } }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public bool horizontal = true, vertical = true, inertia = true;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector2 _normalized;
        public Vector2 normalizedPosition
        {
            get { return _normalized; }
            set { _normalized = value; onValueChanged.Invoke(value); }
        }
        public float horizontalNormalizedPosition
        {
            get { return _normalized.x; }
            set { normalizedPosition = new Vector2(value, _normalized.y); }
        }
        public float verticalNormalizedPosition
        {
            get { return _normalized.y; }
            set { normalizedPosition = new Vector2(_normalized.x, value); }
        }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// The drag handlers are empty here, so dragging never moves content or sets velocity,
        /// unlike Unity's ScrollRect.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class Mask : UIBehaviour { }
    public class LayoutGroup : UIBehaviour { }
    public class HorizontalLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : LayoutGroup { }
    public class GridLayoutGroup : LayoutGroup { }
    public class CanvasScaler : UIBehaviour { }
    public class GraphicRaycaster : UIBehaviour { }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public float scaleFactor = 1f;
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
    }

    public static class GUIUtility
    {
        /// <summary>The system clipboard; here a plain string.</summary>
        public static string systemCopyBuffer = "";
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}
