/*
 * Stand-in for UnityEngine.UI: Text, Image, RawImage, Button, Toggle (and ToggleGroup),
 * InputField, Dropdown, Slider and ScrollRect with their events; layout groups, the content size
 * fitter and Outline/Shadow keep their state only. A ScrollRect moves its content by drags and
 * normalized positions; an elastic one springs back into its bounds after a drag, a clamped one
 * stays inside them.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class UIBehaviour : MonoBehaviour { }

    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public virtual void SetNativeSize() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public override void SetNativeSize()
        {
            if (m_Sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0, 0, 1, 1);
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
        public override void SetNativeSize()
        {
            if (m_Texture != null && rectTransform != null)
                rectTransform.sizeDelta = new Vector2(m_Texture.width * m_UVRect.width, m_Texture.height * m_UVRect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = string.Empty;
        public int fontSize = 14;
        public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool IsInteractable() { return m_Interactable && isActiveAndEnabled; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) m_OnClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group { get { return m_Group; } set { m_Group = value; } }
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsInteractable()) return;
            // A toggle that is on in a group can't be clicked off; this stub acts as if the
            // group's allowSwitchOff were always false.
            if (m_IsOn && m_Group != null) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in transform.root.GetComponentsInChildren<Toggle>(true))
                if (t != toggle && t.group == this) t.isOn = false;
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = string.Empty;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class OptionData { public string text; }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [SerializeField] int m_Value;
        public Text captionText;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public int value
        {
            get { return m_Value; }
            set
            {
                value = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (m_Value == value) return;
                m_Value = value;
                RefreshShownValue();
                onValueChanged.Invoke(value);
            }
        }
        public void RefreshShownValue() { if (captionText != null && m_Value < options.Count) captionText.text = options[m_Value].text; }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();
        public float value
        {
            get { return m_Value; }
            set
            {
                // The lower bound is fixed at 0, unlike Unity, which clamps to minValue.
                value = Mathf.Clamp(value, 0, maxValue);
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [SerializeField] Vector2 m_Normalized = new Vector2(0, 1);
        bool dragging;

        Vector2 ViewSize { get { RectTransform v = transform as RectTransform; return v == null ? Vector2.zero : v.size; } }
        /// <summary>How far the content can move: content size less view size, never below 0.</summary>
        Vector2 Range
        {
            get
            {
                if (content == null) return Vector2.zero;
                Vector2 d = content.size - ViewSize;
                return new Vector2(Math.Max(0, d.x), Math.Max(0, d.y));
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return Range.x > 0 ? Mathf.Clamp01(-content.localPosition.x / Range.x) : m_Normalized.x; }
            set { SetNormalized(0, value); }
        }
        public float verticalNormalizedPosition
        {
            get { return Range.y > 0 ? Mathf.Clamp01(1 - content.localPosition.y / Range.y) : m_Normalized.y; }
            set { SetNormalized(1, value); }
        }
        public Vector2 normalizedPosition { get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); } }

        void SetNormalized(int axis, float v)
        {
            Vector2 before = normalizedPosition;
            if (axis == 0) m_Normalized.x = v; else m_Normalized.y = v;
            if (content != null)
            {
                Vector3 p = content.localPosition;
                if (axis == 0 && Range.x > 0) p.x = -v * Range.x;
                if (axis == 1 && Range.y > 0) p.y = (1 - v) * Range.y;
                content.localPosition = p;
            }
            if (normalizedPosition != before) onValueChanged.Invoke(normalizedPosition);
        }

        /// <summary>Where the content may rest: x in [-range.x, 0], y in [0, range.y].</summary>
        Vector3 Clamp(Vector3 p)
        {
            Vector2 r = Range;
            return new Vector3(Mathf.Clamp(p.x, -r.x, 0), Mathf.Clamp(p.y, 0, r.y), p.z);
        }

        public void OnBeginDrag(PointerEventData eventData) { dragging = true; }
        public void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            Vector3 p = content.localPosition + new Vector3(horizontal ? eventData.delta.x : 0, vertical ? eventData.delta.y : 0, 0);
            // Only Clamped limits the content while dragging; an Elastic one moves freely here
            // with no rubber-band resistance, unlike Unity, and no inertia carries on after the
            // drag.
            content.localPosition = movementType == MovementType.Clamped ? Clamp(p) : p;
            if (Range.x > 0) m_Normalized.x = horizontalNormalizedPosition;
            if (Range.y > 0) m_Normalized.y = verticalNormalizedPosition;
            onValueChanged.Invoke(normalizedPosition);
        }
        public void OnEndDrag(PointerEventData eventData) { dragging = false; }

        void LateUpdate()
        {
            if (dragging || content == null || movementType == MovementType.Unrestricted) return;
            Vector3 p = content.localPosition, target = Clamp(p);
            if (p == target) return;
            // The spring-back covers a tenth-of-a-second-scaled share of the gap each frame and
            // snaps once within 0.05. For example, with deltaTime 0.02, content 100 units out of
            // bounds moves 20 units toward the bounds in that frame; Unity uses a smooth damp set
            // by its elasticity.
            Vector3 next = Vector3.Lerp(p, target, Time.deltaTime * 10);
            content.localPosition = movementType == MovementType.Clamped || (next - target).magnitude < 0.05f ? target : next;
        }
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }
    public class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class ContentSizeFitter : UIBehaviour { }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
    }
    public class Outline : Shadow { }
}
