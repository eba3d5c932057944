/*
 * A draggable handle that follows a UIScroller's PositionPercentage along the same axis and, while
 * it is being dragged, writes a new percentage back to it. Each Update handles touch first and
 * then positions itself from the scroller's current percentage, so a drag shows on the same frame.
 * Dragging starts only on a Began touch over the handle, and stops whenever the touch count is not
 * one.
 */
using UnityEngine;

namespace PRIRORA.UI
{
	public class UIScrollerButton : UIElement
	{
		private UIScroller 	m_toFollow 	= null;
		private float 		m_modPos	= 0.0f;
		private float 		m_maxPos	= 0.0f;

		private bool 		m_isScrolling = false;

		public UIScrollerButton(Transform trans, float minPos, float maxPos, UIScroller s) 
			: base(trans, null)
		{
			m_toFollow = s;
			// Shifts the range so that minPos maps to 0, and m_maxPos holds the span. For example,
			// minPos -100 and maxPos 100 give an offset of 100 and a span of 200, so 0.5 places
			// the handle at 0.
			m_modPos = -minPos;
			m_maxPos = maxPos + m_modPos;
		}

		public override void Update (float dt)
		{
			_DetectTouch(dt);
			if(m_toFollow == null)
				return;

			float percentage = m_toFollow.PositionPercentage;
			Vector3 pos = this.transform.position;
			if(m_toFollow.sType == UIScroller.ScrollTypes.LEFT_TO_RIGHT || m_toFollow.sType == UIScroller.ScrollTypes.RIGHT_TO_LEFT)
			{
				// The handle is set by world position, not local position.
				pos.x = percentage * m_maxPos - m_modPos;
			}
			else if(m_toFollow.sType == UIScroller.ScrollTypes.BOTTOM_TO_TOP || m_toFollow.sType == UIScroller.ScrollTypes.TOP_TO_BOTTOM)
			{
				pos.y = percentage * m_maxPos - m_modPos;
			}
			this.transform.position = pos;
		}
        private void _DetectTouch(float dt)
        {
	        if (TapHandler.TouchCount != 1)
	        {
	            m_isScrolling = false;
	            return;
	        }
	        // Without a list to follow, or while the list itself is being dragged, the handle does
	        // not take input.
	        if (m_toFollow == null || m_toFollow.IsActive)
	        {
	            m_isScrolling = false;
	            return;
	        }
	        TapHandler.Touch t = TapHandler.GetTouch(0);
	        Vector3 touchWPos = UILib.ScreenToWorldPos(t.position);
	        // Once started, the drag continues through the later phases until the touch count
	        // changes.
	        if (t.phase == TouchPhase.Began && !m_isScrolling)
	        {
	            if (!IsHit(touchWPos))
	                return;
	            m_isScrolling = true;
	        }
	        if (!m_isScrolling)
	            return;

	        float percentage = m_toFollow.PositionPercentage;
	        if(m_toFollow.sType == UIScroller.ScrollTypes.LEFT_TO_RIGHT || m_toFollow.sType == UIScroller.ScrollTypes.RIGHT_TO_LEFT)
	        {
	            // The touch's offset from the handle's Center, added to its position, gives the
	            // handle's target coordinate. Shifting that by the offset and dividing by the span
	            // turns it into a fraction, which the setter clamps.
	            percentage = (touchWPos.x - Center.x + this.transform.position.x + m_modPos) / m_maxPos;
	        }
	        else if(m_toFollow.sType == UIScroller.ScrollTypes.BOTTOM_TO_TOP || m_toFollow.sType == UIScroller.ScrollTypes.TOP_TO_BOTTOM)
	        {
	            percentage = (touchWPos.y - Center.y + this.transform.position.y + m_modPos) / m_maxPos;
	        }
	        m_toFollow.PositionPercentage = percentage;
	    }
	}
}
