// Stand-in for the Unity engine, not Unity: only the members that the scripts in src/Scenen/Assets
// call, with a frame loop that a host (example/) drives through SceneManager.build and Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public class Object {
  public string name;
  public static T Instantiate<T>(T original) where T : Component {
    var g = original.gameObject;
    return (T)g.Copy(g.name + "(Clone)").components[g.components.IndexOf(original)];
  }
  /// <summary>
  /// Unlike Unity, which destroys at the end of the frame and then makes the object compare equal
  /// to null, this removes the object and its subtree from GameObject.all at once and leaves it
  /// usable.
  /// </summary>
  public static void Destroy(GameObject g) { g.transform.SetParent(null); g.Leave(); }
  public static void DontDestroyOnLoad(GameObject g) => g.kept = true;
}

public class GameObject : Object {
  public static List<GameObject> all = new();
  public List<Component> components = new();
  public bool activeSelf = true;
  internal bool kept;
  public Transform transform;
  public GameObject(string name) { this.name = name; all.Add(this); transform = AddComponent<RectTransform>(); }
  public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
  public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
  public void SetActive(bool active) => activeSelf = active;
  public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
  public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
  internal GameObject Copy(string name) {
    var g = new GameObject(name) { activeSelf = activeSelf };
    g.components.AddRange(components.Skip(1).Select(c => c.Copy(g)));
    foreach (var c in transform.children) c.gameObject.Copy(c.gameObject.name).transform.SetParent(g.transform);
    return g;
  }
  internal void Leave() { all.Remove(this); transform.children.ForEach(c => c.gameObject.Leave()); }
}

public class Component : Object {
  public GameObject gameObject;
  public Transform transform => gameObject.transform;
  public T GetComponent<T>() => gameObject.GetComponent<T>();
  internal Component Copy(GameObject g) { var c = (Component)MemberwiseClone(); c.gameObject = g; return c; }
}

public class Behaviour : Component { public bool enabled = true; }

