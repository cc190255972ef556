// Stand-in for Unity's MonoBehaviour (engine): not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        [NonSerialized]
        private bool awake;
        [NonSerialized]
        internal bool started;
        // OnEnable has been called, and OnDisable not since.
        [NonSerialized]
        internal bool running;

        /// <summary>
        /// Starts even on an inactive GameObject, where Unity logs an error and runs nothing; as in
        /// Unity, the body runs to its first yield at once.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            coroutine.Resume();
            StandIn.coroutines.Add(coroutine);
            return coroutine;
        }

        internal void Refresh()
        {
            if (StandIn.hold > 0 || gameObject.asset || destroyed)
            {
                return;
            }
            if (!awake && gameObject.activeInHierarchy)
            {
                awake = true;
                Send("Awake");
            }
            bool on = awake && isActiveAndEnabled;
            if (running != on)
            {
                running = on;
                Send(on ? "OnEnable" : "OnDisable");
            }
        }

        internal void Die()
        {
            if (running)
            {
                running = false;
                Send("OnDisable");
            }
            if (awake)
            {
                Send("OnDestroy");
            }
        }

        // A Unity message: a method of that name, public or not, declared by the script's class or a base class.
        internal void Send(string message, object arg = null)
        {
            Type type = GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == message && m.GetParameters().Length == (arg == null ? 0 : 1));
                }
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(this, arg == null ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }
}
