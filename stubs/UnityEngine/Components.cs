// Plain stand-in for the Unity engine: renderers, animation, particles, audio and camera hold the values the game sets
// and reads (nothing is drawn); physics and the nav agent are plain geometry on the simulated clock.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Play always returns true and only records the start time; Unity's Animation.Play returns
	/// false when there is no clip to play.
	/// </summary>
	public class Sprite : Object { }

	public class Material : Object
	{
		public Vector2 mainTextureScale { get; set; }
		public Vector2 mainTextureOffset { get; set; }
	}

	public class Renderer : Behaviour { }
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Sprite sprite { get; set; } }

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];
		Material ownMaterial;
		public Material sharedMaterial { get; set; } = new Material();
		/// <summary>This renderer's own copy of the shared material, made on first use.</summary>
		public Material material { get { if (ownMaterial == null) sharedMaterial = ownMaterial = new Material { mainTextureScale = sharedMaterial.mainTextureScale, mainTextureOffset = sharedMaterial.mainTextureOffset }; return ownMaterial; } }
		public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, value); } }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class Animation : Behaviour
	{
		public List<AnimationClip> clips = new List<AnimationClip>();
		float playedAt = float.NegativeInfinity;
		public AnimationClip clip { get; set; }
		public bool isPlaying { get { return Time.time < playedAt + (clip != null ? clip.length : 0f); } }
		public AnimationClip GetClip(string name) { return clips.FirstOrDefault(c => c.name == name); }
		public bool Play() { playedAt = Time.time; return true; }
		public void Stop() { playedAt = float.NegativeInfinity; }
		public void Rewind() { }
		public void Sample() { }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		/// <summary>
		/// The value is only stored, so nothing changes state; Unity's Animator drives its state
		/// machine with it.
		/// </summary>
		public void SetBool(string name, bool value) { bools[name] = value; }
	}

	public class ParticleSystem : Component
	{
		public float startSpeed, sizeMultiplier;
		public int playCount;
		public void Play() { playCount++; }
		public MainModule main { get { return new MainModule { system = this }; } }
		public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule { system = this }; } }

		public struct MainModule
		{
			internal ParticleSystem system;
			public float startSpeed { get { return system.startSpeed; } set { system.startSpeed = value; } }
		}

		public struct SizeOverLifetimeModule
		{
			internal ParticleSystem system;
			public float xMultiplier { get { return system.sizeMultiplier; } set { system.sizeMultiplier = value; } }
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public static Camera main { get { return Engine.objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c); } }

		/// <summary>A pinhole projection: x, y in pixels of Screen, z the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float focal = Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			float depth = Math.Abs(p.z) < 1e-5f ? 1e-5f : p.z;
			return new Vector3(Screen.width / 2f + p.x / depth * focal, Screen.height / 2f + p.y / depth * focal, p.z);
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public class Collider : Behaviour
	{
		public bool isTrigger;
		internal readonly HashSet<Collider> touching = new HashSet<Collider>();
		internal virtual Vector3 size { get { return Vector3.one; } }
		/// <summary>
		/// Bounds are axis-aligned boxes that ignore rotation, unlike Unity's true collider shapes,
		/// so a sphere acts here as the cube that encloses it.
		/// </summary>
		internal Vector3 min { get { return transform.position - Vector3.Scale(transform.lossyScale, size) / 2f; } }
		internal Vector3 max { get { return transform.position + Vector3.Scale(transform.lossyScale, size) / 2f; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 boxSize = Vector3.one;
		internal override Vector3 size { get { return boxSize; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Vector3 size { get { return Vector3.one * (radius * 2f); } }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		static IEnumerable<Collider> Active() { return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToList(); }

		static Vector3 Closest(Collider c, Vector3 p)
		{
			Vector3 a = c.min, b = c.max;
			return new Vector3(Math.Clamp(p.x, a.x, b.x), Math.Clamp(p.y, a.y, b.y), Math.Clamp(p.z, a.z, b.z));
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Active().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Vector3.Distance(Closest(c, position), position) <= radius).ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = default;
			float best = float.PositiveInfinity;
			Vector3 d = direction.normalized;
			// Triggers are skipped, and a ray that starts inside a box hits it at the origin;
			// Unity by default hits triggers and misses colliders that contain the origin.
			foreach (var c in Active().Where(c => !c.isTrigger))
			{
				float tMin = 0, tMax = float.PositiveInfinity;
				float[] o = { origin.x, origin.y, origin.z }, dir = { d.x, d.y, d.z }, lo = { c.min.x, c.min.y, c.min.z }, hi = { c.max.x, c.max.y, c.max.z };
				bool hit = true;
				for (int i = 0; i < 3 && hit; i++)
				{
					if (Math.Abs(dir[i]) < 1e-6f) { hit = o[i] >= lo[i] && o[i] <= hi[i]; continue; }
					float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
					tMin = Math.Max(tMin, Math.Min(t1, t2));
					tMax = Math.Min(tMax, Math.Max(t1, t2));
					hit = tMin <= tMax;
				}
				if (hit && tMin < best) { best = tMin; hitInfo = new RaycastHit { point = origin + d * tMin, collider = c }; }
			}
			return hitInfo.collider != null;
		}

		/// <summary>Moves nav agents, then calls OnTriggerEnter when a collider comes inside a trigger.</summary>
		internal static void Simulate()
		{
			foreach (var agent in Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<AI.NavMeshAgent>().ToList())
				agent.Move(Time.deltaTime);
			var all = Active().ToList();
			// Any two overlapping colliders fire OnTriggerEnter, with no Rigidbody needed and no
			// OnTriggerStay or OnTriggerExit calls, unlike Unity.
			foreach (var trigger in all.Where(c => c.isTrigger))
			{
				trigger.touching.RemoveWhere(o => !all.Contains(o));
				foreach (var other in all.Where(o => o != trigger))
				{
					bool inside = trigger.min.x <= other.max.x && trigger.max.x >= other.min.x && trigger.min.y <= other.max.y && trigger.max.y >= other.min.y
						&& trigger.min.z <= other.max.z && trigger.max.z >= other.min.z;
					if (!inside) { trigger.touching.Remove(other); continue; }
					if (!trigger.touching.Add(other)) continue;
					foreach (var b in trigger.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, "OnTriggerEnter", other);
					foreach (var b in other.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, "OnTriggerEnter", trigger);
				}
			}
		}
	}
}

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public bool isStopped { get; set; }
		public Vector3 destination { get; set; }

		public bool SetDestination(Vector3 target) { destination = target; return true; }

		internal void Move(float dt)
		{
			if (!enabled || isStopped) return;
			Vector3 before = transform.position;
			// The agent goes straight at full speed and turns at once; Unity's agent follows a
			// NavMesh path, accelerates and turns at angularSpeed.
			transform.position = Vector3.MoveTowards(before, destination, speed * dt);
			Vector3 d = transform.position - before;
			if (d.magnitude > 1e-5f) transform.rotation = Quaternion.LookRotation(d);
		}
	}
}
