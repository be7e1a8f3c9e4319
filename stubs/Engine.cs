// Stand-in for the Unity engine (the host, not rebuilt): the frame loop, Instantiate and Destroy,
// messages, time, input, GUI clicks, Resources and the network flag. Engine is the stand-in's own
// host API (Unity has no such class): the example and the tests play the host through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Call> invokes = new List<Call>();
		static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly Dictionary<(Type, string), MethodInfo> callbacks = new Dictionary<(Type, string), MethodInfo>();
		internal static int frame;

		internal class Call
		{
			public readonly MonoBehaviour target; public readonly string method; public float due; public readonly float period;
			public Call(MonoBehaviour target, string method, float due, float period) { this.target = target; this.method = method; this.due = due; this.period = period; }
		}

		public static IReadOnlyList<GameObject> Objects => scene;

		// One frame: Awake, Start, FixedUpdate, Update, invokes, LateUpdate, OnGUI, then destroys.
		public static void Step()
		{
			frame++;
			Time.time = frame * 0.02f;
			Time.deltaTime = 0.02f;
			GUI.click = GUI.nextClick;
			GUI.nextClick = null;
			foreach (var g in scene.ToList().Where(g => !g.awake))
			{
				g.awake = true;
				foreach (var c in g.components.ToList()) Awake(c);
			}
			foreach (var b in Behaviours().Where(b => !b.started && b.enabled))
			{
				b.started = true;
				Invoke(b, "Start");
			}
			// Exactly one FixedUpdate runs per frame, with a fixed 0.02 s step, where Unity runs
			// as many as the real elapsed time needs, zero or more.
			Phase("FixedUpdate");
			Phase("Update");
			foreach (var call in invokes.ToList().Where(c => c.due <= Time.time + 1e-4f))
			{
				if (!invokes.Contains(call)) continue;
				if (call.period > 0) call.due += call.period; else invokes.Remove(call);
				if (call.target) Invoke(call.target, call.method); else invokes.Remove(call);
			}
			Phase("LateUpdate");
			Phase("OnGUI");
			foreach (var d in destroys.ToList().Where(d => d.due <= Time.time + 1e-4f))
			{
				destroys.Remove(d);
				Kill(d.obj);
			}
			GUI.click = null;
		}

		public static void Reset()
		{
			scene.Clear(); invokes.Clear(); destroys.Clear(); resources.Clear();
			frame = 0; Time.time = 0; Time.deltaTime = 0.02f;
			Input.axes.Clear(); Input.held.Clear(); Input.down.Clear(); Input.mousePosition = Vector3.zero;
			GUI.click = GUI.nextClick = null;
			Network.isServer = false;
			Screen.width = 1024; Screen.height = 768;
			Random.rng = new System.Random(0);
		}

		// Takes a built object and its children out of the scene, to be copied by Instantiate.
		public static GameObject MakePrefab(GameObject g)
		{
			foreach (var p in g.Tree()) { p.prefab = true; scene.Remove(p); }
			return g;
		}

		public static void AddResource(string path, GameObject prefab) => resources[path] = MakePrefab(prefab);
		internal static Object Load(string path) =>
			resources.TryGetValue(path, out var o) ? o : resources[path] = MakePrefab(new GameObject(path));

		public static void SetAxis(string name, float value) => Input.axes[name] = value;
		public static void SetButton(string name, bool held)
		{
			if (held && Input.held.Add(name)) Input.down[name] = frame + 1;
			if (!held) Input.held.Remove(name);
		}
		// A click at a GUI point (origin top left) for the next frame.
		public static void Click(float x, float y) => GUI.nextClick = (x, y);

		// Starts a server as Unity does: the flag, then OnServerInitialized to the scene's objects.
		public static void StartServer()
		{
			Network.isServer = true;
			foreach (var g in scene.ToList()) g.SendMessage("OnServerInitialized", SendMessageOptions.DontRequireReceiver);
		}

		static IEnumerable<MonoBehaviour> Behaviours() => scene.ToList().SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>();

		static void Phase(string name)
		{
			foreach (var b in Behaviours())
				if (b && b.started && b.enabled && !b.dying) Invoke(b, name);
		}

		internal static void Awake(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			if (c is MonoBehaviour b) Invoke(b, "Awake");
		}

		// Calls a callback; a script's exception is printed as Unity's console does, and play goes on.
		static void Invoke(MonoBehaviour b, string name)
		{
			var key = (b.GetType(), name);
			if (!callbacks.TryGetValue(key, out var m))
				callbacks[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m == null) return;
			try { m.Invoke(b, null); }
			catch (TargetInvocationException e)
			{
				var inner = e.InnerException;
				Console.WriteLine($"{inner.GetType().Name}: {inner.Message} ({b.GetType().Name}.{name})");
			}
		}

		internal static void Send(IEnumerable<GameObject> targets, string method, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (var b in targets.SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>().Where(b => b).ToList())
			{
				var m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(x => x.Name == method && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
				if (m == null) continue;
				found = true;
				var ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { Convert(value, ps[0].ParameterType) };
				try { m.Invoke(b, args); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Console.WriteLine($"SendMessage {method} has no receiver!");
		}

		static object Convert(object value, Type type)
		{
			if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			return !type.IsInstanceOfType(value) && value is IConvertible ? System.Convert.ChangeType(value, type) : value;
		}

		internal static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
			.First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));

		// Instantiate: copies the whole tree; references into it point at the copies; Awake at once.
		internal static Object Copy(Object original, Vector3 position, Quaternion rotation)
		{
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var tree = src.Tree().ToList();
			foreach (var g in tree)
			{
				var copy = (GameObject)g.CloneShallow();
				copy.components = new List<Component>();
				copy.prefab = false; copy.awake = true;
				map[g] = copy;
				foreach (var c in g.components)
				{
					var cc = (Component)c.CloneShallow();
					cc.go = copy; cc.awoken = cc.started = false;
					copy.components.Add(cc);
					map[c] = cc;
				}
				((Transform)map[g.transform]).Orphan();
			}
			foreach (var g in tree.Skip(1)) ((Transform)map[g.transform.parent]).Adopt((Transform)map[g.transform]);
			var root = ((GameObject)map[src]).transform;
			root.localPosition = position;
			root.localRotation = rotation;
			root.name = src.name + "(Clone)";
			foreach (var c in map.Values.OfType<MonoBehaviour>()) Remap(c, map);
			foreach (var g in tree) scene.Add((GameObject)map[g]);
			foreach (var g in tree) foreach (var c in ((GameObject)map[g]).components.ToList()) Awake(c);
			return map[original];
		}

		static void Remap(MonoBehaviour c, Dictionary<Object, Object> map)
		{
			for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.GetValue(c) is Object o && map.TryGetValue(o, out var copy)) f.SetValue(c, copy);
					else if (f.GetValue(c) is Object[] a && a.Any(x => x is not null && map.ContainsKey(x)))
					{
						var b = (Object[])a.Clone();
						for (int i = 0; i < b.Length; i++) if (b[i] is not null && map.TryGetValue(b[i], out var y)) b[i] = y;
						f.SetValue(c, b);
					}
				}
		}

		// A component destroyed now gets no more callbacks before it goes at the frame's end.
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t <= 0 && obj is Component c) c.dying = true;
			destroys.Add((obj, Time.time + t));
		}

		static void Kill(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject g)
			{
				g.transform.parent?.children.Remove(g.transform);
				foreach (var x in g.Tree().ToList())
				{
					x.destroyed = true;
					scene.Remove(x);
					foreach (var c in x.components.ToList()) Kill(c);
				}
				return;
			}
			obj.destroyed = true;
			if (obj is Component comp)
			{
				if (!(comp is Transform)) comp.gameObject.components.Remove(comp);
				if (comp is MonoBehaviour b)
				{
					invokes.RemoveAll(c => c.target == b);
					if (b.awoken) Invoke(b, "OnDestroy");
				}
			}
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = 0.02f;
	}

	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> held = new HashSet<string>();
		internal static readonly Dictionary<string, int> down = new Dictionary<string, int>();
		// Settable by the host.
		public static Vector3 mousePosition;
		/// <summary>
		/// An axis or button never set reads as 0 or false here; Unity throws for a name not set up
		/// in its input manager.
		/// </summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
		public static bool GetButton(string name) => held.Contains(name);
		public static bool GetButtonDown(string name) => down.TryGetValue(name, out var f) && f == Engine.frame;
	}

	public static class GUI
	{
		internal static (float x, float y)? click, nextClick;
		/// <summary>
		/// Nothing is drawn; the click counts for every Button call in that Step, from any
		/// callback, while Unity allows GUI calls only inside OnGUI.
		/// </summary>
		public static bool Button(Rect r, string text) =>
			click is (float x, float y) && x >= r.x && x <= r.x + r.width && y >= r.y && y <= r.y + r.height;
		// Nothing is drawn here.
		public static void Label(Rect r, Texture image) { }
	}

	public static class Screen { public static int width = 1024, height = 768; }
	public static class Network { public static bool isServer; }

	public static class Resources
	{
		// A path the host has not registered gives a blank placeholder prefab (missing art).
		public static Object Load(string path) => Engine.Load(path);
		/// <summary>
		/// The type argument is ignored here; Unity returns only an asset of that type, and null
		/// where none is found.
		/// </summary>
		public static Object Load(string path, Type type) => Engine.Load(path);
	}

	public static class Debug
	{
		// Nothing is drawn and nothing pauses here.
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void Break() { }
	}

	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public class RPC : Attribute { }
}
