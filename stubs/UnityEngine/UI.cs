// A plain stand-in for Unity's UI and TextMeshPro packages, not the packages: the types the
// scripts hold, and the text that DataCollection writes for the HUD. Nothing is drawn.
namespace UnityEngine.UI
{
    /// <summary>
    /// Empty, unlike Unity's Text, which has a text property.
    /// </summary>
    public class Text : MonoBehaviour
    {
    }

    public class Dropdown : MonoBehaviour
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text { get; set; }
    }
}
