// Stand-in only (no Unity counterpart): what Unity's player does around the scripts, run by the host and the tests.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StandIn
    {
        // Every component of a live GameObject, in creation order.
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        internal static readonly List<Object> dying = new List<Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object[]> bundles = new Dictionary<string, Object[]>();
        // While above 0, Awake and OnEnable wait (a scene being built, a tree being copied).
        internal static int hold;
        internal static bool asset;

        // Where Debug writes; the host or a test may replace it.
        public static Action<string> Log = Console.WriteLine;
        // Called in each frame once the animators are updated, where Unity fires the clips' animation events.
        public static Action AnimatorUpdate;
        // Application.Quit was called: the host stops.
        public static bool HasQuit { get; internal set; }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterBundle(string name, params Object[] assets)
        {
            bundles[name] = assets;
        }

        public static GameObject Prefab(Func<GameObject> build)
        {
            bool outer = asset;
            asset = true;
            try
            {
                return build();
            }
            finally
            {
                asset = outer;
            }
        }

        public static void RunFrame()
        {
            Time.Advance();
            // FixedUpdate is sent once per frame whatever fixedDeltaTime is, unlike Unity, which
            // runs it as many times as fixed steps fit into the elapsed time, possibly zero.
            Pass("FixedUpdate");
            Physics.StandInStep();
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.started && behaviour.running)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            Pass("Update");
            Step(false);
            foreach (Component component in components.ToArray())
            {
                if (component && component.gameObject.activeInHierarchy && (!(component is Behaviour behaviour) || behaviour.enabled))
                {
                    component.StandInFrame(Time.deltaTime);
                }
            }
            AnimatorUpdate?.Invoke();
            // As Unity's Destroy: done after the current Update loop, before LateUpdate
            Bury();
            Pass("LateUpdate");
            Step(true);
            foreach (AsyncOperation operation in operations.ToArray())
            {
                operation.Step();
            }
            operations.RemoveAll(operation => operation.isDone);
            Bury();
        }

        private static void Bury()
        {
            while (dying.Count > 0)
            {
                Object dead = dying[0];
                dying.RemoveAt(0);
                Kill(dead);
            }
            components.RemoveAll(component => component.destroyed);
        }

        // Every live object is destroyed, without messages, as when the player stops.
        public static void Reset()
        {
            foreach (Component component in components)
            {
                component.destroyed = true;
                component.gameObject.destroyed = true;
            }
            components.Clear();
            coroutines.Clear();
            operations.Clear();
            dying.Clear();
            hold = 0;
            asset = false;
            HasQuit = false;
            SceneManager.loaded.Clear();
            SceneManager.loaded.Add(SceneManager.active = new Scene(""));
            SceneManager.building = null;
            Time.Reset();
            Screen.SetResolution(1920, 1080, true);
            PlayerPrefs.values = null;
        }

        private static void Pass(string message)
        {
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour.started && behaviour.running)
                {
                    behaviour.Send(message);
                }
            }
        }

        private static void Step(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                coroutine.Step(endOfFrame);
            }
            coroutines.RemoveAll(coroutine => coroutine.done);
        }

        // Runs build with Awake and OnEnable held, then calls them on what it created.
        internal static void Build(Action build)
        {
            int first = components.Count;
            hold++;
            try
            {
                build();
            }
            finally
            {
                hold--;
            }
            if (hold == 0)
            {
                foreach (Component component in components.GetRange(first, components.Count - first))
                {
                    (component as MonoBehaviour)?.Refresh();
                }
            }
        }

        internal static void Kill(Object dead)
        {
            if (!dead || dead is Transform)
            {
                return;
            }
            if (dead is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    Kill(child.gameObject);
                }
                foreach (Component component in go.components.ToArray())
                {
                    (component as MonoBehaviour)?.Die();
                    component.destroyed = true;
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (dead is Component component)
            {
                (component as MonoBehaviour)?.Die();
                component.gameObject.components.Remove(component);
            }
            dead.destroyed = true;
        }
    }
}
