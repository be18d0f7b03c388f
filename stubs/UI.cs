// Stand-in for Unity's UI and text packages (UnityEngine.UI, TextMesh Pro, RTLTMPro): plain, it lays out,
// draws and shapes nothing.
using UnityEngine;

namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text;

        public RectTransform rectTransform => GetComponent<RectTransform>();

        public void ForceMeshUpdate()
        {
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

namespace RTLTMPro
{
    public class RTLTextMeshPro : TMPro.TextMeshProUGUI
    {
    }
}
