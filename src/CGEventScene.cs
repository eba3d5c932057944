using UnityEngine;
using PRIRORA.UI;

/// <summary>
/// Plays a love-story event: the lines of GameParam.s_cgTexts one per tap, with @ and _ replaced
/// by the character's and the player's names and the illustration revealed at the empty line.
/// Then it goes on with the next character of GameParam.s_newCGList whose event is still new.
/// Parameter 0 is the character index. Parameter 1 is the story index, the same as the
/// illustration's offset from SpriteID.Nerd_Senpai_CG; -1, which every caller passes, takes the
/// one the character's interest level has unlocked. The back button and key skip the story.
/// </summary>
public class CGEventScene : PagedScene
{
    private string m_playerName;
    private string m_charName;
    private string[] m_lines;
    private int m_lineIndex;

    private SpriteRenderer m_cgRend;
    private GameObject m_textBoxObj;
    private UIText m_storyText;

    /// <summary>
    /// The lines move by the next button alone, so the arrows and swipes have no page to go to.
    /// </summary>
    protected override int PageCount { get { return 1; } }

    protected override void _InitializeScene(params object[] param)
    {
        if (!_LoadRoot(PrefabID.CGEventRoot))
            return;

        Transform tempTrans = m_rootObj.transform.FindChild("LOWER_RIGHT/next button");

        if (tempTrans != null)
        {
            UIButton button = UILib.AddDefaultButton(tempTrans, _OnNextButtonPress);
            button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.CGNextButtonPress));
        }

        m_cgRend = m_rootObj.transform.FindChild("MIDDLE_CENTER/cg").GetComponent<SpriteRenderer>();
        m_textBoxObj = m_rootObj.transform.FindChild("LOWER_CENTER/text box").gameObject;
        m_storyText = new UIText(m_textBoxObj.transform.FindChild("text"));

        m_playerName = DataManager.Instance.Get(DataManager.DataID.PlayerName).ToString();

        _StartStory((int)param[0], (int)param[1]);
    }

    private void _StartStory(int charIndex, int cgIndex)
    {
        Character ch = CharacterManager.Instance.GetCharacterFromIndex(charIndex);

        // Characters 15 and up have two stories: the first unlocks at interest 3, the second at 4.
        if (cgIndex < 0)
            cgIndex = charIndex < 15 ? charIndex : 15 + (charIndex - 15) * 2 + (ch.InterestLevel == 4 ? 1 : 0);

        ch.IsCGNew = false;

        m_charName = ch.CharacterName;
        m_lines = GameParam.s_cgTexts[cgIndex];
        m_lineIndex = 0;

        m_cgRend.sprite = ResourceLoader.GetResource(SpriteID.Nerd_Senpai_CG + cgIndex);
        m_cgRend.gameObject.SetActive(false);

        _UpdateScreen();
    }

    /// <summary>
    /// The empty line reveals the illustration on its own; the lines after it are shown over it.
    /// </summary>
    protected override void _UpdateScreen()
    {
        string line = m_lines[m_lineIndex];

        if (line.Length == 0)
            m_cgRend.gameObject.SetActive(true);

        m_textBoxObj.SetActive(line.Length > 0);
        m_storyText.SetText(line.Replace("@", m_charName).Replace("_", m_playerName));
    }

    private void _OnNextButtonPress()
    {
        if (++m_lineIndex < m_lines.Length)
        {
            _UpdateScreen();
            return;
        }

        _OnBackButtonPress();
    }

    /// <summary>
    /// Once the screen is black, the next new character's story starts, or the scene exits.
    /// </summary>
    protected override void _Leave()
    {
        Character next = _GetNextNewCharacter();

        if (next == null)
        {
            base._Leave();
            return;
        }

        _StartStory(next.CharacterIndex, -1);

        UIManager.IsActive = true;
        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);
    }

    /// <summary>
    /// Each story clears its character's IsCGNew when it starts, so the first character of the
    /// list still flagged is the next one.
    /// </summary>
    private Character _GetNextNewCharacter()
    {
        if (GameParam.s_newCGList != null)
        {
            foreach (Character ch in GameParam.s_newCGList)
            {
                if (ch != null && ch.IsCGNew)
                    return ch;
            }
        }

        return null;
    }
}
