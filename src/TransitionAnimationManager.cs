using UnityEngine;

/// <summary>
/// The full-screen black fade that covers scene changes, and the loading overlay. The state is
/// static, so the calls work before the instance exists (Main creates it after SceneManager); the
/// instance moves the fade every frame and draws both on objects of its own, outside every scene
/// root, so scene changes do not destroy them.
/// </summary>
public class TransitionAnimationManager : Manager
{
	/// <summary>
	/// BLACK_FADE_IN goes to black, BLACK_FADE_OUT reveals the scene again.
	/// </summary>
	public enum TransitionTypes
	{
		NONE,
		BLACK_FADE_IN,
		BLACK_FADE_OUT
	}

	/// <summary>
	/// Seconds from clear to black (or back); a fade from part way takes its share of it.
	/// </summary>
	private const float FADE_TIME = 0.3f;
	private const int SORTING_ORDER = 1000;
	private const float LOADING_ALPHA = 0.5f;

	private static TransitionTypes s_previousType = TransitionTypes.NONE;
	/// <summary>
	/// 0 is clear, 1 is black.
	/// </summary>
	private static float s_alpha;
	private static float s_targetAlpha;
	private static bool s_isFading;
	private static System.Action s_onFinish;
	private static bool s_isLoading;

	private SpriteRenderer m_fadeRenderer;
	private GameObject m_loadingObj;
	private bool m_hasInitialized;

	public static bool HasFinishedAnimation { get { return !s_isFading; } }

	public static TransitionTypes PreviousAnimation { get { return s_previousType; } }

	/// <summary>
	/// Fades from where the screen is now towards black or clear, and calls onFinish once when it
	/// gets there; a screen already there finishes at once. A new call takes over a running fade,
	/// whose onFinish is then dropped.
	/// </summary>
	public static void StartTransition(TransitionTypes type, System.Action onFinish = null)
	{
		s_previousType = type;
		s_targetAlpha = (type == TransitionTypes.BLACK_FADE_IN) ? 1f : 0f;
		s_onFinish = onFinish;
		s_isFading = true;

		if (s_alpha == s_targetAlpha)
			_FinishTransition();
	}

	/// <summary>
	/// Shows the loading overlay until CloseLoadingScreen; it is shown once however often this is
	/// called. The overlay stands at once, so onStay (if callStay) is called right away.
	/// </summary>
	public static void CreateLoadingScreen(System.Action onStay = null, bool callStay = true)
	{
		s_isLoading = true;

		if (callStay && onStay != null)
			onStay();
	}

	public static void CloseLoadingScreen()
	{
		s_isLoading = false;
	}

	/// <summary>
	/// A new instance is a fresh start of the game: clear screen, no transition, no overlay.
	/// </summary>
	protected override void _Initialize(params object[] param)
	{
		s_previousType = TransitionTypes.NONE;
		s_alpha = 0f;
		s_isFading = false;
		s_onFinish = null;
		s_isLoading = false;

		Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 1f);

		m_fadeRenderer = _CreateScreenObject("TransitionFade", sprite, SORTING_ORDER);
		m_loadingObj = _CreateScreenObject("LoadingScreen", sprite, SORTING_ORDER + 1).gameObject;
		m_loadingObj.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, LOADING_ALPHA);

		_Draw();
		m_hasInitialized = true;
	}

	protected override bool _HasInitialized()
	{
		return m_hasInitialized;
	}

	protected override void _Update(float dt)
	{
		if (s_isFading)
		{
			s_alpha = Mathf.Clamp(s_alpha + ((s_targetAlpha > s_alpha) ? dt : -dt) / FADE_TIME, 0f, 1f);
			if (s_alpha == s_targetAlpha)
				_FinishTransition();
		}

		_Draw();
	}

	/// <summary>
	/// The fade counts as done before onFinish runs, so onFinish may start the next one.
	/// </summary>
	private static void _FinishTransition()
	{
		System.Action onFinish = s_onFinish;
		s_onFinish = null;
		s_isFading = false;

		if (onFinish != null)
			onFinish();
	}

	private void _Draw()
	{
		m_fadeRenderer.color = new Color(0f, 0f, 0f, s_alpha);
		m_fadeRenderer.gameObject.SetActive(s_alpha > 0f);
		m_loadingObj.SetActive(s_isLoading);
	}

	/// <summary>
	/// A black sprite over the whole screen (one world unit is one pixel under the UI camera).
	/// </summary>
	private static SpriteRenderer _CreateScreenObject(string name, Sprite sprite, int sortingOrder)
	{
		GameObject obj = new GameObject(name);
		obj.transform.localScale = new Vector3(Screen.width, Screen.height, 1f);

		SpriteRenderer rend = obj.AddComponent<SpriteRenderer>();
		rend.sprite = sprite;
		rend.sortingOrder = sortingOrder;
		return rend;
	}
}
