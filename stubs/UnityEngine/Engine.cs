// Stands in for Unity's engine: its clock, its input, and the one driver that the host calls to run a frame.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum KeyCode { Backspace, Return, Space };

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        //Names of the keys and buttons that went down in this frame
        internal static HashSet<string> down = new HashSet<string>();

        public static bool anyKeyDown
        {
            get { return down.Count > 0; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key.ToString());
        }

        public static bool GetButtonDown(string buttonName)
        {
            return down.Contains(buttonName);
        }

        //A key that goes down counts as held for that frame
        public static bool GetButton(string buttonName)
        {
            return down.Contains(buttonName);
        }
    }

    public static class Engine
    {
        //The objects of the loaded scene; a prefab is an asset and is not among them
        public static readonly List<GameObject> scene = new List<GameObject>();
        private static HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        private static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        public static void Clear()
        {
            scene.Clear();
            awoken.Clear();
            started.Clear();
            Time.time = 0;
        }

        //Runs the frame at this time, with the keys and buttons that went down in it and a mouse click, if any
        public static void Frame(float time, IEnumerable<string> down, Vector2? click)
        {
            Time.deltaTime = time - Time.time;
            Time.time = time;
            Input.down = new HashSet<string>(down);

            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject obj in scene.ToArray())
            {
                foreach (Component component in obj.components)
                {
                    if (component is MonoBehaviour)
                        behaviours.Add((MonoBehaviour)component);
                }
            }

            // Awake waits for the next Frame here, where Unity runs it as soon as the object is
            // created.
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (awoken.Add(behaviour))
                    Send(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (started.Add(behaviour))
                    Send(behaviour, "Start");
            }
            if (click != null)
            {
                Input.down.Add("Mouse0");
                Click(click.Value, behaviours);
            }
            // Update reaches disabled behaviours too, unlike Unity, which skips them.
            foreach (MonoBehaviour behaviour in behaviours)
                Send(behaviour, "Update");
        }

        //Sends OnMouseDown to the nearest object under the point that handles it, within half its scale
        private static void Click(Vector2 point, List<MonoBehaviour> behaviours)
        {
            MonoBehaviour nearest = null;
            float nearestDistance = float.MaxValue;
            foreach (MonoBehaviour behaviour in behaviours)
            {
                Transform t = behaviour.transform;
                float dx = Mathf.Abs(t.position.x - point.x);
                float dy = Mathf.Abs(t.position.y - point.y);
                if (Handler(behaviour, "OnMouseDown") != null && dx <= Mathf.Abs(t.localScale.x) / 2 &&
                    dy <= Mathf.Abs(t.localScale.y) / 2 && dx * dx + dy * dy < nearestDistance)
                {
                    nearest = behaviour;
                    nearestDistance = dx * dx + dy * dy;
                }
            }
            if (nearest != null)
                Send(nearest, "OnMouseDown");
        }

        private static MethodInfo Handler(MonoBehaviour behaviour, string message)
        {
            return behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        private static void Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo handler = Handler(behaviour, message);
            if (handler != null)
                handler.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
