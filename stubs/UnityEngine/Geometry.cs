// Stand-in for UnityEngine's Bounds (an axis-aligned box grown by Encapsulate) and Ray (made from an
// origin and a direction; it keeps only the unit direction, the one part the scripts read), as the game's
// scripts use them.

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center { get { return m_Center; } }

		// Grows the box just enough to hold the point.
		public void Encapsulate(Vector3 point)
		{
			Vector3 min = m_Center - m_Extents;
			Vector3 max = m_Center + m_Extents;
			min = new Vector3(Mathf.Min(min.x, point.x), Mathf.Min(min.y, point.y), Mathf.Min(min.z, point.z));
			max = new Vector3(Mathf.Max(max.x, point.x), Mathf.Max(max.y, point.y), Mathf.Max(max.z, point.z));
			m_Center = (min + max) * 0.5f;
			m_Extents = (max - min) * 0.5f;
		}
	}

	public struct Ray
	{
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Direction = direction.normalized;
		}

		public Vector3 direction { get { return m_Direction; } }
	}
}
