// Stand-in for Unity's physics (Physics.RaycastAll, RaycastHit, Collider, BoxCollider, Collider2D,
// BoxCollider2D, Rigidbody): called members only. Rays are tested against the world bounds of the
// colliders; a Rigidbody moves by its velocity at each fixed step (no gravity, no collisions).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		/// <summary>
		/// Every enabled collider on an active object whose world bounds the ray enters, in no
		/// particular order (as Unity).
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (!collider.enabled || !collider.gameObject.activeInHierarchy)
					continue;
				float distance;
				if (collider.bounds.IntersectRay(ray, out distance) && distance >= 0f)
				{
					RaycastHit hit = new RaycastHit();
					hit.collider = collider;
					hit.distance = distance;
					hit.point = ray.GetPoint(distance);
					hits.Add(hit);
				}
			}
			return hits.ToArray();
		}
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		/// <summary>World-space axis-aligned bounds.</summary>
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		/// <summary>The axis-aligned box around the corners of a local box put in world space.</summary>
		internal static Bounds WorldBounds(Transform transform, Vector3 center, Vector3 size)
		{
			Vector3 half = size * 0.5f;
			Bounds result = new Bounds(transform.TransformPoint(center - half), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? half.x : -half.x, (i & 2) != 0 ? half.y : -half.y, (i & 4) != 0 ? half.z : -half.z);
				result.Encapsulate(transform.TransformPoint(center + corner));
			}
			return result;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		public override Bounds bounds
		{
			get { return WorldBounds(transform, center, size); }
		}
	}

	public class Collider2D : Behaviour
	{
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class BoxCollider2D : Collider2D
	{
		[SerializeField] Vector2 m_Offset = Vector2.zero;
		[SerializeField] Vector2 m_Size = Vector2.one;

		public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
		public Vector2 size { get { return m_Size; } set { m_Size = value; } }

		public override Bounds bounds
		{
			get { return Collider.WorldBounds(transform, new Vector3(offset.x, offset.y, 0f), new Vector3(size.x, size.y, 0f)); }
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; } = Vector3.zero;

		public void MoveRotation(Quaternion rot)
		{
			transform.rotation = rot;
		}

		void FixedUpdate()
		{
			transform.position = transform.position + velocity * Time.fixedDeltaTime;
		}
	}
}
