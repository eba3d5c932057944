/*
 * Wraps a transform as a pressable UI element that tracks whether a touch is over it, fires
 * success, hover-on and hover-off callbacks, and drives one press animation. SetAnimation should
 * run first: it finds the SpriteRenderer or SVGRenderer and records the default alpha, image or
 * scale that releases restore. The Notify methods report input: NotifyButtonDown starts a press,
 * NotifyButtonDownIsHovering reports the touch entering or leaving, and NotifyButtonPressCanceled
 * or NotifyButtonPressSuccess end it. Update advances the delayed hover-on callback and the popup
 * scale each frame, and subclasses hook the virtual _On methods.
 */
using UnityEngine;
using SVGImporter;

namespace PRIRORA{namespace UI{
	///<summary>
	///A UI element that reacts to presses:
	/// - success, hover on and hover off delegates (the hover on delegate can be delayed by a timeout)
	/// - press animations: color change, sprite swap or popup scale (sprite and SVG renderers are supported)
	///</summary>
	public class UIButton : UIElement {
		
		public delegate void ButtonDelegate();
		
		public enum ButtonTypes{TOGGLE = 0, TRANSITION_OUT_APP = 1, NONE = 2};
		public enum HoverAnimTypes{COLOR_CHANGE = 0, SPRITE_SWAP = 1, POPUP_SCALE = 2, NONE = 3};
		public enum RendererTypes{SPRITE = 0, SVG = 1, NONE = 2};
		protected enum AnimState{SCALE_UP = 0, SCALE_DOWN = 1, NONE = 2};
		
		/// <summary>
		/// Delay before the hover-on delegate fires while the touch stays on the button, in the
		/// units of Update's dt; zero makes NotifyButtonDownIsHovering fire it at once.
		/// </summary>
		protected float DELEG_CALL_TIMEOUT;
		
		protected SVGAsset m_defaultVG;
		protected SVGAsset m_pressedVG;
		protected SVGRenderer m_svgRenderer;
		
		protected Sprite m_defaultSprite;
		protected Sprite m_pressedSprite;
		protected SpriteRenderer m_renderer;
		
		protected float m_defaultAlpha;
		protected float m_animTimer;
		protected float m_delegTimer;
		protected bool m_isTouchOnButton;
		
		protected ButtonDelegate m_successDelegate;
		protected ButtonDelegate m_hoverOnDelegate;
		protected ButtonDelegate m_hoverOffDelegate;
		/// <summary>
		/// Set only after a hover-off delegate has actually run, so a later cancel or success does
		/// not call that delegate a second time.
		/// </summary>
		protected bool m_hasCalledHoverOff;
		
		protected float PERC_COLOR_CHANGE = 0.65f;
		protected float PERC_SCALE_CHANGE = 1.1f;
		protected float ANIMATION_DURATION = 0.1f;
		
		protected HoverAnimTypes m_hoverAnimType = HoverAnimTypes.NONE;
		protected RendererTypes m_rendType = RendererTypes.NONE;
		protected Vector3 m_defaultScale = Vector3.one;
		protected Vector3 m_currentScale = Vector3.one;
		protected AnimState m_animScale = AnimState.NONE;
		protected ButtonTypes m_currentType = ButtonTypes.NONE;
		protected bool m_isEnabled = true;
		
		public UIButton(Transform trans, ButtonDelegate successDeleg) : base(trans)
		{
			_Initialize(ButtonTypes.NONE, successDeleg);
		}
		public UIButton(Transform trans, ButtonTypes buttonType, ButtonDelegate successDeleg) : base(trans)
		{
			_Initialize(buttonType, successDeleg);
		}
		
		private void _Initialize(ButtonTypes buttonType, ButtonDelegate successDeleg)
		{
			m_currentType = buttonType;
			m_successDelegate = successDeleg;
			m_isEnabled = true;
		}
		
		//getters/setters:
		public ButtonTypes CurrentType {get{return m_currentType;} set{m_currentType = value;}}
		public ButtonDelegate HoverOverDeleg {set{m_hoverOnDelegate = value;}}
		public ButtonDelegate HoverOffDeleg {set{m_hoverOffDelegate = value;}}
		public bool IsEnabled {get{return m_isEnabled;} set{m_isEnabled = value;}}
		public float DelegTimeout {get{return DELEG_CALL_TIMEOUT;} set{DELEG_CALL_TIMEOUT = value;}}
		
