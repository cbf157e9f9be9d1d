// A plain stand-in of the Unity engine, which is not rebuilt here: Unity's own names, with only the members
// that the game's scripts and the example call, each doing the plain thing that lets the scripts run. There is
// no physics simulation, rendering, audio or animation playback; Host is the stand-in's own entry for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public class Object
{
	internal bool destroyed;
	public string name;

	// As in Unity, a destroyed object compares equal to null and is false as a bool.
	public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
	public static bool operator !=(Object a, Object b) => !(a == b);
	public static implicit operator bool(Object o) => o != null;

	public static void Destroy(Object o) => Host.doomed.Add(o);

	public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
	{
		var copy = Copy(original);
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		// The copy is always made active here, whereas Unity's Instantiate keeps the original's
		// own active state.
		copy.SetActive(true);
		return copy;
	}

	// A copy with its children and components, built inactive so that they wake once it is whole.
	static GameObject Copy(GameObject original, Transform parent = null)
	{
		var copy = new GameObject(original.name) { tag = original.tag, activeSelf = false };
		copy.transform.SetParent(parent);
		copy.transform.localPosition = original.transform.localPosition;
		copy.transform.localRotation = original.transform.localRotation;
		foreach (var c in original.components.Skip(1))
		{
			// A shallow copy: a field pointing at an object inside the original still points
			// there, whereas Unity's Instantiate remaps such references to the copy's own objects.
			var clone = (Component)c.MemberwiseClone();
			clone.gameObject = copy;
			if (clone is MonoBehaviour m)
				m.awoken = m.started = false;
			copy.components.Add(clone);
		}
		foreach (Transform child in original.transform)
			Copy(child.gameObject, copy.transform).activeSelf = child.gameObject.activeSelf;
		return copy;
	}
}

public class GameObject : Object
{
	internal List<Component> components = new List<Component>();
	/// <summary>
	/// Any string is accepted, whereas Unity throws when the tag is not defined in the project.
	/// </summary>
	public string tag = "Untagged";
	public bool activeSelf { get; internal set; } = true;
	public Transform transform => (Transform)components[0];
	public GameObject gameObject => this;
	public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

	public GameObject(string name = "New Game Object")
	{
		this.name = name;
		components.Add(new Transform { gameObject = this });
		Host.scene.Add(this);
	}

	/// <summary>
	/// No OnDisable is ever sent, neither here nor when enabled turns false, whereas Unity sends it
	/// in both cases.
	/// </summary>
	public void SetActive(bool value)
	{
		bool was = activeInHierarchy;
		activeSelf = value;
		if (!was && activeInHierarchy)
			Activate();
	}

	void Activate()
	{
		foreach (var c in components.ToArray())
			c.Activated();
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf)
				child.gameObject.Activate();
	}

	public Component AddComponent(Type type)
	{
		var c = (Component)Activator.CreateInstance(type);
		c.gameObject = this;
		components.Add(c);
		if (activeInHierarchy)
			c.Activated();
		return c;
	}

	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	public bool CompareTag(string tag) => this.tag == tag;

	public void SendMessage(string method, object value = null)
	{
		// A message no component handles is dropped silently, whereas Unity's SendMessage logs an
		// error by default when there is no receiver.
		foreach (var m in components.OfType<MonoBehaviour>().ToArray())
			Host.Call(m, method, value);
	}

	public static GameObject Find(string name) => Host.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	public static GameObject FindGameObjectWithTag(string tag) => Host.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
}

public class Component : Object
{
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public string tag => gameObject.tag;
	public bool CompareTag(string tag) => gameObject.CompareTag(tag);
	public T GetComponent<T>() => gameObject.GetComponent<T>();
	public void SendMessage(string method, object value = null) => gameObject.SendMessage(method, value);

	public T GetComponentInParent<T>()
	{
		for (var t = transform; t != null; t = t.parent)
			if (t.GetComponent<T>() is T found)
				return found;
		return default;
	}

	// Called when the component's object becomes active in the scene.
	internal virtual void Activated() { }
}

public class Behaviour : Component
{
	bool on = true;
	public bool enabled
	{
		get => on;
		set
		{
			bool was = on;
			on = value;
			if (value && !was && gameObject.activeInHierarchy)
				Enabled();
		}
	}

