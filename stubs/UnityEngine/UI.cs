// A stand-in for Unity's UI: the widgets hold their values (texts, sprites, colours, slider and
// input values) and raise their events; nothing is drawn or laid out.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
    }

    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        [SerializeField] private Material _material;

        public virtual Material material
        {
            get { return _material ?? (_material = new Material { name = "Default UI Material" }); }
            set { _material = value; }
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        /// <summary>About half the 14-pixel font's size a character.</summary>
        public float preferredWidth { get { return text.Length * 7f; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// The persistent listener a scene or prefab gives: a method called on the first script of
        /// this object or its parents that has it.
        /// </summary>
        [SerializeField] private string _onClickMethod;

        /// <summary>A click reaches the listeners only while the button is interactable and active.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!interactable || !isActiveAndEnabled) return;
            onClick.Invoke();
            if (string.IsNullOrEmpty(_onClickMethod)) return;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (MonoBehaviour script in t.GetComponents<MonoBehaviour>())
                {
                    System.Reflection.MethodInfo m = script.GetType().GetMethod(_onClickMethod, System.Type.EmptyTypes);
                    if (m == null) continue;
                    m.Invoke(script, null);
                    return;
                }
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float _value;
        public float minValue;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>Clamped to the range; a change tells the listeners.</summary>
        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] private string _text = "";
        public Graphic placeholder;
        public Text textComponent;

        /// <summary>The placeholder shows only while the text is empty, as Unity's field does.</summary>
        public string text
        {
            get { return _text; }
            set
            {
                _text = value ?? "";
                if (textComponent != null) textComponent.text = _text;
                if (placeholder != null) placeholder.enabled = _text.Length == 0;
            }
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(1280, 720);
    }
}
