// Part of the stand-in for the Unity engine, which is not here: the camera, renderers, text,
// materials, audio, animator and 2D colliders. They keep their values and draw or play nothing.

namespace UnityEngine
{
	/// <summary>
	/// An orthographic camera looking along +z. With orthographicSize = Screen.height / 2 and the
	/// camera at x = y = 0, one world unit is one pixel and the screen centre is the origin.
	/// </summary>
	public sealed class Camera : Behaviour
	{
		private bool m_isOrthoGraphic;
		private float m_orthographicSize = 5f;

		/// <summary>
		/// The first live camera made.
		/// </summary>
		public static Camera main { get { return Player.s_cameras.Find(cam => !cam.m_isDestroyed); } }

		public bool isOrthoGraphic { get { return m_isOrthoGraphic; } set { m_isOrthoGraphic = value; } }
		public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		/// <summary>
		/// (0, 0) is the bottom-left corner of the view, (1, 1) the top-right; z is the distance
		/// in front of the camera.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = m_orthographicSize;
			float halfWidth = halfHeight * Screen.width / Screen.height;
			Vector3 eye = transform.position;
			return new Vector3(eye.x + (position.x * 2f - 1f) * halfWidth, eye.y + (position.y * 2f - 1f) * halfHeight, eye.z + position.z);
		}
	}

	public class Renderer : Component
	{
		private bool m_enabled = true;
		private Material m_material;
		private Renderer m_materialOwner;
		private string m_sortingLayerName = "Default";
		private int m_sortingOrder;
		private bool m_castShadows = true;
		private bool m_receiveShadows = true;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public string sortingLayerName { get { return m_sortingLayerName; } set { m_sortingLayerName = value; } }
		public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }
		public bool castShadows { get { return m_castShadows; } set { m_castShadows = value; } }
		public bool receiveShadows { get { return m_receiveShadows; } set { m_receiveShadows = value; } }

		/// <summary>
		/// Reading it gives this renderer its own copy of the material it was given (or of a blank
		/// one), so that changing it leaves other renderers alone.
		/// </summary>
		public Material material
		{
			get
			{
				if ((object)m_material == null)
					m_material = new Material();
				else if (!ReferenceEquals(m_materialOwner, this))
					m_material = new Material(m_material);
				m_materialOwner = this;
				return m_material;
			}
			set
			{
				m_material = value;
				m_materialOwner = null;
			}
		}

		/// <summary>
		/// The world box around what it draws, centred on the object's position.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, _Size()); } }

		internal virtual Vector3 _Size()
		{
			return Vector3.zero;
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		private Sprite m_sprite;
		private Color m_color = Color.white;

		public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }
		public Color color { get { return m_color; } set { m_color = value; } }

		/// <summary>
		/// The sprite's size in world units times the object's scale.
		/// </summary>
		internal override Vector3 _Size()
		{
			if (m_sprite == null)
				return Vector3.zero;
			Vector3 scale = transform.lossyScale;
			Vector2 size = m_sprite._Size();
			return new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0f);
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		MiddleCenter = 4
	}

	public enum TextAlignment
	{
		Left = 0,
		Center = 1
	}

	/// <summary>
	/// Text drawn by the object's MeshRenderer (added with it).
	/// </summary>
	public sealed class TextMesh : Component
	{
		private string m_text = string.Empty;
		private Color m_color = Color.white;
		private float m_characterSize = 1f;
		private TextAnchor m_anchor = TextAnchor.UpperLeft;
		private TextAlignment m_alignment = TextAlignment.Left;
		private Font m_font;

		public string text { get { return m_text; } set { m_text = value; } }
		public Color color { get { return m_color; } set { m_color = value; } }
		public float characterSize { get { return m_characterSize; } set { m_characterSize = value; } }
		public TextAnchor anchor { get { return m_anchor; } set { m_anchor = value; } }
		public TextAlignment alignment { get { return m_alignment; } set { m_alignment = value; } }
		public Font font { get { return m_font; } set { m_font = value; } }
	}

	public class Material : Object
	{
		private Shader m_shader;

		internal Material()
		{
		}

		/// <summary>
		/// A renderer's own copy of a material.
		/// </summary>
		internal Material(Material source)
		{
			name = source.name + " (Instance)";
			m_shader = source.m_shader;
		}

		public Shader shader { get { return m_shader; } set { m_shader = value; } }
	}

	public sealed class Shader : Object
	{
		internal Shader()
		{
		}

		/// <summary>
		/// A placeholder shader with the name asked for, the same one each time.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader shader = (Shader)Resources._Load("Shader.Find:" + name, typeof(Shader));
			shader.name = name;
			return shader;
		}

		/// <summary>
		/// Nothing to compile here.
		/// </summary>
		public static void WarmupAllShaders()
		{
		}
	}

	public sealed class Font : Object
	{
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip()
		{
		}
	}

	/// <summary>
	/// Plays nothing; keeps the clip, settings and whether it is playing.
	/// </summary>
	public sealed class AudioSource : Behaviour
	{
		private AudioClip m_clip;
		private bool m_loop;
		private bool m_playOnAwake = true;
		private float m_volume = 1f;
		private float m_time;
		private bool m_isPlaying;

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }
		public float volume { get { return m_volume; } set { m_volume = value; } }
		public float time { get { return m_time; } set { m_time = value; } }
		public bool isPlaying { get { return m_isPlaying; } }

		public void Play()
		{
			m_isPlaying = true;
		}

		public void Pause()
		{
			m_isPlaying = false;
		}

		/// <summary>
		/// Also rewinds to the start.
		/// </summary>
		public void Stop()
		{
			m_isPlaying = false;
			m_time = 0f;
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}

	/// <summary>
	/// Animates nothing.
	/// </summary>
	public sealed class Animator : Behaviour
	{
		public void Play(string stateName)
		{
		}
	}

	public class Collider2D : Behaviour
	{
	}

	/// <summary>
	/// A box 1 by 1 around the object's centre unless set otherwise (Unity 4 names).
	/// </summary>
	public sealed class BoxCollider2D : Collider2D
	{
		private Vector2 m_center = Vector2.zero;
		private Vector2 m_size = Vector2.one;

		public Vector2 center { get { return m_center; } set { m_center = value; } }
		public Vector2 size { get { return m_size; } set { m_size = value; } }
	}
}
