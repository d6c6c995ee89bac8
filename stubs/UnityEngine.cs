// Stand-in for the Unity engine (not Unity): the objects, scripts, time, scenes and frame loop that
// the game's scripts call, written from those callers so that they build and run on .NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// A destroyed object compares equal to null and converts to false.
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null && b.destroyed) || (b is null && a.destroyed);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = original.Copy(null);
			copy.name = original.name + "(Clone)";
			copy.transform.rotation = rotation;
			copy.transform.position = position;
			return copy;
		}

		public static void Destroy(Object obj, float t = 0)
		{
			if(t > 0)
			{
				Engine.Add(t, null, () => Destroy(obj));
			}
			else if(obj != null)
			{
				// The object goes at once here, unlike Unity, which destroys it only after the
				// current Update loop.
				obj.Remove();
			}
		}

		internal virtual void Remove() => destroyed = true;
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> All = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;
		public string tag = "Untagged";
		public int layer;
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			All.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => active = value;

		public T AddComponent<T>() where T : Component, new()
		{
			// Awake and OnEnable are never sent in this stub; Unity runs Awake as soon as a script
			// is added to an active object.
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public static GameObject Find(string name) => All.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => All.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

		internal GameObject Copy(Transform parent)
		{
			GameObject g = new GameObject(name) { tag = tag, layer = layer, active = active };
			g.transform.parent = parent;
			g.transform.position = transform.position;
			g.transform.rotation = transform.rotation;
			foreach(Component c in components.Where(c => !(c is Transform)))
			{
				Component k = (Component)c.Copy();
				k.gameObject = g;
				g.components.Add(k);
			}
			foreach(Transform child in transform.children)
			{
				child.gameObject.Copy(g.transform);
			}
			return g;
		}

		internal override void Remove()
		{
			base.Remove();
			components.ForEach(c => c.destroyed = true);
			transform.children.ToList().ForEach(c => c.gameObject.Remove());
			transform.parent = null;
			All.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		internal virtual object Copy() => MemberwiseClone();
		internal virtual void Move(float dt) { }

		internal override void Remove()
		{
			base.Remove();
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled => enabled && !destroyed && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal int generation;

		internal override object Copy()
		{
			MonoBehaviour m = (MonoBehaviour)base.Copy();
			m.started = false;
			return m;
		}

		// Runs the routine at once up to its first yield.
		public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Timer { Owner = this, Routine = routine, Generation = generation });
		public void StopCoroutine(IEnumerator routine) => Engine.Timers.RemoveAll(t => t.Routine == routine);

		// A running routine that calls this ends at its next yield.
		public void StopAllCoroutines()
		{
			generation++;
			Engine.Timers.RemoveAll(t => ReferenceEquals(t.Owner, this) && t.Routine != null);
		}

		public void Invoke(string methodName, float time) => Engine.Add(time, this, () => Send(methodName));
		public static void print(object message) => Console.WriteLine(message);

		// Messages are found by name, private ones included.
		internal void Send(string method, params object[] args)
		{
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class HideInInspector : Attribute { }

	/// <summary>
	/// The frame loop that the engine runs. Frame is the one call that advances the game.
	/// </summary>
	public static class Engine
	{
		internal class Timer
		{
			public double Due;
			public MonoBehaviour Owner;
			public IEnumerator Routine;
			public int Generation;
			public Action Act;
		}

		internal static readonly List<Timer> Timers = new List<Timer>();
		static double Now;

		internal static void Add(float delay, MonoBehaviour owner, Action act) => Timers.Add(new Timer { Due = Now + delay, Owner = owner, Act = act });

		internal static void Step(Timer t)
		{
			if(t.Routine.MoveNext() && t.Generation == t.Owner.generation)
			{
				t.Due = Now + ((t.Routine.Current as WaitForSeconds)?.seconds ?? 0);
				Timers.Add(t);
			}
		}

		/// <summary>
		/// One frame of dt seconds: Start, Update, the due coroutines, Invokes and Destroys (by
		/// scaled time), agents and rigidbodies move, OnTriggerStay for overlapping BoxColliders,
		/// then LateUpdate.
		/// </summary>
		public static void Frame(float dt)
		{
			Time.deltaTime = dt * Time.timeScale;
			Now += Time.deltaTime;
			List<MonoBehaviour> scripts = GameObject.All.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach(MonoBehaviour s in scripts.Where(s => !s.started))
			{
				if(s.isActiveAndEnabled)
				{
					s.started = true;
					s.Send("Start");
				}
			}
			Send_All(scripts, "Update");
			foreach(Timer t in Timers.Where(t => t.Due <= Now + 1e-4).OrderBy(t => t.Due).ToList())
			{
				if(Timers.Remove(t) && !(t.Owner is object && t.Owner.destroyed))
				{
					if(t.Act != null)
					{
						t.Act();
					}
					else
					{
						Step(t);
					}
				}
			}
			List<GameObject> active = GameObject.All.Where(g => g.activeInHierarchy).ToList();
			active.SelectMany(g => g.components).ToList().ForEach(c => c.Move(Time.deltaTime));
			List<BoxCollider> boxes = active.SelectMany(g => g.components.OfType<BoxCollider>()).Where(b => b.enabled).ToList();
			for(int i = 0; i < boxes.Count; i++)
			{
				for(int j = i + 1; j < boxes.Count; j++)
				{
					Vector3 d = boxes[i].transform.position - boxes[j].transform.position, s = (boxes[i].size + boxes[j].size) * 0.5f;
					// Any two enabled overlapping boxes get OnTriggerStay here, unlike Unity,
					// which sends trigger messages only when one collider is a trigger and one of
					// the pair has a Rigidbody.
					if(Math.Abs(d.x) <= s.x && Math.Abs(d.y) <= s.y && Math.Abs(d.z) <= s.z)
					{
						Send_All(boxes[i].gameObject.components.OfType<MonoBehaviour>().ToList(), "OnTriggerStay", boxes[j]);
						Send_All(boxes[j].gameObject.components.OfType<MonoBehaviour>().ToList(), "OnTriggerStay", boxes[i]);
					}
				}
			}
			Send_All(scripts, "LateUpdate");
		}

		static void Send_All(List<MonoBehaviour> scripts, string method, params object[] args)
		{
			foreach(MonoBehaviour s in scripts.Where(s => s.started && s.isActiveAndEnabled))
			{
				s.Send(method, args);
			}
		}
	}

	public class Transform : Component
	{
		Vector3 world_position;
		Transform parent_transform;
		internal readonly List<Transform> children = new List<Transform>();
		public Quaternion rotation;

		// Moving a transform moves its children with it.
		public Vector3 position
		{
			get => world_position;
			set
			{
				children.ForEach(c => c.position += value - world_position);
				world_position = value;
			}
		}

		public Transform parent
		{
			get => parent_transform;
			set
			{
				parent_transform?.children.Remove(this);
				parent_transform = value;
				value?.children.Add(this);
			}
		}

		/// <summary>
		/// Angles come back as they were set, so -20 stays -20, unlike Unity, which returns
		/// eulerAngles between 0 and 360.
		/// </summary>
		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 forward => rotation * new Vector3(0, 0, 1);
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Children keep their rotation here, unlike Unity, where they turn with their parent.
		/// </summary>
		public void Rotate(float x, float y, float z) => rotation = Quaternion.Euler(eulerAngles.x + x, eulerAngles.y + y, eulerAngles.z + z);

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - world_position;
			rotation = Quaternion.Euler((float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg), (float)(Math.Atan2(d.x, d.z) * Mathf.Rad2Deg), 0);
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 zero => new Vector3();
		public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	/// <summary>
	/// A rotation held as its Euler angles, applied in Unity's order: z, then x, then y.
	/// </summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			double x = q.eulerAngles.x / Mathf.Rad2Deg, y = q.eulerAngles.y / Mathf.Rad2Deg, z = q.eulerAngles.z / Mathf.Rad2Deg;
			double a = v.x * Math.Cos(z) - v.y * Math.Sin(z), b = v.x * Math.Sin(z) + v.y * Math.Cos(z);
			double b2 = b * Math.Cos(x) - v.z * Math.Sin(x), c2 = b * Math.Sin(x) + v.z * Math.Cos(x);
			return new Vector3((float)(a * Math.Cos(y) + c2 * Math.Sin(y)), (float)b2, (float)(c2 * Math.Cos(y) - a * Math.Sin(y)));
		}
	}

	public static class Mathf
	{
		public const float Rad2Deg = (float)(180 / Math.PI);
		public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
		public static int Max(int a, int b) => Math.Max(a, b);
	}

	public static class Random
	{
		static readonly System.Random Generator = new System.Random();
		public static int Range(int min, int max) => Generator.Next(min, max);
		public static float Range(float min, float max) => min + (float)Generator.NextDouble() * (max - min);
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
	}

	/// <summary>
	/// Kept in memory for the run.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> Ints = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) => Ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => Ints[key] = value;
	}

	public static class Input
	{
		/// <summary>
		/// The axis values, set by the caller that plays the input.
		/// </summary>
		public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out float v) ? v : 0;
	}

	public struct LayerMask
	{
		static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Enemy" };
		public static int NameToLayer(string layerName) => Array.IndexOf(Names, layerName);
	}

	public static class Application
	{
		public static int loadedLevel;

		/// <summary>
		/// Destroys the loaded scene's objects and builds the scene registered under index.
		/// </summary>
		public static void LoadLevel(int index)
		{
			GameObject.All.ToList().ForEach(g => Object.Destroy(g));
			Engine.Timers.Clear();
			loadedLevel = index;
			if(SceneManager.Build_Settings.TryGetValue(index, out Action build))
			{
				build();
			}
		}
	}
}
