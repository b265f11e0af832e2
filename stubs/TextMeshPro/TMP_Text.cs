// Stand-in for TMPro.TMP_Text (TextMesh Pro): a UI graphic holding its text and font asset; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                value = value ?? string.Empty;
                if (m_text == value) return;
                m_text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; }
        }

        public void SetText(string sourceText) => SetText(sourceText, true);

        /// <summary>Sets the text; the flag (sync an attached input field) has no effect here.</summary>
        public void SetText(string sourceText, bool syncTextInputBox) => text = sourceText;
    }
}
