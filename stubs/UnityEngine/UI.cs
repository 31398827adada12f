// Stand-in for the Unity engine: the UI components (Graphic, Text, Selectable, Button, Toggle,
// ToggleGroup, InputField, Dropdown, Slider), which hold and raise what the engine's do; nothing is
// drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }

    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// These always search by screen position; Unity first follows the navigation mode and any
        /// explicit neighbours, and turns the direction by the object's rotation.
        /// </summary>
        public Selectable FindSelectableOnLeft()
        {
            return FindSelectable(-Vector2.right);
        }

        public Selectable FindSelectableOnRight()
        {
            return FindSelectable(Vector2.right);
        }

        public Selectable FindSelectableOnUp()
        {
            return FindSelectable(Vector2.up);
        }

        public Selectable FindSelectableOnDown()
        {
            return FindSelectable(-Vector2.up);
        }

        /// <summary>
        /// The nearest active selectable in that direction from the edge of this one's screen rectangle,
        /// favouring those straight ahead.
        /// </summary>
        private Selectable FindSelectable(Vector2 direction)
        {
            Rect own = Player.ScreenRect((RectTransform)transform);
            Vector2 edge = own.center + new Vector2(direction.x * own.width, direction.y * own.height) / 2;
            Selectable best = null;
            float bestScore = 0;
            foreach (Behaviour behaviour in Player.behaviours)
            {
                if (!(behaviour is Selectable other) || other == this || !other.isActiveAndEnabled)
                {
                    continue;
                }
                Vector2 toOther = Player.ScreenRect((RectTransform)other.transform).center - edge;
                float ahead = toOther.x * direction.x + toOther.y * direction.y;
                if (ahead <= 0)
                {
                    continue;
                }
                float score = ahead / toOther.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = other;
                }
            }
            return best;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // The pointer button in eventData is ignored here; Unity's Button reacts only to the
            // left button.
            if (isActiveAndEnabled)
            {
                onClick.Invoke();
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        /// <summary>Turns off every other toggle of this group.</summary>
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Behaviour behaviour in Player.behaviours.ToArray())
            {
                if (behaviour is Toggle other && other != toggle && other.group == this)
                {
                    other.isOn = false;
                }
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField]
        private bool m_IsOn;
        [SerializeField]
        private ToggleGroup m_Group;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        /// <summary>Turning a toggle on turns the others of its group off.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                if (value && m_Group != null)
                {
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(value);
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (m_IsOn && value != null)
                {
                    value.NotifyToggleOn(this);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Any click flips the toggle here, whatever the pointer button. Unity reacts only to
            // the left button, and in a group that does not allow switching off, it keeps the
            // group's last toggle on.
            if (isActiveAndEnabled)
            {
                isOn = !isOn;
            }
        }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        [SerializeField]
        private string m_Text = string.Empty;
        [SerializeField]
        private Graphic m_Placeholder;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        /// <summary>The graphic shown while the field is empty.</summary>
        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; }
        }

        /// <summary>Raised with the text when the user ends an edit.</summary>
        public UnityEvent<string> onEndEdit { get; } = new UnityEvent<string>();

        /// <summary>Starts an edit: the field becomes the event system's selection.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField]
            private string m_Text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
        }

        [SerializeField]
        private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField]
        private int m_Value;
        [SerializeField]
        private Text m_CaptionText;

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; }
        }

        /// <summary>The index of the chosen option, kept within the options.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                // No change event is raised here, unlike Unity's Dropdown, which raises
                // onValueChanged when the value changes.
                m_Value = Math.Max(0, Math.Min(value, m_Options.Count - 1));
                RefreshShownValue();
            }
        }

        /// <summary>The text that shows the chosen option.</summary>
        public Text captionText
        {
            get { return m_CaptionText; }
            set { m_CaptionText = value; }
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText != null)
            {
                m_CaptionText.text = m_Options.Count > 0 ? m_Options[m_Value].text : string.Empty;
            }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField]
        private float m_MinValue;
        [SerializeField]
        private float m_MaxValue = 1;
        [SerializeField]
        private float m_Value;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; this.value = m_Value; }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; this.value = m_Value; }
        }

        /// <summary>Kept within minValue and maxValue; onValueChanged is raised when it changes.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float clamped = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (clamped == m_Value)
                {
                    return;
                }
                m_Value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }
}
