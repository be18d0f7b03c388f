// Stand-in for Unity's engine loop and for the host's hand on it: adding a component calls its Awake and
// OnEnable, Start runs on the next frame (as a coroutine when it returns IEnumerator), and coroutines
// resume frame by frame. The host runs frames for a given time and presses key paths.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<MonoBehaviour> _pendingStarts = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();

        public static void RunFrames(float seconds)
        {
            for (float time = 0f; time < seconds; time += Time.deltaTime)
            {
                Coroutine[] waiting = _coroutines.ToArray();
                MonoBehaviour[] starting = _pendingStarts.ToArray();
                _pendingStarts.Clear();
                foreach (MonoBehaviour behaviour in starting)
                {
                    if (!behaviour.gameObject.destroyed && behaviour.enabled && Call(behaviour, "Start") is IEnumerator routine)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
                foreach (Coroutine coroutine in waiting)
                {
                    coroutine.wait -= Time.deltaTime;
                    if (coroutine.owner.gameObject.destroyed || (coroutine.wait <= 0f && !coroutine.MoveNext()))
                    {
                        _coroutines.Remove(coroutine);
                    }
                }
            }
        }

        // Performs each enabled action bound to the key path, such as <Keyboard>/escape.
        public static void Press(string path)
        {
            InputAction.Press(path);
        }

        internal static void Added(MonoBehaviour behaviour)
        {
            Call(behaviour, "Awake");
            if (!behaviour.gameObject.destroyed)
            {
                Call(behaviour, "OnEnable");
                _pendingStarts.Add(behaviour);
            }
        }

        internal static object Call(Behaviour behaviour, string method)
        {
            return behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, null);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            if (coroutine.MoveNext())
            {
                _coroutines.Add(coroutine);
            }
        }

        private class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float wait;

            // Runs the routine up to its next yield: null resumes on the next frame, WaitForSeconds once
            // that much frame time has passed.
            public bool MoveNext()
            {
                if (!routine.MoveNext())
                {
                    return false;
                }
                wait = routine.Current is WaitForSeconds delay ? delay.seconds : 0f;
                return true;
            }
        }
    }
}
