using UnityEngine;

using PRIRORA.UI;

// This class manages user input and rect manipulation for manual selection of a screenshot window before taking a screenshot
public class ScreenshotManager : Manager
{
	//__________ CONSTANTS __________
	public const float MIN_SCALE = 0.75f;
	/// <summary>
	/// The frame's width is kept between BASE_SIZE.x * MIN_SCALE and BASE_SIZE.x * MAX_SCALE, i.e.
	/// 192 to 384 units for a 256 base.
	/// </summary>
	public const float MAX_SCALE = 1.5f;

	/// <summary>
	/// Factor from frame size to output texture size; with the 256 base this gives about 197 by
	/// 197.
	/// </summary>
	public const float SCALE_TO_TEXTURE_WIDTH = 0.77f;

	/// <summary>
	/// Starting localScale of the capture frame and the reference for the scale limits.
	/// </summary>
	public static readonly Vector2 BASE_SIZE = new Vector2(256, 256);
	//_______________________________



	//__________ PROPERTIES __________

	private static ScreenshotManager s_instance = null;
	/// <summary>
	/// Set in _Initialize; it stays null until then.
	/// </summary>
	public static ScreenshotManager Instance { get { return s_instance; } }

	//_______________________________

	//__________ DELEGATES ___________
	public delegate void OnStartDeleg();

	//_______________________________


	// Input states
	private enum InputState
	{
		MOVING,
		RESIZING,
		NONE
	}

	//__________ CONSTANT FIELDS __________
	private const float TAP_TIME_THRESHOLD = 0.15f; // time until user is considered to be dragging item

	// Controls the speed of item movement to the target position
	private const float RECT_MOVEMENT_SPEED = 10.0f;

	// Controls the speed of item resizing
	private const float RESIZE_SPEED = 5.0f;

	//______________________________________


	//__________ OTHER FIELDS __________

	// screenshot rect
	private UIElement	m_capRect;
	private Transform	m_capTrans;
	/// <summary>
	/// Receives the cropped texture after a capture.
	/// </summary>
	private UICamera.OnScreenShotDone m_ssDeleg;

	// bounds of the screen space
	private Rect m_screenBounds			= new Rect();

	// User interaction fields
	private float m_tapTimer = 0.0f;
	private InputState m_currState	= InputState.NONE;
	/// <summary>
	/// Finger distance from the previous pinch frame, used to turn the change in spread into a
	/// resize step.
	/// </summary>
	private float m_prevVal			= 0.0f;

	// Delegates
	private OnStartDeleg m_startDeleg;

	//___________________________________

	public ScreenshotManager() : base() { }

	/// <summary>
	/// Replaces any callback given at initialisation.
	/// </summary>
	public void SetScreenshotDeleg(UICamera.OnScreenShotDone newDeleg)
	{
		m_ssDeleg = newDeleg;
	}

	public static Vector2 TextureSize { get { return BASE_SIZE * SCALE_TO_TEXTURE_WIDTH; } }

	public OnStartDeleg StartDelegate { set { m_startDeleg = value; } }



	//____________ MANAGER METHODS ____________

	protected override void _Initialize(params object[] param)
	{
		// The instance is published even when the parameters are invalid and the rest of setup is
		// skipped.
		s_instance = this;

		// Expects exactly two parameters: the screenshot callback and the Transform of the capture
		// frame.
		if (param == null || param.Length != 2)
			return;

		// The callback is optional; a non-matching first parameter is ignored and the frame is
		// still set up.
		if (param[0] is UICamera.OnScreenShotDone)
		{
			m_ssDeleg = (UICamera.OnScreenShotDone)param[0];
		}		

		// init the capture rect
		m_capTrans = (Transform)param[1];
		m_capTrans.localScale = BASE_SIZE;
		// UIElement wraps the frame so hit tests and edges use its current world bounds.
		m_capRect = new UIElement(m_capTrans, null);

		// init the screen bounds
		Vector3 min = UILib.ScreenToWorldPos(Vector2.zero);
		// The screen corners are mapped to world space so the frame can be clamped in the same
		// units as its transform.
		Vector3 max = UILib.ScreenToWorldPos(Screen.width, Screen.height);

		m_screenBounds.xMin = min.x;
		m_screenBounds.xMax = max.x;
		m_screenBounds.yMin = min.y;
		m_screenBounds.yMax = max.y;
	}

	protected override bool _HasInitialized()
	{
		// Setup counts as complete only if the frame wrapper and transform were both created.
		if (UtilityLib.CheckIfOneIsNull(new object[] { m_capRect, m_capTrans }))
			return false;

		return true;
	}

	protected override void _Update(float dt)
	{
		_DetectTouch(dt);
	}

	//_______________________________________
	// Private Methods
	//_______________________________________

