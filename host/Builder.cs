/*
 * Builds scene objects from the game's classes by reflection, filling each empty serialized
 * reference the way a saved prefab would have it filled. Make creates the object and adds the
 * component. Fill then calls Require, which scans the script's IL for
 * GetComponent<T>/GetComponentInChildren<T> calls made on the script itself and adds those
 * components to its object. Fill next walks the public fields: it links a field to an enclosing
 * component, makes a child object or a data asset for it, or uses a blank placeholder. Serialized
 * fills plain data the same way, and one depth counter, capped at MAX_DEPTH, runs through all of
 * these calls.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.UI;

// Unity's part: builds scene objects and prefabs as the editor would have saved them, from the game's own
// classes. Each serialized reference that is left empty gets an object of its type (a child object for a
// component, a blank placeholder for art); a reference to a type that an enclosing object already has points
// at that object, as a link to a parent in a prefab does.
public static class Builder
{
    /// <summary>
    /// Each nested make, fill or required component adds one level. From this depth on, fields are
    /// left empty, which ends chains such as a serializable class that holds its own type.
    /// </summary>
    private const int MAX_DEPTH = 12;

    public static T Make<T>(string name, Transform parent = null) where T : Component
    {
        return (T)Make(typeof(T), name, parent);
    }

    // A scene object whose optional references stay empty: only what its script asks of its own object.
    public static T Bare<T>(string name, Transform parent = null) where T : Component
    {
        // Only the components the script asks of its own object are added here (Require at depth
        // 0). Fill is never called, so the public fields stay as the script initialises them.
        GameObject go = Child(name, parent);
        T component = go.AddComponent<T>();
        Require(component, 0);
        return component;
    }

    public static Component Make(Type type, string name, Transform parent)
    {
        // A RectTransform is given at creation when the type is UI or the parent already uses one,
        // so UI children keep rect layout under a canvas.
        GameObject go = new GameObject(name, IsUI(type) || parent is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
        go.transform.SetParent(parent, false);
        // A Transform cannot be added with AddComponent; the object already has one, and it is a
        // RectTransform if one was chosen above.
        Component component = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
        Fill(component, 0);
        return component;
    }

    public static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    public static void Fill(Component component, int depth)
    {
        // Required components are added before the fields are filled. A field of one of those
        // types then finds the component on the object itself through Enclosing instead of getting
        // a new child object.
        Require(component, depth);
        Fill(component, component, depth);
    }

    // The fields of a component, or of a [Serializable] object that it holds.
    private static void Fill(object target, Component owner, int depth)
    {
        // Walks from the concrete type up through its base types while they sit in the global
        // namespace, so Unity's own base classes are not touched. DeclaredOnly visits each field
        // once.
        for (Type type = target.GetType(); type != null && type.Namespace == null; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                object value = field.GetValue(target);
                // Fields marked [NonSerialized] are left alone, and so is any field that already
                // holds a live Unity object; Unity's bool conversion on `o` is false for a
                // destroyed one.
                if (field.IsDefined(typeof(NonSerializedAttribute), false) || value is UnityEngine.Object o && o)
                {
                    continue;
                }
                // An existing [Serializable] game object is walked with the same owner, so
                // components it needs are made as children of the owning component.
                if (value != null && field.FieldType.IsClass && field.FieldType.Namespace == null && field.FieldType.IsDefined(typeof(SerializableAttribute), false))
                {
                    if (depth < MAX_DEPTH)
                    {
                        Fill(value, owner, depth + 1);
                    }
                }
                else if (value == null)
                {
                    // The last argument is true only for the component's own fields, not for those
                    // of data it holds.
                    object made = Make(field, owner, depth, target == owner);
                    // A null result (an unknown type, an abstract type with nothing enclosing, or
                    // the depth limit) leaves the field empty.
                    if (made != null)
                    {
                        field.SetValue(target, made);
                    }
                }
            }
        }
    }

    // A link to an enclosing object is made for a script's own fields only, not for those of the data it holds.
    private static object Make(FieldInfo field, Component owner, int depth, bool linked)
    {
        Type type = field.FieldType;
        if (type == typeof(GameObject))
        {
            // A GameObject field gets a child object named after the field.
            return Child(field.Name, owner.transform);
        }
        if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
        {
            // Only game types are searched for up the parents. Unity types such as Collider always
            // get a new child object. For example, a script on a child object with a field of its
            // parent's script type gets the parent's instance.
            Component found = linked && type.Namespace == null ? Enclosing(owner.transform, type) : null;
            // Abstract and interface types cannot be instantiated, so they get the enclosing match
            // or nothing.
            if (found != null || type.IsAbstract || type.IsInterface || depth >= MAX_DEPTH)
            {
                return found;
            }
            GameObject go = new GameObject(field.Name, IsUI(type) || owner.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.transform.SetParent(owner.transform, false);
            // A Transform-typed field gets the new child's own transform.
            Component component = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
            Fill(component, depth + 1);
            return component;
        }
        if (typeof(ScriptableObject).IsAssignableFrom(type) && type.Namespace == null && !type.IsAbstract)
        {
            // The asset's data is given empty arrays, strings and nested objects first. Its
            // component fields are then made under the owner, without parent links.
            object data = Serialized(Activator.CreateInstance(type));
            Fill(data, owner, depth + 1);
            return data;
        }
        // Anything else gets a placeholder from Asset, or null.
        return Asset(type);
    }

    // Data made in code as Unity's serialization leaves it: no array, string or [Serializable] object of the game null,
    // down to MAX_DEPTH for a class that holds its own type.
    public static T Serialized<T>(T data, int depth = 0)
    {
        // An array is kept as it is. Each non-null element is filled at the same depth, and null
        // elements stay null.
        if (data is Array array)
        {
            foreach (object element in array)
            {
                if (element != null)
                {
                    Serialized(element, depth);
                }
            }
            return data;
        }
        // Without DeclaredOnly this also returns public fields inherited from base types.
        foreach (FieldInfo field in data.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type type = field.FieldType;
            if (field.GetValue(data) == null && (type.IsArray || type == typeof(string) || type.Namespace == null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false)))
            {
                // For example, a null int[] becomes int[0], a null string becomes "", and a null
                // [Serializable] game class gets an instance from its parameterless constructor.
                field.SetValue(data, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : type == typeof(string) ? "" : Activator.CreateInstance(type));
            }
            object value = field.GetValue(data);
            // Recursion reaches arrays whose element type is a game type, and game classes that
            // are not Unity objects, so referenced components and assets are not walked.
            if (value != null && depth < MAX_DEPTH && (type.IsArray && type.GetElementType().Namespace == null || type.Namespace == null && type.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(type)))
            {
                Serialized(value, depth + 1);
            }
        }
        return data;
    }

    // What a script asks of its own object (GetComponent<T>, GetComponentInChildren<T>) is on it, as in the
    // prefab the script was made for: the calls are read from the script's code.
    private static void Require(Component component, int depth)
    {
        foreach (Type type in Required(component.GetType()))
        {
            // The search covers the object and all its children, inactive ones included. A type
            // that any of them already has is not added again.
            if (Array.Find(component.GetComponentsInChildren<Component>(true), type.IsInstanceOfType) == null && depth < MAX_DEPTH)
            {
                // Collider and Renderer are abstract, so a BoxCollider and a MeshRenderer are
                // added in their place. Other abstract or interface types are skipped.
                Type concrete = type == typeof(Collider) ? typeof(BoxCollider) : type == typeof(Renderer) ? typeof(MeshRenderer) : type;
                if (!concrete.IsAbstract && !concrete.IsInterface)
                {
                    Component required = component.gameObject.AddComponent(concrete);
                    // The added component is filled in turn, so its own requirements and fields
                    // are met too.
                    Fill(required, depth + 1);
                }
            }
        }
    }

    /// <summary>
    /// Keyed by script type, so each type's IL is scanned only once.
    /// </summary>
    private static readonly Dictionary<Type, List<Type>> required = new Dictionary<Type, List<Type>>();

    private static List<Type> Required(Type type)
    {
        if (!required.TryGetValue(type, out List<Type> types))
        {
            types = new List<Type>();
            for (Type t = type; t != null && t.Namespace == null; t = t.BaseType)
            {
                // Every declared method is scanned, static or instance, of any access.
                foreach (MethodBase method in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A method without a body, such as an abstract or extern one, yields no bytes.
                    byte[] il = method.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
                    // i + 4 must stay in range so the 4-byte token after the opcode byte can be
                    // read.
                    for (int i = 0; i + 4 < il.Length; i++)
                    {
                        if (il[i] == OpCodes.Call.Value || il[i] == OpCodes.Callvirt.Value)
                        {
                            try
                            {
                                // The token is read little-endian and resolved in the script's
                                // module. A matching byte may also sit inside another
                                // instruction's operand; a token that fails to resolve is dropped
                                // by the catch below.
                                MethodBase called = t.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1));
                                if (called.IsGenericMethod && (called.Name == "GetComponent" || called.Name == "GetComponentInChildren") && called.DeclaringType.Namespace == "UnityEngine" && OnItself(t.Module, il, i))
                                {
                                    // For a generic instantiation the resolved method carries its
                                    // type argument, which is the T of GetComponent<T>.
                                    Type wanted = called.GetGenericArguments()[0];
                                    if (typeof(Component).IsAssignableFrom(wanted) && !types.Contains(wanted))
                                    {
                                        types.Add(wanted);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            required[type] = types;
        }
        return types;
    }

    // The call is made on the script itself: this.GetComponent<T>() or this.gameObject/transform.GetComponent<T>().
    private static bool OnItself(Module module, byte[] il, int call)
    {
        // ldarg.0 right before the call means the receiver is `this`, as in GetComponent<T>() with
        // no arguments.
        if (il[call - 1] == OpCodes.Ldarg_0.Value)
        {
            return true;
        }
        // Otherwise the code needs ldarg.0 followed by a 5-byte property call just before this
        // call. For example, this.transform.GetComponent<T>() compiles to ldarg.0, call
        // get_transform, then callvirt GetComponent.
        if (call < 6 || il[call - 6] != OpCodes.Ldarg_0.Value || il[call - 5] != OpCodes.Call.Value && il[call - 5] != OpCodes.Callvirt.Value)
        {
            return false;
        }
        string getter = module.ResolveMethod(BitConverter.ToInt32(il, call - 4)).Name;
        return getter == "get_gameObject" || getter == "get_transform";
    }

    // A blank placeholder for art and data assets.
    public static object Asset(Type type)
    {
        if (type == typeof(Texture) || type == typeof(Texture2D))
        {
            // A 4x4 ARGB32 texture without mipmaps.
            return new Texture2D(4, 4, TextureFormat.ARGB32, false);
        }
        if (type == typeof(AnimationCurve))
        {
            return new AnimationCurve();
        }
        if (type == typeof(TextAsset))
        {
            return new TextAsset("");
        }
        if (type == typeof(Sprite) || type == typeof(Material) || type == typeof(Mesh) || type == typeof(Font))
        {
            return Activator.CreateInstance(type);
        }
        // Other types get nothing, and the field stays empty.
        return null;
    }

    private static Component Enclosing(Transform transform, Type type)
    {
        // The search starts on the object itself, so a component it already has is found before
        // any parent's.
        for (; transform != null; transform = transform.parent)
        {
            Component component = transform.gameObject.GetComponent(type);
            if (component != null)
            {
                return component;
            }
        }
        return null;
    }

    private static bool IsUI(Type type)
    {
        // A game type with public fields counts as UI when any of its fields, or array elements,
        // is a Graphic, a RectTransform or a Canvas.
        return typeof(Graphic).IsAssignableFrom(type) || typeof(RectTransform) == type || typeof(Canvas) == type || (type.Namespace == null && type.GetFields(BindingFlags.Instance | BindingFlags.Public).Length > 0 && UsesUI(type));
    }

    private static bool UsesUI(Type type)
    {
        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type t = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            if (typeof(Graphic).IsAssignableFrom(t) || t == typeof(RectTransform) || t == typeof(Canvas))
            {
                return true;
            }
        }
        return false;
    }
}
