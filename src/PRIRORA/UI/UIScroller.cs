/*
 * Scrolls a root transform along one axis under a single finger, lets it coast after release, and
 * springs it back into the range between m_minPos and m_maxPos. Update dispatches by touch count.
 * With one touch, _OneTouch_Update starts a drag only if the touch began over the scroller's
 * original area, then places the root with the finger and builds up m_velocity. With no touch,
 * _NoTouch_Update decays the velocity, pulls an out-of-range root toward the violated bound, snaps
 * it onto the nearer bound once it is back inside, and calls the velocity-zero delegate. Both
 * paths move the root through _MoveScroller. The contents constructor lays the items out and
 * derives the bounds from their count and spacing, and PositionPercentage maps the local position
 * to and from 0..1.
 */
using UnityEngine;

namespace PRIRORA.UI
{
	public class UIScroller : UIElement
	{
		/// <summary>
		/// The two horizontal types move along x and the two vertical types along y. The direction
		/// also sets the layout sign and whether the percentage is flipped.
		/// </summary>
		public enum ScrollTypes : int { LEFT_TO_RIGHT, RIGHT_TO_LEFT, BOTTOM_TO_TOP, TOP_TO_BOTTOM};
		public delegate void OnVelocityZero();

		private const float DEFAULT_SPACING 			= 116.0f;
		/// <summary>
		/// Lerp rate, per second, at which the drag velocity approaches its target.
		/// </summary>
		private const float SCROLL_SPEED				= 21.0f;
		/// <summary>
		/// Scales both the spring toward a violated bound and the decay of velocity after release.
		/// </summary>
		private const float RESIDUAL_SPEED				= 3.0f;
		/// <summary>
		/// Below this magnitude the velocity is zeroed and the delegate fires.
		/// </summary>
		private const float MINIMUM_SPEED				= 2.0f;
        private const float AUTOCENTER_DURATION 		= 0.1f;
		private const float SWIPE_THRESHOLD				= 20.0f; //cannot move faster than this amount in pps

        /// <summary>
        /// Gap between items; it stays 150 unless the contents constructor or ItemSpacing changes
        /// it.
        /// </summary>
        private float m_spacing							= 150.0f;
        private float m_minPos 							= 0.0f;
        private float m_maxPos 							= 0.0f;
        /// <summary>
        /// The touch's axis coordinate, measured from the screen center, at the last frame that
        /// recorded it; velocity targets the difference from it.
        /// </summary>
        private float m_basisTouchPos 					= 0.0f;
        /// <summary>
        /// World-space coordinate of the root on the scroll axis when the drag began.
        /// </summary>
        private float m_initScrollPos					= 0.0f;
        private float m_velocity 						= 0.0f;

        private Vector2 m_initScreenPos 				= Vector2.zero;
        /// <summary>
        /// Set only by the contents constructor, so it stays zero when the bounds constructor is
        /// used.
        /// </summary>
        private Vector3 m_initRootPos 					= Vector3.zero;

		private Transform 	m_scrollRoot				= null;
        private Transform[] m_contents 					= null;
        /// <summary>
        /// True while a drag that began inside the hit area continues; a touch that begins outside
        /// clears it.
        /// </summary>
        private bool 		m_isActive					= false;
        /// <summary>
        /// Set while springing back toward a bound. It makes _MoveScroller clamp, and it makes
        /// _NoTouch_Update snap onto the nearer bound once the root is inside.
        /// </summary>
        private bool 		m_isFromAutoCenter			= false;
        
        private ScrollTypes m_scrollType				= ScrollTypes.LEFT_TO_RIGHT;

		/// <summary>
		/// Gesture time and gesture distance are summed together to give the average drag speed.
		/// </summary>
		private float 		m_swipeTimer				= 0.0f;
		private float 		m_diffTotal					= 0.0f;

        private OnVelocityZero m_deleg					= null;

		/// <summary>
		/// The bounds are given directly in local units and no content is laid out.
		/// </summary>
		public UIScroller(Transform root, float localMinPos, float localMaxPos, ScrollTypes sType, OnVelocityZero deleg = null) 
			: base(root, null)
		{
			m_scrollRoot = root;
			m_minPos = localMinPos;
			m_maxPos = localMaxPos;
			m_scrollType = sType;
			m_deleg = deleg;
		}

