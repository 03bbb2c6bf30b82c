// Stand-in for Unity's UI: Graphic, Text, Image and Mask (UnityEngine.UI), CanvasGroup and TextAnchor (UnityEngine).
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    // Fades the UI below it; with interactable or blocksRaycasts off it also switches off Buttons or pointer hits below it.
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1;
        [SerializeField] bool m_Interactable = true, m_BlocksRaycasts = true;
        public float alpha { get { Check(); return m_Alpha; } set { Check(); m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        public virtual Color color { get { Check(); return m_Color; } set { Check(); m_Color = value; } }
        public virtual Material material { get => m_Material; set => m_Material = value; }
        public bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform { get { Check(); return GetComponent<RectTransform>(); } }
    }

    public class Text : Graphic
    {
        // Metrics of the stand-in font: each character advances half the font size; a line is 1.15 font sizes high.
        const float Advance = .5f, LineHeight = 1.15f;
        static readonly Regex Tags = new Regex("</?(b|i|color|size|material|quad)(=[^>]*)?>");
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        [SerializeField] float m_LineSpacing = 1;
        [SerializeField] bool m_RichText = true;
        [SerializeField] TextAnchor m_Alignment;
        public string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public float lineSpacing { get => m_LineSpacing; set => m_LineSpacing = value; }
        public bool supportRichText { get => m_RichText; set => m_RichText = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }

        // The lines as shown: rich text tags take no room.
        string[] lines => m_Text.Length == 0 ? new string[0] : (m_RichText ? Tags.Replace(m_Text, "") : m_Text).Split('\n');

        public float preferredWidth
        {
            get
            {
                int n = 0;
                foreach (var l in lines) n = Mathf.Max(n, l.Length);
                return n * m_FontSize * Advance;
            }
        }

        public float preferredHeight => lines.Length * m_FontSize * LineHeight * m_LineSpacing;
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get { Check(); return m_FillAmount; } set { Check(); m_FillAmount = Mathf.Clamp01(value); } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Mask : MonoBehaviour
    {
        [SerializeField] bool m_ShowMaskGraphic = true;
        public bool showMaskGraphic { get => m_ShowMaskGraphic; set => m_ShowMaskGraphic = value; }
    }
}