		/// <summary>
		/// Uses the images that a SPRITE_SWAP SetAnimation stored, on whichever renderer was found,
		/// regardless of the current animation type.
		/// </summary>
		public void SetPressedSprite()
		{
			if(m_renderer != null)
				m_renderer.sprite = m_pressedSprite;
			if(m_svgRenderer != null)
				m_svgRenderer.vectorGraphics = m_pressedVG;
		}
		public void SetUnpressedSprite()
		{
			if(m_renderer != null)
				m_renderer.sprite = m_defaultSprite;
			if(m_svgRenderer != null)
				m_svgRenderer.vectorGraphics = m_defaultVG;
		}
		
		/// <summary>
		/// Sets the animation used when pressing; the pressed sprite or svg image are used by the sprite swap animation
		/// </summary>
		public void SetAnimation(HoverAnimTypes animType, Sprite pressedSprite = null, SVGAsset svgImage = null)
		{
			// When the base constructor rejected the transform, nothing is detected and the
			// animation type stays NONE.
			if(m_transform == null)
				return;
			
			//detect the renderer type
			m_renderer = m_transform.GetComponent<SpriteRenderer>();
			// A SpriteRenderer takes precedence; the SVGRenderer is only looked up when no
			// SpriteRenderer is present.
			if(m_renderer != null)
				m_rendType = RendererTypes.SPRITE;
			else
			{
				m_svgRenderer = m_transform.GetComponent<SVGRenderer>();
				if(m_svgRenderer != null)
					m_rendType = RendererTypes.SVG;
			}
			
			switch(animType)
			{
			case HoverAnimTypes.COLOR_CHANGE:
				// The alpha is sampled here, so a release restores the alpha the renderer had when
				// SetAnimation was called.
				if(m_rendType == RendererTypes.SPRITE && m_renderer != null)
					m_defaultAlpha = m_renderer.color.a;
				else if(m_rendType == RendererTypes.SVG && m_svgRenderer != null)
					m_defaultAlpha = m_svgRenderer.color.a;
				break;
			case HoverAnimTypes.SPRITE_SWAP:
				if(m_rendType == RendererTypes.SPRITE)
				{
					m_pressedSprite = pressedSprite;
					if(m_renderer != null)
						m_defaultSprite = m_renderer.sprite;
				}
				else if(m_rendType == RendererTypes.SVG)
				{
					m_pressedVG = svgImage;
					if(m_svgRenderer != null)
						m_defaultVG = m_svgRenderer.vectorGraphics;
				}
				break;
			case HoverAnimTypes.POPUP_SCALE:
				// The scale at this moment becomes the rest scale; pressing grows toward it times
				// PERC_SCALE_CHANGE, e.g. 2 becomes 2.2.
				m_defaultScale = m_transform.localScale;
				m_currentScale = m_defaultScale;
				m_animTimer = 0f;
				m_animScale = AnimState.NONE;
				break;
			default:
				break;
			}
			m_hoverAnimType = animType;
		}
		
		public void NotifyButtonDown()
		{
			// Forcing false guarantees the following call passes its equality check, so hover-on
			// and the press animation run even if an earlier press left the flag true.
			m_isTouchOnButton = false;
			NotifyButtonDownIsHovering(true);
			_OnButtonDown();
			m_hasCalledHoverOff = false;
		}
		
