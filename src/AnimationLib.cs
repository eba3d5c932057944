using UnityEngine;
using SVGImporter;
using PRIRORA.Animation;

///<summary>
/// Library of the animations the scenes play. Each one starts from the object's values at the
/// call and runs on the AnimationManager of the current scene, so it pauses and ends with that
/// scene.
/// - lerps (position, scale, alpha, a counted number) run for their duration, then fire onEnd
/// - ping-pongs and flickers take a speed in swings per second and loop until Delete; the rotation
///   ping-pong is the exception: it ends after ROTATION_SWINGS swings
///</summary>
public static class AnimationLib
{
	/// <summary>
	/// Swings of the rotation ping-pong before it ends (1 s at the daily reward's speed of 20).
	/// </summary>
	private const int ROTATION_SWINGS = 20;

	public static AnimationBehavior LerpLocalPosGameObject(GameObject obj, Vector3 target, float duration)
	{
		Transform trans = obj.transform;
		Vector3 start = trans.localPosition;
		return _Play(obj, duration, false, delegate(float t) { trans.localPosition = Vector3.Lerp(start, target, t); });
	}

	/// <summary>
	/// With isLooping the move starts over from the start position each time it arrives.
	/// </summary>
	public static AnimationBehavior LerpWorldPosGameObject(GameObject obj, Vector3 target, float duration, bool isLooping)
	{
		Transform trans = obj.transform;
		Vector3 start = trans.position;
		return _Play(obj, duration, isLooping, delegate(float t) { trans.position = Vector3.Lerp(start, target, isLooping ? t - Mathf.FloorToInt(t) : t); });
	}

	public static AnimationBehavior LerpLocalScaleGameObject(GameObject obj, Vector3 target, float duration)
	{
		Transform trans = obj.transform;
		Vector3 start = trans.localScale;
		return _Play(obj, duration, false, delegate(float t) { trans.localScale = Vector3.Lerp(start, target, t); });
	}

	public static AnimationBehavior PingPongLocalPosGameObject(GameObject obj, Vector3 from, Vector3 to, float speed)
	{
		Transform trans = obj.transform;
		return _Play(obj, 1f / speed, true, delegate(float t) { trans.localPosition = Vector3.Lerp(from, to, _PingPong(t)); });
	}

	public static AnimationBehavior PingPongWorldPosGameObject(GameObject obj, Vector3 from, Vector3 to, float speed)
	{
		Transform trans = obj.transform;
		return _Play(obj, 1f / speed, true, delegate(float t) { trans.position = Vector3.Lerp(from, to, _PingPong(t)); });
	}

	/// <summary>
	/// Wobbles the local euler angles between from and to, then puts back the starting angles and
	/// fires onEnd.
	/// </summary>
	public static AnimationBehavior PingPongRotationGameObject(GameObject obj, Vector3 from, Vector3 to, float speed)
	{
		Transform trans = obj.transform;
		Vector3 start = trans.localEulerAngles;
		return _Play(obj, ROTATION_SWINGS / speed, false, delegate(float t)
		{
			trans.localEulerAngles = (t < 1f) ? Vector3.Lerp(from, to, _PingPong(t * ROTATION_SWINGS)) : start;
		});
	}

	public static AnimationBehavior LerpAlphaColorChange(SVGRenderer rend, float fromAlpha, float toAlpha, float duration)
	{
		return _Play(rend, duration, false, delegate(float t) { Color c = rend.color; c.a = Mathf.Lerp(fromAlpha, toAlpha, t); rend.color = c; });
	}

	public static AnimationBehavior LerpAlphaColorChange(SpriteRenderer rend, float fromAlpha, float toAlpha, float duration)
	{
		return _Play(rend, duration, false, delegate(float t) { Color c = rend.color; c.a = Mathf.Lerp(fromAlpha, toAlpha, t); rend.color = c; });
	}

	public static AnimationBehavior LerpAlphaColorChange(TextMesh text, float fromAlpha, float toAlpha, float duration)
	{
		return _Play(text, duration, false, delegate(float t) { Color c = text.color; c.a = Mathf.Lerp(fromAlpha, toAlpha, t); text.color = c; });
	}

	/// <summary>
	/// Blinks the alpha from shown to hidden and back, speed swings per second, until Delete.
	/// </summary>
	public static AnimationBehavior FlickerColorAlpha(SVGRenderer rend, float speed)
	{
		return _Play(rend, 1f / speed, true, delegate(float t) { Color c = rend.color; c.a = 1f - _PingPong(t); rend.color = c; });
	}

	/// <summary>
	/// Each child of the root twinkles for ever: it grows from nothing to its own scale and shrinks
	/// back, once per period. The periods are spread over the children, up to maxPeriod, so that
	/// they do not twinkle together.
	/// </summary>
	public static void AddSparkleAnimations(GameObject sparkleRoot, float minPeriod, float maxPeriod)
	{
		Transform root = sparkleRoot.transform;
		for (int i = 0; i < root.childCount; ++i)
		{
			Transform sparkle = root.GetChild(i);
			Vector3 scale = sparkle.localScale;
			float period = Mathf.Lerp(minPeriod, maxPeriod, (i + 1f) / root.childCount);
			_Play(sparkle.gameObject, period, true, delegate(float t) { sparkle.localScale = scale * _PingPong(t * 2f); });
		}
	}

	/// <summary>
	/// Counts the shown number from from to to; the last step shows to exactly.
	/// </summary>
	public static AnimationBehavior CountAnimation(TextMesh text, int from, int to, float duration = 1.0f)
	{
		return _Play(text, duration, false, delegate(float t) { text.text = (from + (int)((to - from) * t)).ToString(); });
	}

	/// <summary>
	/// 0 to 1 and back to 0 for every 2 of t.
	/// </summary>
	private static float _PingPong(float t)
	{
		return Mathf.Abs(t - 2f * Mathf.FloorToInt((t + 1f) * 0.5f));
	}

	private static AnimationBehavior _Play(UnityEngine.Object target, float duration, bool isLooping, System.Action<float> apply)
	{
		AnimationBehavior anim = new AnimationBehavior(target, duration, isLooping, apply);
		SceneManager.Instance.CurrentScene.AnimationManager.Add(anim);
		return anim;
	}
}
