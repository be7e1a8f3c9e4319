/*
 * Unity gameplay tests that build small scenes from the Host helpers, advance them with Steps and
 * then check health, steering, spawn counts and transforms. Body, Turret, AI, Shell and Spawner
 * assemble the fixtures each test needs. Every test follows the same order: create objects,
 * sometimes take one Steps call so components can start, send messages or move objects, step
 * again, then assert. The spawner timings imply about fifty steps per simulated second: a wave due
 * at 1 s appears between step 45 and step 55.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 10 to 18: turret, AI enemies, projectiles, burning, buildings, cursor, cameras, menu, spawning.
public class WorldTests : Host
{
	/// <summary>
	/// Wraps Make and adds a SphereCollider of the given radius, so physics queries, triggers and
	/// collisions can find the object.
	/// </summary>
	static GameObject Body(string name, string tag, Vector3 pos, float radius = 1, params System.Type[] comps)
	{
		var g = Make(name, pos, null, tag, comps);
		g.AddComponent<SphereCollider>().radius = radius;
		return g;
	}

	/// <summary>
	/// Builds the hierarchy turret, then guny, then gunx, all at the turret position, and wires the
	/// two gun transforms into turretScript; gunx holds the emitter and audio that the turret tests
	/// read.
	/// </summary>
	static GameObject Turret()
	{
		var t = Make("turret", new Vector3(0, 1, 0), null, "Untagged", typeof(turretScript));
		var guny = Make("guny", t.transform.position, t);
		var gunx = Make("gunx", t.transform.position, guny, "Untagged", typeof(ParticleEmitter), typeof(AudioSource));
		t.GetComponent<turretScript>().guny = guny.transform;
		t.GetComponent<turretScript>().gunx = gunx.transform;
		return t;
	}

	[Fact]
	public void TurretPicksTheNearestEnemyInRangeAndDamagesItAboveTheGun()
	{
		// Distances from the turret at (0,1,0): near is sqrt(25+25) ≈ 7.07, far is 9 and out is
		// 21, so near is the closest enemy even though it sits 5 units above the gun.
		var far = Body("far", "Enemy", new Vector3(0, 1, 10), 1, typeof(vehicleState));
		var near = Body("near", "Enemy", new Vector3(-5, 6, 0), 1, typeof(vehicleState));
		Body("out", "Enemy", new Vector3(0, 1, -20), 1, typeof(vehicleState));
		var turret = Turret().GetComponent<turretScript>();
		Steps(1);
		Assert.Equal(near.transform, turret.target);
		// Expected health is 100 - 2.5 * 1.25 = 96.875 after one step, checked to 3 decimals.
		Assert.Equal(100 - 2.5f * 1.25f, near.GetComponent<vehicleState>().health, 3);
		Assert.Equal(100, far.GetComponent<vehicleState>().health);
		Assert.True(turret.gunx.GetComponent<ParticleEmitter>().emit);
		Assert.True(turret.gunx.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void TurretHoldsFireWhileAPlayerIsInTheLine()
	{
		var enemy = Body("enemy", "Enemy", new Vector3(0, 1, 10), 1.5f, typeof(vehicleState));
		// The bard3 body lies close to the line from the turret to the enemy at z 10, so the
		// turret must not fire; once it is retagged bard10 the shot goes through.
		var bard = Body("bard", "bard3", new Vector3(1.5f, 1, 5), 0.3f);
		var turret = Turret().GetComponent<turretScript>();
		Steps(3);
		Assert.Equal(100, enemy.GetComponent<vehicleState>().health);
		bard.tag = "bard10";
		Steps(1);
		Assert.True(enemy.GetComponent<vehicleState>().health < 100);
		Object.Destroy(enemy);
		// After the target is destroyed, the turret is expected to clear target and stop the gun
		// sound within two steps.
		Steps(2);
		Assert.Null(turret.target);
		Assert.False(turret.gunx.GetComponent<AudioSource>().isPlaying);
	}

	static GameObject AI<T>(Vector3 pos, Vector3 velocity) where T : MonoBehaviour
	{
		// Each AI vehicle gets a Rigidbody, a vehicleControl with getInput off so the AI steers
		// it, four wheel colliders and a gun child 0.5 above.
		var v = Body(typeof(T).Name, "Enemy", pos, 1, typeof(Rigidbody), typeof(vehicleControl), typeof(T));
		v.rigidbody.velocity = velocity;
		var vc = v.GetComponent<vehicleControl>();
		vc.getInput = false;
		vc.wheelsC = Enumerable.Range(0, 4).Select(i => Make("wheel", pos, v, "Untagged", typeof(WheelCollider)).GetComponent<WheelCollider>()).ToArray();
		var gun = Make("gun", pos + new Vector3(0, 0.5f, 0), v, "Untagged", typeof(ParticleEmitter), typeof(bulletHitScript)).transform;
		var ai = (MonoBehaviour)v.GetComponent<T>();
		// Reflection fills each public field of the AI script: steering gets the vehicleControl,
		// fields starting with gun and mortarWheel get the gun transform, Rigidbody fields get a
		// shot projectile, and every other field is written back with its current value.
		foreach (var f in typeof(T).GetFields())
			f.SetValue(ai, f.Name == "steering" ? vc : f.Name.StartsWith("gun") || f.Name == "mortarWheel" ? gun : f.FieldType == typeof(Rigidbody) ? Projectile("shot") : f.GetValue(ai));
		return v;
	}

	[Fact]
	public void AIEnemiesSteerTowardThePlayerAndFireInRange()
	{
		var player = Body("player", "Player", new Vector3(0, 1, 0), 1, typeof(Rigidbody));
		// Light starts at (-8,1,-8), so it is sqrt(128) ≈ 11.31 from the player; the accel check
		// expects 11.31 / 35 ≈ 0.32.
		var light = AI<AILight>(new Vector3(-8, 1, -8), new Vector3(0, 0, 5));
		var heavy = AI<AIHeavy>(new Vector3(8, 1, -8), new Vector3(0, 0, 5));
		var flame = AI<AIFlame>(new Vector3(0, 1, -8), new Vector3(0, 0, 5));
		var mortar = AI<AIMortar>(new Vector3(0, 1, 60), new Vector3(5, 0, 0));
		Steps(2);
		Assert.Equal(1, light.GetComponent<vehicleControl>().steer);
		Assert.Equal(-1, heavy.GetComponent<vehicleControl>().steer);
		Assert.Equal(0, flame.GetComponent<vehicleControl>().steer);
		Assert.Equal(1, mortar.GetComponent<vehicleControl>().steer);
		Assert.Equal(11.31f / 35, light.GetComponent<vehicleControl>().accel, 2);
		Assert.True(light.GetComponentInChildren<ParticleEmitter>().emit);
		Assert.True(heavy.GetComponentInChildren<ParticleEmitter>().emit);
		// Two flameProj objects are expected after two steps.
		Assert.Equal(2, Count("flameProj"));
		Steps(49);
		Assert.Equal(1, Count("shot(Clone)"));
		// At (-30,1,-30) the light is about 42 units away, out of firing range, so its emitter
		// must switch off.
		light.transform.position = new Vector3(-30, 1, -30);
		Steps(2);
		Assert.False(light.GetComponentInChildren<ParticleEmitter>().emit);
		// With the player gone, AILight, AIHeavy and AIFlame say so and wait; AIMortar waits silently.
		Object.Destroy(player);
		Steps(1);
		var log = Printed(1);
		Assert.DoesNotContain("Exception", log);
		// Splitting on the message gives one more piece than there are matches, hence the minus
		// one; three messages come from the three scripts that report the lost player.
		Assert.Equal(3, log.Split("player could not be found!!").Length - 1);
	}

	[Fact]
	public void AIEvadesObstaclesOnLayersEightAndNineOnlyAndTheEvasionLatches()
	{
		Body("player", "Player", new Vector3(20, 1, 10), 1, typeof(Rigidbody));
		var ai = AI<AILight>(new Vector3(0, 1, 0), new Vector3(0, 0, 5));
		// The wall stands straight ahead of the AI but starts on layer 0, which the evasion
		// ignores, so the AI still steers +1 toward the player on its right.
		var wall = Make("wall", new Vector3(0, 1, 6), null);
		wall.AddComponent<BoxCollider>().size = new Vector3(4, 2, 1);
		Steps(1);
		Assert.Equal(1, ai.GetComponent<vehicleControl>().steer);
		wall.layer = 8;
		Steps(1);
		Assert.Equal(-1, ai.GetComponent<vehicleControl>().steer);
		wall.layer = 0;
		Steps(1);
		// Putting the wall back on layer 0 does not end the evasion; the steer stays -1 until the
		// AI is moved clear of the wall.
		Assert.Equal(-1, ai.GetComponent<vehicleControl>().steer);
		ai.transform.position = new Vector3(0, 1, -5);
		Steps(2);
		Assert.Equal(1, ai.GetComponent<vehicleControl>().steer);
	}

	static Rigidbody Shell(float lifeTime = 5)
	{
		var shell = Projectile("shell", lifeTime);
		shell.GetComponent<projectileScript>().explosion = Prefab("explosion", typeof(explosionScript), typeof(ParticleEmitter), typeof(Light));
		// The explosion prefab carries explosionScript, an emitter and a Light so the test can
		// watch it fade; the shell is then instantiated at (0,1,0).
		return (Rigidbody)Object.Instantiate(shell, new Vector3(0, 1, 0), Quaternion.identity);
	}

	[Fact]
	public void AHitExplodesAndDamagesWhatIsInRange()
	{
		var shell = Shell();
		var hit = Body("hit", "Untagged", new Vector3(0, 1, 1), 0.5f, typeof(collapsableScript));
		var far = Body("far", "Untagged", new Vector3(0, 1, 4), 0.5f, typeof(collapsableScript));
		Steps(1);
		// The collision is sent by hand at (0,1,0.5): hit is 0.5 from it and loses all its health,
		// while far is 3.5 away and is expected to keep 50.
		shell.gameObject.SendMessage("OnCollisionEnter", Hit(hit.GetComponent<Collider>(), new Vector3(0, 1, 0.5f), 5));
		Steps(2);
		Assert.False(shell);
		Assert.Equal(0, hit.GetComponent<collapsableScript>().health);
		Assert.Equal(50, far.GetComponent<collapsableScript>().health);
		var expl = Engine.Objects.Single(g => g.name == "explosion(Clone)");
		// Vector3.ToString rounds to one decimal, so comparing strings tolerates small float
		// error.
		Assert.Equal(new Vector3(0, 1, 0.5f).ToString(), expl.transform.position.ToString());
		// After 25 steps the emitter should be off and the light intensity negative; the explosion
		// object is gone 175 steps later.
		Steps(25);
		Assert.False(expl.GetComponent<ParticleEmitter>().emit);
		Assert.True(expl.GetComponent<Light>().intensity < 0);
		Steps(175);
		Assert.False(expl);
	}

	[Fact]
	public void LifetimeEndExplodesInPlaceAndWithoutAnExplosionAHitDamagesDirectly()
	{
		var shell = Shell(1);
		shell.transform.position = new Vector3(3, 1, 0);
		var near = Body("near", "Untagged", new Vector3(4, 1, 0), 0.5f, typeof(collapsableScript), typeof(Animation));
		// With a lifetime of 1 the shell survives 51 steps and is gone by 53, exploding where it
		// is, 1 unit from near.
		Steps(51);
		Assert.True(shell);
		Steps(2);
		Assert.False(shell);
		Assert.Equal(0, near.GetComponent<collapsableScript>().health);
		// A bare projectile has no explosion, so the hit damages the collider it struck directly
		// and pushes near's health below zero.
		var bare = (Rigidbody)Object.Instantiate(Projectile("bare"), Vector3.zero, Quaternion.identity);
		bare.gameObject.SendMessage("OnCollisionEnter", Hit(near.GetComponent<Collider>(), Vector3.zero, 1));
		Assert.True(near.GetComponent<collapsableScript>().health < 0);
	}

	[Fact]
	public void ParticlesDamageWhatTheyHit()
	{
		var gun = Make("gun", Vector3.zero, null, "Untagged", typeof(bulletHitScript));
		var car = Make("car", Vector3.zero, null, "Enemy", typeof(vehicleState));
		// The hit object is a child part of the car, so the damage has to reach the vehicleState
		// on its parent; setDamage(8) is expected to leave 90.
		var part = Make("part", Vector3.zero, car);
		gun.GetComponent<bulletHitScript>().setDamage(8);
		gun.SendMessage("OnParticleCollision", part);
		Assert.Equal(90, car.GetComponent<vehicleState>().health);
	}

	[Fact]
	public void APlayerInTheFireZoneBurnsOnceAndAFireproofOneDoesNot()
	{
		var zone = Make("zone", Vector3.zero, null, "Untagged", typeof(setOnFire));
		var once = Body("once", "Player", Vector3.zero, 1, typeof(vehicleState));
		var twice = Body("twice", "Player", Vector3.zero, 1, typeof(vehicleState));
		var proof = Body("proof", "Player", Vector3.zero, 1, typeof(vehicleState));
		var civvie = Body("civvie", "civvie", Vector3.zero, 1, typeof(vehicleState));
		proof.GetComponent<vehicleState>().fireproof = true;
		Steps(1);
		// twice enters twice, yet it must end up with a single onFire and the same health as once;
		// proof is fireproof and civvie has the wrong tag, so both stay at 100.
		foreach (var g in new[] { once, twice, twice, proof, civvie }) zone.SendMessage("OnTriggerEnter", g.GetComponent<Collider>());
		Steps(50);
		Assert.True(once.GetComponent<vehicleState>().health < 100);
		Assert.Equal(once.GetComponent<vehicleState>().health, twice.GetComponent<vehicleState>().health);
		Assert.Single(twice.GetComponentsInChildren(typeof(onFire)));
		Assert.Equal(100, proof.GetComponent<vehicleState>().health);
		Assert.Equal(100, civvie.GetComponent<vehicleState>().health);
		// By 200 steps the burning has ended and onFire is removed from once.
		Steps(150);
		Assert.Null(once.GetComponent<onFire>());
	}

	[Fact]
	public void DamageBelowZeroCollapsesABuildingButExactlyZeroDoesNot()
	{
		var house = Body("house", "Untagged", Vector3.zero, 2, typeof(collapsableScript), typeof(Animation));
		var c = house.GetComponent<collapsableScript>();
		// takeDamage(0.5f) is expected to leave 49; applyDamage(49) then brings health to exactly
		// 0, which must not collapse the house.
		c.takeDamage(0.5f);
		Assert.Equal(49, c.health);
		c.applyDamage(49);
		Steps(1);
		Assert.True(house.GetComponent<Collider>());
		Assert.False(house.GetComponent<Animation>().IsPlaying("collapse"));
		// One more point takes health to -1: the collider goes, the collapse animation plays and
		// one dust explosion spawns.
		c.applyDamage(1);
		Steps(1);
		Assert.Null(house.GetComponent<Collider>());
		Assert.True(house.GetComponent<Animation>().IsPlaying("collapse"));
		Assert.Equal(1, Count("Emitters/Dusts/dustExpl(Clone)"));
	}

	[Fact]
	public void TheCursorSitsOnTheGroundUnderTheMouseWithinItsRange()
	{
		Ground();
		var car = Body("car", "Player", new Vector3(0, 1, 0));
		var cursor = Make("cursor", Vector3.zero, car, "Untagged", typeof(cursorScript)).GetComponent<cursorScript>();
		Aim(new Vector3(5, 0, 5));
		Steps(1);
		Assert.Equal("(5.0, 0.0, 5.0)", cursor.getGroundPoint().ToString());
		Assert.Equal(45, cursor.transform.eulerAngles.y, 1);
		// The aim point is 30 away but the default range clamps it to 10 from the car, at z -10,
		// facing 180 degrees.
		Aim(new Vector3(0, 0, -30));
		Steps(1);
		Assert.Equal("(0.0, 0.0, -10.0)", cursor.getGroundPoint().ToString());
		Assert.Equal(180, cursor.transform.eulerAngles.y, 1);
		cursor.setRange(15);
		Steps(1);
		Assert.Equal("(0.0, 0.0, -15.0)", cursor.getGroundPoint().ToString());
		// Aiming 2 away gives a ground point of (3,0,0), so points closer than 3 are pushed out.
		Aim(new Vector3(2, 0, 0));
		Steps(1);
		Assert.Equal("(3.0, 0.0, 0.0)", cursor.getGroundPoint().ToString());
		var enemy = Body("enemy", "Enemy", new Vector3(6, 1, 0), 1);
		// Aiming near an enemy puts the cursor at the enemy's position (6,1,0) instead of the
		// ground point.
		Aim(new Vector3(6.5f, 0, 0));
		Steps(1);
		Assert.Equal("(6.0, 1.0, 0.0)", cursor.transform.position.ToString());
	}

	[Fact]
	public void TheFollowCameraLooksAtItsTargetFromBehindAndAboveAndTheRearViewSitsInFront()
	{
		var follow = Make("camera", new Vector3(0, 0, 0), null, "MainCamera", typeof(Camera), typeof(SmoothFollow));
		follow.GetComponent<SmoothFollow>().targetTag = "Player";
		var rear = Make("rear", Vector3.zero, null, "Untagged", typeof(SmoothFollowFront));
		rear.GetComponent<SmoothFollowFront>().targetTag = "Player";
		// Both cameras must run without exceptions while no Player-tagged object exists yet.
		Assert.DoesNotContain("Exception", Printed(1));
		Body("car", "Player", new Vector3(0, 1, 0), 1, typeof(Rigidbody));
		// After 300 steps the follow camera should sit 15 behind and more than 10 above, looking
		// forward and down; the rear view should sit at z 10 and height 6, looking back.
		Steps(300);
		Assert.Equal(0, follow.transform.position.x, 2);
		Assert.Equal(-15, follow.transform.position.z, 2);
		Assert.True(follow.transform.position.y > 10);
		Assert.True(follow.transform.forward.z > 0 && follow.transform.forward.y < 0);
		Assert.Equal(10, rear.transform.position.z, 1);
		Assert.Equal(6, rear.transform.position.y, 1);
		Assert.True(rear.transform.forward.z < 0);
	}

	[Fact]
	public void AClickOnAMovingButtonSendsTheMenuCameraGlidingToItsPoint()
	{
		var start = Make("start", new Vector3(0, 5, 0), null);
		var credits = Make("credits", new Vector3(20, 5, 0), null);
		var cam = Make("menuCamera", new Vector3(0, 5, 0), null, "MainCamera", typeof(Camera), typeof(menuCameraScript));
		cam.GetComponent<menuCameraScript>().moveToPos = start.transform;
		cam.GetComponent<menuCameraScript>().moveToPos2 = start.transform;
		var button = Make("button", Vector3.zero, null, "Untagged", typeof(menuButtonScript)).GetComponent<menuButtonScript>();
		button.moveTo = credits.transform;
		Steps(1);
		// A button with moves unset must leave the camera at x 0.
		button.SendMessage("OnMouseDown");
		Steps(10);
		Assert.Equal(0, cam.transform.position.x);
		button.moves = true;
		button.SendMessage("OnMouseDown");
		Steps(10);
		float x = cam.transform.position.x;
		Steps(200);
		// After 10 steps the camera must have moved at least 0.01 but still be more than 5 short
		// of where it is 200 steps later, so it glides instead of jumping; it ends between 19.95
		// and 20.
		Assert.InRange(x, 0.01f, cam.transform.position.x - 5);
		Assert.InRange(cam.transform.position.x, 19.95f, 20);
	}

	static GameObject Spawner(float[] times, float interval, int waves)
	{
		var parent = Make("spawner", Vector3.zero, null, "Untagged", typeof(spawnParentScript));
		var s = parent.GetComponent<spawnParentScript>();
		// An interval of -1 and waves of -1 leave only the times list in use, and a times entry of
		// -1 leaves only the interval.
		s.times = times; s.interval = interval; s.waves = waves;
		var point = Make("point", new Vector3(5, 0, 0), parent, "Untagged", typeof(spawnPointScript)).GetComponent<spawnPointScript>();
		point.toSpawn = Prefab("raider");
		return parent;
	}

	[Fact]
	public void WavesSpawnAtTheirTimes()
	{
		var timed = Spawner(new[] { 1f, 2f }, -1, -1);
		Steps(45);
		Assert.Equal(0, Count("raider(Clone)"));
		Steps(10);
		// The 1 s wave appears between step 45 and step 55, the 2 s wave between 145 and 155, and
		// the spawner is destroyed after its last wave.
		Assert.Equal(1, Count("raider(Clone)"));
		Steps(90);
		Assert.Equal(1, Count("raider(Clone)"));
		Steps(10);
		Assert.Equal(2, Count("raider(Clone)"));
		Assert.False(timed);
	}

	[Fact]
	public void IntervalWavesStopAfterTheirCountAndPointsHoldBackAndRunOut()
	{
		var steady = Spawner(new[] { -1f }, 0.5f, 3);
		var point = steady.GetComponentInChildren<spawnPointScript>();
		// With one active and one remaining, the point spawns a single raider over three interval
		// waves, then both point and parent are destroyed.
		point.activeCount = 1;
		point.remainingCount = 1;
		Steps(150);
		Assert.Equal(1, Count("raider(Clone)"));
		Assert.False(point);
		Assert.False(steady);
	}

	[Fact]
	public void ATriggerActivatesItsSpawnersOnce()
	{
		var parent = Spawner(new[] { -1f }, -1, -1);
		var trigger = Make("trigger", Vector3.zero, null, "Untagged", typeof(TActivateScript)).GetComponent<TActivateScript>();
		trigger.objs = new[] { parent };
		var player = Body("player", "Player", Vector3.zero);
		Steps(1);
		trigger.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		trigger.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		// Two entries by the player yield one raider, so the trigger fires only once.
		Assert.Equal(2, Count("raider(Clone)") + 1);
		var busStop = Make("busStop", Vector3.zero, null, "Untagged", typeof(TActivateScript)).GetComponent<TActivateScript>();
		busStop.objs = new[] { parent };
		busStop.busTrigger = true;
		busStop.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		// A busTrigger ignores the Player, so the count stays at 1.
		Assert.Equal(1, Count("raider(Clone)"));
		var bus = Body("bus", "civvie", Vector3.zero).GetComponent<Collider>();
		// The civvie bus activates the same spawner one more time, and its second entry adds
		// nothing.
		busStop.SendMessage("OnTriggerEnter", bus);
		busStop.SendMessage("OnTriggerEnter", bus);
		Assert.Equal(2, Count("raider(Clone)"));
	}
}
