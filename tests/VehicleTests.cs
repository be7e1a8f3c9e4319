/*
 * Drives vehicles built by Host.Vehicle through the host's input axes and buttons, then checks
 * wheel torques and angles, tyre heights, skid emitters, the weapon messages sent and
 * vehicleState's health, armour, ammo and fuel. Input set with Engine.SetAxis and Engine.SetButton
 * shows up only after a step, so the input checks follow at least one frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Jobs 1 to 3: driving, fire input, vehicle state.
public class VehicleTests : Host
{
	[Fact]
	public void DrivingInputReachesTheWheelsAndTyresSitOnTheGround()
	{
		// The ground box spans y from -1 to 0, so its top face is at y = 0.
		Ground();
		var v = Vehicle("Player", new Vector3(0, 1, 0));
		var wheels = v.GetComponent<vehicleControl>().wheelsC;
		// Only wheel 0 reports sideways slip, so only its skid emitter should emit.
		wheels[0].groundHit.sidewaysSlip = 1;
		Engine.SetAxis("accel", 1);
		Engine.SetAxis("steer", 1);
		Steps(1);
		// Full accel gives 150 torque on rear wheels 2 and 3 and none on the front; full steer
		// turns front wheel 0 by 20 degrees.
		Assert.Equal(150, wheels[2].motorTorque);
		Assert.Equal(150, wheels[3].motorTorque);
		Assert.Equal(0, wheels[0].motorTorque);
		Assert.Equal(20, wheels[0].steerAngle, 3);
		var tyre = wheels[0].transform.GetComponentInChildren<tyreScript>().transform;
		Assert.Equal(0.5f, tyre.position.y, 3);
		Assert.True(wheels[0].GetComponentInChildren<ParticleEmitter>().emit);
		Assert.False(wheels[1].GetComponentInChildren<ParticleEmitter>().emit);
	}

	[Fact]
	public void ReversingWhileRollingForwardBrakesAndATyreInTheAirHangs()
	{
		// No ground here, so the tyre has nothing to rest on and is expected at a height of 0.45.
		var v = Vehicle("Player", new Vector3(0, 1, 0));
		var wheels = v.GetComponent<vehicleControl>().wheelsC;
		// Rolling forward at 10 with reverse held is expected to brake at 200 instead of driving;
		// the handbrake raises that to 400.
		v.rigidbody.velocity = v.transform.forward * 10;
		Engine.SetAxis("accel", -1);
		Steps(1);
		Assert.Equal(0, wheels[2].motorTorque);
		Assert.Equal(200, wheels[2].brakeTorque);
		Assert.Equal(0, wheels[0].steerAngle);
		var tyre = wheels[0].transform.GetComponentInChildren<tyreScript>().transform;
		Assert.Equal(0.45f, tyre.position.y, 3);
		Engine.SetButton("handbrake", true);
		Steps(1);
		Assert.Equal(400, wheels[2].brakeTorque);
	}

	/// <summary>
	/// Receives the weapon messages the vehicle sends, by method name, and records them in call
	/// order.
	/// </summary>
	class Recorder : MonoBehaviour
	{
		public readonly List<string> got = new List<string>();
		void primaryFire() => got.Add("primaryFire");
		void endPF() => got.Add("endPF");
		void secondaryAbility() => got.Add("secondaryAbility");
		void endSA() => got.Add("endSA");
	}

	[Fact]
	public void HeldFireButtonsSendTheWeaponMessagesAndReleaseEndsThem()
	{
		var v = Vehicle("Player", new Vector3(0, 1, 0), typeof(Recorder));
		var got = v.GetComponent<Recorder>().got;
		Engine.SetButton("primaryFire", true);
		Engine.SetButton("secondaryAbility", true);
		Steps(1);
		// Holding both buttons sends primaryFire then secondaryAbility in one frame; releasing
		// them sends endPF then endSA.
		Assert.Equal(new[] { "primaryFire", "secondaryAbility" }, got);
		got.Clear();
		Engine.SetButton("primaryFire", false);
		Engine.SetButton("secondaryAbility", false);
		Steps(1);
		Assert.Equal(new[] { "endPF", "endSA" }, got);
	}

	[Fact]
	public void DamageIsScaledByArmourAndKnocksPiecesOff()
	{
		var v = Vehicle("Player", new Vector3(0, 1, 0));
		Steps(1);
		var state = v.GetComponent<vehicleState>();
		// With no armour, 20 damage takes health to 75.
		state.applyDamage(20);
		Assert.Equal(75, state.health, 3);
		state.modifyArmour(10);
		state.modifyArmour(10);
		Assert.Equal(20, state.getArmour());
		// With armour at 20, one point of damage costs 1.15 health and 10 armour.
		state.applyDamage(1);
		Assert.Equal(10, state.getArmour());
		Assert.Equal(75 - 1.15f, state.health, 3);
		Steps(1);
		// Vehicle builds ten objects named armour0 to armour9; after the hit, one more object
		// whose name starts with armour exists.
		Assert.Equal(1, Count("armour") - 10);
		// Even 1000 damage leaves the Player-tagged vehicle in the scene.
		state.applyDamage(1000);
		Steps(1);
		Assert.True(v);
	}

	[Fact]
	public void AmmoAndFuelStayWithinZeroAndAHundred()
	{
		var state = Vehicle("Player", Vector3.zero).GetComponent<vehicleState>();
		// Both values are clamped: -150 ammo stops at 0 and +50 fuel stops at 100.
		state.modifyAmmo(-150);
		state.modifyFuel(50);
		Assert.Equal(0, state.getAmmo());
		Assert.Equal(100, state.getFuel());
	}

	[Fact]
	public void AnEnemysDeathDropsPickupsAndLeavesAWreck()
	{
		var wreck = Prefab("wreck", typeof(Rigidbody), typeof(Renderer), typeof(wreckScript));
		var v = Vehicle("Enemy", new Vector3(5, 1, 5));
		// The wreck prefab replaces the vehicle on death and carries its velocity of 3 along x.
		v.GetComponent<vehicleState>().destroyedMesh = wreck;
		v.rigidbody.velocity = new Vector3(3, 0, 0);
		Steps(1);
		v.GetComponent<vehicleState>().applyDamage(100);
		// Death drops two armour pickups and exactly one of fuel, health or bullet, counted by
		// name prefix.
		Assert.Equal(2, Count("Pickups/armourPickup"));
		Assert.Equal(1, Count("Pickups/fuelPickup") + Count("Pickups/healthPickup") + Count("Pickups/bulletPickup"));
		Steps(1);
		Assert.False(v);
		Assert.Equal(3, System.Linq.Enumerable.Single(Engine.Objects, g => g.name == "wreck(Clone)").rigidbody.velocity.x);
		// Within 250 frames the wreck is gone and one big dust explosion exists.
		Steps(250);
		Assert.Equal(0, Count("wreck"));
		Assert.Equal(1, Count("Emitters/Dusts/dustExplBigFast"));
	}
}
