// Part of the stand-in for the Unity engine, which is not here: textures with real pixels (PNG and
// JPG through StbImageWriteSharp and StbImageSharp), sprites, and Resources, which hands out blank
// placeholders because the game's art and prefabs are not here.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5
	}

	public class Texture : Object
	{
		protected int m_width;
		protected int m_height;

		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
	}

	/// <summary>
	/// Pixels are 4 bytes each (r, g, b, a), rows from the bottom up as in Unity, whatever the
	/// format asked for.
	/// </summary>
	public sealed class Texture2D : Texture
	{
		private byte[] m_pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width;
			m_height = height;
			m_pixels = new byte[width * height * 4];
		}

		/// <summary>
		/// Nothing to upload.
		/// </summary>
		public void Apply()
		{
		}

		/// <summary>
		/// Copies the screen area source (pixels, origin bottom-left) to (destX, destY). The
		/// stand-in's frame draws nothing, so what is read is opaque black.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int left = (int)source.x, bottom = (int)source.y;
			for (int y = 0; y < (int)source.height; ++y)
			{
				for (int x = 0; x < (int)source.width; ++x)
				{
					int tx = destX + x, ty = destY + y;
					if (left + x < 0 || left + x >= Screen.width || bottom + y < 0 || bottom + y >= Screen.height
						|| tx < 0 || tx >= m_width || ty < 0 || ty >= m_height)
						continue;
					int i = (ty * m_width + tx) * 4;
					m_pixels[i] = m_pixels[i + 1] = m_pixels[i + 2] = 0;
					m_pixels[i + 3] = 255;
				}
			}
		}

		public byte[] EncodeToPNG()
		{
			MemoryStream stream = new MemoryStream();
			new ImageWriter().WritePng(_TopDown(), m_width, m_height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
			return stream.ToArray();
		}

		public byte[] EncodeToJPG(int quality)
		{
			MemoryStream stream = new MemoryStream();
			new ImageWriter().WriteJpg(_TopDown(), m_width, m_height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
			return stream.ToArray();
		}

		/// <summary>
		/// Decodes a PNG or JPG and takes its size and pixels. Returns false, leaving the texture
		/// as it was, when the data is not an image.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			ImageResult image;
			try
			{
				image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				return false;
			}
			m_width = image.Width;
			m_height = image.Height;
			m_pixels = _Flip(image.Data, m_width, m_height);
			return true;
		}

		private byte[] _TopDown()
		{
			return _Flip(m_pixels, m_width, m_height);
		}

		/// <summary>
		/// The rows in the other order: image files go from the top down.
		/// </summary>
		private static byte[] _Flip(byte[] pixels, int width, int height)
		{
			byte[] flipped = new byte[width * height * 4];
			for (int y = 0; y < height; ++y)
				Array.Copy(pixels, y * width * 4, flipped, (height - 1 - y) * width * 4, width * 4);
			return flipped;
		}
	}

	/// <summary>
	/// A part of a texture; its size in world units is the rect's size over pixelsToUnits.
	/// </summary>
	public sealed class Sprite : Object
	{
		private Texture2D m_texture;
		private Rect m_rect;
		private float m_pixelsToUnits = 100f;

		internal Sprite()
		{
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsToUnits)
		{
			Sprite sprite = new Sprite();
			sprite.m_texture = texture;
			sprite.m_rect = rect;
			sprite.m_pixelsToUnits = pixelsToUnits;
			return sprite;
		}

		public Texture2D texture { get { return m_texture; } }

		internal Vector2 _Size()
		{
			return new Vector2(m_rect.width / m_pixelsToUnits, m_rect.height / m_pixelsToUnits);
		}
	}

	/// <summary>
	/// The game's assets are not here: every load gives a blank placeholder of the type asked
	/// for, named after the last part of the path, the same one for the same path and type. A
	/// placeholder GameObject is a prefab asset: not in the scene until instantiated.
	/// </summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object
		{
			return (T)_Load(path, typeof(T));
		}

		public static Object Load(string path)
		{
			return _Load(path, typeof(GameObject));
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return new T[] { Load<T>(path) };
		}

		public static Object GetBuiltinResource(Type type, string path)
		{
			return _Load(path, type);
		}

		internal static Object _Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			Object asset;
			if (!s_cache.TryGetValue(key, out asset))
			{
				string name = path.Substring(path.LastIndexOf('/') + 1);
				if (type == typeof(GameObject))
					asset = new GameObject(name, false, true);
				else
					asset = (Object)Activator.CreateInstance(type, true);
				asset.name = name;
				s_cache[key] = asset;
			}
			return asset;
		}
	}
}
