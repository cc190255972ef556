// Stand-in for Unity's Object (engine): not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;

        [NonSerialized]
        private readonly int id = ++lastId;
        [NonSerialized]
        internal bool destroyed;
        private string objectName;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        // As Unity's, read where the game writes an object into a string
        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public int GetInstanceID()
        {
            return id;
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return a ? ReferenceEquals(a, b) : !b;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = Instantiate(original, parent);
            Transform transform = copy is GameObject go ? go.transform : (copy as Component).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        // As Unity's serialization does: the serialized fields are copied into fresh objects (their other fields keep the values
        // of their constructor), references to objects of the copied tree point at the copies, assets stay shared.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject root = original as GameObject ?? (original as Component)?.gameObject;
            if (root == null)
            {
                Object copy = (Object)New(original.GetType());
                CopyFields(original, copy, typeof(Object), map);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            StandIn.Build(() =>
            {
                GameObject clone = Clone(root, map);
                foreach (KeyValuePair<object, object> pair in map)
                {
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, typeof(Component), map);
                    }
                }
                clone.transform.SetParent(parent, false);
                clone.name = root.name + "(Clone)";
            });
            return (T)map[original];
        }

        private static GameObject Clone(GameObject original, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(original.name, (Transform)Activator.CreateInstance(original.transform.GetType()));
            map[original] = clone;
            map[original.transform] = clone.transform;
            clone.activeSelf = original.activeSelf;
            clone.layer = original.layer;
            foreach (Component component in original.components)
            {
                if (component != original.transform)
                {
                    Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                    map[component] = copy;
                    clone.Attach(copy);
                }
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, map).transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        private static void CopyFields(object from, object to, Type stop, Dictionary<object, object> map)
        {
            for (Type type = to.GetType(); type != stop; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialized(field))
                    {
                        field.SetValue(to, Copy(field.GetValue(from), map));
                    }
                }
            }
        }

        private static object Copy(object value, Dictionary<object, object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out object copy) ? copy : o;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Copy(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(list.GetType());
                foreach (object item in list)
                {
                    copy.Add(Copy(item, map));
                }
                return copy;
            }
            if (value == null || !Own(value.GetType()))
            {
                return value;
            }
            object plain = New(value.GetType());
            CopyFields(value, plain, typeof(object), map);
            return plain;
        }

        // Unity's rule: public fields (any field of an engine type) that are not NonSerialized, of a serializable type.
        internal static bool Serialized(FieldInfo field)
        {
            // No SerializeField attribute is looked at, so a private field of the game is never
            // copied by Instantiate, where Unity copies one marked with it.
            return !field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly && (field.IsPublic || field.DeclaringType.Assembly == typeof(Object).Assembly) && Serialized(field.FieldType);
        }

        private static bool Serialized(Type type)
        {
            // Arrays of arrays and lists of lists pass this test, where Unity serializes neither.
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && Serialized(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                return type.GetGenericTypeDefinition() == typeof(List<>) && Serialized(type.GetGenericArguments()[0]);
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || Own(type) || type.Assembly == typeof(Object).Assembly;
        }

        // A [Serializable] class or struct of the game or of the stand-ins, copied field by field.
        internal static bool Own(Type type)
        {
            // A [Serializable] class of the game declared in a namespace does not count, so a
            // field of that type is neither copied by Instantiate nor filled, where Unity
            // serializes it like any other.
            return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && (type.Namespace == null || type.Assembly == typeof(Object).Assembly);
        }

        // Unity's serialization leaves no serialized array, list, string or [Serializable] object of the game null.
        internal static void Fill(object target, int depth)
        {
            // Nesting stops below depth 7, where Unity's serialization limit is ten levels.
            for (Type type = target.GetType(); type.Namespace == null && depth < 7; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    Type t = field.FieldType;
                    if (field.GetValue(target) == null && Serialized(field) && !typeof(Object).IsAssignableFrom(t) && !(t.IsClass && !t.IsArray && t.Assembly == typeof(Object).Assembly))
                    {
                        object value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
                        Fill(value, depth + 1);
                        field.SetValue(target, value);
                    }
                }
            }
        }

        // As Unity's serialization: a class without a constructor taking no argument is made without running one.
        private static object New(Type type)
        {
            return type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
        }

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                StandIn.dying.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // For a child this moves its whole root into the DontDestroyOnLoad scene, where Unity
            // only warns that the call works on root objects.
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.Root.ownScene = SceneManagement.SceneManager.dontDestroyOnLoad;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return StandIn.components.Find(c => type.IsInstanceOfType(c) && c && c.gameObject.activeInHierarchy);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Component c in StandIn.components)
            {
                if (c is T t && c && c.gameObject.activeInHierarchy)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }
    }
}
