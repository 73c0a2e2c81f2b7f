// Stand-in for the Unity engine: its objects, components and messages, written from what src/ and the example call.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable 660, 661

namespace UnityEngine {
	public class Object {
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();

		internal bool destroyed;
		private string _name = "";

		public virtual string name {
			get { return _name; }
			set { _name = value; }
		}

		public static bool operator ==(Object a, Object b) {
			bool aIsNull = (object)a == null || a.destroyed;
			bool bIsNull = (object)b == null || b.destroyed;
			if (aIsNull || bIsNull) {
				return aIsNull && bIsNull;
			}
			return (object)a == (object)b;
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override string ToString() {
			return name + " (" + GetType().Name + ")";
		}

		public static void Destroy(Object obj) {
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t) {
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, PlayerLoop.time + t));
		}

		internal virtual void DestroyNow() {
			destroyed = true;
		}

		// Clones the prefab's object with its components and children; fields that point inside the prefab point at the copies.
		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			GameObject source = original is Component ? (original as Component).gameObject : original as GameObject;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = source.Clone(copies);
			copy.transform.parent = parent;
			foreach (Object made in copies.Values) {
				if (made is MonoBehaviour) {
					foreach (FieldInfo field in AllFields(made.GetType())) {
						Object value = field.GetValue(made) as Object;
						if ((object)value != null && copies.ContainsKey(value)) {
							field.SetValue(made, copies[value]);
						}
					}
				}
			}
			foreach (Object made in copies.Values) {
				if (made is MonoBehaviour) {
					(made as MonoBehaviour).Call("Awake", null);
				}
			}
			return (T)copies[original];
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T>();
			foreach (GameObject obj in scene) {
				if (!obj.IsPrefabPart()) {
					found.AddRange(obj.GetComponents<T>());
					if (obj is T) {
						found.Add(obj as T);
					}
				}
			}
			return found.ToArray();
		}

		internal Object Copy() {
			return (Object)MemberwiseClone();
		}

		private static IEnumerable<FieldInfo> AllFields(System.Type type) {
			for (; type != typeof(Object); type = type.BaseType) {
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					yield return field;
				}
			}
		}
	}

	public enum SendMessageOptions {
		DontRequireReceiver
	}

	public class HideInInspector : System.Attribute {
	}

	public class GameObject : Object {
		// The host sets this on an object that stands for a prefab asset: the loop leaves it and its children alone.
		public bool isPrefab;
		internal List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			// Only Awake is called here; Unity also calls OnEnable on an enabled new behaviour.
			if (component is MonoBehaviour) {
				(component as MonoBehaviour).Call("Awake", null);
			}
			return component;
		}

		public T GetComponent<T>() where T : Object {
			T[] found = GetComponents<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public T[] GetComponents<T>() where T : Object {
			return components.Where(component => !component.destroyed).OfType<T>().ToArray();
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>()) {
				behaviour.Call(methodName, value);
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			SendMessage(methodName, null, options);
		}

		internal bool IsPrefabPart() {
			return isPrefab || (transform.parent != null && transform.parent.gameObject.IsPrefabPart());
		}

		internal GameObject Clone(Dictionary<Object, Object> copies) {
			// The copy keeps the name unchanged; Unity adds "(Clone)" to the name of the copied
			// root object.
			GameObject copy = new GameObject(name);
			copies[this] = copy;
			copies[transform] = copy.transform;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.localEulerAngles = transform.localEulerAngles;
			foreach (Component component in components) {
				if (component != transform) {
					// MemberwiseClone copies every field, private ones included, and leaves lists
					// and other references shared between prefab and copy; Unity copies only
					// serialized fields and gives the copy its own serialized lists.
					Component clone = (Component)component.Copy();
					clone.gameObject = copy;
					copy.components.Add(clone);
					copies[component] = clone;
				}
			}
			foreach (Transform child in transform.children) {
				child.gameObject.Clone(copies).transform.parent = copy.transform;
			}
			return copy;
		}

		internal override void DestroyNow() {
			base.DestroyNow();
			foreach (Component component in components) {
				component.DestroyNow();
			}
			foreach (Transform child in transform.children.ToList()) {
				child.gameObject.DestroyNow();
			}
			transform.parent = null;
			scene.Remove(this);
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : Object {
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Object {
			return gameObject.GetComponents<T>();
		}
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field here: changing it calls no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		// Calls the named method, public or not, declared on this behaviour's class or a base of it, as the engine does.
		internal void Call(string methodName, object value) {
			for (System.Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType) {
				MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(candidate => candidate.Name == methodName && candidate.GetParameters().Length <= 1);
				if (method != null) {
					object[] arguments = method.GetParameters().Length == 0 ? null : new object[] { value };
					method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
					return;
				}
			}
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;
		internal List<Transform> children = new List<Transform>();
		private Transform _parent;

		public Transform parent {
			get { return _parent; }
			set {
				if ((object)_parent != null) {
					_parent.children.Remove(this);
				}
				_parent = value;
				if ((object)value != null) {
					value.children.Add(this);
				}
			}
		}

		// World position, from the parents' positions and scales (rotation is left out).
		public Vector3 position {
			get { return (object)_parent == null ? localPosition : _parent.TransformPoint(localPosition); }
		}

		private Vector3 TransformPoint(Vector3 point) {
			Vector3 local = localPosition + new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
			return (object)_parent == null ? local : _parent.TransformPoint(local);
		}
	}
}