		/// <summary>
		/// Lays out the contents and derives the bounds. If root or contents is null, _Initialize
		/// returns early and m_scrollRoot stays null.
		/// </summary>
		public UIScroller(Transform root, Transform[] contents, ScrollTypes sType, OnVelocityZero deleg = null) : base(root, null)
		{
			_Initialize(root, contents, sType);
			m_deleg = deleg;
		}
		
		public override void Update (float dt)
		{
			// With two or more touches, nothing happens this frame.
			if(TapHandler.TouchCount == 0)
			{
                _NoTouch_Update(dt);
			}
		    else if(TapHandler.TouchCount == 1)
			{
		        _OneTouch_Update(dt);
			}
		}

        private void _NoTouch_Update(float dt)
        {
            //we only check and set bounds when the user is not moving the list
            if (m_scrollType == ScrollTypes.LEFT_TO_RIGHT || m_scrollType == ScrollTypes.RIGHT_TO_LEFT)
            {
                // Past the minimum, velocity becomes the gap scaled by RESIDUAL_SPEED*dt. For
                // example, root at -30, min 0 and dt 0.02 give 1.8, which the decay below turns
                // into 1.692, so the root moves 1.692 and then, being under MINIMUM_SPEED, the
                // velocity is zeroed and recomputed next frame.
                if (m_scrollRoot.transform.localPosition.x < m_minPos) //if less than min
                {
                    m_velocity = m_minPos - m_scrollRoot.transform.localPosition.x; //auto center
                    m_velocity *= RESIDUAL_SPEED * dt;
                    m_isFromAutoCenter = true;
                }
                else if (m_scrollRoot.transform.localPosition.x > m_maxPos)//if greater than max
                {
                    m_velocity = m_maxPos - m_scrollRoot.transform.localPosition.x;//auto center
                    m_velocity *= RESIDUAL_SPEED * dt;
                    m_isFromAutoCenter = true;
                }
                else if (m_isFromAutoCenter)
                {
                    // Once spring-back brings the root inside the range, it is snapped onto the
                    // nearer bound and auto-centering ends. If it already sits exactly on that
                    // bound, nothing changes and the flag stays set.
                    Vector3 pos = m_scrollRoot.transform.localPosition;
                    if (Mathf.Abs(m_minPos - m_scrollRoot.transform.localPosition.x) < Mathf.Abs(m_scrollRoot.transform.localPosition.x - m_maxPos))
                    {
                        if (m_scrollRoot.transform.localPosition.x > m_minPos)
                        {
                            pos.x = m_minPos;
                            m_velocity = 0.0f;
                            m_isFromAutoCenter = false;
                        }
                    }
                    else
                    {
                        if (m_scrollRoot.transform.localPosition.x < m_maxPos)
                        {
                            pos.x = m_maxPos;
                            m_velocity = 0.0f;
                            m_isFromAutoCenter = false;
                        }
                    }
                    m_scrollRoot.transform.localPosition = pos;
                }
            }
            else if (m_scrollType == ScrollTypes.BOTTOM_TO_TOP || m_scrollType == ScrollTypes.TOP_TO_BOTTOM)
            {
                if (m_scrollRoot.transform.localPosition.y < m_minPos) //if less than min
                {
                    m_velocity = m_minPos - m_scrollRoot.transform.localPosition.y; //auto center
                    m_velocity *= RESIDUAL_SPEED * dt;
                    m_isFromAutoCenter = true;
                }
                else if (m_scrollRoot.transform.localPosition.y > m_maxPos)//if greater than max
                {
                    m_velocity = m_maxPos - m_scrollRoot.transform.localPosition.y;//auto center
                    m_velocity *= RESIDUAL_SPEED * dt;
                    m_isFromAutoCenter = true;
                }
                else if (m_isFromAutoCenter)
                {
                    Vector3 pos = m_scrollRoot.transform.localPosition;
                    if (Mathf.Abs(m_minPos - m_scrollRoot.transform.localPosition.y) < Mathf.Abs(m_scrollRoot.transform.localPosition.y - m_maxPos))
                    {
                        if (m_scrollRoot.transform.localPosition.y > m_minPos)
                        {
                            pos.y = m_minPos;
                            m_velocity = 0.0f;
                            m_isFromAutoCenter = false;
                        }
                    }
                    else
                    {
                        if (m_scrollRoot.transform.localPosition.y < m_maxPos)
                        {
                            pos.y = m_maxPos;
                            m_velocity = 0.0f;
                            m_isFromAutoCenter = false;
                        }
                    }
                    m_scrollRoot.transform.localPosition = pos;
                }
            }

            // Decay: each frame the velocity is multiplied by (1 - dt*RESIDUAL_SPEED), which is
            // 0.94 at dt 0.02.
            m_velocity = Mathf.Lerp(m_velocity, 0.0f, dt * RESIDUAL_SPEED);
            _MoveScroller();
            // This fires on every frame the speed is under MINIMUM_SPEED, including frames where
            // the scroller is at rest, not just once.
            if (Mathf.Abs(m_velocity) < MINIMUM_SPEED)
            {
                _OnVelocityZero();
                m_velocity = 0.0f;
            }
        }

