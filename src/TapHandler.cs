using UnityEngine;

/// <summary>
/// The one input source of the game's UI: the touches the engine reports this frame, in screen
/// pixels with the origin at the lower left.
/// </summary>
public class TapHandler
{
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static int TouchCount { get { return Input.touchCount; } }

	public static Touch GetTouch(int index)
	{
		UnityEngine.Touch engineTouch = Input.GetTouch(index);

		Touch touch;
		touch.fingerId = engineTouch.fingerId;
		touch.position = engineTouch.position;
		touch.phase = engineTouch.phase;
		return touch;
	}
}
