// Stand-in for Unity's UI (UnityEngine.UI): texts, images, selectables, buttons, toggles, input
// fields, dropdowns and scroll views, with the state and events the scripts use.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => (RectTransform)transform;
        public virtual Texture mainTexture => null;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
        public int resizeTextMaxSize = 40;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;

        public override Texture mainTexture => texture;

        public void SetNativeSize()
        {
            if (texture != null)
                rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }

    public class Image : MaskableGraphic { }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        public virtual bool IsInteractable() => m_Interactable;

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting)
                return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData) { }

        public virtual void OnDeselect(BaseEventData eventData) { }

        protected virtual void Start() { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// Reacts to any pointer button, where Unity's Button acts only on the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Press();

        public virtual void OnSubmit(BaseEventData eventData) => Press();

        void Press()
        {
            if (IsActive() && IsInteractable())
                onClick.Invoke();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        /// <summary>In a group, turning one toggle on turns the others off, and the last one on stays
        /// on unless the group allows switching off.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value)
                    return;
                if (!value && group != null && !group.allowSwitchOff && OthersOn().Count == 0)
                    return;
                m_IsOn = value;
                if (value && group != null)
                    foreach (Toggle other in OthersOn())
                    {
                        other.m_IsOn = false;
                        other.onValueChanged.Invoke(false);
                    }
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Finds group members by scanning all of Engine's components, not a list kept by the
        /// ToggleGroup as in Unity.
        /// </summary>
        List<Toggle> OthersOn() => Engine.components.OfType<Toggle>().Where(t => t != this && t.group == group && t.m_IsOn).ToList();

        /// <summary>
        /// Any pointer button flips the toggle here; Unity's Toggle ignores all but the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Flip();

        public virtual void OnSubmit(BaseEventData eventData) => Flip();

        void Flip()
        {
            if (IsActive() && IsInteractable())
                isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public class SubmitEvent : UnityEvent<string> { }

        public OnValidateInput onValidateInput;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public Text textComponent;
        [SerializeField] string m_Text = string.Empty;

        /// <summary>The text shows on the field's text component.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                m_Text = value ?? string.Empty;
                if (textComponent != null)
                    textComponent.text = m_Text;
            }
        }
    }

    public class Dropdown : Selectable
    {
        public Text captionText;
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition;
    }
}
