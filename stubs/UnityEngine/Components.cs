// Stand-in for the Unity engine: the built-in components, Time, Input, Debug and the script
// attributes. Nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class Camera : Behaviour
    {
        public float depth;
    }

    public class Canvas : Behaviour
    {
    }

    public struct Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }

    /// <summary>
    /// Holds the parameters set so far, each with the type it was first set as.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly List<AnimatorControllerParameter> known = new List<AnimatorControllerParameter>();
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public AnimatorControllerParameter[] parameters
        {
            get { return known.ToArray(); }
        }

        private void Set(string name, float value, AnimatorControllerParameterType type)
        {
            if (!values.ContainsKey(name)) known.Add(new AnimatorControllerParameter { name = name, type = type });
            values[name] = value;
        }

        private float Get(string name)
        {
            return values.TryGetValue(name, out float value) ? value : 0;
        }

        public void SetBool(string name, bool value) { Set(name, value ? 1 : 0, AnimatorControllerParameterType.Bool); }
        public void SetFloat(string name, float value) { Set(name, value, AnimatorControllerParameterType.Float); }
        public void SetInteger(string name, int value) { Set(name, value, AnimatorControllerParameterType.Int); }
        public bool GetBool(string name) { return Get(name) != 0; }
        public float GetFloat(string name) { return Get(name); }
        public int GetInteger(string name) { return (int)Get(name); }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void DrawRay(Vector3 start, Vector3 direction, Color color)
        {
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return 0.02f; }
        }

        public static float time
        {
            get { return (float)Engine.now; }
        }
    }

    /// <summary>
    /// Answers from the input channel of the player whose script runs; the host sets each channel
    /// before each frame.
    /// </summary>
    public static class Input
    {
        private class State
        {
            public HashSet<string> held = new HashSet<string>();
            public HashSet<string> before = new HashSet<string>();
            public Dictionary<string, float> axes = new Dictionary<string, float>();
        }

        private static readonly Dictionary<int, State> channels = new Dictionary<int, State>();
        internal static int channel;

        private static State Current
        {
            get
            {
                if (!channels.TryGetValue(channel, out State s)) channels[channel] = s = new State();
                return s;
            }
        }

        /// <summary>
        /// Host only: what a channel holds in the coming frame.
        /// </summary>
        public static void Set(int inputChannel, IEnumerable<string> buttons, IDictionary<string, float> axes)
        {
            int previous = channel;
            channel = inputChannel;
            Current.held.UnionWith(buttons);
            foreach (KeyValuePair<string, float> axis in axes) Current.axes[axis.Key] = axis.Value;
            channel = previous;
        }

        internal static void EndFrame()
        {
            foreach (State s in channels.Values)
            {
                s.before = s.held;
                s.held = new HashSet<string>();
                s.axes.Clear();
            }
        }

        internal static void Clear()
        {
            channels.Clear();
        }

        public static float GetAxis(string axisName)
        {
            return Current.axes.TryGetValue(axisName, out float value) ? value : 0;
        }

        public static bool GetButton(string buttonName)
        {
            return Current.held.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return Current.held.Contains(buttonName) && !Current.before.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return !Current.held.Contains(buttonName) && Current.before.Contains(buttonName);
        }
    }
}
