// Stand-in for UnityEngine.UI: Image, Text, Button, Toggle, Slider, InputField, Dropdown,
// ScrollRect, Outline, CanvasScaler and GraphicRaycaster. They keep their values and raise their
// events as Unity's do; nothing is drawn (the Player prints the hierarchy as text).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
            if (sprite != null) ((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
        public Font font;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// The eventData argument is ignored here, whereas Unity's Button reacts only to a
        /// left-button click.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (!gameObject.m_IsAsset) onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// The eventData argument is ignored here, whereas Unity's Toggle reacts only to a
        /// left-button click.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !interactable) return;
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                // Values are always clamped to 0..1 here, whereas Unity clamps to
                // minValue..maxValue, which only default to 0 and 1.
                float v = Mathf.Clamp01(value);
                if (m_Value == v) return;
                m_Value = v;
                if (!gameObject.m_IsAsset) onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        [NonSerialized] public OnValidateInput onValidateInput;
        public Text textComponent;
        [SerializeField] string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_Text == v) return;
                m_Text = v;
                if (textComponent != null) textComponent.text = v;
                if (!gameObject.m_IsAsset) onValueChanged.Invoke(v);
            }
        }

        /// <summary>Host side: one typed character, through onValidateInput ('\0' drops it).</summary>
        public void TypeCharacter(char c)
        {
            if (!isActiveAndEnabled || !interactable) return;
            if (onValidateInput != null) c = onValidateInput(m_Text, m_Text.Length, c);
            if (c == '\0') return;
            text = m_Text + c;
        }

        /// <summary>Host side: editing ends (onEndEdit).</summary>
        public void EndEdit() { onEndEdit.Invoke(m_Text); }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        [SerializeField] int m_Value;

        public int value
        {
            get { return m_Value; }
            set
            {
                int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (m_Value == v) return;
                m_Value = v;
                RefreshShownValue();
                if (!gameObject.m_IsAsset) onValueChanged.Invoke(v);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> texts)
        {
            options.AddRange(texts.Select(t => new OptionData(t)));
            RefreshShownValue();
        }

        /// <summary>Closes the option list (the stand-in shows none).</summary>
        public void Hide() { }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = options.Count > m_Value ? options[m_Value].text : string.Empty;
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public Vector2 velocity;
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);
    }

    public class Outline : Shadow { }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }

    public class GraphicRaycaster : UIBehaviour { }
}
