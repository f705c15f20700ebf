// Stands in for Unity's UI: text, images and buttons keep their state for the host to print.
// Unity is the host engine and is not rebuilt here; see README.md.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    /// <summary>host/ sends a click to the button's handler only while it is interactable.</summary>
    public class Button : MonoBehaviour
    {
        public Image image;
        public bool interactable = true;
    }
}
