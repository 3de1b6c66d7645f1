// Stand-in for Unity's engine API: UnityEngine.UI graphics and controls (Graphic, Text, Image, RawImage,
// Selectable, Button, Toggle, ToggleGroup, ScrollRect, Shadow, Outline). Keeps values; no rendering,
// physics simulation, audio or input.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Image image { get; set; }
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// Setting isOn here only stores the value; in Unity it also fires onValueChanged and lets
        /// the toggle's group switch the others off.
        /// </summary>
        public bool isOn { get; set; }
        public ToggleGroup group { get; set; }
    }

    public class ToggleGroup : UIBehaviour
    {
    }

    public class ScrollRect : UIBehaviour
    {
        public bool vertical { get; set; } = true;
        public Vector2 normalizedPosition { get; set; }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
    }

    public class Outline : Shadow
    {
    }
}
