using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the host for the tests: builds the smallest scene a job needs and steps its frames.
public abstract class Host
{
	protected Host() { Engine.Reset(); staticsScript.menuState = "default"; }

	protected static GameObject Make(string name, Vector3 pos, GameObject parent = null, string tag = "Untagged", params Type[] comps)
	{
		var g = new GameObject(name) { tag = tag };
		if (parent) g.transform.parent = parent.transform;
		g.transform.position = pos;
		foreach (var t in comps) g.AddComponent(t);
		return g;
	}

	protected static GameObject Prefab(string name, params Type[] comps) => Engine.MakePrefab(Make(name, Vector3.zero, null, "Untagged", comps));

	protected static void Steps(int n) { for (int i = 0; i < n; i++) Engine.Step(); }

	// Steps the frames and returns what the scripts printed to the console meanwhile.
	protected static string Printed(int n)
	{
		var was = Console.Out;
		var log = new System.IO.StringWriter();
		Console.SetOut(log);
		try { Steps(n); } finally { Console.SetOut(was); }
		return log.ToString();
	}

	protected static int Count(string name) => Engine.Objects.Count(g => g.name.StartsWith(name));

	protected static T Sphere<T>(GameObject g, float radius) where T : Component
	{
		g.AddComponent<SphereCollider>().radius = radius;
		return g.GetComponent<T>();
	}

	protected static GameObject Ground()
	{
		var box = Make("ground", Vector3.zero).AddComponent<BoxCollider>();
		box.center = new Vector3(0, -0.5f, 0);
		box.size = new Vector3(400, 1, 400);
		return box.gameObject;
	}

	// A main camera looking straight down on the point, with the mouse at the screen's centre.
	protected static GameObject Aim(Vector3 point)
	{
		var cam = GameObject.FindWithTag("MainCamera") ?? Make("camera", Vector3.zero, null, "MainCamera", typeof(Camera));
		cam.transform.position = point + new Vector3(0, 30, 0);
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		return cam;
	}

	// A vehicle as the game builds it: body, four wheels with tyre meshes and skid emitters,
	// controls, state with ten hidden armour pieces, and a cursor child.
	protected static GameObject Vehicle(string tag, Vector3 pos, params Type[] scripts)
	{
		var v = Make("vehicle", pos, null, tag, typeof(Rigidbody));
		v.AddComponent<SphereCollider>().radius = 1;
		var wheels = new WheelCollider[4];
		for (int i = 0; i < 4; i++)
		{
			var w = Make("wheel" + i, pos + new Vector3(i % 2 == 0 ? -1 : 1, -0.45f, i < 2 ? 1.5f : -1.5f), v, "Untagged", typeof(WheelCollider));
			Make("tyre", w.transform.position, w, "Untagged", typeof(tyreScript));
			Make("skid", w.transform.position, w, "Untagged", typeof(ParticleEmitter));
			wheels[i] = w.GetComponent<WheelCollider>();
		}
		v.AddComponent<vehicleControl>().wheelsC = wheels;
		for (int i = 0; i < 10; i++) Make("armour" + i, pos + new Vector3(0, 1, i * 0.1f), v, "armour", typeof(Renderer));
		Make("cursor", pos, v, "Untagged", typeof(cursorScript));
		v.AddComponent<vehicleFireScript>();
		v.AddComponent<vehicleState>();
		foreach (var s in scripts) v.AddComponent(s);
		return v;
	}

	// A gun child with its emitter and sound.
	protected static Transform Gun(GameObject parent, Vector3 pos)
	{
		var gun = Make("gun", pos, parent, "Untagged", typeof(ParticleEmitter), typeof(AudioSource));
		return gun.transform;
	}

	protected static Rigidbody Projectile(string name, float lifeTime = 5)
	{
		var p = Prefab(name, typeof(Rigidbody), typeof(SphereCollider), typeof(projectileScript));
		p.GetComponent<projectileScript>().lifeTime = lifeTime;
		return p.rigidbody;
	}

	protected static Collision Hit(Collider c, Vector3 point, float speed) => new Collision
	{
		collider = c, relativeVelocity = new Vector3(speed, 0, 0),
		contacts = new[] { new ContactPoint { point = point, normal = Vector3.up } }
	};
}
