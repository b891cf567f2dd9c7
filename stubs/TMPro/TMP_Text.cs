// Stand-in for TextMesh Pro (TMPro): text components that hold their text; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class TextMeshPro : TMP_Text { }
}
