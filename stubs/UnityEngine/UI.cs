// Stand-in for the Unity engine's UI (UnityEngine.UI): the UI components hold what is set on them;
// nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}
