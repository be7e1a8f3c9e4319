/*
 * Exercises the stage scripts inside the test host: trucks loading for the first stage goal, the
 * vehicle buttons that replace the Player, a stage-two truck steering along named path nodes, and
 * a pickup drawn toward the Player. Each test builds only the objects its script reads, steps
 * frames with Steps and then checks state. staticsScript.menuState is shared static state, and
 * Host's constructor sets it to "default" before every test, so each stage test can assert that it
 * starts there.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 19 to 21: the two stage goals and pickups.
public class StageTests : Host
{
	/// <summary>
	/// Tags the truck civvie and gives it a maxSupply of 30 and a supplyRate of 1; the first test's
	/// frame counts are checked against these values.
	/// </summary>
	static civvieTruckScript Truck(Vector3 pos)
	{
		var t = Make("truck", pos, null, "civvie", typeof(civvieTruckScript)).GetComponent<civvieTruckScript>();
		t.maxSupply = 30;
		t.supplyRate = 1;
		return t;
	}

	[Fact]
	public void TrucksLoadOnceTheServerStartsAndThenStageOneIsComplete()
	{
		var trucks = new[] { Truck(Vector3.zero), Truck(new Vector3(5, 0, 0)) };
		Make("goal", Vector3.zero, null, "Untagged", typeof(Stage1GoalScript));
		// Two hundred frames without a server: no truck loads and the menu stays at default, so
		// loading waits on Engine.StartServer.
		Steps(200);
		Assert.False(trucks[0].isLoaded());
		Assert.Equal("default", staticsScript.menuState);
		Engine.StartServer();
		// Loading is expected to be unfinished 49 frames after the server starts, and finished for
		// both trucks by frame 149, which completes stage one.
		Steps(49);
		Assert.False(trucks[0].isLoaded());
		Steps(100);
		Assert.True(trucks.All(t => t.isLoaded()));
		Assert.Equal("stage01complete", staticsScript.menuState);
	}

	[Fact]
	public void AVehicleButtonSwapsThePlayer()
	{
		var old = Make("old", Vector3.zero, null, "Player");
		var goal = Make("goal", Vector3.zero, null, "Untagged", typeof(Stage1GoalScript)).GetComponent<Stage1GoalScript>();
		// Four car prefabs in button order; the click below picks index 1.
		goal.cars = new[] { "rammer", "bandvagon", "garbage", "helicar" }.Select(n => Prefab(n)).ToArray();
		// Tagging the prefab Player lets FindWithTag find the clone spawned from it.
		goal.cars[1].tag = "Player";
		goal.spawnPoint = Make("spawn", new Vector3(3, 1, 4), null).transform;
		Steps(1);
		// A point 30% across and 95% down a 1024 by 768 screen, where the second vehicle button is
		// expected.
		Engine.Click(1024 * 0.3f, 768 * 0.95f);
		Steps(1);
		// The old Player is destroyed and the clone is placed at the spawn point.
		Assert.False(old);
		var player = GameObject.FindWithTag("Player");
		Assert.Equal("bandvagon(Clone)", player.name);
		Assert.Equal("(3.0, 1.0, 4.0)", player.transform.position.ToString());
		// Another frame must not spawn a second Player.
		Steps(1);
		Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
	}

	[Fact]
	public void ATruckFollowsThePathNodesInNameOrderAndStageTwoCompletesOnTheServer()
	{
		var path = Make("path", Vector3.zero, null, "pathParent", typeof(pathNodeScript));
		// Created as node2, node1, node3 so the order by name differs from creation order; each
		// node gets a trigger sphere of radius 2.
		var nodes = new[] { ("node2", new Vector3(-10, 0, 20)), ("node1", new Vector3(10, 0, 10)), ("node3", new Vector3(-10, 0, 40)) }
			.Select(n => Sphere<pathNodeScript>(Make(n.Item1, n.Item2, path, "Untagged", typeof(pathNodeScript), typeof(Renderer)), 2)).ToArray();
		var truck = Make("truck", Vector3.zero, null, "civvie", typeof(Rigidbody), typeof(vehicleControl), typeof(civvieTruckScriptStage02));
		truck.AddComponent<SphereCollider>();
		truck.rigidbody.velocity = new Vector3(0, 0, 5);
		var steering = truck.GetComponent<vehicleControl>();
		steering.getInput = false;
		steering.wheelsC = Enumerable.Range(0, 4).Select(i => Make("wheel", Vector3.zero, truck, "Untagged", typeof(WheelCollider)).GetComponent<WheelCollider>()).ToArray();
		var script = truck.GetComponent<civvieTruckScriptStage02>();
		script.steering = steering;
		Make("goal", Vector3.zero, null, "Untagged", typeof(Stage2GoalScript));
		Steps(1);
		Assert.Equal(new[] { "node1", "node2", "node3" }, script.path.Select(t => t.name));
		Assert.False(nodes[0].renderer.enabled);
		// The truck starts at the origin heading along +z, so node1 at x = 10 lies to its right
		// and steer is 1.
		Assert.Equal(1, steering.steer);
		// At node1 the next target, node2 at x = -10, lies to the left, so steer is -1; at node2,
		// node3 is straight ahead along z, so steer is 0.
		foreach (var (node, steer) in new[] { (nodes[1], -1f), (nodes[0], 0f) })
		{
			truck.transform.position = node.transform.position;
			node.SendMessage("OnTriggerEnter", truck.GetComponent<Collider>());
			Steps(1);
			Assert.Equal(steer, steering.steer);
		}
		// Reaching the last node stops the truck with the handbrake, but the stage only completes
		// once Network.isServer is set.
		Assert.False(script.isArrived());
		nodes[2].SendMessage("OnTriggerEnter", truck.GetComponent<Collider>());
		Steps(1);
		Assert.True(script.isArrived());
		Assert.True(steering.handbrake);
		Assert.Equal("default", staticsScript.menuState);
		Network.isServer = true;
		Steps(1);
		Assert.Equal("stage02complete", staticsScript.menuState);
	}

	[Fact]
	public void APickupSpinsAndMovesTowardAPlayerEnteringItsTrigger()
	{
		var pickup = Make("pickup", new Vector3(1, 2, 3), null, "Untagged", typeof(pickupScript));
		var enemy = Make("enemy", new Vector3(1, 2, -20), null, "Enemy", typeof(SphereCollider));
		// An Enemy entering the trigger does not pull the pickup, which only spins, one degree a
		// frame.
		pickup.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
		Steps(30);
		Assert.Equal(30, pickup.transform.eulerAngles.y, 2);
		Assert.Equal("(1.0, 2.0, 3.0)", pickup.transform.position.ToString());
		var player = Make("player", new Vector3(1, 2, 23), null, "Player", typeof(SphereCollider));
		// A Player entering the trigger makes it move, and the spin carries on to 60 degrees.
		pickup.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Steps(30);
		Assert.Equal(60, pickup.transform.eulerAngles.y, 2);
		// Speed grows by 0.01 a frame: 0.01 + 0.02 + ... + 0.30 = 4.65 toward the player.
		Assert.Equal(7.65f, pickup.transform.position.z, 2);
	}
}
