/*
 * Builds the table of Character objects from the database's pipe-separated character rows, then
 * applies the nickname rows to it. It also creates empty lists for shortlisted, current and
 * previous visitors on two sides. Initialization runs through the Manager override, which sets the
 * static instance before loading, so Instance is null until then. Column values are cut out of
 * each row by _GetStringInRow, and coffee preferences are read from a digit string, one digit per
 * coffee. The side lists are only created empty here; callers get the live lists through the
 * properties.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CharacterManager : Manager {
	//Static, Public, CONST
	public static readonly string[] m_characterIdleAnimation = new string[]{
		"NerdIdle",
		"YoungIdle",
		"LazyIdle",
		"ArtIdle",
		"MatsuriIdle",
		"ScienceIdle",
		"GamerIdle",
		"GourmetIdle",
		"DelinquentIdle",
		"BballIdle",
		"DramaIdle",
		"GoatIdle",
		"CalligraphyIdle",
		"ButlerIdle",
		"CouncilIdle",
		"CrammerIdle",
		"IdolIdle",
		"RockerIdle",
		"CouncilIdle",
		"ChildhoodIdle"
	};

	public static readonly string[] m_characterSpecialAnimation = new string[]{
		"NerdSpecial",
		"YoungSpecial",
		"LazySpecial",
		"ArtIdle",
		"MatsuriSpecial",
		"ScienceSpecial",
		"GamerSpecial",
		"GourmetSpecial",
		"DelinquentSpecial",
		"BballSpecial",
		"DramaSpecial",
		"GoatIdle",
		"CalligraphySpecial",
		"ButlerSpecial",
		"CouncilSpecial",
		"CrammerSpecial",
		"IdolSpecial",
		"RockerSpecial",
		"CouncilIdle",
		"ChildhoodSpecial"
	};

	//Static, Private
	private static CharacterManager m_instance = null;	//Singleton

	//Class specific stuff
	#region Class Stuff
	private GameDatabase m_database;
	private Character[] m_characterTable;

	public CharacterManager() {
		
	}


	// SHORT LISTS used to store the characters chosen to spawn
	private List<Character> m_characterShortListA;
	private List<Character> m_characterShortListB;

	
	// PREVIOUS ROUND CHARACTER
	// used to save character pictures in cafe
	private List<Character> m_charactersInCafePrevA;
	private List<Character> m_charactersInCafePrevB;
	// CURRENT CHARACTERS
	// used to spawn characters in cafe
	private List<Character> m_charactersInCafeCurrSideA;
	private List<Character> m_charactersInCafeCurrSideB;

	#endregion

	//static read-only_______________________________________________________________
	public static CharacterManager Instance {
		get { return m_instance; }
	}

	public List<Character> CharacterList {
		// Each access copies the array into a new List; the Character objects themselves are
		// shared, not copied.
		get { return m_characterTable.ToList<Character> (); }
	}

	// SHORT LISTS
	public List<Character> CharacterShortListA {
		get { return m_characterShortListA; }
	}
	public List<Character> CharacterShortListB {
		get { return m_characterShortListB; }
	}

	// PREVIOUS ROUND CHARACTER
	public List<Character> PreviousCharacterListSideA {
		get { return m_charactersInCafePrevA; }
	}
	public List<Character> PreviousCharacterListSideB {
		get { return m_charactersInCafePrevB; }
	}
	// CURRENT CHARACTERS
	public List<Character> CurrentCharacterListSideA {
		get { return m_charactersInCafeCurrSideA; }
	}
	public List<Character> CurrentCharacterListSideB {
		get { return m_charactersInCafeCurrSideB; }
	}
	//Methods
	protected override bool _HasInitialized() {
		return true;
	}

	protected override void _Initialize(params object[] param) {
		// Instance is assigned before loading, so it is non-null from here on even if parsing
		// throws.
		m_instance = this;
		_InitializeCharacterManager ();
	}

	private void _InitializeCharacterManager() {
		m_characterTable = new Character[GameManager.Instance.GetDatabase.CharacterData.Length];

		_LoadCharactersFromDB ();

		m_charactersInCafeCurrSideA = new List<Character> ();
		m_charactersInCafeCurrSideB = new List<Character> ();
		m_charactersInCafePrevA = new List<Character> ();
		m_charactersInCafePrevB = new List<Character> ();

		m_characterShortListA = new List<Character> ();
		m_characterShortListB = new List<Character> ();
	}

	//Utility
	public Character GetCharacterFromIndex(int i) {
		// Builds a fresh list on every call and throws ArgumentOutOfRangeException for an index
		// outside the table.
		return CharacterList [i];
	}

	private void _LoadCharactersFromDB() {
		string[] str = null; 
		m_database = GameManager.Instance.GetDatabase;
		if (m_database != null) {
			str = m_database.CharacterData;
		}

		if (str != null) {	

			m_characterTable = new Character[GameManager.Instance.GetDatabase.CharacterData.Length];

			if (m_characterTable != null) {
				for (int i = 0; i < str.Length; i++) {

					// Columns are 1-based, and the character's index is its row position, not a
					// value read from the row.
					string type = _GetStringInRow (1, str [i]);
					string name = _GetStringInRow (2, str [i]);
					string desc = _GetStringInRow (3, str [i]);
					string height = _GetStringInRow (4, str [i]);
					string coffeeP = _GetStringInRow (5, str [i]);

					// The coffee column must be non-empty and start with a digit, or int.Parse
					// throws. For example, "314" gives favourite 3 and other preferences [1, 4].
					int favC = int.Parse (coffeeP [0].ToString ());

					List<int> otherFavC = new List<int> ();
					for (int otherCs = 1; otherCs < coffeeP.Length; otherCs++) {
						int favOC = -1;
						// Characters that are not digits, such as separators, fail TryParse and
						// are skipped.
						if (int.TryParse (coffeeP [otherCs].ToString (), out favOC) && favOC != -1) {
							otherFavC.Add (favOC);
						}
					}

					// These columns must hold plain integers; int.Parse throws on anything else,
					// stopping the load.
					int itemPref = int.Parse (_GetStringInRow (6, str [i]));
					int maxVisit = int.Parse (_GetStringInRow (7, str [i]));
					int stayDuration = int.Parse (_GetStringInRow (8, str [i]));
					int collectibles = int.Parse (_GetStringInRow (9, str [i]));
					int powerLevel = int.Parse (_GetStringInRow (10, str [i]));

					m_characterTable [i] = new Character (
						                       i, type, name, desc,
						                       height,
						                       favC, otherFavC, itemPref,
						                       maxVisit,
						                       stayDuration,
						                       collectibles,
						                       powerLevel
					                       );
				}
			}
		}

		string[] strNick = null;
		if (m_database != null) {
			strNick = m_database.CharacterNickNamesData;
		}
		if (strNick != null) {
			// Nickname rows are matched to characters by position, so row i names character i, and
			// there must be no more nickname rows than characters.
			for (int i = 0; i < strNick.Length; i++) {
				// Column 1 is not read here; columns 2 to 5 become the four names CharacterName
				// chooses from.
				string specNick = _GetStringInRow (2, strNick[i]);
				string casaNick = _GetStringInRow (3, strNick[i]);
				string frankNick = _GetStringInRow (4, strNick[i]);
				string frannyNick = _GetStringInRow (5, strNick[i]);

				m_characterTable [i].CharacterNames = new string[]{ specNick, casaNick, frankNick, frannyNick };
			}
		}
	}

	/// <summary>
	/// Returns the colNum-th field, counted from 1, of a pipe-separated row. Each pass drops the
	/// text up to and including the next pipe; if no pipe is left, IndexOf gives -1 and the row
	/// stays whole. Example: for a|"b|c"|d, column 2 becomes "b|c"|d after one pass. It starts with
	/// a quote, so the text between that quote and the last quote, b|c, is returned.
	/// </summary>
	private string _GetStringInRow(int colNum, string row) {
		for (int i = 1; i < colNum; i++) {
			row = row.Substring(row.IndexOf('|') + 1);
		}

		if (row.Length > 0 && row[0] == '"') {
			row = row.Substring(1, row.LastIndexOf('"') - 1);
			return row;
		}

		// An unquoted field ends at the next pipe, or runs to the end of the row for the last
		// column.
		if (row.IndexOf('|') >= 0) {
			row = row.Substring(0, row.IndexOf('|'));
		}
		return row;
	}

	/// <summary>
	/// Extracts a field the same way as _GetStringInRow, but uses commas as the separator.
	/// </summary>
	private string _GetStringInRowOTHER(int colNum, string row) {
		for (int i = 1; i < colNum; i++) {
			row = row.Substring(row.IndexOf(',') + 1);
		}

		if (row.Length > 0 && row[0] == '"') {
			row = row.Substring(1, row.LastIndexOf('"') - 1);
			return row;
		}
		
		if (row.IndexOf(',') >= 0) {
			row = row.Substring(0, row.IndexOf(','));
		}
		return row;
	}
}
