// Stand-in for Unity's physics and animation, plain: axis-aligned box colliders (rotation and scale
// ignored), rays and lines against them, rigidbodies that fall under gravity and stop on box tops, trigger
// enter / exit, and an Animator whose controller is an ordered list of (int parameter, tag, clip length).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum QueryTriggerInteraction
	{
		UseGlobal, Ignore, Collide
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 Min => transform.position + center - size * 0.5f;
		internal Vector3 Max => transform.position + center + size * 0.5f;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;

		/// <summary>
		/// Mass plays no part in this stub, so every body acts as mass 1 and the change is force
		/// times the engine's frame time, unlike Unity, whose default force mode divides by mass.
		/// </summary>
		public void AddForce(Vector3 force) => velocity += force * Engine.FrameTime;
	}

	public class CharacterJoint : Component
	{
		public bool enablePreprocessing = true;
		public bool enableProjection;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		const int DefaultMask = ~(1 << 2);
		static readonly HashSet<(Collider, BoxCollider)> Touching = new HashSet<(Collider, BoxCollider)>();

		static IEnumerable<BoxCollider> Boxes => Engine.World.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<BoxCollider>().Where(b => b.enabled);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction query)
		{
			hit = default;
			float best = float.MaxValue;
			Vector3 dir = direction.normalized;
			foreach (BoxCollider box in Boxes)
			{
				if ((layerMask & (1 << box.gameObject.layer)) == 0 || (box.isTrigger && query == QueryTriggerInteraction.Ignore))
				{
					continue;
				}
				if (Intersect(origin, dir, box, out float t, out Vector3 normal) && t <= maxDistance && t < best)
				{
					best = t;
					hit = new RaycastHit { point = origin + dir * t, normal = normal, distance = t, collider = box };
				}
			}
			return best < float.MaxValue;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit) => Raycast(start, end - start, out hit, (end - start).magnitude, DefaultMask, QueryTriggerInteraction.UseGlobal);

		// Slab test; a ray that starts inside the box does not hit it.
		static bool Intersect(Vector3 o, Vector3 d, BoxCollider box, out float tEnter, out Vector3 normal)
		{
			Vector3 min = box.Min, max = box.Max;
			tEnter = float.MinValue;
			float tExit = float.MaxValue;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < min[i] || o[i] > max[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2)
				{
					(t1, t2) = (t2, t1);
				}
				if (t1 > tEnter)
				{
					tEnter = t1;
					normal = Vector3.zero;
					normal[i] = d[i] > 0 ? -1 : 1;
				}
				tExit = Math.Min(tExit, t2);
			}
			return tEnter >= 0 && tEnter <= tExit;
		}

		internal static void Step()
		{
			List<BoxCollider> boxes = Boxes.ToList();
			List<Rigidbody> bodies = Engine.World.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody>().ToList();
			foreach (Rigidbody body in bodies)
			{
				if (!body.isKinematic)
				{
					Fall(body, boxes);
				}
			}
			HashSet<(Collider, BoxCollider)> now = new HashSet<(Collider, BoxCollider)>();
			foreach (Rigidbody body in bodies)
			{
				foreach (BoxCollider own in body.GetComponentsInChildren<BoxCollider>().Where(c => c.enabled))
				{
					foreach (BoxCollider trigger in boxes.Where(b => b.isTrigger && b.transform.root != body.transform.root))
					{
						if (Overlap(own, trigger))
						{
							now.Add((own, trigger));
						}
					}
				}
			}
			foreach ((Collider own, BoxCollider trigger) in now.Except(Touching).ToList())
			{
				Send(trigger, "OnTriggerEnter", own);
			}
			foreach ((Collider own, BoxCollider trigger) in Touching.Except(now).ToList())
			{
				if (trigger && own)
				{
					Send(trigger, "OnTriggerExit", own);
				}
			}
			Touching.Clear();
			Touching.UnionWith(now);
		}

		/// <summary>
		/// Only a downward crossing of a box top is stopped, so sideways or upward motion passes
		/// through solid boxes, unlike Unity, which collides in every direction; angularVelocity is
		/// never applied.
		/// </summary>
		static void Fall(Rigidbody body, List<BoxCollider> boxes)
		{
			body.velocity += gravity * Time.deltaTime;
			Vector3 from = body.transform.position;
			Vector3 to = from + body.velocity * Time.deltaTime;
			if (body.velocity.y < 0)
			{
				foreach (BoxCollider box in boxes.Where(b => !b.isTrigger && b.transform.root != body.transform.root))
				{
					Vector3 min = box.Min, max = box.Max;
					if (from.y >= max.y - 1e-4f && to.y < max.y && to.x >= min.x && to.x <= max.x && to.z >= min.z && to.z <= max.z)
					{
						to.y = max.y;
						body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
					}
				}
			}
			body.transform.position = to;
		}

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
			return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
		}

		/// <summary>
		/// Only scripts on the trigger's own object get the message in this stub, unlike Unity,
		/// which also sends it to the other collider's object.
		/// </summary>
		static void Send(BoxCollider trigger, string message, Collider other)
		{
			foreach (MonoBehaviour script in trigger.gameObject.components.OfType<MonoBehaviour>().ToList())
			{
				if (script.enabled)
				{
					Engine.Call(script, message, other);
				}
			}
		}

		internal static void Reset() => Touching.Clear();
	}

	public struct AnimatorStateInfo
	{
		public int fullPathHash;
		public int tagHash;
		public float length;
		public float speed;
		public float normalizedTime;

		public bool IsTag(string tag) => tagHash == Animator.StringToHash(tag);
	}

	public struct AnimatorTransitionInfo
	{
		public int userNameHash;
	}

	public class Animator : Behaviour
	{
		// The scene's plainest controller: the current state is the first listed int parameter that is not
		// 0, named parameter + value and carrying the tag, else the state last played.
		public List<(string parameter, string tag, float length)> States = new List<(string, string, float)>();
		Dictionary<string, float> values = new Dictionary<string, float>();
		string played = "RideForward";
		string current;
		double enteredAt;

		public void SetInteger(string name, int value) => values[name] = value;
		public int GetInteger(string name) => (int)GetFloat(name);
		public void SetFloat(string name, float value) => values[name] = value;
		public float GetFloat(string name) => values.TryGetValue(name, out float v) ? v : 0f;
		public void SetBool(string name, bool value) => values[name] = value ? 1 : 0;
		public bool GetBool(string name) => GetFloat(name) != 0;

		public void Play(string state)
		{
			played = state;
			current = null;
		}

		public static int StringToHash(string name)
		{
			unchecked
			{
				int hash = (int)2166136261;
				foreach (char c in name)
				{
					hash = (hash ^ c) * 16777619;
				}
				return hash;
			}
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			string name = played, tag = "";
			float length = 1f;
			foreach ((string parameter, string stateTag, float clipLength) in States)
			{
				if (GetInteger(parameter) != 0)
				{
					name = parameter + GetInteger(parameter);
					tag = stateTag;
					length = clipLength;
					break;
				}
			}
			if (name != current)
			{
				current = name;
				enteredAt = Engine.now;
			}
			return new AnimatorStateInfo
			{
				fullPathHash = StringToHash("Base Layer." + name),
				tagHash = StringToHash(tag),
				length = length,
				speed = 1f,
				normalizedTime = (float)(Engine.now - enteredAt) / length
			};
		}

		/// <summary>
		/// This stub always reports no transition, with a zero name hash, unlike Unity, which
		/// describes the transition in progress.
		/// </summary>
		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layer) => default;

		internal override Component CloneFor(GameObject owner)
		{
			Animator a = (Animator)base.CloneFor(owner);
			a.values = new Dictionary<string, float>(values);
			return a;
		}
	}
}
