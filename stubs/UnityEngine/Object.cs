// Stand-in for the Unity engine (not Unity itself): the object model the game's scripts use.
// Objects, GameObjects and components behave as Unity documents them: a destroyed object equals
// null, Destroy takes effect at the end of the frame, Instantiate copies a prefab's hierarchy.
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		private string _name;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return o != null;
		}

		public override bool Equals(object o) {
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public static void Destroy(Object obj, float delay = 0f) {
			Engine.Destroy(obj, delay);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.persistent = true;
		}

		public static T Instantiate<T>(T original) where T : Object {
			return Engine.Clone(original);
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool isPrefab;
		internal bool persistent;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool prefab) {
			this.name = name;
			isPrefab = prefab;
			transform = new Transform();
			Attach(transform, false);
			if (!prefab) {
				Engine.objects.Add(this);
			}
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			Attach(c, true);
			return c;
		}

		internal void Attach(Component c, bool awake) {
			c.gameObject = this;
			components.Add(c);
			if (!isPrefab && c is MonoBehaviour) {
				Engine.Register((MonoBehaviour)c, awake);
			}
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T && !c.destroyed) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			collect(found);
			return found.ToArray();
		}

		private void collect<T>(List<T> found) {
			foreach (Component c in components) {
				if (c is T && !c.destroyed) {
					found.Add((T)(object)c);
				}
			}
			foreach (Transform child in transform.children) {
				child.gameObject.collect(found);
			}
		}

		public static GameObject Find(string name) {
			return Engine.objects.Find(o => o.name == name);
		}

		public static GameObject FindWithTag(string tag) {
			return Engine.objects.Find(o => o.tag == tag);
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return FindWithTag(tag);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return gameObject.GetComponentsInChildren<T>();
		}

		// Copies the engine's own state of a component into its clone.
		internal virtual void CopyTo(Component clone) { }
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;

		internal override void CopyTo(Component clone) {
			((Behaviour)clone).enabled = enabled;
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void StartCoroutine(System.Collections.IEnumerator routine) {
			Engine.StartCoroutine(this, routine);
		}

		public void Invoke(string methodName, float time) {
			Engine.Invoke(this, methodName, time);
		}
	}

	public class Transform : Component {
		private Transform _parent;
		private Vector3 _local;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 eulerAngles { get; set; }

		public Vector3 localPosition { get { return _local; } set { _local = value; } }

		public Vector3 position {
			get { return _parent == null ? _local : _parent.position + _local; }
			set { _local = _parent == null ? value : value - _parent.position; }
		}

		public Transform parent {
			get { return _parent; }
			set {
				Vector3 world = position;
				if ((object)_parent != null) {
					_parent.children.Remove(this);
				}
				_parent = value;
				if ((object)value != null) {
					value.children.Add(this);
				}
				position = world;
			}
		}
	}
}
