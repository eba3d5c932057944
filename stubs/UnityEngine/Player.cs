// Part of the stand-in for the Unity engine, which is not here: the player loop (Player, driven by
// the host and the tests), and what it feeds the game: Time, Input, Screen, Application, Debug.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The engine's player loop, driven from outside (the host and the tests); the game never
	/// calls it. The README describes how the host uses it.
	/// </summary>
	public static class Player
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_scripts = new List<MonoBehaviour>();
		internal static readonly List<Camera> s_cameras = new List<Camera>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static readonly List<Object> s_destroyQueue = new List<Object>();
		internal static int s_frameCount;
		internal static Touch[] s_touches = new Touch[0];
		internal static bool s_isBackDown;
		internal static TouchScreenKeyboard s_keyboard;
		private static Touch[] s_nextTouches = new Touch[0];
		private static bool s_isBackPressed;
		private static bool s_hasQuit;

		/// <summary>
		/// Application.Quit() was called (after OnApplicationQuit was delivered) or Quit() ran.
		/// </summary>
		public static bool HasQuit { get { return s_hasQuit; } }

		/// <summary>
		/// Live scene GameObjects without a parent, in creation order.
		/// </summary>
		public static IList<GameObject> Roots
		{
			get { return s_objects.FindAll(obj => (object)obj.transform.parent == null); }
		}

		/// <summary>
		/// A fresh world: no objects, coroutines, camera, touches, back key or keyboard; clocks at
		/// 0; the given save folder (also dataPath) and screen size; an empty Resources cache.
		/// </summary>
		public static void Reset(string persistentDataPath, int screenWidth = 1280, int screenHeight = 800)
		{
			s_objects.Clear();
			s_scripts.Clear();
			s_cameras.Clear();
			s_coroutines.Clear();
			s_destroyQueue.Clear();
			s_frameCount = 0;
			s_touches = s_nextTouches = new Touch[0];
			s_isBackDown = s_isBackPressed = false;
			s_keyboard = null;
			s_hasQuit = false;
			Time.deltaTime = 0f;
			Time.realtimeSinceStartup = 0f;
			Application.persistentDataPath = persistentDataPath;
			Application.dataPath = persistentDataPath;
			Screen.width = screenWidth;
			Screen.height = screenHeight;
			Resources.s_cache.Clear();
		}

		/// <summary>
		/// One frame: Start, Update, coroutines, OnPostRender on camera objects, then the queued
		/// Destroy calls. Scripts added during a pass wait for the next frame. A coroutine waiting
		/// on a WWW holds the frame, in real time, until the request is done, and goes on in it.
		/// </summary>
		public static void Frame(float dt)
		{
			++s_frameCount;
			Time.deltaTime = dt;
			Time.realtimeSinceStartup += dt;
			s_touches = s_nextTouches;
			s_isBackDown = s_isBackPressed;
			s_isBackPressed = false;

			MonoBehaviour[] scripts = s_scripts.ToArray();
			foreach (MonoBehaviour script in scripts)
			{
				if (_IsRunning(script) && !script.m_hasStarted)
				{
					script.m_hasStarted = true;
					script._Send("Start");
				}
			}
			foreach (MonoBehaviour script in scripts)
			{
				if (_IsRunning(script) && script.m_hasStarted)
					script._Send("Update");
			}

			foreach (Coroutine coroutine in s_coroutines.ToArray())
			{
				if (!coroutine.m_isDone && coroutine._CanResume())
					coroutine._Resume();
			}
			s_coroutines.RemoveAll(coroutine => coroutine.m_isDone);

			foreach (Camera cam in s_cameras.ToArray())
			{
				if (cam == null || !cam.enabled || !cam.gameObject.activeInHierarchy)
					continue;
				foreach (Component comp in cam.gameObject.m_components.ToArray())
				{
					MonoBehaviour script = comp as MonoBehaviour;
					if (script != null && script.enabled)
						script._Send("OnPostRender");
				}
			}

			while (s_destroyQueue.Count > 0)
			{
				Object obj = s_destroyQueue[0];
				s_destroyQueue.RemoveAt(0);
				obj._DestroyNow();
			}
			s_scripts.RemoveAll(script => script.m_isDestroyed);
			s_cameras.RemoveAll(cam => cam.m_isDestroyed);
			s_isBackDown = false;
		}

		private static bool _IsRunning(MonoBehaviour script)
		{
			return !script.m_isDestroyed && script.enabled && script.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// What Input.touchCount / GetTouch report from the next Frame on, until set again.
		/// </summary>
		public static void SetTouches(params Touch[] touches)
		{
			s_nextTouches = touches;
		}

		/// <summary>
		/// Input.GetKeyDown(KeyCode.Escape) is true during the next Frame only.
		/// </summary>
		public static void PressBack()
		{
			s_isBackPressed = true;
		}

		/// <summary>
		/// Going to the background: OnApplicationFocus(false), then OnApplicationPause(true).
		/// Coming back: OnApplicationPause(false), then OnApplicationFocus(true).
		/// </summary>
		public static void Pause(bool paused)
		{
			if (paused)
			{
				_SendAll("OnApplicationFocus", false);
				_SendAll("OnApplicationPause", true);
			}
			else
			{
				_SendAll("OnApplicationPause", false);
				_SendAll("OnApplicationFocus", true);
			}
		}

		/// <summary>
		/// OnApplicationQuit to every script, then HasQuit. An app quits once.
		/// </summary>
		public static void Quit()
		{
			if (s_hasQuit)
				return;
			_SendAll("OnApplicationQuit");
			s_hasQuit = true;
		}

		/// <summary>
		/// Types into the keyboard the game opened and closes it; false when none is open.
		/// </summary>
		public static bool Type(string text)
		{
			if (s_keyboard == null || !s_keyboard.active)
				return false;
			s_keyboard.text = text;
			s_keyboard.m_isActive = false;
			return true;
		}

		private static void _SendAll(string message, params object[] args)
		{
			foreach (MonoBehaviour script in s_scripts.ToArray())
			{
				if (!script.m_isDestroyed)
					script._Send(message, args);
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }

		/// <summary>
		/// The sum of the frames' dt: game time, so that runs do not depend on the machine.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	/// <summary>
	/// A finger on the screen; position in screen pixels, origin bottom-left.
	/// </summary>
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		Escape = 27
	}

	/// <summary>
	/// The touches and the back key (Escape on Android) of the current frame.
	/// </summary>
	public static class Input
	{
		public static int touchCount { get { return Player.s_touches.Length; } }

		public static Touch GetTouch(int index)
		{
			return Player.s_touches[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return key == KeyCode.Escape && Player.s_isBackDown;
		}
	}

	public enum ScreenOrientation
	{
		AutoRotation = 5
	}

	/// <summary>
	/// The size comes from Player.Reset; the orientation settings are kept.
	/// </summary>
	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 800;
		public static ScreenOrientation orientation { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	/// <summary>
	/// The stand-in plays an Android player. The paths come from Player.Reset.
	/// </summary>
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get; internal set; }
		public static string dataPath { get; internal set; }
		public static int targetFrameRate { get; set; }

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}

		public static void Quit()
		{
			Player.Quit();
		}
	}

	/// <summary>
	/// Each call writes one line to standard output.
	/// </summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}

		/// <summary>
		/// The exception's type and message, and where it was thrown.
		/// </summary>
		public static void LogException(Exception exception)
		{
			string trace = exception.StackTrace ?? string.Empty;
			int end = trace.IndexOf('\n');
			Console.WriteLine("Error: " + exception.GetType().FullName + ": " + exception.Message + " " + (end < 0 ? trace : trace.Substring(0, end)).Trim());
		}
	}
}
