using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using PRIRORA.UI;

/// <summary>
/// Does what the Unity player and the game's start-up scene did: builds the main camera, the UI
/// camera and the object holding Main, runs frames at 30 per second of game time, and turns the
/// commands that the README lists into touches, keys and application messages.
/// </summary>
public class GameHost
{
	private const float FRAME_TIME = 1f / 30f;
	private const int SWIPE_FRAMES = 8;

	private readonly TextWriter m_out;
	private bool m_isPaused;
	private bool m_hasEnded;

	public GameHost(string dataDir, int screenWidth, int screenHeight, TextWriter output)
	{
		m_out = output;
		Directory.CreateDirectory(dataDir);
		Player.Reset(Path.GetFullPath(dataDir), screenWidth, screenHeight);

		GameObject mainCamera = new GameObject("Main Camera");
		mainCamera.AddComponent<Camera>().isOrthoGraphic = true;
		GameObject uiCamera = new GameObject("UICamera");
		uiCamera.AddComponent<Camera>().isOrthoGraphic = true;
		uiCamera.AddComponent<UICamera>();
		new GameObject("Main").AddComponent<Main>();
	}

	/// <summary>
	/// Runs one command line; returns false once the game has ended.
	/// </summary>
	public bool Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#") || m_hasEnded)
			return !m_hasEnded;
		m_out.WriteLine("> " + line);
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (command)
		{
		case "wait": _Run(float.Parse(argument, CultureInfo.InvariantCulture)); break;
		case "tap": _Tap(argument); break;
		case "swipe": _Swipe(argument); break;
		case "back": Player.PressBack(); _Frames(1); break;
		case "type":
			if (!Player.Type(argument))
				m_out.WriteLine("no keyboard is open");
			_Frames(1);
			break;
		case "pause": Player.Pause(true); m_isPaused = true; break;
		case "resume": m_isPaused = false; Player.Pause(false); _Frames(1); break;
		case "quit": Quit(); break;
		case "screen": _PrintScreen(); break;
		default: m_out.WriteLine("unknown command: " + command); break;
		}
		m_out.Flush();
		return !m_hasEnded;
	}

	public void Quit()
	{
		if (m_hasEnded)
			return;
		Player.Quit();
		m_hasEnded = true;
	}

	/// <summary>
	/// Runs frames for the given seconds of game time; a paused app runs none.
	/// </summary>
	private void _Run(float seconds)
	{
		_Frames(Mathf.RoundToInt(seconds / FRAME_TIME));
	}

	private void _Frames(int count)
	{
		for (int i = 0; i < count && !m_isPaused && !m_hasEnded; ++i)
		{
			Player.Frame(FRAME_TIME);
			if (Player.HasQuit)
				m_hasEnded = true;
		}
	}

	private void _SendTouch(TouchPhase phase, Vector2 position)
	{
		Touch touch = new Touch();
		touch.fingerId = 0;
		touch.phase = phase;
		touch.position = position;
		Player.SetTouches(touch);
		_Frames(1);
	}

	private void _Tap(string path)
	{
		Vector2? point = _FindTapPoint(path);
		if (point == null)
		{
			m_out.WriteLine("no button " + path);
			return;
		}
		_SendTouch(TouchPhase.Began, point.Value);
		_SendTouch(TouchPhase.Ended, point.Value);
		Player.SetTouches();
		_Frames(1);
	}

	private void _Swipe(string argument)
	{
		string[] parts = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		float[] v = new float[4];
		for (int i = 0; i < 4; ++i)
			v[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		Vector2 from = new Vector2(v[0], v[1]), to = new Vector2(v[2], v[3]);
		_SendTouch(TouchPhase.Began, from);
		for (int i = 1; i <= SWIPE_FRAMES; ++i)
			_SendTouch(TouchPhase.Moved, from + (to + from * -1f) * ((float)i / SWIPE_FRAMES));
		_SendTouch(TouchPhase.Ended, to);
		Player.SetTouches();
		_Frames(1);
	}

	/// <summary>
	/// The centre, in screen pixels, of the current scene's button whose path ends with the given
	/// one (an active one first), else of the active object with that path.
	/// </summary>
	private Vector2? _FindTapPoint(string path)
	{
		Scene scene = SceneManager.Instance != null ? SceneManager.Instance.CurrentScene : null;
		if (scene != null && scene.UIManager != null && scene.UIManager.m_activeUIButtons != null)
		{
			UIButton found = null;
			foreach (UIButton button in scene.UIManager.m_activeUIButtons)
			{
				if (button == null || button.transform == null || !_EndsWith(_PathOf(button.transform), path))
					continue;
				if (found == null || (!found.IsGameObjectActiveInHeirarchy && button.IsGameObjectActiveInHeirarchy))
					found = button;
			}
			if (found != null)
				return UILib.WorldToScreenPos(found.Center);
		}
		foreach (Transform t in _ActiveTransforms())
		{
			if (_EndsWith(_PathOf(t), path))
				return UILib.WorldToScreenPos(t.position);
		}
		return null;
	}

	private static bool _EndsWith(string full, string path)
	{
		return full == path || full.EndsWith("/" + path, StringComparison.Ordinal);
	}

	private static string _PathOf(Transform t)
	{
		string path = t.name;
		for (Transform p = t.parent; p != null; p = p.parent)
			path = p.name + "/" + path;
		return path;
	}

	private static IEnumerable<Transform> _ActiveTransforms()
	{
		Stack<Transform> stack = new Stack<Transform>();
		IList<GameObject> roots = Player.Roots;
		for (int i = roots.Count - 1; i >= 0; --i)
			stack.Push(roots[i].transform);
		while (stack.Count > 0)
		{
			Transform t = stack.Pop();
			if (t == null || !t.gameObject.activeSelf)
				continue;
			yield return t;
			for (int i = t.childCount - 1; i >= 0; --i)
				stack.Push(t.GetChild(i));
		}
	}

	/// <summary>
	/// Prints the current scene's class, each active text with its path, and each active button
	/// of the current scene with its path, enabled or not, and its centre in screen pixels.
	/// </summary>
	private void _PrintScreen()
	{
		Scene scene = SceneManager.Instance != null ? SceneManager.Instance.CurrentScene : null;
		m_out.WriteLine("scene: " + (scene == null ? "none" : scene.GetType().Name));
		foreach (GameObject root in Player.Roots)
		{
			foreach (TextMesh text in root.GetComponentsInChildren<TextMesh>())
			{
				if (text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text))
					m_out.WriteLine("text: " + _PathOf(text.transform) + " = \"" + text.text.Replace("\n", "\\n") + "\"");
			}
		}
		if (scene == null || scene.UIManager == null || scene.UIManager.m_activeUIButtons == null)
			return;
		foreach (UIButton button in scene.UIManager.m_activeUIButtons)
		{
			if (button != null && button.transform != null && button.IsGameObjectActiveInHeirarchy)
			{
				Vector2 centre = UILib.WorldToScreenPos(button.Center);
				m_out.WriteLine("button: " + _PathOf(button.transform) + (button.IsEnabled ? "" : " (disabled)")
					+ string.Format(CultureInfo.InvariantCulture, " at ({0:0.#}, {1:0.#})", centre.x, centre.y));
			}
		}
	}
}
