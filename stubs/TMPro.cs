// Stand-in for TextMesh Pro (TMPro): a UI text whose text and colour are kept, and printed to the
// console when the text changes.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        [SerializeField] string m_text = "";
        public string text
        {
            get => m_text;
            set
            {
                if (m_text != value) Debug.Print($"text: {name}: \"{value}\"");
                m_text = value;
            }
        }
    }
}
