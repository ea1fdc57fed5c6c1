// Stand-in for the Unity engine, which can't be had here: a plain host, only what the scripts call and
// what the example and tests drive it with. Math as the engine's: +Z forward, +Y up, degrees.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

/// <summary>
/// Only four keys, unlike Unity's long list, so a loop over every KeyCode sets just these.
/// </summary>
public enum KeyCode { A, D, S, W }

public class RangeAttribute : Attribute {
    /// <summary>
    /// The min and max are dropped here. Unity's attribute keeps them as fields for the Inspector
    /// slider.
    /// </summary>
    public RangeAttribute(float min, float max) { }
}

public static class Mathf {
    public const float Deg2Rad = MathF.PI / 180f;
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
}

public struct Vector2 {
    public float x, y;
    public static Vector2 one => new Vector2 { x = 1f, y = 1f };
    public float magnitude => MathF.Sqrt(x * x + y * y);
}

public struct Vector3 {
    public float x, y, z;

    public Vector3(float x, float y, float z) {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
    internal N.Vector3 n => new N.Vector3(x, y, z);

    public static Vector3 zero => new Vector3();
    public static Vector3 up => new Vector3(0f, 1f, 0f);
    public float magnitude => n.Length();
    /// <summary>
    /// A zero vector gives NaN parts here, while Unity returns zero for a vector too short to
    /// normalize.
    /// </summary>
    public Vector3 normalized => new Vector3(N.Vector3.Normalize(n));
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.n + b.n);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.n - b.n);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.n);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.n * d);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion {
    private N.Quaternion q;

    private Quaternion(N.Quaternion q) {
        this.q = q;
    }

    public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

    // Turns about Z, then X, then Y.
    public static Quaternion Euler(Vector3 euler) =>
        new Quaternion(N.Quaternion.CreateFromYawPitchRoll(euler.y * Mathf.Deg2Rad, euler.x * Mathf.Deg2Rad, euler.z * Mathf.Deg2Rad));

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.q, b.q, Mathf.Clamp01(t)));

    // Turns +Z to forward and +Y toward upwards.
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) =>
        new Quaternion(N.Quaternion.CreateFromRotationMatrix(N.Matrix4x4.CreateWorld(N.Vector3.Zero, -forward.n, upwards.n)));

    public static Quaternion Inverse(Quaternion rotation) => new Quaternion(N.Quaternion.Inverse(rotation.q));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
    public static Vector3 operator *(Quaternion rotation, Vector3 point) => new Vector3(N.Vector3.Transform(point.n, rotation.q));
}

public record struct Keyframe(float time, float value);

// Linear between its keys, clamped at the ends.
public class AnimationCurve {
    private readonly Keyframe[] keys;

    public AnimationCurve(params Keyframe[] keys) {
        this.keys = keys;
    }

    public float Evaluate(float time) {
        int i = 1;
        while (i < keys.Length - 1 && time > keys[i].time) {
            i++;
        }
        return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
    }
}

public static class Time {
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
}

public static class Input {
    private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
    private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

    /// <summary>
    /// An axis never set gives 0 here, where Unity throws for a name not set up in its input
    /// manager. A set value comes back as it is, with none of Unity's key smoothing.
    /// </summary>
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
    public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldBefore.Contains(key);

    public static void ResetInputAxes() {
        held.Clear();
        axes.Clear();
    }

    // Stand-in only: holds or lets go of a key, and sets a stick axis.
    public static void SetKey(KeyCode key, bool down) {
        if (down) {
            held.Add(key);
        } else {
            held.Remove(key);
        }
    }

    public static void SetAxis(string axisName, float value) {
        axes[axisName] = value;
    }

    internal static void EndFrame() {
        heldBefore.Clear();
        heldBefore.UnionWith(held);
    }
}

/// <summary>
/// Values live in memory only for the run, unlike Unity, which saves them between runs. Only ints
/// are kept.
/// </summary>
public static class PlayerPrefs {
    private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

    public static bool HasKey(string key) => ints.ContainsKey(key);
    public static int GetInt(string key) => ints.GetValueOrDefault(key);
    public static void SetInt(string key, int value) => ints[key] = value;
    public static void DeleteAll() => ints.Clear();
}

public class GameObject {
    public string name;
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }
    private readonly List<Component> components = new List<Component>();

    public GameObject(string name) {
        this.name = name;
        transform = AddComponent<Transform>();
    }

    /// <summary>
    /// Unity calls Awake before OnEnable on an added behaviour; this stub calls no Awake.
    /// </summary>
    public T AddComponent<T>() where T : Component, new() {
        T component = new T { gameObject = this };
        components.Add(component);
        if (component is MonoBehaviour behaviour) {
            MonoBehaviour.all.Add(behaviour);
            if (activeSelf) {
                behaviour.Call("OnEnable");
            }
        }
        return component;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Only this object's behaviours get OnEnable or OnDisable. Unlike Unity, child objects under
    /// its Transform are not reached.
    /// </summary>
    public void SetActive(bool value) {
        if (value != activeSelf) {
            activeSelf = value;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>()) {
                behaviour.Call(value ? "OnEnable" : "OnDisable");
            }
        }
    }
}

public class Component {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string name => gameObject.name;
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

// A pose relative to its parent; position and rotation are the world pose. No scale.
public class Transform : Component {
    private Transform parentTransform;
    private Vector3 localPosition;
    private Quaternion localRotation = Quaternion.identity;

    // Setting it keeps the world pose.
    public Transform parent {
        get => parentTransform;
        set {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform = value;
            position = worldPosition;
            rotation = worldRotation;
        }
    }

    public Vector3 position {
        get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
        set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
    }

    public Quaternion rotation {
        get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
        set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
    }

    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
}

public class MonoBehaviour : Component {
    internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
    private bool started;

    internal void Call(string method) {
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    // Stand-in only: one frame. Start once, then Update, on each behaviour of an active object in the
    // order added; then the keys roll, so that GetKeyDown and GetKeyUp last one frame.
    public static void PlayFrame(float deltaTime) {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        foreach (MonoBehaviour behaviour in all.ToArray()) {
            if (behaviour.gameObject.activeSelf) {
                if (!behaviour.started) {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
                behaviour.Call("Update");
            }
        }
        Input.EndFrame();
    }
}

public class CharacterController : Component {
    // There is no collision world: the motion is added as it is.
    public void Move(Vector3 motion) {
        transform.position += motion;
    }
}

public class Collider : Component {
    public bool enabled = true;
}

public class AudioSource : Component {
    public float volume = 1f, pitch = 1f;
    public bool isPlaying { get; private set; }

    /// <summary>
    /// isPlaying stays true from here on, unlike Unity, where it turns false when the clip ends.
    /// </summary>
    public void Play() {
        isPlaying = true;
    }
}

// Keeps parameters only: a trigger stays set, as there is no state machine to take it.
public class Animator : Component {
    private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
    private readonly HashSet<string> triggers = new HashSet<string>();

    public float GetFloat(string name) => floats.GetValueOrDefault(name);
    public bool GetBool(string name) => triggers.Contains(name);
    public void SetTrigger(string name) => triggers.Add(name);
    public void SetFloat(string name, float value) => floats[name] = value;

    // Moves deltaTime / dampTime of the way toward value.
    public void SetFloat(string name, float value, float dampTime, float deltaTime) =>
        floats[name] = Mathf.Lerp(GetFloat(name), value, deltaTime / dampTime);
}
