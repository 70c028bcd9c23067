// Stands in for the Unity engine, which can't be had here: objects, components, scripts, the 2D
// transform, vectors and colours.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    public static GameObject Instantiate(GameObject original) => Copy(original, null);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = Copy(original, null);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    // Copies the object with its children, components and their field values.
    static GameObject Copy(GameObject original, Transform parent)
    {
        // The copy keeps the original's name, unlike Unity, whose Instantiate appends "(Clone)".
        var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
        copy.transform.CopyFrom(original.transform, parent);
        foreach (var component in original.components)
        {
            var clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        original.transform.children.ForEach(c => Copy(c.gameObject, copy.transform));
        return copy;
    }

    public static void Destroy(GameObject obj, float t) => Engine.After(t, null, () => Engine.Remove(obj));

    public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
}

public class GameObject : Object
{
    // The loaded scene's objects, in creation order.
    internal static readonly List<GameObject> all = new();
    internal readonly List<Component> components = new();
    internal bool kept;
    public string tag = "Untagged";
    public readonly Transform transform;

    public GameObject(string name)
    {
        this.name = name;
        // The transform is not in the components list, so GetComponent<Transform> gives null here,
        // unlike Unity, where Transform is a component.
        transform = new Transform { gameObject = this };
        all.Add(this);
    }

    public bool activeSelf { get; internal set; } = true;
    internal bool activeInHierarchy => alive && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    internal bool alive => all.Contains(this);

    /// <summary>
    /// This only sets the flag and calls no OnEnable or OnDisable, unlike Unity.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    /// <summary>
    /// Only a whole name matches here, unlike Unity, which also takes a path with slashes.
    /// </summary>
    public static GameObject Find(string name) => all.Find(g => g.name == name && g.activeInHierarchy);

    public static GameObject[] FindGameObjectsWithTag(string tag) => all.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    // The object's own components first, then its children's in order.
    public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

    internal void Send(string message, params object[] args) => components.OfType<MonoBehaviour>().ToList().ForEach(s => s.Send(message, args));
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentsInChildren<T>().FirstOrDefault();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    internal void Send(string message, params object[] args) => GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

    // Runs the routine to its first yield now, then once a frame until it ends.
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            Engine.routines.Add((this, routine));
        }
    }

    public void Invoke(string methodName, float time) => Engine.After(time, this, () => Send(methodName));
}

// A 2D transform: children move, turn and scale with their parent.
public class Transform
{
    public GameObject gameObject { get; internal set; }
    internal readonly List<Transform> children = new();
    public Vector3 localScale = new(1, 1, 1);
    Transform up;
    Vector3 local;
    float angle;

    float Angle => (up == null ? 0 : up.Angle) + angle;

    public Vector3 position { get => up == null ? local : up.ToWorld(local); set => local = up == null ? value : up.ToLocal(value); }
    public Quaternion rotation { get => new() { angle = Angle }; set => angle = value.angle - (up == null ? 0 : up.Angle); }
    public Transform parent { get => up; set => SetParent(value); }

    // Keeps the world position and angle.
    public void SetParent(Transform p)
    {
        var world = position;
        var turned = rotation;
        up?.children.Remove(this);
        CopyFrom(this, p);
        position = world;
        rotation = turned;
    }

    /// <summary>
    /// Only the z part turns here; Unity also turns about x and y.
    /// </summary>
    public void Rotate(Vector3 eulers) => angle += eulers.z;

    internal void CopyFrom(Transform original, Transform p)
    {
        (local, angle, localScale, up) = (original.local, original.angle, original.localScale, p);
        p?.children.Add(this);
    }

    Vector3 ToWorld(Vector3 p)
    {
        var world = local + Turn(new Vector3(p.x * localScale.x, p.y * localScale.y, p.z), angle);
        return up == null ? world : up.ToWorld(world);
    }

    Vector3 ToLocal(Vector3 world)
    {
        var p = Turn((up == null ? world : up.ToLocal(world)) - local, -angle);
        return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z);
    }

    static Vector3 Turn(Vector3 v, float degrees)
    {
        var r = degrees * System.MathF.PI / 180;
        var (cos, sin) = (System.MathF.Cos(r), System.MathF.Sin(r));
        return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
    }
}

public class Camera : Behaviour
{
    public Color backgroundColor;

    // The object tagged MainCamera.
    public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.GetComponent<Camera>();
}

public class SpriteRenderer : Component
{
    public Color color = Color.white;
}

public class Canvas : Behaviour
{
}

// No clips are drawn here, so playing one changes nothing.
public class Animation : Behaviour
{
    public void Play()
    {
    }
}

public class Collider2D : Behaviour
{
}

public class CircleCollider2D : Collider2D
{
    public float radius = 0.5f;
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);

    public static float Distance(Vector3 a, Vector3 b)
    {
        var d = a - b;
        return System.MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
    }

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        var d = target - current;
        var step = System.Math.Min(1, maxDistanceDelta / Distance(current, target));
        return float.IsNaN(step) ? target : current + new Vector3(d.x * step, d.y * step, d.z * step);
    }
}

// Only a turn about z, in degrees: all a 2D scene needs.
public struct Quaternion
{
    internal float angle;
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public static Color black => new(0, 0, 0);
    public static Color white => new(1, 1, 1);
    public static Color red => new(1, 0, 0);

    public static Color Lerp(Color a, Color b, float t)
    {
        t = System.Math.Clamp(t, 0, 1);
        return new(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }

    public static implicit operator Color(Color32 c) => new(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
}

public struct Color32
{
    public byte r, g, b, a;

    public Color32(byte r, byte g, byte b, byte a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
}