	//_______________________________________
	// Detects and manages touch on screen
	//_______________________________________
	private void _DetectTouch(float dt)
	{
		// With no fingers down, the gesture state and timer reset so the next touch starts fresh.
		if (TapHandler.TouchCount < 1)
		{
			m_tapTimer = 0.0f;
			m_currState = InputState.NONE;

			return;
		}

		// Single touch, detect drag and release
		TapHandler.Touch finger1 = TapHandler.GetTouch(0);
		if (TapHandler.TouchCount == 1)
		{
			// Releasing within TAP_TIME_THRESHOLD (0.15 s) counts as a tap. A longer release falls
			// through and leaves the state unchanged.
			if (finger1.phase == UnityEngine.TouchPhase.Ended)
			{
				// If still inside tap threshold, then tap
				if (m_tapTimer < TAP_TIME_THRESHOLD)
				{
					// check for tap on the screen shot rect
					if (m_capRect.IsHit(UILib.ScreenToWorldPos(finger1.position)))
						_OnScreenShotStart();
					
					m_currState = InputState.NONE;
					m_tapTimer = 0.0f;
					m_prevVal = 0.0f;
					return;
				}
			}
			else if (m_currState == InputState.MOVING)
			{
				// Move the map element to the finger pos
				Vector3 targetPos = UILib.ScreenToWorldPos(finger1.position);

				// Draw the element towards the screen touch
				Vector3 currPos = m_capTrans.position;
				// Lerp with RECT_MOVEMENT_SPEED * dt covers a part of the gap each frame; at 60
				// fps that is about 17%, so the frame eases toward the finger.
				currPos = Vector3.Lerp(currPos, targetPos, RECT_MOVEMENT_SPEED * dt);
				// The new position is applied first so the edge properties below reflect the moved
				// frame before clamping.
				m_capTrans.position = currPos;

				// restrict the rect position to the screen space
				if (m_capRect.Left < m_screenBounds.xMin)
					currPos.x += Mathf.Abs(m_capRect.Left - m_screenBounds.xMin);
				else if (m_capRect.Right > m_screenBounds.xMax)
					currPos.x -= Mathf.Abs(m_capRect.Right - m_screenBounds.xMax);
				// Vertical and horizontal edges are checked separately, so a corner overshoot is
				// corrected on both axes.
				if (m_capRect.Bottom < m_screenBounds.yMin)
					currPos.y += Mathf.Abs(m_capRect.Bottom - m_screenBounds.yMin);
				else if (m_capRect.Top > m_screenBounds.yMax)
					currPos.y -= Mathf.Abs(m_capRect.Top - m_screenBounds.yMax);

				// Second assignment writes the position pushed back inside the screen.
				m_capTrans.position = currPos;
			}
			else
			{
				// Check if tap timer reached threshold, then check if it is the first touch that should move the item
				if (m_tapTimer >= TAP_TIME_THRESHOLD)
				{
					// Once the touch has lasted past the tap window, dragging starts only if it
					// began on the frame; otherwise the state stays as it was and the timer stops
					// advancing.
					if (!m_capRect.IsHit(UILib.ScreenToWorldPos(finger1.position)))
						return;

					m_currState = InputState.MOVING;
				}
				else
					m_currState = InputState.NONE;
			}

			// Increment tap timer
			m_tapTimer += dt;
		}
		else if (TapHandler.TouchCount == 2) // Two touches, detect pinch for resize
		{
			// A second finger switches to pinching, with no tap or drag handling.
			TapHandler.Touch finger2 = TapHandler.GetTouch(1);
			float distance = Vector2.Distance(finger1.position, finger2.position);

			if (m_currState == InputState.RESIZING)
			{
				// Only scales after one RESIZING frame has stored a baseline distance, so the
				// first pinch frame does not jump by the full finger spread.
				_ResizeTransform(((distance - m_prevVal) * RESIZE_SPEED) * dt);
			}
     
			m_prevVal = distance;

			// Set after the resize so the first two-finger frame only records the distance.
			m_currState = InputState.RESIZING;
		}
	}

	//_______________________________________
	// resizes the screenshot rect
	//_______________________________________
	private void _ResizeTransform(float sizeChange)
	{
		if (m_capTrans != null)
		{
			// Save last scale
			Vector3 lastScale = m_capTrans.localScale;

			// Scales both axes equally, so the frame stays square.
			m_capTrans.localScale += Vector3.one * sizeChange;

			if (sizeChange < 0.0f) // For shrinking
			{
				// The minimum is checked on x only; this is valid because x and y change together.
				if (m_capTrans.localScale.x < BASE_SIZE.x * MIN_SCALE)
					m_capTrans.localScale = lastScale;
			}

			else if (sizeChange > 0.0f) // For expanding
			{
				// An expansion is undone if it would pass the maximum size or push any edge off
				// screen. The frame is not moved to make room.
				if (m_capTrans.localScale.x > BASE_SIZE.x * MAX_SCALE && sizeChange > 0.0f)
					m_capTrans.localScale = lastScale;
				else if (m_capRect.Left < m_screenBounds.xMin || m_capRect.Bottom < m_screenBounds.yMin)
					m_capTrans.localScale = lastScale;
				else if (m_capRect.Right > m_screenBounds.xMax || m_capRect.Top > m_screenBounds.yMax)
					m_capTrans.localScale = lastScale;
			}

			// Refreshes the hit area so taps and clamping use the new size.
			m_capRect.UpdateCollider();
		}
	}

	//_______________________________________
	// called when screen shot triggered
	//_______________________________________
	private void _OnScreenShotStart()
	{
		if (m_startDeleg != null)
			m_startDeleg();

		// The frame is hidden so its outline does not appear in the captured image.
		m_capTrans.gameObject.SetActive(false);

		UILib.CreateScreenshot(m_capRect, _OnScreenShotEnd);
	}

	private void _OnScreenShotEnd(Texture2D t)
	{
		// The frame is shown again before the callback runs, so it reappears even if the callback
		// throws.
		m_capTrans.gameObject.SetActive(true);

		if (m_ssDeleg != null)
			m_ssDeleg(t);		
	}
}
