// Stand-in for the Unity engine (not Unity): the components, UI, navigation and build settings that the
// game's scripts call, written from those callers. Nothing is rendered, animated or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps its parameters by name; a bool is 1 or 0 and a trigger stays 1 once set.
	/// </summary>
	public class Animator : Behaviour
	{
		public readonly Dictionary<string, int> Parameters = new Dictionary<string, int>();
		public bool applyRootMotion = true;
		public void SetBool(string name, bool value) => Parameters[name] = value ? 1 : 0;
		public bool GetBool(string name) => Parameters.TryGetValue(name, out int v) && v != 0;
		public void SetInteger(string name, int value) => Parameters[name] = value;
		public void SetTrigger(string name) => Parameters[name] = 1;
	}

	public class AudioClip : Object { }

	/// <summary>
	/// Keeps what played so that a caller can see it.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public bool isPlaying;
		public readonly List<AudioClip> Played = new List<AudioClip>();
		public void Play() => isPlaying = true;
		public void PlayOneShot(AudioClip clip) => Played.Add(clip);
	}

	public enum ForceMode { Force }

	public class Rigidbody : Component
	{
		public Vector3 velocity;

		// A force acts for one physics step of 0.02 s on a mass of 1.
		public void AddForce(Vector3 force, ForceMode mode) => velocity += force * 0.02f;
		internal override void Move(float dt) => transform.position += velocity * dt;
	}

	public class Collider : Behaviour { }

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class Texture : Object { }
	public class RenderTexture : Texture { }

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Behaviour
	{
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public RenderTexture targetTexture;
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public float fillAmount = 1;
	}

	public class Text : Behaviour
	{
		public string text;
	}
}

namespace UnityEngine.AI
{
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public class NavMeshPath
	{
		public NavMeshPathStatus status;
	}

	public struct NavMeshHit { }

	/// <summary>
	/// There is no navmesh: every path is straight and complete, and the agent walks straight to
	/// its destination.
	/// </summary>
	public class NavMeshAgent : Behaviour
	{
		public float stoppingDistance;
		public float speed = 3.5f;
		Vector3? destination;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			return true;
		}

		public float remainingDistance => destination.HasValue ? Vector3.Distance(destination.Value, transform.position) : 0;

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}

		// It comes to rest inside the stopping distance, as braking does.
		internal override void Move(float dt)
		{
			float left = remainingDistance;
			if(enabled && left > stoppingDistance)
			{
				transform.position += (destination.Value - transform.position) * (Math.Min(speed * dt, left - stoppingDistance / 2) / left);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// The build settings: the code that builds the scene of each build index.
		/// </summary>
		public static readonly Dictionary<int, Action> Build_Settings = new Dictionary<int, Action>();
	}
}
