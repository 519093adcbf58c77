/*
 * Builds object trees in code for the host scripts. Root and Child make the objects, Add and
 * AddChild get or add a component and fill it, and Under regroups finished parts. Fill recurses
 * into the components it creates, with the depth Add passes limiting how far.
 */
using System;
using System.Reflection;
using UnityEngine;

// Wires a component's serialized fields as the scene asset would: a null field of a
// GameObject or component type gets a new child object of that name carrying that component.
public static class Wiring
{
    static readonly Assembly game = typeof(IntroLoading).Assembly;

    public static GameObject Root(string name)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        return root;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        T component = go.GetComponent<T>() ?? go.AddComponent<T>();
        Fill(component, 3);
        return component;
    }

    public static T AddChild<T>(GameObject parent, string name) where T : Component
    {
        return Add<T>(Child(parent, name));
    }

    // Puts the parts under the panel that the scripts show and hide them with.
    public static void Under(GameObject panel, params Component[] parts)
    {
        foreach (Component part in parts) part.transform.SetParent(panel.transform, false);
    }

    public static void Fill(Component component, int depth)
    {
        // Walks from the component's own class up through its base classes and stops at the first
        // one outside the game assembly. DeclaredOnly together with this loop reaches each base
        // class's private fields exactly once.
        for (Type type = component.GetType(); type != null && type.Assembly == game; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                // A field already holding a live object is kept; one holding nothing, or a
                // destroyed object, is filled.
                if (field.GetValue(component) is UnityEngine.Object existing && existing != null) continue;
                Type fieldType = field.FieldType;
                if (fieldType == typeof(GameObject))
                    field.SetValue(component, Child(component.gameObject, field.Name));
                else if (typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract && fieldType != typeof(Transform))
                {
                    GameObject child = Child(component.gameObject, field.Name);
                    Component added = child.AddComponent(fieldType);
                    // Add passes 3, so the components made here are filled at depths 2, 1 and 0.
                    // At depth 0 a component's own children are still made but not filled any
                    // further.
                    if (depth > 0 && fieldType.Assembly == game) Fill(added, depth - 1);
                    field.SetValue(component, added);
                }
            }
        }
    }
}
