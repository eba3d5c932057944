using UnityEngine;
using System.Collections.Generic;
using PRIRORA.UI;
using SVGImporter;

/// <summary>
/// A senpai's profile, one character per page: face, chosen name, description, height, heart
/// level, most-used items and photo count. It is the way into that character's AlbumScene.
/// Parameter 0, when given, is the index of the character to show first.
/// </summary>
public class SenpaiScene : Scene
{
    private const int MAX_ITEMS_SHOWN = 3;

    private GameObject m_rootObj;
    private int m_charIndex;
    /// <summary>
    /// Copied from GameParam.IsFromCollections on init, which is cleared there. Leaving then
    /// reopens the progress screen that opened this one.
    /// </summary>
    private bool m_isFromCollections;
    private float m_startSwipePos;

    private SVGRenderer m_faceRend;
    private SVGRenderer m_heartRend;
    private SVGRenderer[] m_itemRends;
    private TextMesh m_nameTextMesh;
    private TextMesh m_heightTextMesh;
    private TextMesh m_photoTextMesh;
    private UIText m_descText;

    protected override void _InitializeScene(params object[] param)
    {
        m_isFromCollections = GameParam.IsFromCollections;
        GameParam.IsFromCollections = false;

        if (param != null && param.Length > 0)
            m_charIndex = (int)param[0];

        m_rootObj = ResourceLoader.GetResource(PrefabID.SenpaiRoot, true);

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

        tempTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/name button");

        if (tempTrans != null)
        {
            UIButton button = UILib.AddDefaultButton(tempTrans, _OnNameButtonPress);
            button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.NameChangeButtonPress));
        }

        tempTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/album button");

        if (tempTrans != null)
        {
            UIButton button = UILib.AddDefaultButton(tempTrans, _OnAlbumButtonPress);
            button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.OvalButtonPress));
        }

        m_faceRend = m_rootObj.transform.FindChild("MIDDLE_CENTER/face").GetComponent<SVGRenderer>();
        m_heartRend = m_rootObj.transform.FindChild("MIDDLE_CENTER/heart").GetComponent<SVGRenderer>();
        m_nameTextMesh = m_rootObj.transform.FindChild("MIDDLE_CENTER/name").GetComponent<TextMesh>();
        m_heightTextMesh = m_rootObj.transform.FindChild("MIDDLE_CENTER/height").GetComponent<TextMesh>();
        m_photoTextMesh = m_rootObj.transform.FindChild("MIDDLE_CENTER/photo count").GetComponent<TextMesh>();
        m_descText = new UIText(m_rootObj.transform.FindChild("MIDDLE_CENTER/description"));

        m_itemRends = new SVGRenderer[MAX_ITEMS_SHOWN];

        for (int i = 0; i < MAX_ITEMS_SHOWN; ++i)
            m_itemRends[i] = m_rootObj.transform.FindChild("MIDDLE_CENTER/items/" + i).GetComponent<SVGRenderer>();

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

    /// <summary>
    /// Back from the album, whose deletions change the photo count.
    /// </summary>
    protected override void _UnpauseScene()
    {
        if (TransitionAnimationManager.PreviousAnimation == TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN)
            TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);

        UIManager.IsActive = true;

        _UpdateScreen();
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
            // A drag to the right goes to the previous character.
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

    /// <summary>
    /// Steps to the character's next name of four. The save file gets it on the next GameScene
    /// unpause.
    /// </summary>
    private void _OnNameButtonPress()
    {
        Character ch = CharacterManager.Instance.GetCharacterFromIndex(m_charIndex);

        DataManager.Instance.SaveNameIndex(m_charIndex,
            (DataManager.Instance.GetNameIndex(m_charIndex) + 1) % ch.CharacterNames.Length);

        _UpdateScreen();
    }

    private void _OnAlbumButtonPress()
    {
        UIManager.IsActive = false;

        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN,
            () => {
                if (SceneManager.Instance != null)
                    SceneManager.Instance.SetCurrentSceneChild<AlbumScene>(m_charIndex);
            });
    }

    private void _OnBackButtonPress()
    {
        UIManager.IsActive = false;

        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN,
            () => {
                if (SceneManager.Instance == null)
                    return;

                SceneManager.Instance.ExitCurrentScene();

                // The progress screen exited before it opened this one, so it is opened again.
                if (m_isFromCollections)
                    SceneManager.Instance.SetCurrentSceneChild<CollectionScene>();
            });
    }

    private void _UpdateScreen()
    {
        Character ch = CharacterManager.Instance.GetCharacterFromIndex(m_charIndex);

        m_faceRend.vectorGraphics = ch.GetCharacterFaceSVG();
        m_heartRend.color = GameParam.GetHeartColor(ch.InterestLevel);

        UtilityLib.ChangeText(m_nameTextMesh, ch.CharacterName);
        UtilityLib.ChangeText(m_heightTextMesh, ch.CharacterHeight);
        UtilityLib.ChangeText(m_photoTextMesh, DataManager.Instance.GetSlotsTaken(m_charIndex).ToString());
        m_descText.SetText(ch.CharacterDescription);

        // The items this character used most, most first; items never used are left out.
        int[] useCounts = DataManager.Instance.GetItemUseCount(m_charIndex);
        List<int> itemIndices = new List<int>();

        for (int i = 0; i < useCounts.Length; ++i)
        {
            if (useCounts[i] > 0)
                itemIndices.Add(i);
        }

        itemIndices.Sort((a, b) => useCounts[a] != useCounts[b] ? useCounts[b] - useCounts[a] : a - b);

        for (int i = 0; i < MAX_ITEMS_SHOWN; ++i)
        {
            bool hasItem = i < itemIndices.Count;

            m_itemRends[i].gameObject.SetActive(hasItem);

            if (hasItem)
                m_itemRends[i].vectorGraphics = GameManager.Instance.GetCafe.ItemList[itemIndices[i]].GetSVG;
        }
    }
}
