using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// What the Unity inspector holds for a scene, written in code: objects, components and their fields.
// Objects are built under an inactive root and activated at the end, so that Awake sees the fields set.
public static class Build
{
    // Fields whose GameObject holds the rest of the generated fields of the same object (so they hide with it).
    static readonly string[] holders = { "containerMenu", "container", "containerLogIn", "containerInsufficient", "containerInformationLevelUp", "SubMenu_Upgrade", "mainContainer" };

    public static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject Root(string name)
    {
        GameObject go = Obj(name);
        go.SetActive(false);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var tmp = Obj(name, parent).AddComponent<TextMeshProUGUI>();
        tmp.text = text;
        return tmp;
    }

    public static Button Button(string name, Transform parent, Action onClick = null)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        if (onClick != null)
            button.onClick.AddListener(() => onClick());
        return button;
    }

    public static Image Image(string name, Transform parent, string sprite = null)
    {
        var image = Obj(name, parent).AddComponent<Image>();
        if (sprite != null)
            image.sprite = new Sprite { name = sprite };
        return image;
    }

    static bool Missing(object value)
    {
        return value == null || value is Object o && !o;
    }

    static IEnumerable<FieldInfo> Fields(Type type)
    {
        var chain = new List<Type>();
        for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            chain.Insert(0, t);
        return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField), true));
    }

    /// <summary>
    /// Fills the unassigned inspector fields of target: GameObjects, Transforms and components become children
    /// named prefix.field; serializable classes are filled the same way, strings are empty as Unity keeps them.
    /// Lists and prefabs are left to the builder.
    /// </summary>
    public static void Fill(object target, string prefix, Transform parent)
    {
        var fields = Fields(target.GetType()).ToList();
        FieldInfo holder = fields.FirstOrDefault(f => f.FieldType == typeof(GameObject) && holders.Contains(f.Name));
        if (holder != null)
            parent = ((GameObject)Field(target, holder, prefix, parent)).transform;
        FieldInfo scroll = fields.FirstOrDefault(f => f.FieldType == typeof(ScrollRect));
        foreach (FieldInfo f in fields)
        {
            if (f.Name.StartsWith("prefab"))
                continue;
            Transform under = f.Name == "content" && scroll != null ? ((ScrollRect)Field(target, scroll, prefix, parent)).transform : parent;
            Field(target, f, prefix, under);
        }
    }

    static object Field(object target, FieldInfo f, string prefix, Transform parent)
    {
        object value = f.GetValue(target);
        Type type = f.FieldType;
        string name = prefix + "." + f.Name;
        if (type == typeof(GameObject) || type == typeof(Transform) || typeof(Component).IsAssignableFrom(type))
        {
            if (Missing(value) && !f.IsDefined(typeof(HideInInspector), true))
            {
                value = type == typeof(GameObject) ? Obj(name, parent) : type == typeof(Transform) ? Obj(name, parent).transform : (object)Component(type, name, parent);
                f.SetValue(target, value);
            }
        }
        else if (type == typeof(string) && value == null)
        {
            f.SetValue(target, string.Empty);
        }
        else if (type.IsClass && type.IsSerializable && !type.IsArray && !type.IsGenericType && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type))
        {
            if (value == null)
            {
                value = Activator.CreateInstance(type, true);
                f.SetValue(target, value);
            }
            Fill(value, name, parent);
        }
        return value;
    }

    /// <summary>A child object holding a component of the type (a Button gets its Image); the project's own components are filled too.</summary>
    public static Component Component(Type type, string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        if (type == typeof(UnityEngine.UI.Button))
        {
            go.AddComponent<Image>();
            string field = name.Substring(name.LastIndexOf('.') + 1);
            Text(name + ".label", go.transform, field.StartsWith("btn", StringComparison.OrdinalIgnoreCase) ? field.Substring(3).TrimStart('_') : field);
        }
        Component component = go.AddComponent(type);
        if (type.Assembly != typeof(Object).Assembly)
            Fill(component, name, go.transform);
        return component;
    }

    /// <summary>Moves the objects that fields of target hold under parent.</summary>
    public static void Under(object target, Transform parent)
    {
        foreach (FieldInfo f in Fields(target.GetType()))
        {
            object value = f.GetValue(target);
            Transform t = value is GameObject go ? go.transform : value is Component c ? c.transform : null;
            if (t != null && t != parent)
                t.SetParent(parent, false);
        }
    }

    /// <summary>Adds a project component to go and fills its fields, named after the component's type.</summary>
    public static T Script<T>(GameObject go, Transform parent = null) where T : Component
    {
        var component = go.AddComponent<T>();
        Fill(component, typeof(T).Name, parent ?? go.transform);
        return component;
    }
}
