// Stand-in for the Unity engine, which no registry serves here: not Unity, only the members that the scripts in
// src/ call and the few that host/ needs (objects with components, a parent, Instantiate, PlayerPrefs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute {
}

public struct Vector3 {
    public float x, y, z;

    public Vector3(float x, float y, float z) {
        this.x = x;
        this.y = y;
        this.z = z;
    }
}

// rotations are the renderer's: nothing here turns
public struct Quaternion {
    public static readonly Quaternion identity;

    public static Quaternion AngleAxis(float angle, Vector3 axis) {
        return identity;
    }
}

public struct Color {
    public float r, g, b, a;
    public static readonly Color blue = new Color(0, 0, 1, 1), red = new Color(1, 0, 0, 1), green = new Color(0, 1, 0, 1);

    public Color(float r, float g, float b, float a) {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }
}

public struct Rect {
    public float width, height;
}

public class TextAsset {
    public string text;
}

public class GameObject {
    public string name;
    public RectTransform transform;
    public List<Component> components = new List<Component>();
    public List<GameObject> children = new List<GameObject>();

    public GameObject(string name, params Type[] types) {
        this.name = name;
        transform = (RectTransform)AddComponent(typeof(RectTransform));
        foreach (Type type in types) {
            AddComponent(type);
        }
    }

    public Component AddComponent(Type type) {
        Component component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() {
        return components.OfType<T>().FirstOrDefault();
    }

    // the object's own components first, then its children's, depth first
    public IEnumerable<T> GetComponentsInChildren<T>() {
        return components.OfType<T>().Concat(children.SelectMany(child => child.GetComponentsInChildren<T>()));
    }

    public T GetComponentInChildren<T>() {
        return GetComponentsInChildren<T>().FirstOrDefault();
    }

    public GameObject copy() {
        GameObject copied = (GameObject)MemberwiseClone();
        copied.components = components.Select(component => component.copy(copied)).ToList();
        copied.transform = copied.GetComponent<RectTransform>();
        copied.children = children.Select(child => child.copy()).ToList();
        return copied;
    }
}

public class Component {
    public GameObject gameObject;

    public T GetComponent<T>() {
        return gameObject.GetComponent<T>();
    }

    public T GetComponentInChildren<T>() {
        return gameObject.GetComponentInChildren<T>();
    }

    public virtual Component copy(GameObject owner) {
        Component copied = (Component)MemberwiseClone();
        copied.gameObject = owner;
        return copied;
    }
}

public class Transform : Component {
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);

    /// <summary>
    /// Unity moves the object out of its old parent; this stub only adds it to the new parent's
    /// children.
    /// </summary>
    public void SetParent(Transform parent) {
        parent.gameObject.children.Add(gameObject);
    }
}

public class RectTransform : Transform {
    public Rect rect;
}

public class MeshRenderer : Component {
}

public class MonoBehaviour : Component {
    internal bool started;

    /// <summary>
    /// Unity places the copy at position in world space and applies rotation; this stub sets
    /// position as the local position and ignores rotation.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent) {
        GameObject copied = original.copy();
        copied.transform.localPosition = position;
        copied.transform.SetParent(parent);
        return copied;
    }

    // the engine calls Start and Update even where a script declares them private
    internal void call(string method) {
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }
}

public static class Debug {
    public static void Log(object message) {
        Console.Error.WriteLine(message);
    }
}

public static class Application {
    /// <summary>
    /// Unity opens the address in a browser; this stub only prints it to standard output, where a
    /// test captures it.
    /// </summary>
    public static void OpenURL(string url) {
        Console.WriteLine("opening " + url);
    }
}

// kept in a file: read on first use, written on Save
public static class PlayerPrefs {
    private static string path;
    private static Dictionary<string, string> prefs;

    static PlayerPrefs() {
        use("prefs.txt");
    }

    public static void use(string file) {
        path = file;
        prefs = File.Exists(file) ? File.ReadAllLines(file).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => pair[1]) : new Dictionary<string, string>();
    }

    public static bool HasKey(string key) {
        return prefs.ContainsKey(key);
    }

    public static string GetString(string key) {
        return prefs.GetValueOrDefault(key, "");
    }

    public static void SetString(string key, string value) {
        prefs[key] = value;
    }

    public static int GetInt(string key) {
        return int.Parse(prefs.GetValueOrDefault(key, "0"));
    }

    public static void SetInt(string key, int value) {
        SetString(key, value.ToString());
    }

    public static void DeleteKey(string key) {
        prefs.Remove(key);
    }

    public static void Save() {
        File.WriteAllLines(path, prefs.Select(pair => pair.Key + "\t" + pair.Value));
    }
}