	internal virtual void Enabled() { }
}

public class MonoBehaviour : Behaviour
{
	internal bool awoken, started;

	internal override void Activated()
	{
		if (!awoken)
		{
			awoken = true;
			Host.Call(this, "Awake");
		}
		if (enabled)
			Enabled();
	}

	internal override void Enabled() => Host.Call(this, "OnEnable");
	public void Invoke(string method, float time) => Host.Run(this, Later(method, time));
	public void StartCoroutine(string method) => Host.Run(this, (IEnumerator)Host.Call(this, method));

	IEnumerator Later(string method, float time)
	{
		yield return new WaitForSeconds(time);
		Host.Call(this, method);
	}
}

public class Transform : Component, IEnumerable
{
	Transform up;
	internal List<Transform> children = new List<Transform>();
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;
	public int childCount => children.Count;
	public Transform GetChild(int index) => children[index];
	public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	public Transform parent => up;

	// Keeps the local position and rotation, as Unity's SetParent(parent, false) does.
	public void SetParent(Transform parent)
	{
		up?.children.Remove(this);
		up = parent;
		parent?.children.Add(this);
	}

	public Vector3 position
	{
		get => up == null ? localPosition : up.position + up.rotation * localPosition;
		set => localPosition = up == null ? value : Quaternion.Inverse(up.rotation) * (value - up.position);
	}

	public Quaternion rotation
	{
		get => up == null ? localRotation : up.rotation * localRotation;
		set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
	}

	public void Rotate(Vector3 eulers, Space space)
	{
		var turn = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
		if (space == Space.Self)
			localRotation = localRotation * turn;
		else
			rotation = turn * rotation;
	}
}

public class Collider : Behaviour { }
public class BoxCollider : Collider { }
public class AudioClip : Object { }
public class Material : Object { }
public class MeshRenderer : Component { public Material material; }
public class Camera : Behaviour { public float fieldOfView = 60f; }

public class Rigidbody : Component
{
	public float mass = 1f, drag, angularDrag = 0.05f;
	public Vector3 velocity, angularVelocity;
	public bool freezeRotation, isKinematic;
	public RigidbodyConstraints constraints;
	public void AddForce(Vector3 force, ForceMode mode) => velocity += mode == ForceMode.VelocityChange ? force : force / mass;
	/// <summary>
	/// Divides by mass, whereas Unity divides torque by the body's inertia tensor.
	/// </summary>
	public void AddTorque(Vector3 torque) => angularVelocity += torque * Time.deltaTime / mass;
}

public class Animator : Behaviour
{
	Dictionary<string, bool> bools = new Dictionary<string, bool>();
	Dictionary<int, float> weights = new Dictionary<int, float>();
	public void SetBool(string name, bool value) => bools[name] = value;
	public bool GetBool(string name) => bools.GetValueOrDefault(name);
	public void SetLayerWeight(int layer, float weight) => weights[layer] = weight;
	public float GetLayerWeight(int layer) => weights.GetValueOrDefault(layer);
}

public class AudioSource : Behaviour
{
	public AudioClip clip;
	public bool playOnAwake = true;
	public AudioRolloffMode rolloffMode;
	public bool isPlaying { get; private set; }
	/// <summary>
	/// isPlaying stays true from then on, whereas Unity's turns false when the clip ends.
	/// </summary>
	public void Play() => isPlaying = true;
}

public class ParticleSystem : Component
{
	public float duration = 1f;
	float began;
	internal override void Activated() => began = Time.time;
	/// <summary>
	/// Alive for exactly duration seconds after the object last became active, whereas Unity's
	/// IsAlive asks whether particles are still living or emitting.
	/// </summary>
	public bool IsAlive(bool withChildren) => Time.time < began + duration
		|| withChildren && transform.Cast<Transform>().Any(t => t.gameObject.activeSelf && t.GetComponent<ParticleSystem>()?.IsAlive(true) == true);
}

public static class Physics
{
	public static Vector3 gravity = new Vector3(0, -9.81f, 0);
	/// <summary>
	/// Empty, whereas Unity stops the two colliders from colliding.
	/// </summary>
	public static void IgnoreCollision(Collider a, Collider b) { }
	public static void IgnoreLayerCollision(int a, int b, bool ignore) { }
}

