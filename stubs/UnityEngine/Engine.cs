// Stands in for the Unity engine: only the members that the game's scripts and the host call.
// Nothing is drawn or heard; the host runs the frames and gives the input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StbImageWriteSharp;

#pragma warning disable CS0660, CS0661
namespace UnityEngine;

public class Object
{
  internal static readonly List<GameObject> all = new();
  internal bool destroyed;
  public string name;

  // A destroyed object counts as null.
  public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
  public static bool operator !=(Object a, Object b) => !(a == b);
  public static implicit operator bool(Object o) => o != null;
  public static T[] FindObjectsOfType<T>() where T : Object => all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

  /// <summary>
  /// Destruction happens at once in this stub, unlike Unity, which waits until the end of the
  /// current frame.
  /// </summary>
  public static void Destroy(Object o)
  {
    o.destroyed = true;
    if (o is not GameObject g) return;
    g.transform.parent?.children.Remove(g.transform);
    all.Remove(g);
    g.components.ForEach(c => c.destroyed = true);
    g.transform.children.ToList().ForEach(t => Destroy(t.gameObject));
  }

  public static T Instantiate<T>(T original) where T : Object
  {
    // The copy is always made active here, while Unity keeps the original's active state. Its
    // fields are shallow copies, so references still point at the original's children, unlike
    // Unity, which remaps them to the copy.
    var g = Clone(original as GameObject, null);
    g.SetActive(true);
    MonoBehaviour.Wake();
    return g as T;
  }

  static GameObject Clone(GameObject o, Transform parent)
  {
    var g = (GameObject)o.MemberwiseClone();
    g.components = new();
    all.Add(g);
    foreach (var c in o.components)
    {
      var k = (Component)c.MemberwiseClone();
      g.components.Add(k);
      k.gameObject = g;
      if (k is Transform t) { g.transform = t; t.children = new(); t.parent = parent; parent?.children.Add(t); }
    }
    o.transform.children.ForEach(t => Clone(t.gameObject, g.transform));
    return g;
  }
}

public class GameObject : Object
{
  internal List<Component> components = new();
  bool active = true;
  public Transform transform;
  public GameObject(string name) { this.name = name; AddComponent<Transform>(); all.Add(this); }
  public void SetActive(bool value) => active = value;
  public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
  public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

  public T AddComponent<T>() where T : Component, new()
  {
    var c = new T { gameObject = this };
    if (c is Transform t) { components.Remove(transform); transform = t; }
    components.Add(c);
    return c;
  }
}

public class Component : Object
{
  public GameObject gameObject { get; internal set; }
  public Transform transform => gameObject.transform;
  public T GetComponent<T>() => gameObject.GetComponent<T>();

  public T GetComponentInParent<T>()
  {
    for (var t = transform; t is not null; t = t.parent) if (t.GetComponent<T>() is T c) return c;
    return default;
  }
}

public class Transform : Component
{
  internal List<Transform> children = new();
  Vector3 local;
  public Vector3 localScale = Vector3.one;
  public Transform parent { get; internal set; }
  Vector3 origin => parent is null ? Vector3.zero : parent.position;
  /// <summary>
  /// The world position ignores the parent's scale and rotation, unlike Unity.
  /// </summary>
  public Vector3 position { get => origin + local; set => local = value - origin; }
  /// <summary>
  /// The local offset is kept, so the world position moves with the new parent. Unity's SetParent
  /// keeps the world position by default.
  /// </summary>
  public void SetParent(Transform p) { parent?.children.Remove(this); parent = p; p?.children.Add(this); }
  /// <summary>
  /// Only direct children are matched by exact name here. Unity's Find also accepts paths with "/".
  /// </summary>
  public Transform Find(string n) => children.Find(c => c.gameObject.name == n);
  public void Translate(Vector3 v) => local += v;
}

public class RectTransform : Transform { public Vector2 sizeDelta; }
public class Behaviour : Component { public bool enabled = true; }

public class MonoBehaviour : Behaviour
{
  static readonly List<(MonoBehaviour owner, IEnumerator routine, int due)> routines = new();
  bool awake, started;
  bool live => !destroyed && enabled && gameObject.activeInHierarchy;
  public void StartCoroutine(IEnumerator routine) => Step(routine);

  void Step(IEnumerator routine)
  {
    if (routine.MoveNext()) routines.Add((this, routine, Time.frame + (routine.Current is WaitForSeconds w ? (int)Math.Round(w.seconds * 60) : 0)));
  }

  static void Run(string method, Func<MonoBehaviour, bool> due)
  {
    // Only non-public Awake, Start and Update methods are found. Unity also calls public ones.
    foreach (var b in FindObjectsOfType<MonoBehaviour>())
      if (b.live && due(b)) b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(b, null);
  }

  internal static void Wake() => Run("Awake", b => !b.awake && (b.awake = true));

