// Stand-in for the Unity engine (the host, not rebuilt): objects, game objects, components,
// transforms and messages, written from what the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get => objectName; set => objectName = value; }

		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Copy(original, position, rotation);
		public static void Destroy(Object obj, float t = 0) => Engine.ScheduleDestroy(obj, t);
		internal Object CloneShallow() => (Object)MemberwiseClone();
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool prefab, awake;
		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when a tag not defined in the project
		/// is set.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.go = this;
			components.Add(c);
			// A component added before its object's first Step waits for that Step to get Awake,
			// while Unity calls Awake inside AddComponent on an active object.
			if (awake) Engine.Awake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string type) => AddComponent(Engine.FindType(type));

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type).FirstOrDefault();
		public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));
		public Component[] GetComponentsInChildren(Type type) => Tree().SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();

		// This object, then its children depth first.
		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (var child in transform.children.ToList())
				foreach (var g in child.gameObject.Tree()) yield return g;
		}

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			Engine.Send(new[] { this }, method, value, options);
		public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);
		public void SendMessageUpwards(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			var chain = new List<GameObject>();
			for (var t = transform; t; t = t.parent) chain.Add(t.gameObject);
			Engine.Send(chain, method, value, options);
		}
		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			Engine.Send(Tree().ToList(), method, value, options);

		/// <summary>
		/// A tag never defined gives null here, while Unity throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Engine.scene.FirstOrDefault(g => g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started, dying;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public string tag => go.tag;
		public override string name { get => go.name; set => go.name = value; }
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();

		public Component GetComponent(Type type) => go.GetComponent(type);
		public Component GetComponent(string type) => go.GetComponent(type);
		public T GetComponent<T>() where T : Component => go.GetComponent<T>();
		public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
		public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
		public Component[] GetComponentsInChildren(Type type) => go.GetComponentsInChildren(type);
		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(method, value, options);
		public void SendMessage(string method, SendMessageOptions options) => go.SendMessage(method, null, options);
		public void SendMessageUpwards(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(method, value, options);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) => Console.WriteLine(message);
		public void Invoke(string method, float time) => Engine.invokes.Add(new Engine.Call(this, method, Time.time + time, -1));
		public void InvokeRepeating(string method, float time, float repeatRate) => Engine.invokes.Add(new Engine.Call(this, method, Time.time + time, repeatRate));
		public void CancelInvoke() => Engine.invokes.RemoveAll(c => c.target == this);
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentT;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get => parentT;
			set
			{
				Vector3 p = position; Quaternion r = rotation;
				parentT?.children.Remove(this);
				parentT = value;
				value?.children.Add(this);
				position = p; rotation = r;
			}
		}
		internal void Adopt(Transform child) { child.parentT = this; children.Add(child); }
		internal void Orphan() { parentT = null; children = new List<Transform>(); }
		public Transform root => parentT ? parentT.root : this;

		public Vector3 position
		{
			get => parentT ? parentT.TransformPoint(localPosition) : localPosition;
			set
			{
				if (!parentT) { localPosition = value; return; }
				Vector3 v = parentT.rotation.inverse * (value - parentT.position), s = parentT.lossyScale;
				localPosition = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
			}
		}
		Vector3 lossyScale
		{
			get
			{
				Vector3 s = parentT ? parentT.lossyScale : new Vector3(1, 1, 1);
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}
		public Quaternion rotation
		{
			get => parentT ? parentT.rotation * localRotation : localRotation;
			set => localRotation = parentT ? parentT.rotation.inverse * value : value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * new Vector3(0, 0, 1);
		public Vector3 right => rotation * new Vector3(1, 0, 0);
		public Vector3 up => rotation * new Vector3(0, 1, 0);

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			return position + rotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
		}
		public void LookAt(Vector3 point)
		{
			Vector3 f = point - position;
			if (f.magnitude > 1e-5f) rotation = Quaternion.LookRotation(f, Vector3.up);
		}
		public void LookAt(Transform target) => LookAt(target.position);
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
		// The old two-argument form: angle in radians about a world axis through this position.
		public void RotateAround(Vector3 axis, float angle) => rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
	}
}
