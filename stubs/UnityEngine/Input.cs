// Stand-in for Unity's UnityEngine.Input: the host queues touches and keys, one frame's worth each step.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each BeginFrame takes the next queued frame, or an empty one, and keeps last frame's keys so
    /// down and up can be told apart; only button 0 answers, from touch phases.
    /// </summary>
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        A = 97, B = 98, D = 100, S = 115, W = 119,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private class Frame
        {
            public Touch[] touches = new Touch[0];
            public string[] keys = new string[0];
        }

        private static readonly Queue<Frame> queued = new Queue<Frame>();
        private static Frame current = new Frame();
        private static HashSet<string> held = new HashSet<string>();
        private static HashSet<string> previous = new HashSet<string>();

        /// <summary>Queues one frame of touches (host and tests).</summary>
        public static void QueueTouches(params Touch[] touches)
        {
            queued.Enqueue(new Frame { touches = touches });
        }

        /// <summary>Queues one frame with these keys held (names as Unity's GetKey takes them: "a", "escape", "left").</summary>
        public static void QueueKeys(params string[] keys)
        {
            queued.Enqueue(new Frame { keys = keys });
        }

        public static bool HasQueuedInput
        {
            get { return queued.Count > 0; }
        }

        internal static void Reset()
        {
            queued.Clear();
            current = new Frame();
            held = new HashSet<string>();
            previous = new HashSet<string>();
        }

        internal static void BeginFrame()
        {
            current = queued.Count > 0 ? queued.Dequeue() : new Frame();
            previous = held;
            held = new HashSet<string>(current.keys);
            Touch first = current.touches.FirstOrDefault();
            if (current.touches.Length > 0)
            {
                mousePosition = new Vector3(first.position.x, first.position.y, 0);
            }
        }

        public static int touchCount
        {
            get { return current.touches.Length; }
        }

        public static Touch[] touches
        {
            get { return current.touches.ToArray(); }
        }

        public static Touch GetTouch(int index)
        {
            return current.touches[index];
        }

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && current.touches.Any(t => t.phase == TouchPhase.Began);
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && current.touches.Any(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && current.touches.Any(t => t.phase == TouchPhase.Ended);
        }

        private static string Name(KeyCode key)
        {
            switch (key)
            {
                case KeyCode.UpArrow: return "up";
                case KeyCode.DownArrow: return "down";
                case KeyCode.LeftArrow: return "left";
                case KeyCode.RightArrow: return "right";
                default: return key.ToString().ToLowerInvariant();
            }
        }

        public static bool GetKey(string name)
        {
            // An unknown key name gives false here, unlike Unity, which throws an
            // ArgumentException.
            return held.Contains(name);
        }

        public static bool GetKey(KeyCode key)
        {
            return GetKey(Name(key));
        }

        public static bool GetKeyDown(string name)
        {
            return held.Contains(name) && !previous.Contains(name);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return GetKeyDown(Name(key));
        }

        public static bool GetKeyUp(string name)
        {
            return !held.Contains(name) && previous.Contains(name);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return GetKeyUp(Name(key));
        }

        public static float GetAxis(string axisName)
        {
            // Axes jump straight to -1, 0 or 1 from the arrow keys, with no smoothing and none of
            // the WASD keys that Unity's default axes include, and an unknown axis gives 0 where
            // Unity throws.
            if (axisName == "Horizontal")
            {
                return (held.Contains("right") ? 1f : 0f) - (held.Contains("left") ? 1f : 0f);
            }
            if (axisName == "Vertical")
            {
                return (held.Contains("up") ? 1f : 0f) - (held.Contains("down") ? 1f : 0f);
            }
            return 0f;
        }
    }
}
