// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform,
// RectTransform): only the members that the game, the host and the tests call. The frame loop lives in
// Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		internal virtual bool IsDestroyed => destroyed;

		public static implicit operator bool(Object o) => !(o is null) && !o.IsDestroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a;
			bool bNull = !b;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object o) => Engine.DestroyAtEndOfFrame(o);

		/// <summary>
		/// This stub marks the root of whatever hierarchy the object belongs to, unlike Unity,
		/// which works only on root objects and warns for a child.
		/// </summary>
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			go.transform.root.gameObject.keepOnLoad = true;
		}

		/// <summary>
		/// The copy keeps the source's name in this stub, unlike Unity, which appends "(Clone)".
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			GameObject copy = GameObject.CopyHierarchy(source, null, new Dictionary<Object, Object>());
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.AddToWorld(copy);
			return original is GameObject ? copy as T : copy.GetComponent(original.GetType()) as T;
		}

		public override string ToString() => name;
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keepOnLoad;
		internal bool inWorld;
		public int layer;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		/// <summary>
		/// Only RectTransform is honoured among the given types in this stub, and every other type
		/// is ignored, unlike Unity, which adds each listed component.
		/// </summary>
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.gameObject = this;
			this.components.Add(transform);
			Engine.AddToWorld(this);
		}

		GameObject()
		{
		}

		public GameObject gameObject => this;
		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy => activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value)
			{
				return;
			}
			activeSelfFlag = value;
			Engine.ActiveChanged(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public IEnumerable<Component> AllComponents => components;

		public static GameObject Find(string name) => Engine.Find(name);
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Engine.World.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

		internal static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject { name = source.name, layer = source.layer, tag = source.tag, activeSelfFlag = source.activeSelfFlag };
			foreach (Component c in source.components)
			{
				Component clone = c.CloneFor(copy);
				copy.components.Add(clone);
				map[c] = clone;
			}
			copy.transform = (Transform)copy.components[0];
			copy.transform.parent = parent;
			parent?.children.Add(copy.transform);
			map[source] = copy;
			foreach (Transform child in source.transform.children)
			{
				CopyHierarchy(child.gameObject, copy.transform, map);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		internal override bool IsDestroyed => destroyed || gameObject.destroyed;

		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, List<T> found) where T : class
		{
			if (!t.gameObject.activeInHierarchy)
			{
				return;
			}
			found.AddRange(t.gameObject.components.OfType<T>());
			foreach (Transform child in t.children)
			{
				Collect(child, found);
			}
		}

		/// <summary>
		/// The copy is shallow, so fields that reference other objects or components still point at
		/// the originals, unlike Unity's Instantiate, which redirects references inside the copied
		/// hierarchy to the copies.
		/// </summary>
		internal virtual Component CloneFor(GameObject owner)
		{
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(routine);
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3? localEulerWritten = Vector3.zero;

		public Transform parent { get; internal set; }
		public Transform root => parent == null ? this : parent.root;
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		/// <summary>
		/// The local position is kept, so the world position moves with the new parent, unlike
		/// Unity's SetParent, which keeps the world position by default.
		/// </summary>
		public void SetParent(Transform p)
		{
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null)
				{
					return null;
				}
			}
			return t;
		}

		public Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = value; localEulerWritten = null; }
		}

		/// <summary>
		/// There is no scale in this stub, so a parent's scale never enters the world position,
		/// unlike Unity.
		/// </summary>
		public Vector3 position
		{
			get { return parent == null ? localPos : parent.position + parent.rotation * localPos; }
			set { localPos = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRot : parent.rotation * localRot; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		// A value that was written is read back as written (in [0, 360)), as Unity does.
		public Vector3 localEulerAngles
		{
			get { return localEulerWritten ?? localRot.eulerAngles; }
			set
			{
				localRot = Quaternion.Euler(value);
				localEulerWritten = new Vector3(Mathf.Repeat(value.x, 360f), Mathf.Repeat(value.y, 360f), Mathf.Repeat(value.z, 360f));
			}
		}

		public Vector3 eulerAngles
		{
			get { return parent == null ? localEulerAngles : rotation.eulerAngles; }
			set
			{
				if (parent == null)
				{
					localEulerAngles = value;
				}
				else
				{
					rotation = Quaternion.Euler(value);
				}
			}
		}

		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public void Translate(Vector3 v) => position += rotation * v;

		internal override Component CloneFor(GameObject owner)
		{
			Transform t = (Transform)base.CloneFor(owner);
			t.children = new List<Transform>();
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 anchorMin;
		public Vector2 anchorMax;
	}
}
