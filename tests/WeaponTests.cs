/*
 * Checks each player vehicle's weapons by building a vehicle with its weapon script, wiring the
 * fields that script reads (gun, cursor, projectile prefabs and extra parts), aiming the camera
 * with Host.Aim and holding host buttons across frames. Results are read from vehicleState's ammo,
 * fuel and munitions, from emitters and sounds, and from counts of spawned clones by name. Frame
 * counts such as 26 and 50 mark the points at which a test expects a shot to have happened or not.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 4 to 9: the player vehicles' weapons, through vehicleFireScript and the host's input.
public class WeaponTests : Host
{
	static GameObject Only(string name) => Engine.Objects.Single(g => g.name == name);
	static Transform Cursor(GameObject v) => v.GetComponentInChildren<cursorScript>().transform;
	/// <summary>
	/// Compass heading of a direction in the x-z plane, in degrees from +z toward +x: (1,0,0) gives
	/// 90, and (-1,0,0) gives -90 plus 360, so 270; the y part is ignored.
	/// </summary>
	static float Yaw(Vector3 v) => (Mathf.Rad2Deg * (float)System.Math.Atan2(v.x, v.z) + 360) % 360;

	/// <summary>
	/// An Enemy-tagged collapsable object with a sphere collider of radius 0.5, whose health shows
	/// the damage a blast did.
	/// </summary>
	static GameObject Target(Vector3 pos)
	{
		var t = Make("target", pos, null, "Enemy", typeof(collapsableScript));
		t.AddComponent<SphereCollider>().radius = 0.5f;
		return t;
	}

	/// <summary>
	/// Builds the rammer with its gun 1.5 above the vehicle, its cursor child, and the flame and
	/// trail prefabs.
	/// </summary>
	GameObject Rammer()
	{
		Ground();
		var v = Vehicle("Player", new Vector3(0, 1, 0), typeof(rammerScript));
		var r = v.GetComponent<rammerScript>();
		r.gun = Gun(v, new Vector3(0, 1.5f, 0));
		r.cursor = Cursor(v);
		r.flameProj = Projectile("flame");
		r.flameTrail = Prefab("trail", typeof(SphereCollider), typeof(setOnFire));
		return v;
	}

	[Fact]
	public void RammerFlamesSpendMunitionsBoostDrivesTheFrontAndTheTrailDropsFlames()
	{
		var v = Rammer();
		Aim(new Vector3(0, 0, 10));
		var state = v.GetComponent<vehicleState>();
		var wheels = v.GetComponent<vehicleControl>().wheelsC;
		Engine.SetAxis("accel", 1);
		Engine.SetButton("secondaryFire", true);
		Engine.SetButton("primaryAbility", true);
		Steps(1);
		// One frame with accel, flame and boost held leaves munitions and fuel each at 99.7.
		Assert.Equal(99.7f, state.getMunitions(), 3);
		Assert.Equal(99.7f, state.getFuel(), 3);
		Assert.True(v.GetComponent<rammerScript>().gun.GetComponent<ParticleEmitter>().emit);
		Assert.True(v.GetComponent<rammerScript>().gun.GetComponent<AudioSource>().isPlaying);
		// The flame shot is counted by the name prefix flameProj, not by the prefab's clone name.
		Assert.Equal(1, Count("flameProj"));
		// The boost puts drive torque on front wheel 0 as well as rear wheel 2.
		Assert.Equal(150, wheels[0].motorTorque);
		Assert.Equal(150, wheels[2].motorTorque);
		Engine.SetButton("primaryAbility", false);
		Engine.SetButton("secondaryFire", false);
		Steps(250);
		Assert.Equal(0, wheels[0].motorTorque);
		Assert.False(v.GetComponent<rammerScript>().gun.GetComponent<ParticleEmitter>().emit);
		Engine.SetButton("secondaryAbility", true);
		Steps(1);
		// The trail ability costs 20 fuel; after the vehicle moves 2 units, one trail clone has
		// been dropped.
		Assert.Equal(80, state.getFuel(), 3);
		v.transform.position += new Vector3(0, 0, 2);
		Steps(1);
		Assert.Equal(1, Count("trail(Clone)"));
	}

	[Fact]
	public void RammerGunYawIsClampedToTheFrontArc()
	{
		var v = Rammer();
		var gun = v.GetComponent<rammerScript>().gun;
		// A target 90 degrees to the right is clamped to 30.
		Aim(new Vector3(10, 0, 0));
		Steps(1);
		Assert.Equal(30, gun.localEulerAngles.y, 2);
		// By Yaw this point lies at 200 degrees, 20 past straight behind; the gun is expected at
		// 340, within a degree.
		Aim(new Vector3(-3.64f, 0, -10));
		Steps(1);
		Assert.Equal(340, gun.localEulerAngles.y, 0);
		// About 81 degrees to the left clamps to 330, the other edge of the front arc, and the gun
		// stays level.
		Aim(new Vector3(-10, 0, 1.5f));
		Steps(1);
		Assert.Equal(330, gun.localEulerAngles.y, 2);
		Assert.Equal(0, gun.localEulerAngles.x, 2);
	}

	[Fact]
	public void RammerWithoutMunitionsHoldsItsFlame()
	{
		var state = Rammer().GetComponent<vehicleState>();
		Aim(new Vector3(0, 0, 10));
		Steps(1);
		// Draining the munitions stops the flame from firing; a frame later the munitions read
		// 0.1.
		state.modifyMunitions(-100);
		Engine.SetButton("secondaryFire", true);
		Steps(1);
		Assert.Equal(0, Count("flameProj"));
		Assert.Equal(0.1f, state.getMunitions(), 3);
	}

	GameObject Bandvagon()
	{
		Ground();
		Aim(new Vector3(0, 0, 10));
		// Registers the crackler explosion prefab under that resource path, so loading by the path
		// yields this prefab.
		Engine.AddResource("Emitters/Fireworks/cracklerExpl", Prefab("cracklerExpl", typeof(explosionScript)));
		var v = Vehicle("Player", new Vector3(0, 1, 0), typeof(bandvagonScript));
		var b = v.GetComponent<bandvagonScript>();
		b.gun = Gun(v, new Vector3(0, 1.5f, 0));
		b.cursor = Cursor(v);
		b.rocketProj = Projectile("rocket");
		b.cracklerProj = Prefab("crackler", typeof(Rigidbody), typeof(SphereCollider), typeof(cracklerScript)).rigidbody;
		return v;
	}

	[Fact]
	public void BandvagonDustBlastDamagesWhatIsInRangeButNotPlayers()
	{
		var v = Bandvagon();
		var near = Target(new Vector3(1.5f, 1, 0)).GetComponent<collapsableScript>();
		var far = Target(new Vector3(4, 1, 0)).GetComponent<collapsableScript>();
		Engine.SetButton("primaryFire", true);
		// After 26 frames one blast has taken the target 1.5 away from 50 to 30, missed the one 4
		// away and left the Player at 100; 26 more frames bring a second blast.
		Steps(26);
		Assert.Equal(30, near.health);
		Assert.Equal(50, far.health);
		Assert.Equal(100, v.GetComponent<vehicleState>().health);
		Steps(26);
		Assert.Equal(10, near.health);
	}

	[Fact]
	public void BandvagonRocketsCostAmmoCracklersCostFuelAndSparkAroundThem()
	{
		var v = Bandvagon();
		var state = v.GetComponent<vehicleState>();
		var near = Target(new Vector3(1, 1.5f, 0)).GetComponent<collapsableScript>();
		Engine.SetButton("secondaryFire", true);
		Engine.SetButton("primaryAbility", true);
		Steps(26);
		// A rocket costs 5 ammo and no fuel.
		Assert.Equal(95, state.getAmmo());
		Assert.Equal(100, state.getFuel());
		Assert.Equal(1, Count("rocket(Clone)"));
		Engine.SetButton("secondaryFire", false);
		Steps(26);
		// With secondaryFire released, the held ability throws a crackler for 20 fuel; two frames
		// later it bursts and takes the nearby target to 47.
		Assert.Equal(80, state.getFuel());
		Steps(2);
		Assert.Equal(1, Count("cracklerExpl(Clone)"));
		Assert.Equal(47, near.health);
		// With fuel at 0, no second crackler is thrown.
		state.modifyFuel(-80);
		Steps(26);
		Assert.Equal(1, Count("crackler(Clone)"));
	}

	GameObject GarbageTruck()
	{
		Ground();
		Aim(new Vector3(0, 0, 10));
		var v = Vehicle("Player", new Vector3(0, 1, 0), typeof(garbageTruckScript));
		var g = v.GetComponent<garbageTruckScript>();
		// The tynes sit 1.5 ahead of the vehicle's centre; the crush test places its enemy at z =
		// 2.2, in front of them.
		g.tynes = Make("tynes", new Vector3(0, 1, 1.5f), v).transform;
		Make("tynesSound", g.tynes.position, g.tynes.gameObject, "Untagged", typeof(AudioSource));
		g.cursor = Cursor(v);
		g.priArm = Make("priArm", new Vector3(0, 2, -1), v).transform;
		g.secArm = Make("secArm", new Vector3(0, 2, -1), v).transform;
		g.turret = Make("turret", new Vector3(0, 2.5f, -1), v, "Untagged", typeof(Renderer));
		g.guny = Make("guny", new Vector3(0, 2.5f, -1), g.turret, "Untagged", typeof(Renderer)).transform;
		g.gunx = Make("gunx", new Vector3(0, 2.5f, -1), g.guny.gameObject, "Untagged", typeof(Renderer), typeof(ParticleEmitter), typeof(AudioSource), typeof(bulletHitScript)).transform;
		g.dropable = Prefab("dropable");
		return v;
	}

	[Fact]
	public void GarbageTruckCrushGrabsTheEnemyInFrontAndKillsItAfterTheCrush()
	{
		var v = GarbageTruck();
		// The enemy carries a vehicleState, whose death drops the two armour pickups checked
		// below.
		var enemy = Make("enemy", new Vector3(0, 1, 2.2f), null, "Enemy", typeof(Rigidbody), typeof(vehicleState));
		enemy.AddComponent<SphereCollider>().radius = 1;
		Engine.SetButton("primaryAbility", true);
		Steps(1);
		Engine.SetButton("primaryAbility", false);
		// One frame of the ability parents the enemy to the tynes and makes its body kinematic.
		Assert.Equal(v.GetComponent<garbageTruckScript>().tynes, enemy.transform.parent);
		Assert.True(enemy.rigidbody.isKinematic);
		// The enemy survives 65 frames at full health and is gone after the 66th.
		Steps(65);
		Assert.True(enemy);
		Assert.Equal(100, enemy.GetComponent<vehicleState>().health);
		Steps(1);
		Assert.False(enemy);
		Assert.Equal(2, Count("Pickups/armourPickup"));
	}

	[Fact]
	public void GarbageTruckDropSpendsFuelAndSpawnsTheDropable()
	{
		var v = GarbageTruck();
		var state = v.GetComponent<vehicleState>();
		var g = v.GetComponent<garbageTruckScript>();
		Engine.SetButton("secondaryAbility", true);
		Steps(1);
		Engine.SetButton("secondaryAbility", false);
		// The drop costs 20 fuel at once; the dropable appears by frame 31 while the turret is
		// hidden, and the turret shows again 32 frames later.
		Assert.Equal(80, state.getFuel());
		Steps(31);
		Assert.Equal(1, Count("dropable(Clone)"));
		Assert.False(g.turret.renderer.enabled);
		Steps(32);
		Assert.True(g.turret.renderer.enabled);
		// Leaves 15 fuel, less than the 20 a drop costs, so holding the button for 40 frames drops
		// nothing and spends nothing.
		state.modifyFuel(-65);
		Engine.SetButton("secondaryAbility", true);
		Steps(40);
		Assert.Equal(1, Count("dropable(Clone)"));
		Assert.Equal(15, state.getFuel());
	}

	[Fact]
	public void GarbageTruckGunSpendsAmmoWhileItFires()
	{
		var v = GarbageTruck();
		Engine.SetButton("secondaryFire", true);
		// Three frames of fire cost 0.5 ammo.
		Steps(3);
		Assert.True(v.GetComponent<garbageTruckScript>().gunx.GetComponent<ParticleEmitter>().emit);
		Assert.Equal(99.5f, v.GetComponent<vehicleState>().getAmmo(), 3);
	}

	GameObject Helicar()
	{
		Ground();
		// The ground point lies ahead and to the right, so the junk's heading can be checked
		// against it.
		Aim(new Vector3(5, 0, 10));
		var v = Vehicle("Player", new Vector3(0, 1, 0), typeof(helicarScript));
		var h = v.GetComponent<helicarScript>();
		h.propellor = Make("propellor", new Vector3(0, 2, 0), v, "Untagged", typeof(AudioSource)).transform;
		h.projAim = Make("projAim", new Vector3(0, 1.5f, 0), v).transform;
		h.projSpawn = Make("projSpawn", new Vector3(0.5f, 1.5f, 0), h.projAim.gameObject, "Untagged", typeof(AudioSource)).transform;
		h.cursor = Cursor(v);
		h.junkProj = Projectile("junk");
		h.grenadeProj = Projectile("grenade");
		return v;
	}

	[Fact]
	public void HelicarFiresJunkAtTheCursorsGroundPoint()
	{
		var v = Helicar();
		Engine.SetButton("primaryFire", true);
		Steps(13);
		var junk = Only("junk(Clone)").transform;
		// The junk heads toward the ground point from its own position, tilted downward, and costs
		// no ammo.
		Assert.Equal(Yaw(new Vector3(5, 0, 10) - junk.position), Yaw(junk.forward), 1);
		Assert.True(junk.forward.y < 0);
		Assert.Equal(100, v.GetComponent<vehicleState>().getAmmo());
	}

	[Fact]
	public void HelicarGrenadesCostAmmoAndBoostHalvesTheInterval()
	{
		var v = Helicar();
		var state = v.GetComponent<vehicleState>();
		Engine.SetButton("secondaryFire", true);
		// Fifty frames give three grenades at 2.5 ammo each, leaving 92.5.
		Steps(50);
		Assert.Equal(3, Count("grenade(Clone)"));
		Assert.Equal(92.5f, state.getAmmo());
		// Fifty frames of boost cost 10 fuel and fire seven more grenades, the interval halved.
		Engine.SetButton("primaryAbility", true);
		Steps(50);
		Assert.Equal(90, state.getFuel());
		Assert.Equal(3 + 7, Count("grenade(Clone)"));
		// With the ammo gone, 20 more frames add none.
		state.modifyAmmo(-100);
		Steps(20);
		Assert.Equal(10, Count("grenade(Clone)"));
	}

	[Fact]
	public void UteFireButtonsReachGunScriptThroughTheTaggedObject()
	{
		Ground();
		Aim(new Vector3(0, 0, 10));
		// Tagged gunScript; the ute finds this object by that tag rather than through a field.
		Make("guns", Vector3.zero, null, "gunScript", typeof(gunScript));
		var v = Vehicle("Player", new Vector3(0, 1, 0), typeof(uteScript));
		var u = v.GetComponent<uteScript>();
		u.gun = Gun(v, new Vector3(0, 1.5f, 1));
		u.cursor = Cursor(v);
		u.bullet = Projectile("bullet");
		u.flame = Projectile("flame");
		var wall = Make("wall", new Vector3(0, 1, 6), null, "Untagged", typeof(collapsableScript));
		wall.AddComponent<BoxCollider>().size = new Vector3(4, 2, 1);
		Steps(1);
		Engine.SetButton("primaryFire", true);
		Engine.SetButton("secondaryFire", true);
		Steps(1);
		var bullet = Only("bullet(Clone)").transform;
		// The bullet heads straight ahead, at yaw 0, tilted down toward the ground point 10 ahead.
		Assert.Equal(0, Yaw(bullet.forward), 1);
		Assert.True(bullet.forward.y < 0);
		Assert.Equal(1, Count("flameProj"));
		Assert.True(u.gun.GetComponent<ParticleEmitter>().emit);
		Engine.SetButton("primaryFire", false);
		Engine.SetButton("secondaryFire", false);
		Engine.SetButton("tertiaryFire", true);
		// After six frames with only tertiaryFire held, the gun emitter is off and the wall ahead
		// has dropped to 40 health.
		Steps(6);
		Assert.False(u.gun.GetComponent<ParticleEmitter>().emit);
		Assert.Equal(40, wall.GetComponent<collapsableScript>().health);
	}

	[Fact]
	public void RaiderMortarLobsAShellTowardTheCursorAtMostEveryHalfSecond()
	{
		Ground();
		// The gun and the vehicle share x = 0 and z = 0, so the shell's heading should match the
		// Yaw of the ground point itself.
		Aim(new Vector3(-6, 0, 12));
		var v = Vehicle("Player", new Vector3(0, 1, 0), typeof(raiderMortarScript));
		var m = v.GetComponent<raiderMortarScript>();
		m.gun = Gun(v, new Vector3(0, 1.5f, 0));
		m.cursor = Cursor(v);
		m.mortarProj = Projectile("shell");
		m.mortarWheel = Make("wheel", new Vector3(0, 1.5f, 0), v).transform;
		Engine.SetButton("primaryFire", true);
		Steps(26);
		var shell = Only("shell(Clone)");
		Assert.Equal(Yaw(new Vector3(-6, 0, 12)), Yaw(shell.transform.forward), 0);
		// The upward push grows with the distance to the ground point, 13.5 beyond the default range of 10.
		Assert.Equal((new Vector3(-6, 0, 12) - m.gun.position).magnitude, shell.rigidbody.velocity.y, 2);
		Assert.True(shell.rigidbody.useGravity);
		// A second shell appears only after frame 50, by frame 52; once the button is released, 30
		// frames add none.
		Steps(24);
		Assert.Equal(1, Count("shell(Clone)"));
		Steps(2);
		Assert.Equal(2, Count("shell(Clone)"));
		Engine.SetButton("primaryFire", false);
		Steps(30);
		Assert.Equal(2, Count("shell(Clone)"));
	}
}