public struct LayerMask
{
	// The project's layer settings are not here, so every name is unknown: -1, as Unity answers for those.
	public static int NameToLayer(string name) => -1;
}

public static class Time
{
	public static float deltaTime, time, timeScale = 1f;
}

public static class Mathf
{
	public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
}

public struct Vector3
{
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 down => new Vector3(0, -1, 0);
	public static Vector3 left => new Vector3(-1, 0, 0);
	public static Vector3 right => new Vector3(1, 0, 0);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
	public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
}

public struct Quaternion
{
	N.Quaternion q;
	Quaternion(N.Quaternion q) => this.q = q;
	public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
	// Unity turns about z, then x, then y: roll, pitch, yaw.
	public static Quaternion Euler(float x, float y, float z) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));
	public static Quaternion Inverse(Quaternion a) => new Quaternion(N.Quaternion.Inverse(a.q));
	public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0f, 1f)));
	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);

	public static Vector3 operator *(Quaternion a, Vector3 v)
	{
		var r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), a.q);
		return new Vector3(r.X, r.Y, r.Z);
	}
}

public static class PlayerPrefs
{
	/// <summary>
	/// Held in memory for the process only, whereas Unity saves PlayerPrefs to disk between runs.
	/// </summary>
	static Dictionary<string, int> ints = new Dictionary<string, int>();
	public static int GetInt(string key, int defaultValue) => ints.GetValueOrDefault(key, defaultValue);
	public static void SetInt(string key, int value) => ints[key] = value;
}

public class WaitForSeconds
{
	internal float seconds;
	public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public enum Space { World, Self }
public enum ForceMode { Impulse = 1, VelocityChange = 2 }
public enum RigidbodyConstraints { None = 0, FreezePositionZ = 8 }
public enum AudioRolloffMode { Logarithmic, Linear }
public class HideInInspector : Attribute { }
public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

public static class Debug
{
	public static void Log(object message) => Console.WriteLine(message);
}

// The stand-in's own entry for the host, which plays the engine's part: loads a fresh scene and steps frames.
public static class Host
{
	internal static List<GameObject> scene = new List<GameObject>();
	internal static List<Object> doomed = new List<Object>();
	static List<(MonoBehaviour owner, IEnumerator body, float due)> routines = new List<(MonoBehaviour, IEnumerator, float)>();

	// Every object goes; PlayerPrefs, Time, Physics and the scripts' statics stay, as in Unity.
	public static void LoadScene()
	{
		foreach (var g in scene.ToArray())
			Gone(g);
		routines.Clear();
		doomed.Clear();
	}

	public static void Step(float seconds)
	{
		Time.deltaTime = seconds * Time.timeScale;
		Time.time += Time.deltaTime;
		Each("Start", true);
		Each("FixedUpdate");
		Each("Update");
		Each("LateUpdate");
		foreach (var r in routines.ToArray())
		{
			routines.Remove(r);
			// A routine stops only when its owner is destroyed, whereas Unity also stops a
			// StartCoroutine routine when the owner's GameObject is deactivated.
			if (r.owner.destroyed)
				continue;
			if (r.due > Time.time)
				routines.Add(r);
			else
				Run(r.owner, r.body);
		}
		foreach (var o in doomed.ToArray())
		{
			if (o is GameObject g)
			{
				g.transform.SetParent(null);
				Gone(g);
			}
			else if (o is Component c)
			{
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
		}
		doomed.Clear();
	}

	static void Each(string message, bool start = false)
	{
		foreach (var m in scene.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()))
			if (m.enabled && m.gameObject.activeInHierarchy && m.started != start)
			{
				m.started = true;
				Call(m, message);
			}
	}

	static void Gone(GameObject g)
	{
		foreach (Transform child in g.transform)
			Gone(child.gameObject);
		g.destroyed = true;
		g.components.ForEach(c => c.destroyed = true);
		scene.Remove(g);
	}

	// Runs a routine to its next yield; WaitForSeconds and null wait on scaled time.
	internal static void Run(MonoBehaviour owner, IEnumerator body)
	{
		if (body.MoveNext())
			routines.Add((owner, body, Time.time + (body.Current is WaitForSeconds w ? w.seconds : 0)));
	}

	internal static object Call(MonoBehaviour target, string method, object value = null)
	{
		var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		return m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
	}
}
