// Stand-in for Unity's GameObject (engine): not the real library.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        // Built by StandIn.Prefab: an asset, never live.
        internal readonly bool asset = StandIn.asset;
        internal Scene ownScene = SceneManager.building ?? SceneManager.active;

        public GameObject(string name = "New Game Object", params Type[] components) : this(name, new Transform())
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            Attach(transform);
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; } = true;
        /// <summary>
        /// Any int is kept, where Unity refuses a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        public GameObject gameObject => this;
        public Scene scene => Root.ownScene;
        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal GameObject Root => transform.parent == null ? this : transform.parent.gameObject.Root;

        public void SetActive(bool value)
        {
            if (activeSelf != value)
            {
                activeSelf = value;
                Refresh();
            }
        }

        // Awake, OnEnable and OnDisable of this GameObject's tree, where its state calls for them.
        internal void Refresh()
        {
            foreach (Component component in components.ToArray())
            {
                (component as MonoBehaviour)?.Refresh();
                (component as Animator)?.StandInRefresh();
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Refresh();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// RequireComponent is not looked at, so none of the components it names is added, as Unity
        /// would add them.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            Fill(component, 0);
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            if (component is Transform t)
            {
                t.TakeOver(transform);
                transform = t;
                components.RemoveAll(c => c is Transform);
                components.Insert(0, t);
            }
            else
            {
                components.Add(component);
            }
            if (!asset)
            {
                StandIn.components.Add(component);
            }
            (component as MonoBehaviour)?.Refresh();
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        // As Unity, without inactive children: the GameObject itself is searched whatever its state.
        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            foreach (Component component in components)
            {
                if (component is T t)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in transform.children)
            {
                if (includeInactive || child.gameObject.activeSelf)
                {
                    child.gameObject.Collect(found, includeInactive);
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T>();
        }

        internal void StandInSend(string message, object arg)
        {
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour.running)
                {
                    behaviour.Send(message, arg);
                }
            }
        }
    }
}
