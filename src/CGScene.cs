using UnityEngine;
using PRIRORA.UI;

/// <summary>
/// The gallery of illustrations, one per page in SpriteID order from Nerd_Senpai_CG: characters 0
/// to 14 have one each, unlocked at interest 4, and characters 15 to 19 two each, unlocked at
/// interest 3 and 4 (the progress screen counts them the same way). There is no gallery prefab,
/// so the root of the CG event, which already holds a full illustration, is reused without its
/// story text.
/// </summary>
public class CGScene : PagedScene
{
    private const int MAX_PAGES = (int)SpriteID.CHAR_END - (int)SpriteID.Nerd_Senpai_CG;

    private SpriteRenderer m_cgRend;
    private GameObject m_lockObj;
    private TextMesh m_pageTextMesh;

    protected override void _InitializeScene(params object[] param)
    {
        if (!_LoadRoot(PrefabID.CGEventRoot))
            return;

        UtilityLib.SafeSetActive(m_rootObj.transform.FindChild("LOWER_CENTER/text box"), false);
        UtilityLib.SafeSetActive(m_rootObj.transform.FindChild("LOWER_RIGHT/next button"), false);

        m_cgRend = m_rootObj.transform.FindChild("MIDDLE_CENTER/cg").GetComponent<SpriteRenderer>();
        m_lockObj = m_rootObj.transform.FindChild("MIDDLE_CENTER/lock").gameObject;
        m_pageTextMesh = m_rootObj.transform.FindChild("MIDDLE_CENTER/page number").GetComponent<TextMesh>();

        _UpdateScreen();
    }

    protected override int PageCount { get { return MAX_PAGES; } }

    protected override void _UpdateScreen()
    {
        // Pages 15 and up come in pairs per character: the even one at interest 3, the odd one
        // at 4.
        int charIndex = m_pageIndex < 15 ? m_pageIndex : 15 + (m_pageIndex - 15) / 2;
        int unlockLevel = m_pageIndex >= 15 && (m_pageIndex - 15) % 2 == 0 ? 3 : 4;
        bool isUnlocked = CharacterManager.Instance.GetCharacterFromIndex(charIndex).InterestLevel >= unlockLevel;

        m_cgRend.sprite = isUnlocked ? ResourceLoader.GetResource(SpriteID.Nerd_Senpai_CG + m_pageIndex) : null;
        m_lockObj.SetActive(!isUnlocked);

        UtilityLib.ChangeText(m_pageTextMesh, (m_pageIndex + 1) + "/" + MAX_PAGES);
    }
}
