// Stand-in for the Unity engine (the host, not rebuilt): components that only hold the values the
// scripts read and write (no renderer, audio, particles or dynamics), and the physics queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Impulse }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public bool useGravity = true, isKinematic;
		public float drag;
		// Mass 1: a force adds force * 0.02 (one step), an impulse all of it.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
			velocity += force * (mode == ForceMode.Impulse ? 1 : 0.02f);
		/// <summary>
		/// A radius of 0 gives no force in this stub, unlike Unity, which then applies the full
		/// force at any distance.
		/// </summary>
		public void AddExplosionForce(float force, Vector3 position, float radius)
		{
			Vector3 away = transform.position - position;
			if (away.magnitude < radius) AddForce(away.normalized * (force * (1 - away.magnitude / radius)));
		}
	}

	public struct ContactPoint { public Vector3 point, normal; }

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		internal float distance;
		public Collider collider;
		public Transform transform => collider ? collider.transform : null;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public new Rigidbody rigidbody
		{
			get { for (var t = transform; t; t = t.parent) if (t.rigidbody) return t.rigidbody; return null; }
		}
		public Vector3 center;
		internal Vector3 worldCenter => transform.position + center;
		// Whether this shape meets the sphere at c with radius r.
		internal virtual bool Overlaps(Vector3 c, float r) => false;
		// Where a ray from o along unit d, widened by r, first meets this shape.
		internal virtual bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 point, out Vector3 normal)
		{
			t = 0; point = normal = Vector3.zero;
			return false;
		}
	}

	/// <summary>
	/// The radius ignores the object's scale in this stub, while Unity scales it by the largest
	/// scale axis.
	/// </summary>
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override bool Overlaps(Vector3 c, float r) => (c - worldCenter).magnitude <= radius + r;
		internal override bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 point, out Vector3 normal)
		{
			Vector3 oc = o - worldCenter;
			float b = Vector3.Dot(oc, d), disc = b * b - (Vector3.Dot(oc, oc) - (radius + r) * (radius + r));
			t = disc < 0 ? -1 : -b - (float)Math.Sqrt(disc);
			normal = (o + d * t - worldCenter).normalized;
			point = worldCenter + normal * radius;
			return t >= 0;
		}
	}

	// Axis-aligned: the object's rotation is not applied.
	public class BoxCollider : Collider
	{
		/// <summary>
		/// Scale is not applied to size either, as Unity would do.
		/// </summary>
		public Vector3 size = new Vector3(1, 1, 1);
		Vector3 Clamp(Vector3 p)
		{
			Vector3 c = worldCenter, h = size / 2;
			return new Vector3(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y), Math.Clamp(p.z, c.z - h.z, c.z + h.z));
		}
		internal override bool Overlaps(Vector3 c, float r) => (Clamp(c) - c).magnitude <= r;
		internal override bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 point, out Vector3 normal)
		{
			Vector3 c = worldCenter, h = size / 2 + new Vector3(r, r, r);
			float[] oo = { o.x - c.x, o.y - c.y, o.z - c.z }, dd = { d.x, d.y, d.z }, hh = { h.x, h.y, h.z };
			float near = float.MinValue, far = float.MaxValue;
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dd[i]) < 1e-8f) { if (Math.Abs(oo[i]) > hh[i]) near = float.MaxValue; continue; }
				float t1 = (-hh[i] - oo[i]) / dd[i], t2 = (hh[i] - oo[i]) / dd[i];
				if (Math.Min(t1, t2) > near) { near = Math.Min(t1, t2); axis = i; }
				far = Math.Min(far, Math.Max(t1, t2));
			}
			t = near;
			float[] n = new float[3];
			n[axis] = dd[axis] > 0 ? -1 : 1;
			normal = new Vector3(n[0], n[1], n[2]);
			point = Clamp(o + d * t);
			return near <= far && near >= 0 && near != float.MaxValue;
		}
	}

	public struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }
	public struct WheelHit { public float sidewaysSlip, forwardSlip; }

	// Holds the wheel's values only; physics queries do not test it.
	public class WheelCollider : Collider
	{
		public float motorTorque, brakeTorque, steerAngle, rpm, radius = 0.5f, suspensionDistance = 0.1f;
		public WheelFrictionCurve sidewaysFriction, forwardFriction;
		// Host member: the slip the ground reports.
		public WheelHit groundHit;
		/// <summary>
		/// Always returns true with the set slip in this stub; Unity returns false when the wheel
		/// touches nothing.
		/// </summary>
		public bool GetGroundHit(out WheelHit hit) { hit = groundHit; return true; }
	}

	public static class Physics
	{
		static IEnumerable<Collider> Colliders(int mask) => Engine.scene.ToList().Where(g => (mask & (1 << g.layer)) != 0)
			.SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled && !c.destroyed && (c is SphereCollider || c is BoxCollider));

		static IEnumerable<RaycastHit> Hits(Vector3 o, float r, Vector3 d, float distance, int mask)
		{
			if (d.magnitude < 1e-6f) yield break;
			d = d.normalized;
			foreach (var c in Colliders(mask))
				if (!c.Overlaps(o, r) && c.Cast(o, d, r, out float t, out Vector3 p, out Vector3 n) && t <= distance)
					yield return new RaycastHit { point = p, normal = n, distance = t, collider = c };
		}

		static bool Nearest(IEnumerable<RaycastHit> hits, out RaycastHit hit)
		{
			hit = hits.OrderBy(h => h.distance).FirstOrDefault();
			return hit.collider;
		}

		/// <summary>
		/// Every layer is tested here, including Ignore Raycast, which Unity's default mask leaves
		/// out.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) => Nearest(Hits(ray.origin, 0, ray.direction, distance, -1), out hit);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) => Raycast(new Ray(origin, direction), out hit, distance);
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float distance, int layerMask) =>
			Nearest(Hits(origin, radius, direction, distance, layerMask), out hit);
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance) =>
			Hits(origin, radius, direction, distance, -1).ToArray();
		public static Collider[] OverlapSphere(Vector3 position, float radius) => Colliders(-1).Where(c => c.Overlaps(position, radius)).ToArray();
		// Nothing here collides by itself, so there is nothing to ignore.
		public static void IgnoreCollision(Collider a, Collider b) { }
	}

	public class Camera : Behaviour
	{
		public static Camera main => Engine.scene.Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c);
		// Vertical field of view 60 degrees over the Screen, origin bottom left.
		public Ray ScreenPointToRay(Vector3 p)
		{
			float k = (float)Math.Tan(30 * Mathf.Deg2Rad), h = Screen.height, w = Screen.width;
			var d = new Vector3((p.x / w * 2 - 1) * k * w / h, (p.y / h * 2 - 1) * k, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}
	public class Material : Object
	{
		// Nothing is drawn here.
		public void SetColor(string propertyName, Color color) { }
	}
	public class Texture : Object { }
	public class RenderTexture : Texture { }
	public class AudioClip : Object { }
	public class ParticleEmitter : Component { public bool emit; }
	public class ParticleAnimator : Component { public Color[] colorAnimation = new Color[5]; }
	public class Light : Behaviour { public Color color; public float range = 10, intensity = 1; }
	public class Projector : Behaviour { public Material material; }

	public class AudioSource : Behaviour
	{
		public float pitch = 1;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip, float volume) { }
	}

	public class Animation : Behaviour
	{
		string playing;
		/// <summary>
		/// Always true here, where Unity returns false for a clip the component lacks; the clip
		/// also counts as playing until another is played, never ending by itself.
		/// </summary>
		public bool Play(string clip) { playing = clip; return true; }
		public bool IsPlaying(string clip) => playing == clip;
	}
}
