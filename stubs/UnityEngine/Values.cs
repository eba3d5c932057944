// Part of the stand-in for the Unity engine, which is not here: the value types and maths
// (Vector2, Vector3, Color, Rect, Bounds, Mathf, Random, LayerMask).
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		public static float Distance(Vector2 a, Vector2 b)
		{
			float dx = a.x - b.x, dy = a.y - b.y;
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		/// <summary>
		/// t is clamped to [0, 1].
		/// </summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp(t, 0f, 1f);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		/// <summary>
		/// Approximate, as in Unity: equal when the squared distance is below 1e-10.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f;
		}

		public static bool operator !=(Vector3 a, Vector3 b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Vector3 && this == (Vector3)other;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
	}

	public struct Rect
	{
		private float m_x;
		private float m_y;
		private float m_width;
		private float m_height;

		public Rect(float x, float y, float width, float height)
		{
			m_x = x;
			m_y = y;
			m_width = width;
			m_height = height;
		}

		public float x { get { return m_x; } set { m_x = value; } }
		public float y { get { return m_y; } set { m_y = value; } }
		public float width { get { return m_width; } set { m_width = value; } }
		public float height { get { return m_height; } set { m_height = value; } }

		/// <summary>
		/// Setting a min edge keeps the max edge where it is; setting a max edge keeps the min.
		/// </summary>
		public float xMin { get { return m_x; } set { float max = xMax; m_x = value; m_width = max - m_x; } }
		public float yMin { get { return m_y; } set { float max = yMax; m_y = value; m_height = max - m_y; } }
		public float xMax { get { return m_x + m_width; } set { m_width = value - m_x; } }
		public float yMax { get { return m_y + m_height; } set { m_height = value - m_y; } }

		public Vector2 min { get { return new Vector2(xMin, yMin); } }

		/// <summary>
		/// Setting the centre moves the rect and keeps its size.
		/// </summary>
		public Vector2 center
		{
			get { return new Vector2(m_x + m_width * 0.5f, m_y + m_height * 0.5f); }
			set
			{
				m_x = value.x - m_width * 0.5f;
				m_y = value.y - m_height * 0.5f;
			}
		}
	}

	public struct Bounds
	{
		private Vector3 m_center;
		private Vector3 m_size;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_center = center;
			m_size = size;
		}

		public Vector3 size { get { return m_size; } }
		public Vector3 max { get { return m_center + m_size * 0.5f; } }
	}

	public struct Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

		/// <summary>
		/// Halves go to the even number, as in Unity.
		/// </summary>
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		/// <summary>
		/// t is clamped to [0, 1].
		/// </summary>
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp(t, 0f, 1f);
		}

		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
	}

	/// <summary>
	/// Random numbers from System.Random; setting seed starts a new sequence.
	/// </summary>
	public static class Random
	{
		private static System.Random s_random = new System.Random();

		public static int seed { set { s_random = new System.Random(value); } }

		/// <summary>
		/// min inclusive, max exclusive; min when max is not above it.
		/// </summary>
		public static int Range(int min, int max)
		{
			if (min < max)
				return s_random.Next(min, max);
			return min;
		}

		/// <summary>
		/// Both ends inclusive.
		/// </summary>
		public static float Range(float min, float max)
		{
			float t = (float)s_random.Next(0, int.MaxValue) / (int.MaxValue - 1);
			return min + (max - min) * t;
		}
	}

	public struct LayerMask
	{
		/// <summary>
		/// The project's layers: Unity's built-in "Default" (0) and "UI" (5).
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "UI": return 5;
				default: return -1;
			}
		}
	}
}
