// Stand-in for the part of Unity's API that the scripts call; not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    /// <summary>
    /// Here this is only a null check; Unity also treats a destroyed object as false.
    /// </summary>
    public static implicit operator bool(Object target) => target != null;

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    public static T[] FindObjectsOfType<T>() where T : Object =>
        GameObject.All.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

    /// <summary>
    /// This stub accepts only a GameObject, so a component throws on the cast; Unity keeps a
    /// component's whole object.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
}

public class GameObject : Object
{
    internal static List<GameObject> All = new List<GameObject>();
    internal List<Component> components = new List<Component>();
    internal bool kept;
    public string name, tag;
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        All.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    // For the host: an object by name, inactive ones too.
    public static GameObject FindAny(string name) => All.FirstOrDefault(g => g.name == name);

    /// <summary>
    /// Here only the flag changes; Unity also sends OnEnable or OnDisable to the object's scripts.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        // Awake runs at once, even on an inactive object, and no Start is queued; Unity waits for
        // activation and calls Start before the first Update.
        components.Add(component);
        (component as MonoBehaviour)?.Call("Awake");
        return component;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    public T GetComponentInChildren<T>() where T : Component =>
        GetComponent<T>() ?? All.Where(g => g.transform.parent == transform).Select(g => g.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

    /// <summary>
    /// A method name that no script has is passed over silently here; Unity's default options log
    /// an error.
    /// </summary>
    public void SendMessage(string methodName, object value)
    {
        foreach (var script in components.OfType<MonoBehaviour>())
        {
            script.Call(methodName, value);
        }
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

    public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();

    public bool CompareTag(string tag) => gameObject.tag == tag;
}

public class Transform : Component
{
    public Transform parent;
    public Transform root => parent == null ? this : parent.root;
}

public class Collider : Component
{
}

public class Camera : Component
{
    public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);

    public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Call(methodName));

    public void Invoke(string methodName, float time) => StartCoroutine(Delay(methodName, time));

    IEnumerator Delay(string methodName, float time)
    {
        yield return new WaitForSeconds(time);
        Call(methodName);
    }

    internal object Call(string methodName, params object[] args) =>
        GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
}

public record WaitForSeconds(float seconds);

// The host's frame loop.
public static class Engine
{
    internal static List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new();
    internal static KeyCode[] keysUp = { };

    public static void Frame(float seconds, params KeyCode[] keys)
    {
        keysUp = keys;
        Time.timeSinceLevelLoad += seconds * Time.timeScale;
        foreach (var script in Object.FindObjectsOfType<MonoBehaviour>())
        {
            script.Call("Update");
        }

        foreach (var routine in routines.Where(r => r.at <= Time.timeSinceLevelLoad).ToList())
        {
            routines.Remove(routine);
            Step(routine.owner, routine.routine);
        }

        keysUp = new KeyCode[0];
    }

    // Runs a coroutine to its next yield; a WaitForSeconds waits on scaled time, anything else a frame.
    internal static void Step(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            routines.Add((owner, routine, Time.timeSinceLevelLoad + (routine.Current is WaitForSeconds wait ? wait.seconds : 0f)));
        }
    }
}

public static class Time
{
    public static float timeScale = 1f;
    public static float timeSinceLevelLoad;
}

public static class AudioListener
{
    public static bool pause;
}

public enum KeyCode
{
    Escape,
    L,
    H
}

public static class Input
{
    public static bool GetKeyUp(KeyCode key) => Engine.keysUp.Contains(key);
}

// Kept in PlayerPrefs.txt, so that it outlasts the program as on a phone.
public static class PlayerPrefs
{
    const string path = "PlayerPrefs.txt";
    static Dictionary<string, string> prefs = File.Exists(path)
        ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
        : new Dictionary<string, string>();

    /// <summary>
    /// A stored value that is not a number makes int.Parse throw here; Unity returns the default.
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0) => int.Parse(GetString(key, defaultValue.ToString()));

    public static void SetInt(string key, int value) => SetString(key, value.ToString());

    public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var value) ? value : defaultValue;

    public static void SetString(string key, string value)
    {
        prefs[key] = value;
        Save();
    }

    public static void DeleteAll()
    {
        prefs.Clear();
        Save();
    }

    static void Save() => File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
}

public static class Application
{
    public static event Action quitting;

    /// <summary>
    /// Here only the event fires and the process keeps running; Unity ends the player.
    /// </summary>
    public static void Quit() => quitting?.Invoke();

    public static void OpenURL(string url) => Console.WriteLine("Open " + url);
}

public record struct Color(float r, float g, float b, float a = 1f)
{
    public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
}

public record struct Color32(byte r, byte g, byte b, byte a)
{
    public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
}

public static class Mathf
{
    public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
}

public class SpaceAttribute : Attribute
{
    public SpaceAttribute(float height)
    {
    }
}
