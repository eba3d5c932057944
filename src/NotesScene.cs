using UnityEngine;
using PRIRORA.UI;
using SVGImporter;

/// <summary>
/// The senpai notes, one character per page. A note is unlocked once the character's interest is
/// above 1, the same rule as the progress screen; a locked page shows only the lock.
/// </summary>
public class NotesScene : PagedScene
{
    private SVGRenderer m_noteRend;
    private GameObject m_lockObj;
    private TextMesh m_nameTextMesh;
    private TextMesh m_pageTextMesh;

    protected override void _InitializeScene(params object[] param)
    {
        if (!_LoadRoot(PrefabID.NotesRoot))
            return;

        m_noteRend = m_rootObj.transform.FindChild("MIDDLE_CENTER/note").GetComponent<SVGRenderer>();
        m_lockObj = m_rootObj.transform.FindChild("MIDDLE_CENTER/lock").gameObject;
        m_nameTextMesh = m_rootObj.transform.FindChild("MIDDLE_CENTER/name").GetComponent<TextMesh>();
        m_pageTextMesh = m_rootObj.transform.FindChild("MIDDLE_CENTER/page number").GetComponent<TextMesh>();

        // Opens on the first new note, if any.
        foreach (Character ch in CharacterManager.Instance.CharacterList)
        {
            if (ch != null && ch.IsNoteNew)
            {
                m_pageIndex = ch.CharacterIndex;
                break;
            }
        }

        _UpdateScreen();
    }

    protected override int PageCount { get { return CharacterManager.Instance.CharacterList.Count; } }

    /// <summary>
    /// Showing an unlocked note marks it as read, which clears the new-note badge once every new
    /// note has been seen.
    /// </summary>
    protected override void _UpdateScreen()
    {
        Character ch = CharacterManager.Instance.GetCharacterFromIndex(m_pageIndex);
        bool isUnlocked = ch.InterestLevel > 1;

        m_noteRend.vectorGraphics = isUnlocked ? ResourceLoader.GetResource(SVGAssetID.Nerd_Senpai_NOTE + m_pageIndex) : null;
        m_lockObj.SetActive(!isUnlocked);

        UtilityLib.ChangeText(m_nameTextMesh, isUnlocked ? ch.CharacterName : string.Empty);
        UtilityLib.ChangeText(m_pageTextMesh, (m_pageIndex + 1) + "/" + CharacterManager.Instance.CharacterList.Count);

        if (isUnlocked)
            ch.IsNoteNew = false;
    }
}
