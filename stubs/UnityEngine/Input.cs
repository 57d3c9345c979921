// Stand-in for Unity's Input: there is no keyboard, mouse or touch screen, so no key, button
// or touch is ever pressed. A touch of the UI (NGUI's UICamera) that lets go reads as the first
// mouse button's release, GetMouseButtonUp(0), during the frame that follows it.
namespace UnityEngine
{
    public static class Input
    {
        static int releaseFrame = -1;

        // The UI's touch let go (between frames): the next frame reads GetMouseButtonUp(0).
        public static void Release() { releaseFrame = Time.frameCount + 1; }

        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static int touchCount { get { return 0; } }

        public static Touch[] touches { get { return new Touch[0]; } }

        public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }

        public static float GetAxis(string axisName) { return 0f; }

        public static bool GetKey(KeyCode key) { return false; }

        public static bool GetKeyDown(KeyCode key) { return false; }

        public static bool GetKeyUp(KeyCode key) { return false; }

        public static bool GetMouseButton(int button) { return false; }

        public static bool GetMouseButtonDown(int button) { return false; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && Time.frameCount == releaseFrame; }
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began = 0, Moved = 1 }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Alpha0 = 48, Alpha6 = 54, Alpha7 = 55, Alpha9 = 57,
        A = 97, D = 100, S = 115, W = 119,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        JoystickButton0 = 330, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334, JoystickButton5 = 335
    }
}