		public void NotifyButtonDownIsHovering(bool isPressed)
		{
			// Repeating the current state does nothing, including the animation switch below.
			if(m_isTouchOnButton == isPressed)
				return;
			m_isTouchOnButton = isPressed;
			
			if(isPressed)
			{
				m_hasCalledHoverOff = false;
				_OnButtonHoverOver();
				// With a non-zero timeout only the timer is reset, and Update fires the delegate
				// once the accumulated dt reaches the timeout, e.g. after five 0.1 updates for
				// 0.5.
				if(DELEG_CALL_TIMEOUT == 0f)
				{
					if(m_hoverOnDelegate != null)
						m_hoverOnDelegate();
				}
				else
					m_delegTimer = 0f;
			}
			else if(!m_hasCalledHoverOff)
			{
				_OnButtonHoverOff();
				// Without a hover-off delegate the flag stays false, so _OnButtonHoverOff can run
				// again on a later release.
				if(m_hoverOffDelegate != null)
				{
					m_hoverOffDelegate();
					m_hasCalledHoverOff = true;
				}
			}
			
			switch(m_hoverAnimType)
			{
			case HoverAnimTypes.COLOR_CHANGE:
				if(m_rendType == RendererTypes.SPRITE && m_renderer != null)
				{
					Color spriteColor = m_renderer.color;
					if(isPressed)
						spriteColor.a = m_defaultAlpha*PERC_COLOR_CHANGE;
					else
						spriteColor.a = m_defaultAlpha;
					m_renderer.color = spriteColor;
				}
				else if(m_rendType == RendererTypes.SVG && m_svgRenderer != null)
				{
					Color svgColor = m_svgRenderer.color;
					if(isPressed)
						svgColor.a = m_defaultAlpha*PERC_COLOR_CHANGE;
					else
						svgColor.a = m_defaultAlpha;
					m_svgRenderer.color = svgColor;
				}
				break;
			case HoverAnimTypes.SPRITE_SWAP:
				if(m_rendType == RendererTypes.SPRITE && m_renderer != null)
				{
					if(isPressed)
						m_renderer.sprite = m_pressedSprite;
					else
						m_renderer.sprite = m_defaultSprite;
				}
				else if(m_rendType == RendererTypes.SVG && m_svgRenderer != null)
				{
					if(isPressed)
						m_svgRenderer.vectorGraphics = m_pressedVG;
					else
						m_svgRenderer.vectorGraphics = m_defaultVG;
				}
				break;
			case HoverAnimTypes.POPUP_SCALE:
				m_animTimer = 0f;
				// Starting from the current scale lets a reversal mid-animation continue from
				// where it is instead of jumping.
				m_currentScale = m_transform.localScale;
				if(isPressed)
					m_animScale = AnimState.SCALE_UP;
				else
					m_animScale = AnimState.SCALE_DOWN;
				break;
			default:
				break;
			}
		}
		
		public void NotifyButtonPressCanceled()
		{
			// Setting true lets the false report through, so visuals are restored even if the
			// touch had already left; the hover-off delegate still respects m_hasCalledHoverOff.
			m_isTouchOnButton = true;
			NotifyButtonDownIsHovering(false);
		}
		
		public void NotifyButtonPressSuccess()
		{
			// The release is processed before the success delegate, so the visuals are restored
			// and a toggle has flipped before the callback runs.
			m_isTouchOnButton = true;
			NotifyButtonDownIsHovering(false);
			_OnButtonUp();
			if(m_successDelegate != null)
				m_successDelegate();
		}
		
		public override void Update(float dt)
		{
			//delayed hover on delegate
			if(m_isTouchOnButton && m_delegTimer < DELEG_CALL_TIMEOUT)
			{
				m_delegTimer += dt;
				if(m_delegTimer >= DELEG_CALL_TIMEOUT && m_hoverOnDelegate != null)
					m_hoverOnDelegate();
			}
			
			//scale animation
			switch(m_animScale)
			{
			case AnimState.SCALE_DOWN:
				m_animTimer += dt;
				// Vector3.Lerp clamps t to 1, so with a 0.1 duration and 0.04 steps t goes 0.4,
				// 0.8, 1 and the scale lands exactly on the target, which ends the state.
				m_transform.localScale = Vector3.Lerp(m_currentScale, m_defaultScale, m_animTimer/ANIMATION_DURATION);
				if(m_transform.localScale == m_defaultScale)
					m_animScale = AnimState.NONE;
				break;
			case AnimState.SCALE_UP:
				m_animTimer += dt;
				m_transform.localScale = Vector3.Lerp(m_currentScale, m_defaultScale*PERC_SCALE_CHANGE, m_animTimer/ANIMATION_DURATION);
				if(m_transform.localScale == m_defaultScale*PERC_SCALE_CHANGE)
					m_animScale = AnimState.NONE;
				break;
			default:
				break;
			}
		}
		
		//overridable events for inherited button types
		protected virtual void _OnButtonDown(){}
		/// <summary>
		/// NotifyButtonDown calls _OnButtonHoverOver before _OnButtonDown, and
		/// NotifyButtonPressSuccess calls _OnButtonHoverOff before _OnButtonUp.
		/// </summary>
		protected virtual void _OnButtonHoverOver(){}
		protected virtual void _OnButtonHoverOff(){}
		protected virtual void _OnButtonUp(){}
	}
}}
