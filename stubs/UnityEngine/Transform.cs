// Part of the stand-in for the Unity engine, which is not here: Transform, the parent/child tree
// with local and world position and scale. Rotation is kept but plays no part in the maths.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// World position = parent position + parent lossyScale * localPosition (per axis);
	/// lossyScale = parent lossyScale * localScale.
	/// </summary>
	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		private Vector3 m_localPosition = Vector3.zero;
		private Vector3 m_localScale = Vector3.one;
		private Vector3 m_localEulerAngles = Vector3.zero;

		internal Transform()
		{
		}

		// Properties
		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localEulerAngles; } set { m_localEulerAngles = value; } }
		public int childCount { get { return m_children.Count; } }

		public Vector3 position
		{
			get
			{
				if ((object)m_parent == null)
					return m_localPosition;
				return m_parent.position + Vector3.Scale(m_parent.lossyScale, m_localPosition);
			}
			set
			{
				if ((object)m_parent == null)
					m_localPosition = value;
				else
					m_localPosition = _Divide(value - m_parent.position, m_parent.lossyScale);
			}
		}

		public Vector3 lossyScale
		{
			get
			{
				if ((object)m_parent == null)
					return m_localScale;
				return Vector3.Scale(m_parent.lossyScale, m_localScale);
			}
		}

		/// <summary>
		/// Keeps the world position and scale: the local values change to make up for it. Scripts
		/// that become active through the move get Awake.
		/// </summary>
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				if (ReferenceEquals(value, m_parent))
					return;
				Vector3 worldPosition = position;
				Vector3 worldScale = lossyScale;
				_Detach();
				m_parent = value;
				if ((object)value != null)
				{
					value.m_children.Add(this);
					m_localScale = _Divide(worldScale, value.lossyScale);
				}
				else
				{
					m_localScale = worldScale;
				}
				position = worldPosition;
				m_gameObject._AwakeAll();
			}
		}

		/// <summary>
		/// Child i in order. A placeholder makes the children it lacks, up to i.
		/// </summary>
		public Transform GetChild(int index)
		{
			while (m_gameObject.m_isPlaceholder && m_children.Count <= index)
				_CreateChild(m_children.Count.ToString());
			return m_children[index];
		}

		/// <summary>
		/// Walks the child names of a path such as "a/b". A placeholder makes the children the
		/// path lacks; other objects give null.
		/// </summary>
		public Transform FindChild(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.m_children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if ((object)next == null && current.m_gameObject.m_isPlaceholder)
					next = current._CreateChild(part);
				if ((object)next == null)
					return null;
				current = next;
			}
			return current;
		}

		internal void _Detach()
		{
			if ((object)m_parent != null)
				m_parent.m_children.Remove(this);
			m_parent = null;
		}

		/// <summary>
		/// Gives a clone this transform's local values, under the given parent.
		/// </summary>
		internal void _CopyTo(Transform copy, Transform parent)
		{
			copy.m_localPosition = m_localPosition;
			copy.m_localScale = m_localScale;
			copy.m_localEulerAngles = m_localEulerAngles;
			copy.m_parent = parent;
			if ((object)parent != null)
				parent.m_children.Add(copy);
		}

		/// <summary>
		/// A placeholder child gets a spot of its own from its full path, so that no two
		/// placeholder buttons share a centre: a stable hash of the path gives x in [-300, 300]
		/// and y in [-200, 200].
		/// </summary>
		private Transform _CreateChild(string childName)
		{
			GameObject child = new GameObject(childName, m_gameObject.m_isInScene, true);
			Transform childTransform = child.transform;
			childTransform.m_parent = this;
			m_children.Add(childTransform);

			// FNV-1a, then a final mix so that paths differing in one letter land far apart.
			uint hash = 2166136261;
			foreach (char c in childTransform._Path())
				hash = (hash ^ c) * 16777619;
			hash = (hash ^ (hash >> 16)) * 0x85ebca6b;
			hash = (hash ^ (hash >> 13)) * 0xc2b2ae35;
			hash ^= hash >> 16;
			childTransform.m_localPosition = new Vector3((hash & 0xFFFF) / 65535f * 600f - 300f, (hash >> 16) / 65535f * 400f - 200f, 0f);
			return childTransform;
		}

		private string _Path()
		{
			return (object)m_parent == null ? name : m_parent._Path() + "/" + name;
		}

		/// <summary>
		/// Per axis; a zero divisor gives 0 rather than infinity.
		/// </summary>
		private static Vector3 _Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}
}
