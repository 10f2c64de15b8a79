// Stand-in for the Unity engine: Rigidbody and RigidbodyConstraints.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		internal static readonly List<Rigidbody> all = new List<Rigidbody>();
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		[NonSerialized] public Vector3 velocity;
		[NonSerialized] Vector3 force;

		public Rigidbody() { all.Add(this); }

		/// <summary>
		/// This stub never rotates a body, so the rotation flags change nothing here, whereas
		/// Unity's solver turns bodies under torque and contacts unless those axes are frozen.
		/// </summary>
		public bool freezeRotation
		{
			get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
			set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
		}

		// ForceMode.Force with mass 1: applied over one fixed step at the next physics update.
		public void AddForce(Vector3 aForce) { force += aForce; }

		// Moves by velocity (gravity, forces, frozen axes); a falling body stops on the top of a collider below its centre.
		internal void Move(float aDelta, List<Collider> someColliders, List<Bounds> someBounds, List<Rigidbody> someBodies)
		{
			if (useGravity) velocity += Physics.gravity * aDelta;
			velocity += force * Time.fixedDeltaTime;
			force = Vector3.zero;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
			if (velocity.sqrMagnitude == 0) return;
			Vector3 move = velocity * aDelta;
			if (move.y < 0)
			{
				bool hasOwn = false;
				Bounds own = default;
				for (int i = 0; i < someColliders.Count; i++)
					if (someBodies[i] == this) { if (hasOwn) own.Encapsulate(someBounds[i]); else own = someBounds[i]; hasOwn = true; }
				float bottom = own.min.y + move.y, support = float.NegativeInfinity;
				for (int i = 0; hasOwn && i < someColliders.Count; i++)
				{
					Bounds other = someBounds[i];
					if (someBodies[i] != this && other.max.y <= own.center.y && other.max.y > bottom && other.max.y > support
						&& other.min.x < own.max.x && other.max.x > own.min.x && other.min.z < own.max.z && other.max.z > own.min.z)
						support = other.max.y;
				}
				if (support > float.NegativeInfinity) { move.y += support - bottom; velocity.y = 0; }
			}
			// Sideways and upward moves pass straight through colliders here, unlike in Unity.
			transform.position += move;
		}
	}
}
