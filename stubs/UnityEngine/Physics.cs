// Stand-in for the Unity engine: Physics (raycasts, overlaps, rigidbody motion, OnCollisionEnter), RaycastHit, Collision, ContactPoint.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		/// <summary>
		/// Always the collider's own transform, unlike Unity, where RaycastHit.transform gives the
		/// attached rigidbody's transform when there is one.
		/// </summary>
		public Transform transform => collider != null ? collider.transform : null;
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;
		const float touchTolerance = 0.001f;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(int, int)> touching = new HashSet<(int, int)>();

		internal static void ResetState()
		{
			gravity = new Vector3(0, -9.81f, 0);
			touching.Clear();
			Collider.all.Clear();
			Rigidbody.all.Clear();
		}

		static bool IsLive(Component aComponent) => aComponent != null && aComponent.gameObject.activeInHierarchy && !aComponent.gameObject.isAsset;

		static List<Collider> LiveColliders(int aLayerMask)
		{
			return Collider.all.FindAll(collider => collider.enabled && IsLive(collider) && (aLayerMask & (1 << collider.gameObject.layer)) != 0);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

		// Nearest box the ray enters within maxDistance (boxes containing the origin are not hit).
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			bool hit = false;
			foreach (Collider collider in LiveColliders(layerMask))
			{
				// Each collider counts as its world-space axis-aligned bounds box, whatever its
				// shape, unlike Unity, which tests the collider's actual shape, so a hit can land
				// where the real shape has nothing.
				Bounds box = collider.bounds;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				int axis = 0;
				for (int i = 0; i < 3 && enter <= exit; i++)
				{
					float origin = ray.origin[i], direction = ray.direction[i], min = box.min[i], max = box.max[i];
					if (direction == 0) { if (origin < min || origin > max) exit = float.NegativeInfinity; continue; }
					float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
					if (t1 > t2) (t1, t2) = (t2, t1);
					if (t1 > enter) { enter = t1; axis = i; }
					exit = Math.Min(exit, t2);
				}
				if (enter > exit || enter < 0 || enter > maxDistance || (hit && enter >= hitInfo.distance)) continue;
				Vector3 normal = Vector3.zero;
				normal[axis] = ray.direction[axis] > 0 ? -1 : 1;
				hitInfo = new RaycastHit { point = ray.GetPoint(enter), normal = normal, distance = enter, collider = collider };
				hit = true;
			}
			return hit;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return LiveColliders(layerMask).FindAll(collider =>
			{
				// The sphere is also tested against the bounds box rather than the collider's
				// shape, unlike Unity.
				Bounds box = collider.bounds;
				return (Vector3.Max(box.min, Vector3.Min(position, box.max)) - position).sqrMagnitude <= radius * radius;
			}).ToArray();
		}

		// Each frame after LateUpdate: move rigidbodies, then OnCollisionEnter for each pair of boxes (one with a rigidbody) that began to touch.
		internal static void Simulate(float aDelta)
		{
			Collider.all.RemoveAll(collider => collider == null);
			List<Collider> colliders = LiveColliders(AllLayers);
			List<Bounds> bounds = colliders.ConvertAll(collider => collider.bounds);
			List<Rigidbody> bodies = colliders.ConvertAll(collider => collider.attachedRigidbody);
			Rigidbody.all.RemoveAll(body => body == null);
			foreach (Rigidbody body in Rigidbody.all.ToArray())
				if (IsLive(body)) body.Move(aDelta, colliders, bounds, bodies);
			bounds = colliders.ConvertAll(collider => collider.bounds);

			var now = new HashSet<(int, int)>();
			var began = new List<(int, int)>();
			for (int a = 0; a < colliders.Count; a++)
				for (int b = a + 1; b < colliders.Count; b++)
				{
					if (bodies[a] == bodies[b] || !Touch(bounds[a], bounds[b])) continue;
					var key = colliders[a].id < colliders[b].id ? (colliders[a].id, colliders[b].id) : (colliders[b].id, colliders[a].id);
					now.Add(key);
					if (!touching.Contains(key)) began.Add((a, b));
				}
			touching = now;
			// Only enter events are sent, unlike Unity, which also sends OnCollisionStay while a
			// pair keeps touching and OnCollisionExit when it separates.
			foreach (var (a, b) in began)
			{
				Send(colliders[a], bodies[a], bounds[a], colliders[b], bodies[b], bounds[b]);
				Send(colliders[b], bodies[b], bounds[b], colliders[a], bodies[a], bounds[a]);
			}
		}

		static bool Touch(Bounds a, Bounds b)
		{
			a.extents += Vector3.one * touchTolerance;
			return a.Intersects(b);
		}

		// Contact at the middle of the overlap; normal along the axis of least overlap, from the other box toward this one.
		static void Send(Collider aCollider, Rigidbody aBody, Bounds aBounds, Collider anOther, Rigidbody anOtherBody, Bounds anOtherBounds)
		{
			if (aCollider == null || anOther == null) return;
			Vector3 low = Vector3.Max(aBounds.min, anOtherBounds.min), high = Vector3.Min(aBounds.max, anOtherBounds.max), normal = Vector3.zero;
			int axis = 0;
			for (int i = 1; i < 3; i++) if (high[i] - low[i] < high[axis] - low[axis]) axis = i;
			normal[axis] = aBounds.center[axis] >= anOtherBounds.center[axis] ? 1 : -1;
			Vector3 velocity = aBody != null ? aBody.velocity : Vector3.zero, otherVelocity = anOtherBody != null ? anOtherBody.velocity : Vector3.zero;
			var collision = new Collision
			{
				collider = anOther, rigidbody = anOtherBody, relativeVelocity = velocity - otherVelocity,
				contacts = new[] { new ContactPoint { point = (low + high) * 0.5f, normal = normal, thisCollider = aCollider, otherCollider = anOther } }
			};
			aCollider.gameObject.SendToScripts("OnCollisionEnter", collision);
			if (aBody != null && aBody.gameObject != aCollider.gameObject) aBody.gameObject.SendToScripts("OnCollisionEnter", collision);
		}
	}
}
