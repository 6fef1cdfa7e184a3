// Stand-in for TextMesh Pro: the text component's settings, drawn by nothing.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions { Center }

    public class TextMeshPro : Component
    {
        public TextAlignmentOptions alignment;
        public float fontSize;
        public string text;
        public Color32 color;
    }
}
