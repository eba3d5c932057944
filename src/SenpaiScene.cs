using UnityEngine;
using System.Collections.Generic;
using PRIRORA.UI;
using SVGImporter;

/// <summary>
/// A senpai's profile, one character per page: face, chosen name, description, height, heart
/// level, most-used items and photo count. It is the way into that character's AlbumScene.
/// Parameter 0, when given, is the index of the character to show first.
/// </summary>
public class SenpaiScene : PagedScene
{
    private const int MAX_ITEMS_SHOWN = 3;

    /// <summary>
    /// Copied from GameParam.IsFromCollections on init, which is cleared there. Leaving then
    /// reopens the progress screen that opened this one.
    /// </summary>
    private bool m_isFromCollections;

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
            m_pageIndex = (int)param[0];

        if (!_LoadRoot(PrefabID.SenpaiRoot))
            return;

        _AddButton("MIDDLE_CENTER/name button", _OnNameButtonPress, SVGAssetID.NameChangeButtonPress);
        _AddButton("MIDDLE_CENTER/album button", _OnAlbumButtonPress, SVGAssetID.OvalButtonPress);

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

    protected override int PageCount { get { return CharacterManager.Instance.CharacterList.Count; } }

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

    /// <summary>
    /// Steps to the character's next name of four. The save file gets it on the next GameScene
    /// unpause.
    /// </summary>
    private void _OnNameButtonPress()
    {
        Character ch = CharacterManager.Instance.GetCharacterFromIndex(m_pageIndex);

        DataManager.Instance.SaveNameIndex(m_pageIndex,
            (DataManager.Instance.GetNameIndex(m_pageIndex) + 1) % ch.CharacterNames.Length);

        _UpdateScreen();
    }

    private void _OnAlbumButtonPress()
    {
        UIManager.IsActive = false;

        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN,
            () => {
                if (SceneManager.Instance != null)
                    SceneManager.Instance.SetCurrentSceneChild<AlbumScene>(m_pageIndex);
            });
    }

    /// <summary>
    /// The progress screen exited before it opened this one, so it is opened again.
    /// </summary>
    protected override void _Leave()
    {
        base._Leave();

        if (m_isFromCollections)
            SceneManager.Instance.SetCurrentSceneChild<CollectionScene>();
    }

    protected override void _UpdateScreen()
    {
        Character ch = CharacterManager.Instance.GetCharacterFromIndex(m_pageIndex);

        m_faceRend.vectorGraphics = ch.GetCharacterFaceSVG();
        m_heartRend.color = GameParam.GetHeartColor(ch.InterestLevel);

        UtilityLib.ChangeText(m_nameTextMesh, ch.CharacterName);
        UtilityLib.ChangeText(m_heightTextMesh, ch.CharacterHeight);
        UtilityLib.ChangeText(m_photoTextMesh, DataManager.Instance.GetSlotsTaken(m_pageIndex).ToString());
        m_descText.SetText(ch.CharacterDescription);

        // The items this character used most, most first; items never used are left out.
        int[] useCounts = DataManager.Instance.GetItemUseCount(m_pageIndex);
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