        private void _OneTouch_Update(float dt)
        {
            // Any touch ends spring-back and its clamping.
            m_isFromAutoCenter = false;
            TapHandler.Touch touch = TapHandler.GetTouch(0);
            float touchPos = 0;
            // The finger's coordinate on the scroll axis, relative to the screen center.
            if (m_scrollType == ScrollTypes.LEFT_TO_RIGHT || m_scrollType == ScrollTypes.RIGHT_TO_LEFT)
                touchPos = touch.position.x - 0.5f * Screen.width;
            else if (m_scrollType == ScrollTypes.BOTTOM_TO_TOP || m_scrollType == ScrollTypes.TOP_TO_BOTTOM)
                touchPos = touch.position.y - 0.5f * Screen.height;
            if (touch.phase == TouchPhase.Began)
            {
                //revert back to default..
                Vector3 pos = this.transform.localPosition;
                // The hit test uses the root's starting local position, so a scrolled list keeps
                // its original touch area.
                this.transform.localPosition = m_initRootPos;
                // A touch that begins outside leaves the scroller inactive for the whole gesture.
                if (!IsHit(UILib.ScreenToWorldPos(touch.position)))
                {
                    m_isActive = false;
                    this.transform.localPosition = pos;
                    return;
                }
                this.transform.localPosition = pos;
                m_basisTouchPos = touchPos;
                m_initScreenPos = touch.position;
                // The start is taken from the world position, while the bounds are local.
                if (m_scrollType == ScrollTypes.LEFT_TO_RIGHT || m_scrollType == ScrollTypes.RIGHT_TO_LEFT)
                    m_initScrollPos = m_scrollRoot.position.x;
                else if (m_scrollType == ScrollTypes.BOTTOM_TO_TOP || m_scrollType == ScrollTypes.TOP_TO_BOTTOM)
                    m_initScrollPos = m_scrollRoot.position.y;
                m_isActive = true;
                m_swipeTimer = 0.0f;
                m_diffTotal = 0.0f;
            }
            else
            {
                if (!m_isActive)
                    return;
                // The root is placed at its start position plus the finger's total offset since
                // Began. For example, starting at screen center and now 60 pixels right gives
                // m_initScrollPos + 60.
                if (touch.phase == TouchPhase.Moved ||
                    touch.phase == TouchPhase.Stationary)
                {
                    Vector3 msPos = m_scrollRoot.position;
                    float msLoc = m_initScrollPos;
                    if (m_scrollType == ScrollTypes.LEFT_TO_RIGHT || m_scrollType == ScrollTypes.RIGHT_TO_LEFT)
                    {
                        //basis 
                        msLoc += touchPos - (m_initScreenPos.x - 0.5f * Screen.width);
                        // m_diffTotal adds up the absolute movement of every frame.
                        m_diffTotal += Mathf.Abs(msPos.x - msLoc);
                        msPos.x = msLoc;
                    }
                    else if (m_scrollType == ScrollTypes.BOTTOM_TO_TOP || m_scrollType == ScrollTypes.TOP_TO_BOTTOM)
                    {
                        msLoc += touchPos - (m_initScreenPos.y - 0.5f * Screen.height);
                        m_diffTotal += Mathf.Abs(msPos.y - msLoc);
                        msPos.y = msLoc;
                    }

                    m_swipeTimer += dt;
                    m_scrollRoot.position = msPos;
                    // When the average speed over the gesture exceeds SWIPE_THRESHOLD*100, which
                    // is 2000 per second, this frame's basis and velocity updates are skipped. The
                    // stale basis then enlarges the velocity target on the next frame that gets
                    // through.
                    if (m_diffTotal / m_swipeTimer > SWIPE_THRESHOLD * 100.0f)
                    {
                        return;
                    }
                    m_basisTouchPos = touchPos;
                }
                // After a Moved or Stationary frame the target is zero, because the basis was just
                // updated. On Ended it is the finger's travel since the last recorded basis, and
                // that seeds the coast after release.
                m_velocity = Mathf.Lerp(m_velocity, touchPos - m_basisTouchPos, dt * SCROLL_SPEED);
                // This adds velocity on top of the direct placement, and since auto-center is off
                // there is no clamping, so a drag can go past the bounds.
                _MoveScroller();
            }
        }
        
