/*
 * Routes single-finger touches to registered buttons and answers whether a screen point lands on
 * UI. Every frame it first updates all buttons and elements. Then, if it is active and past a tap
 * cooldown, it follows one touch through its phases. Began picks a button with GetButton and
 * records the finger, Moved reports hover, and Ended either fires the shared success delegate and
 * the button's success notification, or cancels the press if the finger has left the button.
 * m_currButton and m_fingerID together hold the press in progress, and a change of finger or loss
 * of all touches cancels it. Entries in m_activeUIElements block buttons beneath them and count as
 * hits in WillHitUIElement.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PRIRORA.UI
{
    public class UIManager : Manager
    {
        public delegate void OnButtonPressSuccess();
        /// <summary>
        /// Seconds of input cooldown. m_timePassed starts equal to this value, so the first frame
        /// already accepts touches, and a TRANSITION_OUT_APP success resets it to zero.
        /// </summary>
        private const float TAP_TIME_OUT = 1.0f;

        private Camera m_camera = null;

        /// <summary>
        /// Non-button elements; a hit on any active one makes GetButton return null.
        /// </summary>
        public List<UIElement> m_activeUIElements;
        public List<UIButton> m_activeUIButtons;

        /// <summary>
        /// Static, so one callback is shared by every UIManager; it runs before the pressed
        /// button's own success notification.
        /// </summary>
        private static OnButtonPressSuccess m_bpsDeleg = null;

        /// <summary>
        /// The button pressed by the finger in m_fingerID, where -1 means no finger is recorded.
        /// </summary>
        private UIButton m_currButton = null;
        /// <summary>
        /// Grows by dt while it is below TAP_TIME_OUT, and touch handling resumes once it reaches
        /// that value.
        /// </summary>
        private float m_timePassed = 0.0f;
        private bool m_isActive = true;

        private int m_fingerID = -1;

        protected override void _Initialize(params object[] param)
        {
            _InitalizeInternal();
        }

        protected override void _Update(float dt)
        {
            _UpdateInternal(dt);
        }

        protected override void _Dispose()
        {
            base._Dispose();
            m_currButton = null;
            m_camera = null;
        }

        protected override bool _HasInitialized()
        {
            // Readiness needs the UI camera found in _InitalizeInternal as well as both lists.
            if(m_camera == null)
                return false;

            if(m_activeUIElements == null || m_activeUIButtons == null)
                return false;
            return true;
        }

        private void _InitalizeInternal()
        {
            // Starting at the time-out means there is no cooldown before the first tap.
            m_timePassed = TAP_TIME_OUT;
            m_activeUIElements = new List<UIElement>();
            m_activeUIButtons = new List<UIButton>();

            if(UICamera.Instance != null)
            {
                // Without this camera, touch processing is blocked by the cooldown check and
                // GetButton returns null, but elements and buttons still get their Update calls.
                m_camera = UICamera.Instance.camera;
            }
            else
            {
                Debug.LogError("UICamera Instance not found");
            }
        }

        private void _UpdateInternal(float dt)
        {
            if(m_activeUIButtons != null)
            {
                // These updates run even when IsActive is false or during the cooldown, so only
                // input is paused.
                foreach (UIButton button in m_activeUIButtons)
                {
                    button.Update(dt);
                }
            }
            if(m_activeUIElements != null)
            {
                foreach (UIElement element in m_activeUIElements)
                {
                    element.Update(dt);
                }
            }


            if(m_isActive == false)
                return;

            // Cooldown check. For example, at dt 0.016 after a reset, about 63 frames pass before
            // the total reaches 1.0.
            if(m_timePassed < TAP_TIME_OUT || m_camera == null)
            {
                m_timePassed += dt;
                return;
            }

            // Only exactly one touch drives buttons. With two or more touches, a press in progress
            // is left as it is until the count drops.
            if (TapHandler.TouchCount == 1)
            {
                TapHandler.Touch touch = TapHandler.GetTouch(0);
                // A finger other than the one that began the press cancels it, and this touch's
                // phase is then handled from scratch.
                if (m_currButton != null && m_fingerID != touch.fingerId)
                {
                    m_currButton.NotifyButtonPressCanceled();
                    m_currButton = null;
                    m_fingerID = -1;
                }
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        // The finger is recorded even when GetButton finds nothing, for example
                        // when an element covers the point.
                        m_currButton = GetButton(touch.position);
                        m_fingerID = touch.fingerId;
                        if (m_currButton != null)
                            m_currButton.NotifyButtonDown();
                        break;
                    case TouchPhase.Canceled:
                        break;
                    case TouchPhase.Ended:
                        if (m_currButton != null)
                        {
                            // A release still over the pressed button counts as success, and a
                            // release anywhere else cancels the press.
                            if (m_currButton.IsHit(UILib.ScreenToWorldPos(touch.position)))
                            {
                                if (m_bpsDeleg != null)
                                    m_bpsDeleg();
                                m_currButton.NotifyButtonPressSuccess();
                                // m_currButton is checked again in case the calls above cleared
                                // it, which is what ClearCurrentButton does.
                                if (m_currButton != null && m_currButton.CurrentType == UIButton.ButtonTypes.TRANSITION_OUT_APP)
                                {
                                    // Starts the one-second input cooldown after a
                                    // TRANSITION_OUT_APP button succeeds.
                                    m_timePassed = 0.0f;
                                }
                                m_currButton = null;
                                m_fingerID = -1;
                            }
                            else
                            {
                                m_currButton.NotifyButtonPressCanceled();
                                m_currButton = null;
                                m_fingerID = -1;
                            }
                        }
                        break;
                    case TouchPhase.Moved:
                        if (m_currButton != null)
                        {
                            // Reports whether the finger is over the pressed button right now,
                            // using the same test Ended uses to decide success.
                            m_currButton.NotifyButtonDownIsHovering(m_currButton.IsHit(UILib.ScreenToWorldPos(touch.position)));
                        }
                        break;
                    case TouchPhase.Stationary:
                        break;
                }
            }
            else if (TapHandler.TouchCount == 0 && m_currButton != null)
            {
                // All fingers lifted without an Ended phase being handled, so the press is
                // canceled; m_fingerID keeps its old value.
                m_currButton.NotifyButtonPressCanceled();
                m_currButton = null;
            }
        }

        public bool IsActive { get { return m_isActive; } set { m_isActive = value; } }
        /// <summary>
        /// Cancels any press in progress and notifies its button; does nothing when there is none.
        /// </summary>
        public void ClearCurrentButton()
        {
            if(m_currButton != null)
            {
                m_currButton.NotifyButtonPressCanceled();
                m_currButton = null;
            }
        }

        /// <summary>
        /// Replaces the shared delegate rather than adding to it, and null turns it off.
        /// </summary>
        public static void SetButtonSuccessDelegate(OnButtonPressSuccess deleg) { m_bpsDeleg = deleg; }

        /// <summary>
        /// Tests only the first touch, in index order, that is in the Began phase, and returns
        /// false when no touch began this frame.
        /// </summary>
        public bool WillHitUIElement()
        {
            for(int i = 0; i < TapHandler.TouchCount; ++i)
            {
                if(TapHandler.GetTouch(i).phase == TouchPhase.Began)
                {
                    return WillHitUIElement(TapHandler.GetTouch(i).position);
                }
            }
            return false;
        }
        /// <summary>
        /// Unlike GetButton, this ignores IsEnabled and converts with UILib.ScreenToWorldPos. It
        /// returns true for the first hit element or button whose GameObject is active in the
        /// hierarchy.
        /// </summary>
        public bool WillHitUIElement(Vector2 screenPos)
        {
            Vector3 worldPos = UILib.ScreenToWorldPos(screenPos);
            foreach(UIElement element in m_activeUIElements)
            {
                if (element == null)
                    continue;
                if (element.IsHit(worldPos) && element.IsGameObjectActiveInHeirarchy == true)
                    return true;
            }

            foreach(UIButton button in m_activeUIButtons)
            {
                if (button == null)
                    continue;
                if (button.IsHit(worldPos) && button.IsGameObjectActiveInHeirarchy == true)
                    return true;
            }
            return false;
        }
        public void Finalize(GameObject sceneRootObj)
        {
            // Includes sceneRootObj itself and, by Unity's default, only active objects. Each
            // "UI"-layer transform with a BoxCollider2D becomes a blocking UIElement, and calling
            // this again adds duplicates.
            Transform[] childTransforms = sceneRootObj.GetComponentsInChildren<Transform>();
            if(childTransforms != null)
            {
                foreach (Transform child in childTransforms)
                {
                    if(child == null || child.gameObject == null)
                        continue;

                    if (child.gameObject.layer != LayerMask.NameToLayer("UI"))
                        continue;

                    BoxCollider2D bc = child.gameObject.GetComponent<BoxCollider2D>();
                    if(bc == null)
                        continue;

                    UIElement element = new UIElement(child, bc);
                    // Only elements that kept a transform are stored.
                    if(element.transform != null)
                        m_activeUIElements.Add(element);
                }
            }            
        }

        //Begin Interface
        public void AddButton(UIButton button)
        {
            // Null is ignored, but duplicates are not checked, so a button added twice is updated
            // twice per frame.
            if(m_activeUIButtons != null && button != null)
                m_activeUIButtons.Add(button);
        }

        public void RemoveButton(UIButton button)
        {
            // Remove takes out only the first occurrence.
            if(m_activeUIButtons != null && button != null && m_activeUIButtons.Contains(button))
                m_activeUIButtons.Remove(button);
        }

        public void AddUIElement(UIElement element)
        {
            if(element == null)
                return;

            // A button goes to the button list only: as an element it would block itself in
            // GetButton and be updated twice per frame.
            if(element is UIButton)
                AddButton(element as UIButton);
            else if(m_activeUIElements != null)
                m_activeUIElements.Add(element);
        }
        //End Interface

        public UIButton GetButton(Vector2 position)
        {
            // Converts the point with the manager's camera and keeps, among enabled and active
            // buttons that are hit, the one whose Center is nearest. For example, hit buttons at
            // distances 5 and 3 yield the second, and on a tie the earlier one in the list stays.
            // Any active element hit at the point ends the search with null.
            UIButton returnButton = null;

            if(m_camera == null)
                return null;
            // The implicit Vector3-to-Vector2 conversion drops z.
            Vector2 pos = m_camera.ScreenToWorldPoint(position);
            foreach(UIButton button in m_activeUIButtons)
            {
                if (button == null)
                    continue;
                if(button.IsEnabled && button.IsHit(pos) && button.IsGameObjectActiveInHeirarchy == true)
                {
                    foreach(UIElement uiElem in m_activeUIElements)
                    {
                        if(uiElem == null)
                            continue;
                        if(uiElem.IsHit(pos) && uiElem.IsGameObjectActiveInHeirarchy == true)
                        return null;
                    }
                    if(returnButton != null)
                    {
                        float currDist = Vector2.Distance(pos, returnButton.Center);
                        float btnDist = Vector2.Distance(pos, button.Center);
                        returnButton = (btnDist < currDist) ? button : returnButton;
                    }   
                    else
                    {
                        returnButton = button;   
                    }
                }
            }

            return returnButton;            
        }
    }
}
