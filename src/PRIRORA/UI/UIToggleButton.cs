/*
 * A button that switches between on and off sprites each time its button-up handler runs, before
 * the base UIButton handling, which received onValueChange in the constructor. Every switch also
 * loads the inherited default and pressed sprites with the pair for the new state.
 */
using UnityEngine;

namespace PRIRORA.UI
{
	public class UIToggleButton : UIButton
	{
        //textures n stuffs..
	    private Sprite m_onSprite = null;
	    private Sprite m_offSprite = null;

        /// <summary>
        /// The pressed variants for each state, which stay null until SetPressedSprites is called.
        /// </summary>
        private Sprite m_pressedOnSprite = null;
        private Sprite m_pressedOffSprite = null;

	    protected bool m_isToggled = false;

		public UIToggleButton (Transform trans, Sprite onSprite, Sprite offSprite, bool isTurnedOn, ButtonDelegate onValueChange) 
			: base(trans, onValueChange)
		{
	        _Initialize(trans, onSprite, offSprite, isTurnedOn);
		}

		public bool IsTurnedOn { get { return m_isToggled; } }

        /// <summary>
        /// Besides storing the pressed variants, this resets the displayed sprite to the unpressed
        /// one for the current state.
        /// </summary>
        public void SetPressedSprites(Sprite onPress, Sprite offPress)
        {
            m_pressedOnSprite = onPress;
            m_pressedOffSprite = offPress;
            if(m_isToggled)
            {
                m_renderer.sprite = m_onSprite;
                m_defaultSprite = m_onSprite;
                m_pressedSprite = m_pressedOnSprite;
            }
            else
            {
                m_renderer.sprite = m_offSprite;
                m_defaultSprite = m_offSprite;
                m_pressedSprite = m_pressedOffSprite;
            }
        }

	    private void _Initialize(Transform trans, Sprite onSprite, Sprite offSprite, bool isTurnedOn)
	    {
            if (trans == null)
                return;
            m_onSprite = onSprite;
            m_offSprite = offSprite;
            m_isToggled = isTurnedOn;
            // The renderer is looked up on trans itself.
            m_renderer = trans.GetComponent<SpriteRenderer>();
            if (m_isToggled)
            {
                m_renderer.sprite = m_onSprite;
                m_defaultSprite = m_onSprite;
            }
            else
            {
                m_renderer.sprite = m_offSprite;
                m_defaultSprite = m_offSprite;
            }
	    }

        private void _Toggle()
        {
            // Without a renderer the state does not change, so IsTurnedOn keeps its value.
            if (m_renderer == null)
                return;
            m_isToggled = !m_isToggled;
            if (m_isToggled)
            {
                m_renderer.sprite = m_onSprite;
                m_defaultSprite = m_onSprite;
                m_pressedSprite = m_pressedOnSprite;
            }
            else
            {
                m_renderer.sprite = m_offSprite;
                m_defaultSprite = m_offSprite;
                m_pressedSprite = m_pressedOffSprite;
            }
        }

        protected override void _OnButtonUp()
        {
            // Toggles first, so IsTurnedOn already holds the new state when the base handler runs.
            _Toggle();
            base._OnButtonUp();
        }
	}
}
