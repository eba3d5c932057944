using UnityEngine;
using PRIRORA.UI;
using SVGImporter;

/// <summary>
/// The senpai notes, one character per page. A note is unlocked once the character's interest is
/// above 1, the same rule as the progress screen; a locked page shows only the lock.
/// </summary>
public class NotesScene : Scene
{
    private GameObject m_rootObj;
    private int m_charIndex;
    private float m_startSwipePos;

    private SVGRenderer m_noteRend;
    private GameObject m_lockObj;
    private TextMesh m_nameTextMesh;
    private TextMesh m_pageTextMesh;

    protected override void _InitializeScene(params object[] param)
    {
        m_rootObj = ResourceLoader.GetResource(PrefabID.NotesRoot, true);

        if (m_rootObj == null)
            return;

        UILib.AutoPositionOnScreen(m_rootObj.transform);

        Transform bg = m_rootObj.transform.FindChild("bg");

        UtilityLib.SetLossyScale(bg, new Vector3(Screen.width, Screen.height, 1.0f));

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

        m_noteRend = m_rootObj.transform.FindChild("MIDDLE_CENTER/note").GetComponent<SVGRenderer>();
        m_lockObj = m_rootObj.transform.FindChild("MIDDLE_CENTER/lock").gameObject;
        m_nameTextMesh = m_rootObj.transform.FindChild("MIDDLE_CENTER/name").GetComponent<TextMesh>();
        m_pageTextMesh = m_rootObj.transform.FindChild("MIDDLE_CENTER/page number").GetComponent<TextMesh>();

        // Opens on the first new note, if any.
        foreach (Character ch in CharacterManager.Instance.CharacterList)
        {
            if (ch != null && ch.IsNoteNew)
            {
                m_charIndex = ch.CharacterIndex;
                break;
            }
        }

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
        if (m_charIndex >= CharacterManager.Instance.CharacterList.Count - 1)
            return;

        ++m_charIndex;

        _UpdateScreen();
    }

    private void _OnPrevButtonPress()
    {
        if (m_charIndex <= 0)
            return;

        --m_charIndex;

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

    /// <summary>
    /// Showing an unlocked note marks it as read, which clears the new-note badge once every new
    /// note has been seen.
    /// </summary>
    private void _UpdateScreen()
    {
        Character ch = CharacterManager.Instance.GetCharacterFromIndex(m_charIndex);
        bool isUnlocked = ch.InterestLevel > 1;

        m_noteRend.vectorGraphics = isUnlocked ? ResourceLoader.GetResource(SVGAssetID.Nerd_Senpai_NOTE + m_charIndex) : null;
        m_lockObj.SetActive(!isUnlocked);

        UtilityLib.ChangeText(m_nameTextMesh, isUnlocked ? ch.CharacterName : string.Empty);
        UtilityLib.ChangeText(m_pageTextMesh, (m_charIndex + 1) + "/" + CharacterManager.Instance.CharacterList.Count);

        if (isUnlocked)
            ch.IsNoteNew = false;
    }
}
