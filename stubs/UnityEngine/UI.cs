// Stand-in for the Unity engine: the UI components (namespace UnityEngine.UI): Graphic,
// MaskableGraphic, Text, Image, RawImage, Selectable, Button, Toggle, InputField, ScrollRect and
// their value types. They keep their state (texts, colours, sprites, listeners); nothing is drawn.
// EngineDriver.Screen() reads what they show, EngineDriver.Tap and Type act on them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>A raycast filter: whether a point on screen hits the element.</summary>
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        float preferredWidth { get; }
        float preferredHeight { get; }
    }

    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;
        private Material m_Material;
        private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        private static Material s_DefaultUI;

        /// <summary>The material of a graphic that has none of its own, shared by all of them.</summary>
        public static Material defaultGraphicMaterial
        {
            get { return s_DefaultUI != null ? s_DefaultUI : (s_DefaultUI = new Material { name = "Default UI Material" }); }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { m_Material = value; }
        }

        public bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        [NonSerialized] private UnityAction onDirtyLayout;

        /// <summary>The callback runs each time the graphic's layout changes (a Text's text).</summary>
        public void RegisterDirtyLayoutCallback(UnityAction action) { onDirtyLayout += action; }

        protected void SetLayoutDirty()
        {
            if (onDirtyLayout != null) onDirtyLayout();
        }

        public CanvasRenderer canvasRenderer { get { return (CanvasRenderer)gameObject.GetComponent(typeof(CanvasRenderer)); } }

        /// <summary>Tweens the colour the canvas draws with; there being no drawing, it lands at once.</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            // Duration, ignoreTimeScale and useAlpha are ignored. The alpha is replaced even when
            // useAlpha is false, where Unity tweens only the RGB channels.
            CanvasRenderer renderer = canvasRenderer;
            if (renderer != null) renderer.SetColor(targetColor);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        private string m_Text = string.Empty;
        private Font m_Font;
        private int m_FontSize = 14;
        private FontStyle m_FontStyle;
        private TextAnchor m_Alignment;
        private float m_LineSpacing = 1f;
        private int m_MaxSize = 40;
        private HorizontalWrapMode m_HorizontalOverflow;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_Text == v) return;
                m_Text = v;
                SetLayoutDirty();
            }
        }

        /// <summary>Canvas pixels per unit: the canvas is not scaled.</summary>
        public float pixelsPerUnit { get { return 1f; } }

        /// <summary>Where each character would be drawn (the left of its line's top), laid out with
        /// the glyph size below from the rect's top left.</summary>
        public TextGenerator cachedTextGenerator
        {
            get
            {
                // Unlike Unity's cached generator, this one is built anew on each read, with no
                // font, wrapping or alignment, so each line starts at the rect's left edge.
                // Example: fontSize 20, lineSpacing 1, text "ab\nc", xMin -50, yMax 25 gives a at
                // (-50, 25), b at (-40, 25), the newline at (-30, 25) with width 0, and c at (-50,
                // 5).
                var chars = new List<UICharInfo>();
                Rect r = rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);
                float glyph = m_FontSize * 0.5f, line = m_FontSize * m_LineSpacing;
                int column = 0, row = 0;
                foreach (char ch in m_Text)
                {
                    chars.Add(new UICharInfo { cursorPos = new Vector2(r.xMin + column * glyph, r.yMax - row * line), charWidth = ch == '\n' ? 0f : glyph });
                    if (ch == '\n') { row++; column = 0; }
                    else column++;
                }
                return new TextGenerator(chars);
            }
        }

        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }

        // No font is rasterised: a glyph is taken as half the font size wide and a line as the
        // font size times the line spacing high.
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in m_Text.Split('\n')) longest = Math.Max(longest, line.Length);
                return longest * m_FontSize * 0.5f;
            }
        }

        public virtual float preferredHeight
        {
            get { return m_Text.Split('\n').Length * m_FontSize * m_LineSpacing; }
        }
    }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    public sealed class TextGenerator
    {
        private readonly List<UICharInfo> m_Characters;

        internal TextGenerator(List<UICharInfo> characters) { m_Characters = characters; }

        public IList<UICharInfo> characters { get { return m_Characters; } }
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        private Sprite m_Sprite;
        private Type m_Type;
        private float m_FillAmount = 1f;
        private bool m_FillCenter = true;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; } }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public virtual float preferredWidth { get { return m_Sprite != null ? m_Sprite.rect.width : 0f; } }
        public virtual float preferredHeight { get { return m_Sprite != null ? m_Sprite.rect.height : 0f; } }

        public void SetNativeSize()
        {
            if (m_Sprite != null)
            {
                rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        private Texture m_Texture;
        private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }

    }

    [Serializable]
    public struct ColorBlock
    {
        private Color m_NormalColor;
        private Color m_HighlightedColor;
        private Color m_PressedColor;
        private Color m_DisabledColor;
        private float m_ColorMultiplier;
        private float m_FadeDuration;

        public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
        public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
        public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
        public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
        public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
        public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock c = new ColorBlock();
                c.m_NormalColor = new Color32(255, 255, 255, 255);
                c.m_HighlightedColor = new Color32(245, 245, 245, 255);
                c.m_PressedColor = new Color32(200, 200, 200, 255);
                c.m_DisabledColor = new Color32(200, 200, 200, 128);
                c.m_ColorMultiplier = 1f;
                c.m_FadeDuration = 0.1f;
                return c;
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition
        {
            None = 0,
            ColorTint = 1,
            SpriteSwap = 2,
            Animation = 3
        }

        protected enum SelectionState
        {
            Normal = 0,
            Highlighted = 1,
            Pressed = 2,
            Disabled = 3
        }

        private Transition m_Transition = Transition.ColorTint;
        private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        private Graphic m_TargetGraphic;
        private bool m_Interactable = true;

        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (IsActive()) DoStateTransition(CurrentState, false);
            }
        }

        public virtual bool IsInteractable() { return m_Interactable; }

        /// <summary>
        /// Only Normal or Disabled comes out, since no pointer enter, down or exit is tracked.
        /// Unity also reaches Highlighted and Pressed from pointer events.
        /// </summary>
        private SelectionState CurrentState { get { return IsInteractable() ? SelectionState.Normal : SelectionState.Disabled; } }

        protected override void Awake()
        {
            if (m_TargetGraphic != null) return;
            m_TargetGraphic = gameObject.GetComponentFast(typeof(Graphic)) as Graphic;
            // A placeholder stands for the editor's default control: an Image under the Selectable.
            if (m_TargetGraphic == null && gameObject.placeholder) m_TargetGraphic = gameObject.AddComponent<Image>();
        }

        protected override void OnEnable()
        {
            DoStateTransition(CurrentState, true);
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            // Only ColorTint has an effect. SpriteSwap and Animation do nothing here, where Unity
            // swaps the target Image's sprite or fires an Animator trigger.
            if (m_Transition != Transition.ColorTint || m_TargetGraphic == null) return;
            Color tint;
            switch (state)
            {
                case SelectionState.Highlighted: tint = m_Colors.highlightedColor; break;
                case SelectionState.Pressed: tint = m_Colors.pressedColor; break;
                case SelectionState.Disabled: tint = m_Colors.disabledColor; break;
                default: tint = m_Colors.normalColor; break;
            }
            m_TargetGraphic.CrossFadeColor(tint * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true);
        }

        /// <summary>
        /// Empty, so no selection is kept. Unity makes this the EventSystem's selected object.
        /// </summary>
        public virtual void Select() { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is not read, so any pointer button clicks. Unity's Button answers only the
            // left button.
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                // Only the value and its listeners change. Unlike Unity's Toggle, there is no
                // toggle group and no checkmark graphic to show or hide.
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // As in Button, the pointer button is not checked, while Unity toggles only on the
            // left button.
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        // Wired on a placeholder like the editor's default input field: children with the texts.
        [SerializeField] private Text m_TextComponent;
        [SerializeField] private Graphic m_Placeholder;
        private string m_Text = string.Empty;
        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_Text == v) return;
                // The text is only stored and reported. Unlike Unity, it is not copied into
                // textComponent, the placeholder stays as it is, and no character limit applies.
                m_Text = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        /// <summary>There is no on-screen keyboard: text comes from EngineDriver.Type.</summary>
        public void ActivateInputField() { }
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2
        }

        [SerializeField] private RectTransform m_Content;
        private MovementType m_MovementType = MovementType.Elastic;
        private bool m_Inertia = true;
        private Vector2 m_Velocity;
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        /// <summary>
        /// Setting this only stores the value and leaves the content where it is. Unity derives the
        /// value from the content's position and moves the content when it is set.
        /// </summary>
        public Vector2 normalizedPosition { get { return m_NormalizedPosition; } set { m_NormalizedPosition = value; } }

        public void StopMovement() { m_Velocity = Vector2.zero; }
    }
}
