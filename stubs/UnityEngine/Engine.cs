// Stand-in for the Unity engine: the frame loop, script messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the engine: one call runs one frame of fixed length.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int invokeCount;

        public static int frameCount { get; private set; }

        internal static double now
        {
            get { return frameCount * (double)Time.deltaTime; }
        }

        /// <summary>
        /// Empties the world, as a fresh process has it.
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject go in roots.ToList()) DestroyNow(go);
            roots.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            frameCount = 0;
            Physics.Clear();
            Input.Clear();
            Networking.NetworkServer.Clear();
            SceneManagement.SceneManager.Clear();
        }

        public static void RunFrame()
        {
            frameCount++;
            List<MonoBehaviour> scripts = Scripts();
            foreach (MonoBehaviour b in scripts.Where(s => !s.started))
            {
                if (!b.enabled || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Send(b, "Start");
            }
            Call(scripts, "FixedUpdate");
            Physics.Step();
            Call(scripts, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (frameCount > c.waitFrame && now >= c.resumeAt - 1e-6) Step(c);
            }
            foreach (PendingInvoke i in invokes.Where(i => now >= i.due - 1e-6).OrderBy(i => i.due).ThenBy(i => i.order).ToList())
            {
                if (invokes.Remove(i)) Send(i.owner, i.method);
            }
            foreach (Object o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
            Input.EndFrame();
        }

        private static void Call(List<MonoBehaviour> scripts, string message)
        {
            foreach (MonoBehaviour b in scripts)
            {
                if (b.started && b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) Send(b, message);
            }
        }

        private static List<MonoBehaviour> Scripts()
        {
            return LiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>
        /// Every live object, roots in order, each followed by its children.
        /// </summary>
        internal static IEnumerable<GameObject> LiveObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots.ToList()) Walk(root.transform, all);
            return all;
        }

        private static void Walk(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            foreach (Transform child in t.children) Walk(child, all);
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour b && c.gameObject.live && c.gameObject.activeInHierarchy) Send(b, "Awake");
        }

        private static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
            }
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>
        /// Calls a script's message by name, as Unity finds it, with the input of its player.
        /// </summary>
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = Find(b.GetType(), message);
            if (m != null) Run(b, () => m.Invoke(b, m.GetParameters().Length == 0 ? null : args));
        }

        internal static void Step(Coroutine c)
        {
            bool running = false;
            Run(c.owner, () => running = c.routine.MoveNext());
            if (!running)
            {
                coroutines.Remove(c);
                return;
            }
            c.waitFrame = frameCount;
            c.resumeAt = c.routine.Current is WaitForSeconds w ? now + w.seconds : 0;
        }

        private static void Run(MonoBehaviour b, Action action)
        {
            int previous = Input.channel;
            Networking.NetworkIdentity identity = b.transform.root.GetComponent<Networking.NetworkIdentity>();
            Input.channel = identity != null && identity.isLocalPlayer ? identity.inputChannel : 0;
            try
            {
                action();
            }
            catch (Exception e)
            {
                // As in Unity, a failing script is reported and the frame goes on.
                Console.WriteLine((e as TargetInvocationException)?.InnerException ?? e);
            }
            finally
            {
                Input.channel = previous;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new PendingInvoke { owner = owner, method = method, due = now + delay, order = ++invokeCount });
        }

        /// <summary>
        /// Destroys at once: at the end of a frame, and for a scene load.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                Forget(c);
                return;
            }
            GameObject go = (GameObject)o;
            Transform t = go.transform;
            if (t.parent != null) t.parent.children.Remove(t);
            else roots.Remove(go);
            MarkDestroyed(go);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) Forget(c);
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        private static void Forget(Component c)
        {
            if (c is MonoBehaviour b) Send(b, "OnDestroy");
            c.destroyed = true;
            coroutines.RemoveAll(r => r.owner == c);
            invokes.RemoveAll(i => i.owner == c);
        }
    }

    internal class PendingInvoke
    {
        public MonoBehaviour owner;
        public string method;
        public double due;
        public int order;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int waitFrame;
        internal double resumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.RemoveAll(c => c.owner == this);
        }

        public void Invoke(string methodName, float time)
        {
            if (!destroyed) Engine.AddInvoke(this, methodName, time);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