		public ScrollTypes sType { get { return m_scrollType; } }
		/// <summary>
		/// Setting the spacing lays the content out again and recomputes the bounds, but only when
		/// contents exist.
		/// </summary>
		public float ItemSpacing { get { return m_spacing; } set { m_spacing = value; _SetSpacing(); } }
		public bool IsActive { get { return m_isActive; } }
        /// <summary>
        /// The local position as a fraction of the range, clamped and flipped for LEFT_TO_RIGHT and
        /// BOTTOM_TO_TOP. For example, with min -464, max 0 and x -116, the fraction is 0.75, which
        /// LEFT_TO_RIGHT returns as 0.25.
        /// </summary>
        public float PositionPercentage
        {
            get
            {
                float percentage = 0.0f;
                if (m_scrollType == ScrollTypes.LEFT_TO_RIGHT || m_scrollType == ScrollTypes.RIGHT_TO_LEFT)
                {
                    percentage = (m_scrollRoot.transform.localPosition.x - m_minPos) / (m_maxPos - m_minPos);
                }
                else if (m_scrollType == ScrollTypes.BOTTOM_TO_TOP || m_scrollType == ScrollTypes.TOP_TO_BOTTOM)
                {
                    percentage = (m_scrollRoot.transform.localPosition.y - m_minPos) / (m_maxPos - m_minPos);
                }
                percentage = Mathf.Clamp(percentage, 0.0f, 1.0f);
                if (m_scrollType == ScrollTypes.LEFT_TO_RIGHT || m_scrollType == ScrollTypes.BOTTOM_TO_TOP)
                    percentage = 1.0f - percentage;
                return percentage;
            }
            set
            {
                // Clears coasting so the new position is not carried away on the next frame. The
                // inverse of the getter maps 0.25 back to -116 in the example above.
                m_velocity = 0.0f;
                float percent = value;
                percent = Mathf.Clamp(percent, 0.0f, 1.0f);
                if (m_scrollType == ScrollTypes.LEFT_TO_RIGHT || m_scrollType == ScrollTypes.BOTTOM_TO_TOP)
                    percent = 1.0f - percent;
                Vector3 newPos = m_scrollRoot.transform.localPosition;
                if (m_scrollType == ScrollTypes.LEFT_TO_RIGHT || m_scrollType == ScrollTypes.RIGHT_TO_LEFT)
                {
                    newPos.x = percent * (m_maxPos - m_minPos) + m_minPos;
                }
                else if (m_scrollType == ScrollTypes.BOTTOM_TO_TOP || m_scrollType == ScrollTypes.TOP_TO_BOTTOM)
                {
                    newPos.y = percent * (m_maxPos - m_minPos) + m_minPos;
                }
                m_scrollRoot.transform.localPosition = newPos;

            }
        }

