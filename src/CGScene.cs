using UnityEngine;
using PRIRORA.UI;

/// <summary>
/// The gallery of illustrations, one per page in SpriteID order from Nerd_Senpai_CG: characters 0
/// to 14 have one each, unlocked at interest 4, and characters 15 to 19 two each, unlocked at
/// interest 3 and 4 (the progress screen counts them the same way). There is no gallery prefab,
/// so the root of the CG event, which already holds a full illustration, is reused without its
/// story text.
/// </summary>
public class CGScene : Scene
{
    private const int MAX_PAGES = (int)SpriteID.CHAR_END - (int)SpriteID.Nerd_Senpai_CG;

    private GameObject m_rootObj;
    private int m_currentPageIndex;
    private float m_startSwipePos;

    private SpriteRenderer m_cgRend;
    private GameObject m_lockObj;
    private TextMesh m_pageTextMesh;

    protected override void _InitializeScene(params object[] param)
    {
        m_rootObj = ResourceLoader.GetResource(PrefabID.CGEventRoot, true);

        if (m_rootObj == null)
            return;

        UILib.AutoPositionOnScreen(m_rootObj.transform);

        Transform bg = m_rootObj.transform.FindChild("bg");

        UtilityLib.SetLossyScale(bg, new Vector3(Screen.width, Screen.height, 1.0f));

        UtilityLib.SafeSetActive(m_rootObj.transform.FindChild("LOWER_CENTER/text box"), false);
        UtilityLib.SafeSetActive(m_rootObj.transform.FindChild("LOWER_RIGHT/next button"), false);

        Transform tempTrans = m_rootObj.transform.FindChild("UPPER_LEFT/back button");

        if (tempTrans != null)
        {
            UIButton button = UILib.AddDefaultButton(tempTrans, _OnBackButtonPress);
            button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BackButtonPress));
        }

        tempTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/left arrow");

        if (tempTrans != null)
        {
            UIButton button = UILib.AddDefaultButton(tempTrans, _OnPrevButtonPress);
            button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.ArrowButtonPress));
        }

        tempTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/right arrow");

        if (tempTrans != null)
        {
            UIButton button = UILib.AddDefaultButton(tempTrans, _OnNextButtonPress);
            button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.ArrowButtonPress));
        }

        m_cgRend = m_rootObj.transform.FindChild("MIDDLE_CENTER/cg").GetComponent<SpriteRenderer>();
        m_lockObj = m_rootObj.transform.FindChild("MIDDLE_CENTER/lock").gameObject;
        m_pageTextMesh = m_rootObj.transform.FindChild("MIDDLE_CENTER/page number").GetComponent<TextMesh>();

        _UpdateScreen();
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
        _DetectSwipes(dt);
    }

    public override void OnDeviceBackButtonPress()
    {
        _OnBackButtonPress();
    }

    private void _DetectSwipes(float dt)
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
        if (m_currentPageIndex >= MAX_PAGES - 1)
            return;

        ++m_currentPageIndex;

        _UpdateScreen();
    }

    private void _OnPrevButtonPress()
    {
        if (m_currentPageIndex <= 0)
            return;

        --m_currentPageIndex;

        _UpdateScreen();
    }

    private void _OnBackButtonPress()
    {
        UIManager.IsActive = false;

        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN,
            () => {
                if (SceneManager.Instance != null)
                    SceneManager.Instance.ExitCurrentScene();
            });
    }

    private void _UpdateScreen()
    {
        // Pages 15 and up come in pairs per character: the even one at interest 3, the odd one
        // at 4.
        int charIndex = m_currentPageIndex < 15 ? m_currentPageIndex : 15 + (m_currentPageIndex - 15) / 2;
        int unlockLevel = m_currentPageIndex >= 15 && (m_currentPageIndex - 15) % 2 == 0 ? 3 : 4;
        bool isUnlocked = CharacterManager.Instance.GetCharacterFromIndex(charIndex).InterestLevel >= unlockLevel;

        m_cgRend.sprite = isUnlocked ? ResourceLoader.GetResource(SpriteID.Nerd_Senpai_CG + m_currentPageIndex) : null;
        m_lockObj.SetActive(!isUnlocked);

        UtilityLib.ChangeText(m_pageTextMesh, (m_currentPageIndex + 1) + "/" + MAX_PAGES);
    }
}
