// Stand-in for UnityEngine.UI.Dropdown (Unity engine): options and value (raising onValueChanged); Show builds a list of toggles under it, Hide removes it.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }

            public string text { get { return m_Text; } set { m_Text = value; } }
            public Sprite image { get { return m_Image; } set { m_Image = value; } }
        }

        [Serializable]
        public class OptionDataList
        {
            [SerializeField] private List<OptionData> m_Options = new List<OptionData>();

            public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private RectTransform m_Template;
        [SerializeField] private Text m_CaptionText;
        [SerializeField] private Image m_CaptionImage;
        [SerializeField] private int m_Value;
        [SerializeField] private OptionDataList m_Options = new OptionDataList();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        [NonSerialized] private GameObject m_Dropdown;

        public RectTransform template { get { return m_Template; } set { m_Template = value; RefreshShownValue(); } }

        public List<OptionData> options
        {
            get { return m_Options.options; }
            set { m_Options.options = value; RefreshShownValue(); }
        }

        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public int value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        private void Set(int input, bool sendCallback)
        {
            if (Application.isPlaying && (input == m_Value || options.Count == 0)) return;
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            // An out-of-range value shows an empty caption here; Unity's Dropdown clamps it to the
            // nearest option instead.
            OptionData data = m_Value >= 0 && m_Value < options.Count ? options[m_Value] : new OptionData();
            if (m_CaptionText != null) m_CaptionText.text = data.text ?? string.Empty;
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data.image;
                m_CaptionImage.enabled = data.image != null;
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (var s in options) this.options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        // The open list: a "Dropdown List" object under the dropdown holding one toggle per option.
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Dropdown != null) return;
            // Unity clones the template and adds a click blocker, and does nothing without a valid
            // template; here the list is bare GameObjects with one Toggle each.
            m_Dropdown = new GameObject("Dropdown List");
            m_Dropdown.transform.SetParent(transform, false);
            for (int i = 0; i < options.Count; i++)
            {
                var item = new GameObject("Item " + i + ": " + (options[i].text ?? string.Empty));
                item.transform.SetParent(m_Dropdown.transform, false);
                var toggle = item.AddComponent<Toggle>();
                toggle.SetIsOnWithoutNotify(i == m_Value);
                int index = i;
                toggle.onValueChanged.AddListener(on =>
                {
                    if (!on) return;
                    value = index;
                    Hide();
                });
            }
        }

        public void Hide()
        {
            if (m_Dropdown == null) return;
            // Destroyed at once; Unity fades the list out first and destroys it after the fade.
            Destroy(m_Dropdown);
            m_Dropdown = null;
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
        public virtual void OnSubmit(BaseEventData eventData) { Show(); }
        public virtual void OnCancel(BaseEventData eventData) { Hide(); }

        protected override void OnDisable()
        {
            if (m_Dropdown != null)
            {
                DestroyImmediate(m_Dropdown);
                m_Dropdown = null;
            }
            base.OnDisable();
        }
    }
}
