// Stand-in for Unity's UI (UnityEngine.UI: Graphic, Text, Image, RawImage, Selectable, Button, Toggle,
// ToggleGroup, Slider, Scrollbar, ScrollRect, InputField, Shadow/Outline, CanvasScaler, GridLayoutGroup,
// ContentSizeFitter; UnityEngine: Canvas): the components keep their values and fire their events with
// Unity's rules; nothing is drawn, and the only layout is a ContentSizeFitter fitting a grid's height
// (its rows and padding).
// Selection goes through EventSystem.current; a click is onClick.Invoke() or a
// pointer-click event sent through ExecuteEvents.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{

    public sealed class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = new Color(1f, 1f, 1f, 1f);
        [SerializeField] bool m_RaycastTarget = true;
        [SerializeField] Material m_Material;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        /// <summary>
        /// Null here for every graphic; Unity's Graphic gives the white texture, and Image and
        /// RawImage fall back to the material's texture or the white texture when they have none.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = string.Empty;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public float lineSpacing { get; set; } = 1f;
        // No font is rendered: an estimate of half the font size per character, a line per line break.
        public virtual float preferredWidth { get { return m_Text.Split('\n').Max(l => l.Length) * fontSize * 0.5f; } }
        public virtual float preferredHeight { get { return m_Text.Split('\n').Length * fontSize * lineSpacing * 1.15f; } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        [SerializeField] Sprite m_Sprite;
        [NonSerialized] Sprite m_OverrideSprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite == null ? sprite : m_OverrideSprite; } set { m_OverrideSprite = value; } }
        public Type type { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public override Texture mainTexture { get { var s = overrideSprite; return s == null ? null : s.texture; } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public override Texture mainTexture { get { return m_Texture; } }
    }

    public struct Navigation : ICloneableStandIn
    {
        [Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
        public static Navigation defaultNavigation { get { return new Navigation { mode = Mode.Automatic }; } }
        object ICloneableStandIn.CloneFor(object newOwner, Dictionary<Object, Object> map)
        {
            Selectable R(Selectable s) { return (object)s != null && map.TryGetValue(s, out var m) ? (Selectable)m : s; }
            return new Navigation { mode = mode, selectOnUp = R(selectOnUp), selectOnDown = R(selectOnDown), selectOnLeft = R(selectOnLeft), selectOnRight = R(selectOnRight) };
        }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color32(255, 255, 255, 255), highlightedColor = new Color32(245, 245, 245, 255),
                    pressedColor = new Color32(200, 200, 200, 255), disabledColor = new Color32(200, 200, 200, 128),
                    colorMultiplier = 1f, fadeDuration = 0.1f
                };
            }
        }
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] SpriteState m_SpriteState;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        [NonSerialized] bool isPointerInside, isPointerDown, hasSelection;

        public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; OnSetProperty(); } }
        public Transition transition { get { return m_Transition; } set { m_Transition = value; OnSetProperty(); } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; OnSetProperty(); } }
        // The editor wires the Graphic on the same object when the component is added; so does this getter.
        public Graphic targetGraphic
        {
            get { if ((object)m_TargetGraphic == null && gameObject != null) m_TargetGraphic = GetComponent<Graphic>(); return m_TargetGraphic; }
            set { m_TargetGraphic = value; OnSetProperty(); }
        }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        /// <summary>
        /// Switching it off leaves the selection alone here; Unity's setter also clears the
        /// EventSystem's selection when this object holds it.
        /// </summary>
        public bool interactable { get { return m_Interactable; } set { if (m_Interactable == value) return; m_Interactable = value; OnSetProperty(); } }
        /// <summary>
        /// Only the flag counts here; Unity also treats a selectable as not interactable when a
        /// parent CanvasGroup disallows interaction.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }

        protected override void Awake() { isPointerInside = isPointerDown = hasSelection = false; }
        protected override void OnEnable() { Evaluate(); }
        protected override void OnDisable() { isPointerInside = isPointerDown = hasSelection = false; DoStateTransition(SelectionState.Normal); }
        void OnSetProperty() { if (gameObject != null && IsActive()) Evaluate(); }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (isPointerDown) return SelectionState.Pressed;
                if (hasSelection || isPointerInside) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }
        void Evaluate() { if (IsActive()) DoStateTransition(currentSelectionState); }
        // Colour tints and animations draw nothing; a sprite swap shows as the image's overrideSprite.
        protected virtual void DoStateTransition(SelectionState state)
        {
            if (m_Transition != Transition.SpriteSwap || image == null) return;
            image.overrideSprite = state == SelectionState.Highlighted ? m_SpriteState.highlightedSprite
                : state == SelectionState.Pressed ? m_SpriteState.pressedSprite
                : state == SelectionState.Disabled ? m_SpriteState.disabledSprite : null;
        }

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        public Selectable FindSelectable(Vector3 dir)
        {
            float len = (float)Math.Sqrt(dir.x * dir.x + dir.y * dir.y + dir.z * dir.z);
            if (len > 0) dir = dir * (1f / len);
            var localDir = Quaternion.Inverse(transform.rotation) * dir;
            var pos = transform.TransformPoint(PointOnRectEdge(transform as RectTransform, localDir));
            float maxScore = float.NegativeInfinity;
            Selectable best = null;
            foreach (var sel in FindObjectsOfType<Selectable>())
            {
                if (sel == this || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None) continue;
                var r = sel.transform as RectTransform;
                var center = r == null ? Vector3.zero : new Vector3(r.rect.x + r.rect.width / 2f, r.rect.y + r.rect.height / 2f, 0f);
                var v = sel.transform.TransformPoint(center) - pos;
                float dot = dir.x * v.x + dir.y * v.y + dir.z * v.z;
                if (dot <= 0) continue;
                float score = dot / (v.x * v.x + v.y * v.y + v.z * v.z);
                if (score > maxScore) { maxScore = score; best = sel; }
            }
            return best;
        }
        static Vector3 PointOnRectEdge(RectTransform rect, Vector2 dir)
        {
            if (rect == null) return Vector3.zero;
            float m = Math.Max(Math.Abs(dir.x), Math.Abs(dir.y));
            if (m > 0) dir = new Vector2(dir.x / m, dir.y / m);
            var r = rect.rect;
            return new Vector3(r.x + r.width / 2f + r.width * dir.x * 0.5f, r.y + r.height / 2f + r.height * dir.y * 0.5f, 0f);
        }
        Selectable FindOn(Selectable explicitTarget, Navigation.Mode axis, Vector3 dir)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
            if ((m_Navigation.mode & axis) != 0) return FindSelectable(transform.rotation * dir);
            return null;
        }
        public virtual Selectable FindSelectableOnLeft() { return FindOn(m_Navigation.selectOnLeft, Navigation.Mode.Horizontal, new Vector3(-1f, 0f, 0f)); }
        public virtual Selectable FindSelectableOnRight() { return FindOn(m_Navigation.selectOnRight, Navigation.Mode.Horizontal, new Vector3(1f, 0f, 0f)); }
        public virtual Selectable FindSelectableOnUp() { return FindOn(m_Navigation.selectOnUp, Navigation.Mode.Vertical, new Vector3(0f, 1f, 0f)); }
        public virtual Selectable FindSelectableOnDown() { return FindOn(m_Navigation.selectOnDown, Navigation.Mode.Vertical, new Vector3(0f, -1f, 0f)); }

        void Navigate(AxisEventData eventData, Selectable sel) { if (sel != null && sel.IsActive()) eventData.selectedObject = sel.gameObject; }
        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
                case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
                case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
                case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
            }
        }
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true; Evaluate();
        }
        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false; Evaluate();
        }
        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; Evaluate(); }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; Evaluate(); }
        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; Evaluate(); }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; Evaluate(); }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
        void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
        /// <summary>
        /// Only onClick fires here; Unity's Button also shows the pressed state for the colours'
        /// fade time after a submit.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>
        /// Setting the group it already has does nothing here; Unity re-registers the toggle and,
        /// when it is on, switches the group's other toggles off again.
        /// </summary>
        public ToggleGroup group { get { return m_Group; } set { var old = m_Group; m_Group = value; if (value != null && value != old && m_IsOn && IsActive()) value.NotifyToggleOn(this); } }
        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            // Unity also needs the group itself to be active and enabled before it acts on it;
            // here only the toggle's own activity is checked.
            if (m_Group != null && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this);
            }
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }
        void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) InternalToggle(); }
        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
    }

    // The group's toggles are the active, enabled toggles whose group is this one (Unity registers them on enable).
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }
        IEnumerable<Toggle> Toggles() { return FindObjectsOfType<Toggle>().Where(t => t.group == this); }
        /// <summary>
        /// Any toggle is accepted here; Unity throws an ArgumentException when the toggle is not in
        /// the group.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle) { foreach (var t in Toggles()) if (t != toggle) t.isOn = false; }
        public bool AnyTogglesOn() { return Toggles().Any(t => t.isOn); }
    }

    /// <summary>
    /// No dragging or clicking on the track: a press only changes the selection state, while
    /// Unity's Slider moves its value to the pointer. There is no minValue or wholeNumbers.
    /// </summary>
    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MaxValue = 1f, m_Value;
        [SerializeField] Direction m_Direction;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }
        public virtual float value { get { return m_Value; } set { Set(value); } }
        float ClampValue(float input)
        {
            // The low end is 0, Unity's default minValue; a negative maxValue swaps the ends, so
            // with maxValue -2 an input of 3 clamps to 0 and -5 to -2.
            float lo = Math.Min(0f, m_MaxValue), hi = Math.Max(0f, m_MaxValue);
            return input < lo ? lo : input > hi ? hi : input;
        }
        protected virtual void Set(float input, bool sendCallback = true)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue) return;
            m_Value = newValue;
            if (sendCallback) m_OnValueChanged.Invoke(newValue);
        }

        bool horizontal { get { return m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft; } }
        bool reverse { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }
        float stepSize { get { return m_MaxValue * 0.1f; } }
        // Moving along the slider's axis changes its value instead of the selection, as in Unity.
        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
            var d = eventData.moveDir;
            bool along = horizontal ? d == MoveDirection.Left || d == MoveDirection.Right : d == MoveDirection.Up || d == MoveDirection.Down;
            var next = d == MoveDirection.Left ? FindSelectableOnLeft() : d == MoveDirection.Right ? FindSelectableOnRight() : d == MoveDirection.Up ? FindSelectableOnUp() : FindSelectableOnDown();
            if (!along || next != null) { base.OnMove(eventData); return; }
            bool increase = d == MoveDirection.Right || d == MoveDirection.Up;
            Set(increase != reverse ? value + stepSize : value - stepSize);
        }
        public override Selectable FindSelectableOnLeft() { return navigation.mode == Navigation.Mode.Automatic && horizontal ? null : base.FindSelectableOnLeft(); }
        public override Selectable FindSelectableOnRight() { return navigation.mode == Navigation.Mode.Automatic && horizontal ? null : base.FindSelectableOnRight(); }
        public override Selectable FindSelectableOnUp() { return navigation.mode == Navigation.Mode.Automatic && !horizontal ? null : base.FindSelectableOnUp(); }
        public override Selectable FindSelectableOnDown() { return navigation.mode == Navigation.Mode.Automatic && !horizontal ? null : base.FindSelectableOnDown(); }
    }

    /// <summary>
    /// No arrow-key stepping, dragging or number of steps: moving along its axis changes the
    /// selection as for any selectable, while Unity's Scrollbar changes its value.
    /// </summary>
    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        [SerializeField] float m_Value, m_Size = 0.2f;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();
        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
        public float value { get { return m_Value; } set { Set(value); } }
        void Set(float input)
        {
            float current = m_Value;
            m_Value = Mathf.Clamp01(input);
            if (current != m_Value) m_OnValueChanged.Invoke(m_Value);
        }
    }

    // The content's position within the viewport gives the normalized positions; each LateUpdate the
    // scrollbars follow (size = visible part, value = position) and onValueChanged fires when the content
    // moved or changed size, as Unity does. No dragging or inertia; an elastic overscroll eases back.
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        [SerializeField] RectTransform m_Content, m_Viewport;
        [SerializeField] Scrollbar m_HorizontalScrollbar, m_VerticalScrollbar;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [NonSerialized] bool m_HasPrev;
        [NonSerialized] Vector2 m_PrevPosition, m_PrevContentMin, m_PrevContentSize, m_PrevViewSize;
        [NonSerialized] UnityAction<float> m_HorizontalListener, m_VerticalListener;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { Unhook(); m_HorizontalScrollbar = value; Hook(); } }
        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { Unhook(); m_VerticalScrollbar = value; Hook(); } }

        protected override void Awake() { m_HasPrev = false; m_HorizontalListener = null; m_VerticalListener = null; }
        protected override void OnEnable() { Hook(); }
        protected override void OnDisable() { Unhook(); }
        void Hook()
        {
            if (!IsActive()) return;
            Unhook();
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.AddListener(m_HorizontalListener = v => SetNormalizedPosition(v, 0));
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.AddListener(m_VerticalListener = v => SetNormalizedPosition(v, 1));
        }
        void Unhook()
        {
            if (m_HorizontalListener != null && m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(m_HorizontalListener);
            if (m_VerticalListener != null && m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(m_VerticalListener);
            m_HorizontalListener = m_VerticalListener = null;
        }

        RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }
        // Bounds of the view and of the content in the view's space: min corner and size, per axis.
        void Bounds(out Vector2 viewMin, out Vector2 viewSize, out Vector2 contentMin, out Vector2 contentSize)
        {
            var vr = viewRect.rect;
            viewMin = new Vector2(vr.x, vr.y); viewSize = new Vector2(vr.width, vr.height);
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (var c in corners)
            {
                var p = viewRect.InverseTransformPoint(c);
                x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y);
            }
            // Content smaller than the view counts as the view's size, placed by the content's pivot.
            float cx = x0, cy = y0, w = x1 - x0, h = y1 - y0;
            if (viewSize.x > w) { cx -= (viewSize.x - w) * m_Content.pivot.x; w = viewSize.x; }
            if (viewSize.y > h) { cy -= (viewSize.y - h) * m_Content.pivot.y; h = viewSize.y; }
            contentMin = new Vector2(cx, cy); contentSize = new Vector2(w, h);
        }
        static float Axis(Vector2 v, int axis) { return axis == 0 ? v.x : v.y; }

        float GetNormalizedPosition(int axis)
        {
            if (m_Content == null) return 0f;
            Bounds(out var viewMin, out var viewSize, out var contentMin, out var contentSize);
            float hidden = Axis(contentSize, axis) - Axis(viewSize, axis);
            if (hidden <= 0) return Axis(viewMin, axis) > Axis(contentMin, axis) ? 1f : 0f;
            return (Axis(viewMin, axis) - Axis(contentMin, axis)) / hidden;
        }
        void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            Bounds(out var viewMin, out var viewSize, out var contentMin, out var contentSize);
            float hidden = Axis(contentSize, axis) - Axis(viewSize, axis);
            float move = Axis(viewMin, axis) - value * hidden - Axis(contentMin, axis);
            if (Math.Abs(move) <= 0.01f) return;
            var p = m_Content.localPosition;
            m_Content.localPosition = axis == 0 ? new Vector3(p.x + move, p.y, p.z) : new Vector3(p.x, p.y + move, p.z);
        }
        public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        // How far the content is pulled past the view (zero when within bounds).
        Vector2 Offset(Vector2 viewMin, Vector2 viewSize, Vector2 contentMin, Vector2 contentSize)
        {
            float ox = 0, oy = 0;
            if (movementType == MovementType.Unrestricted) return new Vector2(0, 0);
            if (horizontal)
            {
                if (contentMin.x > viewMin.x) ox = viewMin.x - contentMin.x;
                else if (contentMin.x + contentSize.x < viewMin.x + viewSize.x) ox = viewMin.x + viewSize.x - contentMin.x - contentSize.x;
            }
            if (vertical)
            {
                if (contentMin.y + contentSize.y < viewMin.y + viewSize.y) oy = viewMin.y + viewSize.y - contentMin.y - contentSize.y;
                else if (contentMin.y > viewMin.y) oy = viewMin.y - contentMin.y;
            }
            return new Vector2(ox, oy);
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null || viewRect == null) return;
            Bounds(out var viewMin, out var viewSize, out var contentMin, out var contentSize);
            var offset = Offset(viewMin, viewSize, contentMin, contentSize);
            if (offset.x != 0 || offset.y != 0)
            {
                // Unity eases an elastic overscroll back with a damped spring over about
                // elasticity seconds; here each frame moves deltaTime/elasticity of what is left,
                // and a total under half a unit at once.
                float k = movementType == MovementType.Clamped ? 1f : Math.Abs(offset.x) + Math.Abs(offset.y) < 0.5f ? 1f : Math.Min(1f, Time.deltaTime / Math.Max(elasticity, 0.0001f));
                var p = m_Content.localPosition;
                m_Content.localPosition = new Vector3(p.x + offset.x * k, p.y + offset.y * k, p.z);
            }
            var pos = (Vector2)m_Content.localPosition;
            if (m_HasPrev && pos.Equals(m_PrevPosition) && contentMin.Equals(m_PrevContentMin) && contentSize.Equals(m_PrevContentSize) && viewSize.Equals(m_PrevViewSize)) return;
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.size = contentSize.x > 0 ? Mathf.Clamp01((viewSize.x - Math.Abs(offset.x)) / contentSize.x) : 1f;
                m_HorizontalScrollbar.value = horizontalNormalizedPosition;
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.size = contentSize.y > 0 ? Mathf.Clamp01((viewSize.y - Math.Abs(offset.y)) / contentSize.y) : 1f;
                m_VerticalScrollbar.value = verticalNormalizedPosition;
            }
            m_OnValueChanged.Invoke(normalizedPosition);
            Bounds(out viewMin, out viewSize, out contentMin, out contentSize);
            m_HasPrev = true; m_PrevPosition = m_Content.localPosition; m_PrevContentMin = contentMin; m_PrevContentSize = contentSize; m_PrevViewSize = viewSize;
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = string.Empty;
        [SerializeField] Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;
        /// <summary>
        /// Nothing in this stub fires it; Unity fires it when editing ends.
        /// </summary>
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        // Setting the text shows it in the text component and fires onValueChanged, as in Unity.
        public string text
        {
            get { return m_Text; }
            set
            {
                var v = value ?? string.Empty;
                if (m_Text == v) return;
                // The text is stored as given; Unity's default single-line field drops line breaks
                // and tabs, and its content type and character limit apply.
                m_Text = v;
                m_OnValueChanged.Invoke(m_Text);
                UpdateLabel();
            }
        }
        void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }
    }

    /// <summary>
    /// No colour, distance or drawing here; Unity's Shadow adds an offset copy of the graphic.
    /// </summary>
    public class Shadow : UIBehaviour
    {
    }
    public class Outline : Shadow { }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        // The flexible constraint: as many columns as the width inside the padding holds, the rows the active
        // children fill, and the padding above and below.
        public float preferredHeight
        {
            get
            {
                int children = 0;
                // Every active child counts here; Unity leaves out children whose layout element
                // ignores layout. The children are not placed in cells.
                foreach (Transform child in transform) if (child.gameObject.activeInHierarchy) children++;
                int columns = Math.Max(1, (int)Math.Floor((((RectTransform)transform).rect.width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
                return Math.Max(0f, padding.vertical + (cellSize.y + spacing.y) * ((children + columns - 1) / columns) - spacing.y);
            }
        }
    }

    // Sets its height to its grid's preferred height when verticalFit is PreferredSize, each LateUpdate (in
    // place of Unity's layout pass).
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode verticalFit { get; set; }
        protected virtual void LateUpdate()
        {
            var grid = GetComponent<GridLayoutGroup>();
            // MinSize does nothing here and there is no horizontal fit; in Unity MinSize uses the
            // minimum height, and any layout element, a Text too, supplies sizes.
            if (verticalFit != FitMode.PreferredSize || grid == null) return;
            var rect = (RectTransform)transform;
            // Unity sets the height with SetSizeWithCurrentAnchors, which gives a different
            // sizeDelta from this when the vertical anchors are apart.
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, grid.preferredHeight);
        }
    }
}
