// Stand-in for the Unity engine (UnityEngine): input and screen, as the host sets them for the
// current frame (see Host).
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { return Host.mousePosition; }
        }

        public static int touchCount
        {
            get { return Host.touches.Count; }
        }

        public static Touch[] touches
        {
            get { return Host.touches.ToArray(); }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Host.keysDown.Contains(key);
        }

        /// <summary>
        /// Button 0 is the left button, the only one the host presses.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Host.mouseDown;
        }
    }

    public enum KeyCode
    {
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum TouchPhase
    {
        Began,
        Ended
    }

    /// <summary>
    /// The screen's size in pixels; the host may set another.
    /// </summary>
    public static class Screen
    {
        public static int width = 800;
        public static int height = 480;
    }
}
