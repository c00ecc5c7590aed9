// A plain stand-in for the Unity engine, not Unity: input, time, debug and the loop that plays
// frames. The host sets the input through members that only the stand-in has.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition;
        /// <summary>Stand-in only: whether the host holds the left button down.</summary>
        public static bool mouseHeld;
        internal static bool wasHeld;
        internal static readonly HashSet<string> pressed = new HashSet<string>();

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseHeld && !wasHeld;

        public static bool GetKeyDown(string name) => pressed.Contains(name);

        /// <summary>Stand-in only: the key counts as pressed on the next frame.</summary>
        public static void PressKey(string name) => pressed.Add(name);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>Draws nothing: no renderer is rebuilt.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void Break() => PlayerLoop.paused = true;
    }

    /// <summary>Stand-in only: plays frames in Unity's order, and clears the level.</summary>
    public static class PlayerLoop
    {
        /// <summary>Set by Debug.Break; frames do not run until the host clears it.</summary>
        public static bool paused;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        private static GameObject picked;

        public static void Clear()
        {
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            Input.pressed.Clear();
            Input.mouseHeld = Input.wasHeld = paused = false;
            Time.deltaTime = Time.timeSinceLevelLoad = 0;
            picked = null;
        }

        public static void Frame(int count = 1)
        {
            for (int n = 0; n < count && !paused; n++)
            {
                Time.deltaTime = 1f / 60;
                Time.timeSinceLevelLoad += Time.deltaTime;

                foreach (var b in Live(false))
                {
                    b.started = true;
                    b.Call("Start");
                }

                if (Input.GetMouseButtonDown(0))
                {
                    var camera = Camera.main;
                    picked = Physics.Raycast(camera.ScreenToWorldPoint(Input.mousePosition), new Vector3(0, -1, 0), out var hit, float.PositiveInfinity, ~0)
                        ? hit.transform.gameObject : null;
                }
                else if (picked && picked.activeInHierarchy && (Input.mouseHeld || Input.wasHeld))
                {
                    foreach (var b in picked.components.OfType<MonoBehaviour>().ToArray())
                        b.Call(Input.mouseHeld ? "OnMouseDrag" : "OnMouseUp");
                }

                foreach (var b in Live(true))
                    b.Call("Update");

                var due = invokes.Where(i => i.time <= Time.timeSinceLevelLoad && i.behaviour.gameObject.activeInHierarchy).OrderBy(i => i.time).ToList();
                foreach (var i in due)
                {
                    invokes.Remove(i);
                    i.behaviour.Call(i.method);
                }

                foreach (var b in Live(true))
                    b.Call("LateUpdate");

                Input.pressed.Clear();
                Input.wasHeld = Input.mouseHeld;
            }
        }

        private static IEnumerable<MonoBehaviour> Live(bool started) =>
            behaviours.ToArray().Where(b => b.started == started && b.gameObject.activeInHierarchy);
    }
}
