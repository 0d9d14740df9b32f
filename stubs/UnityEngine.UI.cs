// Stand-in for Unity's UI package (UnityEngine.UI): the widgets the scripts use, holding their
// state and raising their events; nothing is drawn.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 30;

        /// <summary>The widest line: a full-width character takes fontSize, any other half of it; rich-text tags take none.</summary>
        public float preferredWidth
        {
            get
            {
                string plain = Regex.Replace(text ?? "", "<[^>]*>", "");
                // Unity measures text with the font's real glyph widths, so this width only
                // approximates what Unity would give.
                return plain.Split('\n').Max(line => line.Sum(ch => ch > 0x2E7F ? fontSize : fontSize / 2f));
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool on;

        /// <summary>Turning a grouped toggle on turns the others of its group off.</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                // allowSwitchOff is never consulted: the last toggle of a group can be turned off,
                // which Unity refuses for a group that forbids switching off.
                if (on && group != null)
                    foreach (Toggle other in Player.SceneObjects().Select(g => g.GetComponent<Toggle>()).Where(t => t != null && t != this && t.group == group))
                        other.isOn = false;
                onValueChanged.Invoke(on);
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0, maxValue = 1;
        float current;

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged = new ScrollEvent();
        float current;

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public Scrollbar verticalScrollbar;
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition;
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit;
        public FitMode verticalFit;
    }
}