  public static void RunFrame()
  {
    Wake();
    Run("Start", b => !b.started && (b.started = true));
    Run("Update", b => true);
    routines.RemoveAll(r => r.owner.destroyed);
    foreach (var r in routines.ToArray())
      if (r.due <= Time.frame && r.owner.live) { routines.Remove(r); r.owner.Step(r.routine); }
    Time.frame++;
    Input.Clear();
  }
}

public record struct Vector2(float x, float y)
{
  public static readonly Vector2 right = new(1, 0), left = new(-1, 0), up = new(0, 1);
  public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
  public static Vector2 operator *(Vector2 a, float k) => new(a.x * k, a.y * k);
}

public record struct Vector3(float x, float y, float z)
{
  public Vector3(float x, float y) : this(x, y, 0) { }
  public static readonly Vector3 zero = new(0, 0), one = new(1, 1, 1), up = new(0, 1), down = new(0, -1), right = new(1, 0), left = new(-1, 0);
  public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
  public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
  public static Vector3 operator *(Vector3 a, float k) => new(a.x * k, a.y * k, a.z * k);
  public static Vector3 operator /(Vector3 a, float k) => a * (1 / k);
  public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
}

public record struct Color(float r, float g, float b, float a)
{
  /// <summary>
  /// Unity's yellow is (1, 0.92, 0.016, 1), not pure yellow.
  /// </summary>
  public static readonly Color yellow = new(1, 1, 0, 1), grey = new(0.5f, 0.5f, 0.5f, 1);
}

public record struct Rect(float x, float y, float width, float height);
public class Sprite : Object { }
public class AudioClip : Object { }
public class SpriteRenderer : Component { public Vector2 size; }
public class TextMesh : Component { public string text; }

// No state machine runs: a trigger is a bool that stays set.
public class Animator : Behaviour
{
  public readonly List<string> parameters = new();
  public void SetBool(string n, bool value) { parameters.Remove(n); if (value) parameters.Add(n); }
  public bool GetBool(string n) => parameters.Contains(n);
  public void SetTrigger(string n) => SetBool(n, true);
}

public class AudioSource : Behaviour
{
  public AudioClip clip;
  public bool isPlaying { get; private set; }
  public void Play() => isPlaying = true;
  public void Stop() => isPlaying = false;
}

public class Camera : Behaviour
{
  public float orthographicSize = 5;
  public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();
  public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f) * (2 * orthographicSize / Screen.height);
}

public static class Random
{
  static readonly System.Random source = new();
  public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
}

public static class Time
{
  internal static int frame;
  /// <summary>
  /// A frame here always lasts 1/60 s, and the screen is always 1080 by 1920.
  /// </summary>
  public static float deltaTime => 1 / 60f;
}

public static class Screen { public static int width => 1080; public static int height => 1920; }

public enum KeyCode { Escape }

// A finger is down only in its first frame.
public static class Input
{
  static bool back, held, pressed;
  public static Vector3 mousePosition { get; private set; }
  /// <summary>
  /// The key argument is ignored, so any key asked for reports the back press. GetMouseButton
  /// likewise ignores which button is asked for.
  /// </summary>
  public static bool GetKeyDown(KeyCode key) => back;
  public static bool GetMouseButton(int button) => held;
  public static bool GetMouseButtonDown(int button) => pressed;
  public static void PressBack() => back = true;
  public static void SetFinger(bool down, Vector3 at) { pressed = down && !held; held = down; mousePosition = at; }
  internal static void Clear() => back = pressed = false;
}

public class WaitForSeconds { internal readonly float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }
public class WaitForEndOfFrame { }
public class SerializeField : Attribute { }
public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

public static class Application
{
  public static event Action quitting;
  public static void Quit() => quitting?.Invoke();
  public static bool isEditor => false;
  public static string persistentDataPath { get; set; } = "";
  public static string identifier { get; set; } = "";
}

// Kept as key=value lines in a file under persistentDataPath.
public static class PlayerPrefs
{
  static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
  static Dictionary<string, string> Read() => File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new();
  public static bool HasKey(string key) => Read().ContainsKey(key);
  public static string GetString(string key) => Read().GetValueOrDefault(key, "");
  public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key), out var v) ? v : defaultValue;
  public static void SetInt(string key, int value) => SetString(key, value.ToString());

  public static void SetString(string key, string value)
  {
    var d = Read();
    d[key] = value;
    File.WriteAllLines(file, d.Select(p => p.Key + "=" + p.Value));
  }
}

public enum TextureFormat { RGB24 }

public class Texture2D : Object
{
  readonly int width, height;
  public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
  /// <summary>
  /// Nothing is read from the screen here, so the PNG below is always a black image.
  /// </summary>
  public void ReadPixels(Rect source, int x, int y) { }
  public void Apply() { }

  public byte[] EncodeToPNG()
  {
    var png = new MemoryStream();
    new ImageWriter().WritePng(new byte[width * height * 3], width, height, ColorComponents.RedGreenBlue, png);
    return png.ToArray();
  }
}
