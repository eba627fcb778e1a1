// Helpers the scene builders share: they lay out objects, components and inspector fields in code,
// as the Unity editor would have saved them in a scene.
using System;
using System.Reflection;
using UnityEngine;

static class SceneKit {
    // A new GameObject under parent (null: a root), active or not in its own right.
    public static GameObject obj(string name, GameObject parent = null, bool active = true) {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    // A new GameObject under parent carrying a component T.
    public static T child<T>(string name, GameObject parent = null, bool active = true) where T : Component {
        return obj(name, parent, active).AddComponent<T>();
    }

    // Sets a field, public or private, as the inspector does.
    public static void set(object target, string field, object value) {
        var type = target.GetType();
        FieldInfo info = null;
        for (; info == null && type != null; type = type.BaseType) {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        }
        if (info == null) throw new MissingFieldException(target.GetType().Name, field);
        info.SetValue(target, value);
    }
}
