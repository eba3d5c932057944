using UnityEngine;
using PRIRORA.UI;

/// <summary>
/// Base of the screens that show one page at a time (a senpai's profile, the notes, the
/// illustration gallery): the root prefab with its back button and arrows, paging by the arrows or
/// by a horizontal swipe longer than a tenth of the screen, and leaving through a fade to black.
/// </summary>
public abstract class PagedScene : Scene
{
    protected GameObject m_rootObj;
    protected int m_pageIndex;
    private float m_startSwipePos;

    protected abstract int PageCount { get; }

    protected abstract void _UpdateScreen();

    /// <summary>
    /// Loads and places the root prefab, stretches its background over the screen and binds the
    /// back button and the arrows. False when the prefab is missing.
    /// </summary>
    protected bool _LoadRoot(PrefabID rootID)
    {
        m_rootObj = ResourceLoader.GetResource(rootID, true);

        if (m_rootObj == null)
            return false;

        UILib.AutoPositionOnScreen(m_rootObj.transform);

        Transform bg = m_rootObj.transform.FindChild("bg");

        UtilityLib.SetLossyScale(bg, new Vector3(Screen.width, Screen.height, 1.0f));

        _AddButton("UPPER_LEFT/back button", _OnBackButtonPress, SVGAssetID.BackButtonPress);
        _AddButton("MIDDLE_CENTER/left arrow", _OnPrevButtonPress, SVGAssetID.ArrowButtonPress);
        _AddButton("MIDDLE_CENTER/right arrow", _OnNextButtonPress, SVGAssetID.ArrowButtonPress);

        return true;
    }

    protected void _AddButton(string path, UIButton.ButtonDelegate onPress, SVGAssetID pressedSVG)
    {
        Transform buttonTrans = m_rootObj.transform.FindChild(path);

        if (buttonTrans != null)
        {
            UIButton button = UILib.AddDefaultButton(buttonTrans, onPress);
            button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(pressedSVG));
        }
    }

    protected override bool _HasInitializeScene()
    {
        if (UtilityLib.CheckIfOneIsNull(m_rootObj))
            return false;

        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);

        return true;
    }

    protected override void _UpdateScene(float dt)
    {
        _DetectSwipes();
    }

    public override void OnDeviceBackButtonPress()
    {
        _OnBackButtonPress();
    }

    private void _DetectSwipes()
    {
        if (TapHandler.TouchCount < 1)
            return;

        TapHandler.Touch touch = TapHandler.GetTouch(0);

        if (touch.phase == TouchPhase.Began)
        {
            m_startSwipePos = touch.position.x;
        }
        else if (touch.phase != TouchPhase.Canceled && m_startSwipePos != 0)
        {
            // A drag to the right goes to the previous page.
            float dir = touch.position.x - m_startSwipePos;

            if (Mathf.Abs(dir) > Screen.width * 0.1f)
            {
                if (dir > 0)
                    _OnPrevButtonPress();
                else
                    _OnNextButtonPress();

                m_startSwipePos = 0.0f;
            }
        }
    }

    private void _OnNextButtonPress()
    {
        if (m_pageIndex >= PageCount - 1)
            return;

        ++m_pageIndex;

        _UpdateScreen();
    }

    private void _OnPrevButtonPress()
    {
        if (m_pageIndex <= 0)
            return;

        --m_pageIndex;

        _UpdateScreen();
    }

    protected void _OnBackButtonPress()
    {
        UIManager.IsActive = false;

        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN,
            () => {
                if (SceneManager.Instance != null)
                    _Leave();
            });
    }

    /// <summary>
    /// Runs once the screen is black.
    /// </summary>
    protected virtual void _Leave()
    {
        SceneManager.Instance.ExitCurrentScene();
    }
}