public class MonoBehaviour : Behaviour {
  internal bool started;
  public void StartCoroutine(IEnumerator routine) { if (routine.MoveNext()) SceneManagement.SceneManager.routines.Add((this, routine)); }
  /// <summary>
  /// Only non-public Start, Update and Awake methods are found, whereas Unity also calls public
  /// ones.
  /// </summary>
  internal void Message(string m) => GetType().GetMethod(m, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(this, null);
}

public class Transform : Component {
  public Transform parent;
  public List<Transform> children = new();
  public Vector2 localScale = Vector2.one, localPosition;
  /// <summary>
  /// Matches a direct child's name only; Unity also accepts slash-separated paths.
  /// </summary>
  public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
  public void SetParent(Transform p, bool worldPositionStays = true) { parent?.children.Remove(this); parent = p; p?.children.Add(this); }
}

public class RectTransform : Transform {}

public struct Vector2 {
  public float x, y;
  public Vector2(float x, float y) { this.x = x; this.y = y; }
  public static Vector2 one => new(1, 1);
  public static Vector2 operator *(float f, Vector2 v) => new(f * v.x, f * v.y);
}

public struct Color {
  public float r, g, b, a;
  public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public struct Color32 {
  Color color;
  public Color32(byte r, byte g, byte b, byte a) => color = new(r / 255f, g / 255f, b / 255f, a / 255f);
  public static implicit operator Color(Color32 c) => c.color;
}

public struct UnityEvent {
  Action calls;
  public void AddListener(Action call) => calls += call;
  public void Invoke() => calls?.Invoke();
}

public static class Mathf { public static float Clamp01(float v) => Math.Clamp(v, 0, 1); }

public static class Random {
  static System.Random random = new();
  public static int Range(int min, int max) => random.Next(min, max);
}

public static class Time {
  public static float time, deltaTime;
  internal static float levelLoad;
  public static float timeSinceLevelLoad => time - levelLoad;
}

public enum KeyCode { Escape }

public static class Input {
  public static KeyCode? down;
  public static bool GetKeyDown(KeyCode key) => down == key;
}

public static class Application {
  public static bool quitting;
  /// <summary>
  /// Only sets a flag that the host checks, where Unity closes the application.
  /// </summary>
  public static void Quit() => quitting = true;
}

public class WaitForSeconds {
  public float end;
  public WaitForSeconds(float seconds) => end = Time.time + seconds;
}

public static class PlayerPrefs {
  /// <summary>
  /// Values live only in memory for this process, unlike Unity, which stores them persistently.
  /// </summary>
  static Dictionary<string, int> values = new();
  public static int GetInt(string key) => values.GetValueOrDefault(key);
  public static void SetInt(string key, int value) => values[key] = value;
}

public class Sprite : Object {}

public class AudioClip : Object { public float length; }

public class AudioSource : Component {
  public AudioClip clip;
  public bool loop;
  bool on;
  float end;
  public void Play() { on = true; end = Time.time + clip.length; }
  public void Pause() => on = false;
  public bool isPlaying => on && (loop || Time.time < end);
}

public static class Resources {
  static string root = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
  public static T Load<T>(string path) where T : Object => Files<T>(Path.GetDirectoryName(path), Path.GetFileName(path) + ".*").FirstOrDefault();
  public static T[] LoadAll<T>(string path) where T : Object => Files<T>(path, "*");
  static T[] Files<T>(string folder, string pattern) where T : Object =>
    Directory.GetFiles(Path.Combine(root, folder), pattern).Order(StringComparer.Ordinal).Select(f => {
      Object o = typeof(T) == typeof(Sprite) ? new Sprite() : new AudioClip { length = WavSeconds(File.ReadAllBytes(f)) };
      o.name = Path.GetFileNameWithoutExtension(f);
      return (T)o;
    }).ToArray();
  // WAV header: data bytes at 40, bytes per second at 28
  static float WavSeconds(byte[] h) => BitConverter.ToInt32(h, 40) / (float)BitConverter.ToInt32(h, 28);
}
}

namespace UnityEngine.UI {
public class Text : Component { public string text; }
public class Image : Component { public Sprite sprite; public Color color = new(1, 1, 1, 1); }
public class GridLayoutGroup : Component { public Vector2 cellSize; public int constraintCount; }
public class Button : Behaviour {
  public UnityEvent onClick;
  public void Click() { if (enabled && gameObject.activeInHierarchy) onClick.Invoke(); }
}
public class Toggle : Component {
  bool on = true;
  public UnityEvent onValueChanged;
  public bool isOn { get => on; set { if (on != value) { on = value; onValueChanged.Invoke(); } } }
}
}

namespace UnityEngine.SceneManagement {
public static class SceneManager {
  public static Action<string> build;
  public static string scene;
  static string next;
  internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new();
  public static void LoadScene(string name) => next = name;

  static MonoBehaviour[] Live() => GameObject.all.Where(g => g.activeInHierarchy)
    .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
  static void StartAll() { foreach (var b in Live().Where(b => !b.started)) { b.started = true; b.Message("Start"); } }

  // One frame: Start, Update, coroutines; a scene load takes effect at its end.
  public static void Frame(float deltaTime) {
    Time.deltaTime = deltaTime;
    Time.time += deltaTime;
    StartAll();
    foreach (var b in Live()) b.Message("Update");
    foreach (var r in routines.ToArray())
      if (!GameObject.all.Contains(r.owner.gameObject) || !(r.routine.Current is WaitForSeconds w && w.end > Time.time) && !r.routine.MoveNext()) routines.Remove(r);
    if (next == null) return;
    foreach (var g in GameObject.all.ToArray()) if (g.transform.parent == null && !g.kept) Object.Destroy(g);
    scene = next;
    next = null;
    Time.levelLoad = Time.time;
    build(scene);
    // Awake runs only here, for behaviours present right after a scene build; unlike Unity, which
    // calls Awake as soon as a component is added to an active object, later components get only
    // Start.
    foreach (var b in Live().Where(b => !b.started)) b.Message("Awake");
    StartAll();
  }
}
}
