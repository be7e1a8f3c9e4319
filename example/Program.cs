// The start: plays the host's part (Unity's) for a small stage-1 scene built from the real
// scripts, drives the player through Input, starts the server and steps frames until the stage
// completes or 30 s of game time pass.
using System;
using System.Linq;
using UnityEngine;

static class Program
{
	/// <summary>
	/// The parent is set before the position, so pos is a world position; the components wake only
	/// at the next Engine.Step.
	/// </summary>
	static GameObject Make(string name, Vector3 pos, GameObject parent = null, string tag = "Untagged", params Type[] comps)
	{
		var g = new GameObject(name) { tag = tag };
		if (parent) g.transform.parent = parent.transform;
		g.transform.position = pos;
		foreach (var t in comps) g.AddComponent(t);
		return g;
	}

	// Body, collider, four wheels with tyre meshes and skid emitters, and the controls.
	static GameObject Car(string name, string tag, Vector3 pos, bool playerInput)
	{
		var car = Make(name, pos, null, tag, typeof(Rigidbody), typeof(SphereCollider), typeof(vehicleControl), typeof(vehicleState));
		var control = car.GetComponent<vehicleControl>();
		control.getInput = playerInput;
		control.wheelsC = new WheelCollider[4];
		for (int i = 0; i < 4; i++)
		{
			// Even i gives x = -1 and odd i gives x = +1; i 0 and 1 sit at z = +1.5, and 2 and 3
			// at -1.5, so wheelsC[2] is a back wheel, the one Main prints.
			var wheel = Make("wheel" + i, pos + new Vector3(i % 2 == 0 ? -1 : 1, -0.45f, i < 2 ? 1.5f : -1.5f), car, "Untagged", typeof(WheelCollider));
			Make("tyre", wheel.transform.position, wheel, "Untagged", typeof(tyreScript));
			Make("skid", wheel.transform.position, wheel, "Untagged", typeof(ParticleEmitter));
			control.wheelsC[i] = wheel.GetComponent<WheelCollider>();
		}
		return car;
	}

	static int Main()
	{
		// Centred half a unit down and one unit thick, the box's top face lies at y = 0 and spans
		// -200 to 200 in x and z.
		var ground = Make("ground", Vector3.zero, null, "Untagged", typeof(BoxCollider)).GetComponent<BoxCollider>();
		ground.center = new Vector3(0, -0.5f, 0);
		ground.size = new Vector3(400, 1, 400);

		// The MainCamera tag lets Camera.main find it; with the mouse at screen centre, the screen
		// ray runs along the camera's centre line.
		var camera = Make("camera", new Vector3(0, 20, -15), null, "MainCamera", typeof(Camera), typeof(SmoothFollow));
		camera.GetComponent<SmoothFollow>().targetTag = "Player";
		camera.transform.rotation = Quaternion.Euler(60, 0, 0);
		Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

		// Taken out of the scene before the first Step, the prefabs never run themselves; only the
		// copies Instantiate makes do.
		var flame = Engine.MakePrefab(Make("flame", Vector3.zero, null, "Untagged", typeof(Rigidbody), typeof(SphereCollider), typeof(projectileScript)));
		var trail = Engine.MakePrefab(Make("flameTrail", Vector3.zero, null, "Untagged", typeof(SphereCollider), typeof(setOnFire)));

		var player = Car("rammer", "Player", new Vector3(0, 1, 0), true);
		player.AddComponent<vehicleFireScript>();
		var rammer = player.AddComponent<rammerScript>();
		rammer.gun = Make("gun", new Vector3(0, 1.5f, 1), player, "Untagged", typeof(ParticleEmitter), typeof(AudioSource)).transform;
		rammer.cursor = Make("cursor", new Vector3(0, 0, 5), player, "Untagged", typeof(cursorScript)).transform;
		rammer.flameProj = flame.rigidbody;
		rammer.flameTrail = trail;

		// ToArray runs the lazy Select now, so both trucks exist before the first Step.
		var trucks = new[] { new Vector3(20, 1, 20), new Vector3(-20, 1, 20) }.Select((p, i) =>
		{
			var truck = Make("truck" + i, p, null, "civvie", typeof(civvieTruckScript)).GetComponent<civvieTruckScript>();
			truck.maxSupply = 60;
			truck.supplyRate = 1;
			return truck;
		}).ToArray();
		Make("goal", Vector3.zero, null, "Untagged", typeof(Stage1GoalScript));

		var enemy = Car("light", "Enemy", new Vector3(0, 1, 40), false);
		var ai = enemy.AddComponent<AILight>();
		ai.steering = enemy.GetComponent<vehicleControl>();
		ai.gun = Make("enemyGun", new Vector3(0, 1.5f, 40), enemy, "Untagged", typeof(ParticleEmitter), typeof(bulletHitScript)).transform;

		// The button counts as pressed on frame 1, so GetButtonDown is true only during the first
		// Step; the accel axis and GetButton hold for the whole run.
		Engine.SetAxis("accel", 1);
		Engine.SetButton("secondaryFire", true);
		Engine.Step();
		// Started after the first Step, so OnServerInitialized reaches scripts whose Start has
		// already run.
		Engine.StartServer();
		var state = player.GetComponent<vehicleState>();
		// Starts at frame 2 since one Step ran above; 1500 frames of 0.02 s make the 30 s limit.
		for (int frame = 2; frame <= 1500 && staticsScript.menuState != "stage01complete"; frame++)
		{
			Engine.Step();
			if (frame % 50 == 0)
				Console.WriteLine($"t={Time.time:F0}s munitions={state.getMunitions():F1} fuel={state.getFuel():F1} " +
					$"back torque={player.GetComponent<vehicleControl>().wheelsC[2].motorTorque} " +
					$"trucks loaded={string.Join("/", trucks.Select(t => t.isLoaded()))} enemy health={enemy.GetComponent<vehicleState>().health:F1}");
		}
		Console.WriteLine("menuState: " + staticsScript.menuState);
		return staticsScript.menuState == "stage01complete" ? 0 : 1;
	}
}
