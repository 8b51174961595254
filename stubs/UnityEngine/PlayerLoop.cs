// A stand-in for Unity's player loop: Start, Update and coroutines in Unity's order; not the engine.
// The start and the tests drive it a frame at a time, each frame Time.deltaTime long.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float wait;
            public bool done;
        }

        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private const BindingFlags METHODS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Forgets every behaviour and coroutine, for a new scene.</summary>
        public static void Reset()
        {
            behaviours.Clear();
            routines.Clear();
        }

        internal static void Register(MonoBehaviour b)
        {
            if (b.GetType().GetMethod("Start", METHODS) != null || b.GetType().GetMethod("Update", METHODS) != null)
                behaviours.Add(b);
        }

        /// <summary>One frame: Start on behaviours not yet started, Update on the active ones, then coroutines.</summary>
        public static void Frame()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>(behaviours);
            foreach (MonoBehaviour b in list)
                if (!b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in list)
                if (b.started && b.gameObject.activeInHierarchy)
                    Call(b, "Update");

            foreach (Routine r in new List<Routine>(routines))
            {
                if (r.done)
                    continue;
                if (r.wait > 0)
                {
                    r.wait -= Time.deltaTime;
                    if (r.wait > 0.0001f)
                        continue;
                }
                Step(r);
            }
            routines.RemoveAll(r => r.done);
        }

        /// <summary>Runs the frames of that many seconds.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f; t += Time.deltaTime)
                Frame();
        }

        private static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, METHODS, null, System.Type.EmptyTypes, null);
            if (m != null)
                m.Invoke(b, null);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine();
            r.owner = owner;
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
        }

        /// <summary>Runs a coroutine up to its next yield: a yielded IEnumerator runs to its end first.</summary>
        private static void Step(Routine r)
        {
            while (!r.done)
            {
                if (r.stack.Count == 0)
                {
                    r.done = true;
                    return;
                }
                IEnumerator top = r.stack.Peek();
                if (!top.MoveNext())
                {
                    r.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator)
                {
                    r.stack.Push((IEnumerator)top.Current);
                    continue;
                }
                if (top.Current is WaitForSeconds)
                    r.wait = ((WaitForSeconds)top.Current).seconds;
                return;
            }
        }

        /// <summary>A behaviour's coroutines stop when its object is deactivated.</summary>
        internal static void StopInactive()
        {
            foreach (Routine r in routines)
                if (!r.owner.gameObject.activeInHierarchy)
                    r.done = true;
        }
    }
}
