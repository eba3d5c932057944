/*
 * Models one visitor built from a data row: fixed traits come from the constructor, while visit
 * count, state and elapsed intervals are loaded from DataManager when it exists. Each visit raises
 * the count and saves it back. When that visit moves the interest level across certain thresholds,
 * it flags a new note or CG. The interest level is the ratio of visits to the maximum, in quarter
 * steps. The display name and face asset are chosen from stored progress, so they change as that
 * data and the interest level change.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character {
	public enum State {
		ToVisit,
		Inside,
		Left
	}

	#region Character Stuff
	private int m_charIndex = -1;
	private string m_type = "Nerd";
	private string m_name = "John Doe";
	private string m_desc = "Boring";
	private string m_height = "Boring";

	/// <summary>
	/// CharacterName picks one entry by the index DataManager returns for this character, so the
	/// array must cover every index it can hand back.
	/// </summary>
	private string[] m_names = new string[]{"-senpai", "-pyon", "-poo", string.Empty};

	private int m_coffeePreference = -1;
	private List<int> m_otherCoffee;

	private int m_itemPreferencesIndex = -1;
	private List<Item> m_itemPreferences;
	private int[] m_itemUseCount;

	private int m_maxVisitCount = 1000;
	private int m_stayDurationMinutes = 500;
	private int m_collectibleCount = 0;

	private int m_powerLevel = 0;
	private int m_coffeeConsumption = 0;
	#endregion

	#region State Vars
	public Character.State CurrentState = Character.State.ToVisit;
	public int AreaIndex = -1;
	public int TimeFramesElapsed = 0;
	#endregion

	#region Extra Dating Stuff
	private int m_visitCount = 0;
	private bool m_isNoteNew;
	private bool m_isCGNew;
	#endregion

	#region Methods
	public Character(
		int charIndex,
		string type, 
		string name, 
		string desc,
		string height,
		int coffeeP,
		List<int> otherCoffeeP,
		int itemP,
		int maxCount, 
		int duration, 
		int collectibleCount,
		int powerLevel
	) {
		m_charIndex = charIndex;
		m_type = type;
		m_name = name;
		m_desc = desc;
		m_height = height;
		m_coffeePreference = coffeeP;
		m_otherCoffee = otherCoffeeP;
		m_itemPreferencesIndex = itemP;
		m_maxVisitCount = maxCount;
		m_stayDurationMinutes = duration;
		m_collectibleCount = collectibleCount;
		m_powerLevel = powerLevel;

		// Without a DataManager the character keeps a zero visit count, the ToVisit state and zero
		// intervals.
		if (DataManager.Instance != null) {
			m_visitCount = DataManager.Instance.GetVisitCount(m_charIndex);
			// The stored integer is cast straight to State, so 0, 1 and 2 map to ToVisit, Inside
			// and Left.
			CurrentState = (State)DataManager.Instance.GetCharacterState(m_charIndex);
			TimeFramesElapsed = DataManager.Instance.GetCharacterIntervals (m_charIndex);
		}
	}

	#region Protected Stuff
	public int CharacterIndex { get { return m_charIndex; } }
	public string CharacterType { get { return m_type; } }
	public string CharacterName { 
		get { 
			// When both the names array and DataManager exist, the name passed to the constructor
			// is not used.
			if (m_names != null && DataManager.Instance != null)
				return m_names [DataManager.Instance.GetNameIndex (m_charIndex)];

			return m_name; 
		} 
	}
	public string CharacterDescription { get { return m_desc; } }
	public string CharacterHeight { get { return m_height; } }
	public string[] CharacterNames { 
		get { return m_names; }
		set { m_names = value; }
	}
	public int CoffeePreference { get { return m_coffeePreference; } }
	public List<int> OtherCoffeePreference { get { return m_otherCoffee; } }
	public int FavoriteItemIndex { get { return m_itemPreferencesIndex; } }
	public List<Item> ItemPreferences { 
		get { return m_itemPreferences; } 
		set { m_itemPreferences = value; }
	}
	public int[] ItemsMostUsed { get{ return m_itemUseCount; } }
	public int MaxVisitCount { get { return m_maxVisitCount; } }
	public int StayDurationMinutes { get { return m_stayDurationMinutes; } }
	public int CollectibleCount { get { return m_collectibleCount; } }
	public int PowerLevel { 
		get { return m_powerLevel; } 
		set { m_powerLevel = value; }
	}
	public int CoffeeConsumption { get { return m_coffeeConsumption; } }
	public int VisitCount { get { return m_visitCount; } }

	public bool IsNoteNew {
		get { return m_isNoteNew; }
		set { m_isNoteNew = value; }
	}
	public bool IsCGNew {
		get { return m_isCGNew; }
		set { m_isCGNew = value; }
	}
	public int InterestLevel {
		get { 
			// Example: 30 visits with a maximum of 40 gives 0.75, level 3, and 40 or more gives
			// level 4. With a zero maximum, float division gives infinity (level 4), or NaN when
			// visits are also zero, which fails every test and gives 0.
			float percent = (float)m_visitCount / (float)m_maxVisitCount;
			if (percent >= 1.0f)
				return 4;
			else if (percent >= 0.75f)
				return 3;
			else if (percent >= 0.5f)
				return 2;
			else if (percent >= 0.25f)
				return 1;
			
			return 0;
		}
	}
	#endregion

	public void VisitedCafe() {
		// Visits stop counting at 9999, and further calls change nothing.
		if (m_visitCount < 9999) {
			
			// The level is captured before the increment so the checks below fire only on the
			// visit that crosses a threshold. For example, with a maximum of 8, going from 3 to 4
			// visits moves 0.375 to 0.5, level 1 to 2, marking the note new.
			int lv = this.InterestLevel;
			m_visitCount++;
			if (DataManager.Instance != null) {
				DataManager.Instance.SetVisitCount (m_charIndex, m_visitCount);
			}
			if (lv == 1 && this.InterestLevel == 2) {
				m_isNoteNew = true;
			} else if (lv == 2 && this.InterestLevel == 3 && m_charIndex > 14) {
				m_isCGNew = true;
			} else if (lv == 3 && this.InterestLevel == 4) {
				m_isCGNew = true;
			}

		}
	}	

	public SVGImporter.SVGAsset GetCharacterFaceSVG() {
		// At full interest, a character listed in SPECIALFACES gets that face. Otherwise the face
		// is found by offsetting the first face ID by the character index.
		if (GameDatabase.SPECIALFACES.ContainsKey (m_charIndex) && this.InterestLevel == 4) {
			return ResourceLoader.GetResource (GameDatabase.SPECIALFACES[m_charIndex]);
		}

		return ResourceLoader.GetResource (SVGAssetID.Nerd_Senpai_FACE + m_charIndex);	//index offset is 34
	}

	public PrefabID GetCharacterPrefabID() {
		return PrefabID.CharacterStartIndex + m_charIndex;	//index offset is 32
	}
	#endregion
}
