// Stands in for the Unity engine, which can't be had here: the frame loop, scene loads, input and
// time, with what the host (the example, the tests) calls to do the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// Each Frame call plays one Unity frame for the host: it advances time, resumes coroutines, sends
/// Start and Update to active enabled scripts, fires new overlaps and due timers, clears presses,
/// then loads any pending scene.
/// </summary>
public static class Engine
{
    public static readonly Dictionary<string, Action> Scenes = new();
    public static string Scene;
    public static bool Quit;
    internal static readonly HashSet<KeyCode> pressed = new();
    internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new();
    internal static readonly List<(float due, Component owner, Action act)> timers = new();
    internal static string next;
    internal static AsyncOperation loading;
    static (CircleCollider2D, CircleCollider2D)[] contacts = [];
    static float clock;

    public static void Press(KeyCode key) => pressed.Add(key);

    public static void Frame(float seconds)
    {
        Time.deltaTime = seconds;
        Time.timeSinceLevelLoad += seconds;
        clock += seconds;
        foreach (var r in routines.ToArray())
        {
            if (!r.owner.gameObject.alive || !r.routine.MoveNext())
            {
                routines.Remove(r);
            }
        }
        foreach (var script in GameObject.all.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()))
        {
            if (script.gameObject.activeInHierarchy && script.enabled)
            {
                if (!script.started)
                {
                    script.started = true;
                    script.Send("Start");
                }
                script.Send("Update");
            }
        }
        Touch();
        foreach (var t in timers.Where(t => t.due <= clock).ToArray())
        {
            timers.Remove(t);
            if (t.owner == null || t.owner.gameObject.alive)
            {
                t.act();
            }
        }
        pressed.Clear();
        if (loading != null)
        {
            // Unity loads asynchronously over several frames, but here progress is 0.9 after one
            // frame and, with activation allowed, the scene loads in that same frame.
            loading.progress = 0.9f;
            next = loading.allowSceneActivation ? loading.scene : next;
        }
        if (next != null)
        {
            Load(next);
        }
    }

    // Every object but those kept by DontDestroyOnLoad goes, then the scene's builder runs.
    public static void Load(string scene)
    {
        GameObject.all.RemoveAll(g => !g.kept);
        next = null;
        loading = null;
        Scene = scene;
        Time.timeSinceLevelLoad = 0;
        Scenes[scene]();
    }

    // Takes an object and its children out of the scene: Destroy does it, and the host makes prefabs so.
    public static GameObject Remove(GameObject go)
    {
        GameObject.all.Remove(go);
        go.transform.children.ForEach(c => Remove(c.gameObject));
        return go;
    }

    internal static void After(float seconds, Component owner, Action act) => timers.Add((clock + seconds, owner, act));

    // Sends OnTriggerEnter2D(other) to the scripts of a collider that starts to overlap another.
    static void Touch()
    {
        var colliders = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<CircleCollider2D>()).Where(c => c.enabled).ToArray();
        var now = colliders.SelectMany(a => colliders.Where(b => a != b && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius), (a, b) => (a, b)).ToArray();
        foreach (var (a, b) in now.Except(contacts))
        {
            a.gameObject.Send("OnTriggerEnter2D", b);
        }
        contacts = now;
    }
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float timeSinceLevelLoad { get; internal set; }
}

public enum KeyCode
{
    Escape,
    Mouse0
}

public static class Input
{
    public static bool GetKeyDown(KeyCode key) => Engine.pressed.Contains(key);
    public static bool GetMouseButtonDown(int button) => Engine.pressed.Contains(KeyCode.Mouse0 + button);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Application
{
    public static void Quit() => Engine.Quit = true;
}

public class AsyncOperation
{
    internal string scene;
    public float progress { get; internal set; }
    public bool allowSceneActivation = true;
}
