// Stand-in for Unity's Input, Touch, KeyCode and Event, fed by the headless player.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public Vector2 position, deltaPosition; public TouchPhase phase; }
    public enum KeyCode { None = 0, Escape = 27, Home = 278 }
    public enum EventType { MouseDown = 0, MouseUp = 1, Repaint = 7, Layout = 8 }
    public class Event
    {
        public static Event current;
        public EventType type;
        public int clickCount, button;
        public bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp;
    }

    public static class Input
    {
        static Vector2? touch, nextTouch;
        static KeyCode key, nextKey;
        static int button = -1, nextButton = -1;
        static Vector2 mouse, nextMouse;
        static bool dbl, nextDbl;

        public static void FeedTouch(Vector2 delta) => nextTouch = delta;
        public static void FeedKey(KeyCode k) => nextKey = k;
        public static void FeedMouse(int b, Vector2 delta) { nextButton = b; nextMouse = delta; }
        public static void FeedDoubleClick() => nextDbl = true;

        internal static void BeginFrame()
        {
            touch = nextTouch; key = nextKey; button = nextButton; mouse = nextMouse; dbl = nextDbl;
            nextTouch = null; nextKey = KeyCode.None; nextButton = -1; nextMouse = Vector2.zero; nextDbl = false;
        }
        internal static void EndFrame() { touch = null; key = KeyCode.None; button = -1; mouse = Vector2.zero; dbl = false; }
        internal static void Reset() { EndFrame(); BeginFrame(); EndFrame(); }
        internal static Event GuiEvent() => new Event { type = dbl ? EventType.MouseDown : EventType.Repaint, clickCount = dbl ? 2 : 0 };

        public static int touchCount => touch.HasValue ? 1 : 0;
        /// <summary>
        /// Ignores the index and always reports a Moved touch at the screen centre; Unity returns
        /// the actual touch.
        /// </summary>
        public static Touch GetTouch(int i) => new Touch { phase = TouchPhase.Moved, deltaPosition = touch.Value, position = new Vector2(Screen.width / 2f, Screen.height / 2f) };
        public static bool GetKeyDown(KeyCode k) => k != KeyCode.None && key == k;
        public static bool GetMouseButton(int b) => b == button || b == 0 && dbl;
        public static float GetAxis(string axis) => axis == "Mouse X" ? (touch ?? mouse).x : axis == "Mouse Y" ? (touch ?? mouse).y : 0f; // a touch drives the mouse axes too
    }
}
