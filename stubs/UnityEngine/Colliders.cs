// Stand-in for the Unity engine: Collider, BoxCollider, MeshCollider (world axis-aligned boxes).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal static readonly List<Collider> all = new List<Collider>();
		static int nextId;
		[NonSerialized] internal int id = ++nextId;
		public bool enabled { get; set; } = true;

		public Collider() { all.Add(this); }

		internal virtual Bounds localBounds => new Bounds(Vector3.zero, Vector3.one);

		// The world box around the local box turned by the rotation and scaled by lossyScale.
		public Bounds bounds
		{
			get
			{
				Bounds local = localBounds;
				Quaternion rotation = transform.rotation;
				Vector3 half = Vector3.Scale(transform.lossyScale, local.extents), extents = Vector3.zero;
				for (int i = 0; i < 3; i++)
				{
					Vector3 axis = Vector3.zero;
					axis[i] = half[i];
					axis = rotation * axis;
					extents += new Vector3(Math.Abs(axis.x), Math.Abs(axis.y), Math.Abs(axis.z));
				}
				return new Bounds(transform.TransformPoint(local.center), extents * 2);
			}
		}

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) { Rigidbody body = t.GetComponent<Rigidbody>(); if (body != null) return body; }
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		internal override Bounds localBounds => new Bounds(center, size);
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;
		internal override Bounds localBounds
		{
			get
			{
				Mesh mesh = sharedMesh;
				// Unlike Unity, where a MeshCollider without a mesh collides with nothing, this
				// stub falls back to the MeshFilter's mesh and then to a unit box.
				if (mesh == null) { MeshFilter filter = GetComponent<MeshFilter>(); if (filter != null) mesh = filter.sharedMesh; }
				return mesh != null ? mesh.bounds : base.localBounds;
			}
		}
	}
}
