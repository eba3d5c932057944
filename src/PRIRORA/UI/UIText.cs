/*
 * Shows text on a TextMesh, wraps it at spaces so it stays inside the element's Right edge, and
 * can reveal it one character at a time. SetText writes the text and wraps it. In TYPE_WRITER mode
 * it then stores the wrapped result as the target and clears the mesh, and Update adds one
 * character each time the timer passes ANIM_SPEED. SkipAnimation shows the whole target at once.
 */
using UnityEngine;

namespace PRIRORA.UI
{
    public class UIText : UIElement
    {
        public enum AnimType { TYPE_WRITER, NONE }

        /// <summary>
        /// Seconds per character. Update adds at most one character per call, so the reveal rate is
        /// limited by the frame rate.
        /// </summary>
        private const float ANIM_SPEED = 0.01f;

        private TextMesh m_tMesh = null;

        private AnimType m_currAnim = AnimType.NONE;
        private string m_targetText = string.Empty;
        private int m_currCharIndex = 0;
        private float m_animTimer = 0.0f;

        public UIText(Transform trans, AnimType aType = AnimType.NONE)
            : base(trans, null)
        {
            _Initialize(trans);
            m_currAnim = aType;
        }

        public string text { get { if(m_tMesh != null) { return m_tMesh.text; } return string.Empty; } set { SetText(value); } }
        /// <summary>
        /// Compares lengths only, so it is true when the shown text is as long as the target.
        /// </summary>
        public bool IsAnimationDone  { get { if(m_tMesh != null) { return m_tMesh.text.Length == m_targetText.Length; }  return true; } }
        public void SetText(string newText)
        {
            if(m_tMesh != null)
            {
                m_tMesh.text = newText;
            }
            _WrapText();
            if(m_currAnim == AnimType.TYPE_WRITER)
            {  
                // The target is captured after wrapping, so the inserted line breaks are revealed
                // along with the other characters.
                m_targetText = m_tMesh.text;
                m_tMesh.text = string.Empty;
                m_animTimer = 0.0f;
                m_currCharIndex = 0;
            }
        }

        public void SkipAnimation()
        {
            switch(m_currAnim)
            {
                case AnimType.TYPE_WRITER:
                    m_tMesh.text = m_targetText;
                    break;
                default:
                    break;
            }
        }

        public override void Update(float dt)
        {
            switch(m_currAnim)
            {
                case AnimType.TYPE_WRITER:
                    if(IsAnimationDone)
                        return;
                    m_animTimer += dt;
                    if(m_animTimer > ANIM_SPEED)
                    {
                        // Subtracting the interval keeps the leftover time instead of resetting
                        // the timer.
                        m_animTimer -= ANIM_SPEED;
                        m_currCharIndex += 1;
                        m_tMesh.text = m_targetText.Substring(0, m_currCharIndex);
                    }
                    break;
                default:
                    break;
            }
        }

        private void _Initialize(Transform trans)
        {
            if(trans == null)
                return;

            m_tMesh = trans.GetComponent<TextMesh>();
            if(m_tMesh == null)
            {
                Debug.LogWarning("UIText requires a TextMesh component");
                return;
            }
        }

        /// <summary>
        /// Builds the text one character at a time. At each space it renders the text so far plus
        /// that space, and if the renderer's right edge passes Right, it turns the last earlier
        /// space into a newline. For example, in "aa bb cc", if "aa bb " overflows, the result
        /// begins "aa\nbb ". A word wider than the area is never split.
        /// </summary>
        private void _WrapText()
        {
            if(m_tMesh == null)
                return;
            string text = m_tMesh.text;
            string newText = string.Empty;
            for(int i = 0; i < text.Length; ++i)
            {
                string testStr = newText + text[i];
                if(text[i] == ' ')
                {//check if the size of the texts has passed..

                    m_tMesh.text = testStr;
                    if (m_tMesh.renderer.bounds.max.x > Right)
                    {
                        int lastSpaceIndex = newText.LastIndexOf(" ");
                        if (lastSpaceIndex != -1)
                        {
                            newText = newText.Substring(0, lastSpaceIndex) + "\n" + newText.Substring(lastSpaceIndex + 1);
                        }
                    }
                    newText += " ";
                }
                else
                {
                    newText += text[i];
                }
            }
            m_tMesh.text = newText;
            // The last word has no trailing space after it, so it gets one more test here.
            if (m_tMesh.renderer.bounds.max.x > Right)
            {
                int lastSpaceIndex = newText.LastIndexOf(" ");
                if (lastSpaceIndex != -1)
                    m_tMesh.text = newText.Substring(0, lastSpaceIndex) + "\n" + newText.Substring(lastSpaceIndex + 1);
            }
        }
    }
}