        private void _Initialize(Transform scrollRoot, Transform[] contents, ScrollTypes sType)
		{
            if (scrollRoot == null || contents == null)
                return;


            m_scrollType = sType;
            m_scrollRoot = scrollRoot;
            m_contents = contents;
            m_spacing = DEFAULT_SPACING;
            // The start position is captured once, and every later _SetSpacing call measures the
            // bounds and hit test from it.
            m_initRootPos = m_scrollRoot.localPosition;
            _SetSpacing();
		}

        private void _SetSpacing()
        {
            if (m_contents == null)
                return;
            if (m_scrollType == ScrollTypes.LEFT_TO_RIGHT)
            {
                // Items extend away from the start, so the root travels the opposite way. For
                // example, 5 items with spacing 116 from start 0 give min -464 and max 0.
                m_minPos = (m_contents.Length - 1) * -m_spacing + m_initRootPos.x;
                // The opposite bound is the start position itself.
                m_maxPos = m_initRootPos.x;
            }
            else if (m_scrollType == ScrollTypes.RIGHT_TO_LEFT)
            {
                m_minPos = m_initRootPos.x;
                m_maxPos = (m_contents.Length - 1) * m_spacing + m_initRootPos.x;
            }
            else if (m_scrollType == ScrollTypes.BOTTOM_TO_TOP)
            {
                m_minPos = (m_contents.Length - 1) * -m_spacing + m_initRootPos.y;
                m_maxPos = m_initRootPos.y;
            }
            else if (m_scrollType == ScrollTypes.TOP_TO_BOTTOM)
            {
                m_minPos = m_initRootPos.y;
                // Unlike the other three directions, this bound also subtracts a fixed constant.
                m_maxPos = (m_contents.Length - 1) * m_spacing + m_initRootPos.y - 477.244f;
            }
            for (int i = 0; i < m_contents.Length; ++i)
            {
                // Each item is reparented under the root, and then item i is placed at i*spacing
                // along the axis, with the sign set by the direction.
                m_contents[i].parent = m_scrollRoot;
                if (m_scrollType == ScrollTypes.LEFT_TO_RIGHT)
                    m_contents[i].localPosition = Vector3.right * i * m_spacing;
                else if (m_scrollType == ScrollTypes.RIGHT_TO_LEFT)
                    m_contents[i].localPosition = Vector3.right * i * -m_spacing;
                else if (m_scrollType == ScrollTypes.BOTTOM_TO_TOP)
                    m_contents[i].localPosition = Vector3.up * i * m_spacing;
                else if (m_scrollType == ScrollTypes.TOP_TO_BOTTOM)
                    m_contents[i].localPosition = Vector3.up * i * -m_spacing;
            }
        }

        private void _OnVelocityZero()
        {
            if (m_deleg != null)
                m_deleg();
        }

        /// <summary>
        /// Adds the velocity to the local position along the axis, and clamps to the bounds only
        /// while auto-centering so the spring-back cannot overshoot.
        /// </summary>
        private void _MoveScroller()
        {
            if (m_scrollRoot == null)
                return;
            Vector3 newPos = Vector3.zero;
            if (m_scrollType == ScrollTypes.LEFT_TO_RIGHT || m_scrollType == ScrollTypes.RIGHT_TO_LEFT)
            {
                newPos = m_scrollRoot.transform.localPosition + Vector3.right * m_velocity;
                if (m_isFromAutoCenter)
                {
                    if (newPos.x < m_minPos)
                    {
                        newPos.x = m_minPos;
                    }
                    else if (newPos.x > m_maxPos)
                    {
                        newPos.x = m_maxPos;
                    }
                }
            }
            else if (m_scrollType == ScrollTypes.BOTTOM_TO_TOP || m_scrollType == ScrollTypes.TOP_TO_BOTTOM)
            {
                newPos = m_scrollRoot.transform.localPosition + Vector3.up * m_velocity;
                if (m_isFromAutoCenter)
                {
                    if (newPos.y < m_minPos)
                    {
                        newPos.y = m_minPos;
                    }
                    else if (newPos.y > m_maxPos)
                    {
                        newPos.y = m_maxPos;
                    }
                }
            }
            m_scrollRoot.transform.localPosition = newPos;
        }
	}
}
