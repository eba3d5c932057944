/*
 * Simulates a cafe of twelve item areas split into two sides, each side served by one of two
 * equipped coffees, and catches up on guest visits that happened while the game was closed.
 * Initialize loads coffees, items and item preferences from the game database. It then restores
 * equipped coffees, placed items, seated guests and the sales log from DataManager, and filters
 * the CharacterManager shortlists by coffee and then by item before running the visit simulation.
 * The simulation moves guests through waiting, inside and left states in five-minute intervals,
 * writes each departure to the sales log as coins or gems, and saves areas, character states and
 * the log. CollectSales pays out and clears that log, while SetItemInArea, RemoveItemInArea and
 * SetCoffee change the layout or coffee and save it at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Cafe
{
	/// <summary>
	/// Number of areas. Indices 0 to 4 and 10 form side A, and 5 to 9 and 11 form side B; 10 and 11
	/// are the only places a size-2 item may go.
	/// </summary>
	public const int AREA_COUNT = 12;

	private string m_cafeName = "Cafe Ikemen";

	// Record of Sales
	private List<Area> m_salesList = new List<Area>();

	/// <summary>
	/// Built in row order from the coffee data, so a coffee's index is its row position; stays null
	/// if the database gives no coffee data.
	/// </summary>
	private List<Coffee> m_coffeeList;

	// 2 Coffees Served at a Time
	private Coffee[] m_coffeeSet;

	private int m_cafeTheme;

	/// <summary>
	/// One Area per index 0 to 11, built by _LoadAreaComponents; each holds at most one item and
	/// the index of the guest using it, or -1 when free.
	/// </summary>
	private Area[] m_areaArray;

	/// <summary>
	/// Built in row order from the item data; preference rows and saved areas look items up by
	/// their position in this list.
	/// </summary>
	private List<Item> m_itemList;

	/// <summary>
	/// Items placed on side A and side B, rebuilt by _ProcessItemComparison with a null entry for
	/// each empty area, and read by _CalculateChanceToChange for the favourite-item bonus.
	/// </summary>
	private List<Item> m_itemsInA = new List<Item>();
	private List<Item> m_itemsInB = new List<Item>();

	/// <summary>
	/// Items placed in any area; _LoadAreaComponents appends to it, and SetItemInArea and
	/// RemoveItemInArea rebuild it from m_areaArray.
	/// </summary>
	private List<Item> m_itemsInCafe;

	// To Get Anothe Data From DB
	private GameDatabase m_database;

	/// <summary>
	/// Creates an empty cafe; apart from the sales log and the two side item lists, every list and
	/// array stays null until Initialize runs.
	/// </summary>
	public Cafe ()
	{

	}

	/// <summary>
	/// Gets the cafe name.
	/// </summary>
	public string CafeName {
		get {
			return m_cafeName;
		}
	}

	/// <summary>
	/// Slot 0 serves side A and slot 1 serves side B; null until Initialize.
	/// </summary>
	public Coffee[] CoffeeSet {
		get {
			return m_coffeeSet;
		}
	}

	public Area[] CurrentAreaArray {
		get {
			return m_areaArray;
		}
	}

	/// <summary>
	/// Sales records from departures that have not yet been paid out by CollectSales.
	/// </summary>
	public List<Area> SalesListArea {
		get {
			return m_salesList;
		}
	}

	public List<Coffee> CoffeeList {
		get {
			return m_coffeeList;
		}
	}

	public List<Item> ItemList {
		get {
			return m_itemList;
		}
	}

	public List<Item> ItemsInCafe {
		get {
			return m_itemsInCafe;
		}
	}

	/// <summary>
	/// Gets or sets the cafe theme.
	/// </summary>
	public int CafeTheme {
		get {
			return m_cafeTheme;
		}
		set {
			m_cafeTheme = value;
		}
	}

	/// <summary>
	/// Is the cafe expanded?
	/// </summary>
	public bool IsCafeExpanded {
		// Stored in DataManager rather than on this object; without a DataManager the getter
		// returns false and the setter does nothing. Only when this is true does
		// _ProcessCoffeeComparison fill shortlist B.
		get {
			if (DataManager.Instance != null) {
				return (bool)DataManager.Instance.Get (DataManager.DataID.HasUpgradedCafe);
			}
			return false;
		}

		set {
			if (DataManager.Instance != null) {
				DataManager.Instance.Save (DataManager.DataID.HasUpgradedCafe, value);
			}
		}
	}

	/// <summary>
	/// Must run before the other members are used, since it creates the coffee set, area array and
	/// item lists that they read.
	/// </summary>
	public void Initialize ()
	{
		this._InitializeCafe ();
	}

	/// <summary>
	/// Initializes the cafe.
	/// </summary>
	private void _InitializeCafe ()
	{
		// One coffee slot per side. The loaders run first because the preferences index into
		// m_itemList and the areas below index into both lists, so items must load before
		// preferences.
		m_coffeeSet = new Coffee[2];
		this._LoadCoffeeFromDB ();
		this._LoadItemsFromDB ();
		this._LoadItemPreferenceFromDB ();

		// _LoadAreaComponents appends placed items to this list, so it has to exist before that
		// call.
		if (m_itemsInCafe == null) {
			m_itemsInCafe = new List<Item> ();
		}

		// Check the index from DataManager
		m_coffeeSet [0] = DataManager.Instance.GetEquippedCoffees () [0];
		m_coffeeSet [1] = DataManager.Instance.GetEquippedCoffees () [1];

		// Get the amount from main cafe
		foreach (Coffee coffee in GameManager.Instance.GetCafe.CoffeeList) {
			// Loads the counts on the coffees of the cafe held by GameManager rather than directly
			// on m_coffeeList.
			coffee.LoadCount ();
		}

		// Load and set stock
		if (m_coffeeSet [0] != null)
			m_coffeeSet [0].CurrentVolume = DataManager.Instance.GetCoffeeVolume (0);

		// When slot 1 is empty, the first coffee in the list fills it with zero volume, so side B
		// has a coffee index to compare against, but its visitors cannot enter until it is
		// restocked, since entering needs volume above 0.
		if (m_coffeeSet [1] != null)
			m_coffeeSet [1].CurrentVolume = DataManager.Instance.GetCoffeeVolume (1);
		else {
			m_coffeeSet [1] = m_coffeeList [0];
			m_coffeeSet [1].CurrentVolume = 0f;
		}

		// Load Save
		this._LoadAreaComponents ();

		// Cehck if the site cafe is open
		if (m_salesList != null) {
			// Copy Log
			foreach (Area area in DataManager.Instance.LoadAreaLog ()) {
				// Log entries saved in earlier sessions are kept, and new departures from the
				// simulation are appended after them.
				m_salesList.Add (area);
			}
		}

		// Order matters: the coffee comparison fills the shortlists, the item comparison prunes
		// them and rebuilds m_itemsInA and m_itemsInB, and only then does the simulation read
		// both.
		this._ProcessCoffeeComparison ();
		this._ProcessItemComparison ();

		this._ProcessCharacterChance ();

	}

	/// <summary>
	/// Loads the area components.
	/// </summary>
	private void _LoadAreaComponents ()
	{
		// Every area starts empty with no item; saved state from DataManager.GetArea is then
		// copied over by matching index.
		m_areaArray = new Area[AREA_COUNT];

		for (int i = 0; i < m_areaArray.Length; i++) {
			m_areaArray [i] = new Area (i, GameDatabase.GetAreaName (i), null);
		}

		for (int i = 0; i < m_areaArray.Length; i++) {
			int itemIndex = -1;

			// Load individual for checking
			if (DataManager.Instance.GetArea () [i].ItemInArea != null) {
				// Guest and item are restored only for saved areas that had an item. The guest's
				// AreaIndex is set as well, using the saved character index as a position in
				// CharacterList.
				m_areaArray [i].CharacterIndexInArea = DataManager.Instance.GetArea () [i].CharacterIndexInArea;

				if (m_areaArray [i].CharacterIndexInArea > -1) {
					int areaIndex = i;
					CharacterManager.Instance.CharacterList [m_areaArray [i].CharacterIndexInArea].AreaIndex = i;
				}

				// The saved item is matched by its ItemIndex to that position in m_itemList, so
				// the area holds the shared Item object; for example, saved ItemIndex 7 gives
				// m_itemList[7].
				itemIndex = DataManager.Instance.GetArea () [i].ItemInArea.ItemIndex;
			}

			if (itemIndex >= 0) {
				m_areaArray [i].ItemInArea = m_itemList [itemIndex];
			}

			if (m_areaArray [i].ItemInArea != null) {
				m_itemsInCafe.Add (m_areaArray [i].ItemInArea);
			}
		}
	}

	/// <summary>
	/// Processs comparison of character beverage preferences
	/// </summary>
	private void _ProcessCoffeeComparison ()
	{
		// A guest joins shortlist A when coffee slot 0 matches their main preference or any entry
		// of OtherCoffeePreference; shortlist B is filled the same way from slot 1 only when the
		// cafe is expanded. Existing shortlist entries are not cleared here.
		foreach (Character person in CharacterManager.Instance.CharacterList) {
			bool isInList = false;
			for (int i = 0; i < person.OtherCoffeePreference.Count; i++) {
				if (person.OtherCoffeePreference [i] == m_coffeeSet [0].CoffeeIndex) {
					isInList = true;
				}
			}

			if (isInList || person.CoffeePreference == m_coffeeSet [0].CoffeeIndex) {
				CharacterManager.Instance.CharacterShortListA.Add (person);
			}

			if (this.IsCafeExpanded) {
				isInList = false;
				for (int i = 0; i < person.OtherCoffeePreference.Count; i++) {
					if (person.OtherCoffeePreference [i] == m_coffeeSet [1].CoffeeIndex) {
						isInList = true;
					}
				}

				if (isInList || person.CoffeePreference == m_coffeeSet [1].CoffeeIndex) {
					CharacterManager.Instance.CharacterShortListB.Add (person);
				}
			}
		}

		this.DebugLogEditor ("Coffee Filter A: " + CharacterManager.Instance.CharacterShortListA.Count);
		this.DebugLogEditor ("Coffee Filter B: " + CharacterManager.Instance.CharacterShortListB.Count);
	}

	/// <summary>
	/// Processes the comparison of item, whether it is available in the cafe.
	/// </summary>
	private void _ProcessItemComparison ()
	{
		// Make sure the character manager is not null
		if (CharacterManager.Instance == null) {
			return;
		}

		// Side A takes areas 0 to 4 and 10 and side B takes the rest, with empty areas adding a
		// null entry.
		m_itemsInA = new List<Item> ();
		m_itemsInB = new List<Item> ();

		// List all the items in A and B
		foreach (Area area in m_areaArray) {
			if (area.AreaIndex < 5 || area.AreaIndex == 10) {
				m_itemsInA.Add (area.ItemInArea);
			} else {
				m_itemsInB.Add (area.ItemInArea);
			}
		}

		// In A
		foreach (Character person in CharacterManager.Instance.CharacterShortListA.ToList()) {
			if (person == null) {
				Debug.LogError ("Missing Person!");
			}
			bool isInList = false;

			if (person.ItemPreferences == null) {
				return;
			}

			foreach (Item item in person.ItemPreferences) {
				if (m_itemsInA.Contains (item)) {
					isInList = true;
					break;
				}
			}
			if (!isInList) {
				CharacterManager.Instance.CharacterShortListA.Remove (person);
			}
		}


		// In B
		foreach (Character person in CharacterManager.Instance.CharacterShortListB.ToList()) {
			if (person == null) {
				Debug.LogError ("Missing Person!");
			}
			bool isInList = false;

			if (person.ItemPreferences == null) {
				return;
			}

			foreach (Item item in person.ItemPreferences) {
				if (m_itemsInB.Contains (item)) {
					isInList = true;
					break;
				}
			}
			if (!isInList) {
				CharacterManager.Instance.CharacterShortListB.Remove (person);
			}
		}

		this.DebugLogEditor ("Item Filter A: " + CharacterManager.Instance.CharacterShortListA.Count);
		this.DebugLogEditor ("Item Filter B: " + CharacterManager.Instance.CharacterShortListB.Count);
	}

	/// <summary>
	/// Checks if the character contains item according to his/her preferences
	/// </summary>
	/// <returns><c>true</c>, if check was favorited, <c>false</c> otherwise.</returns>
	/// <param name="person">Person.</param>
	/// <param name="itemList">Item list.</param>
	private bool _FavoriteItemCheck (Character person, List<Item> itemList)
	{
		// Null entries from empty areas are skipped; returns true as soon as an item's ItemIndex
		// equals the guest's FavoriteItemIndex.
		foreach (Item item in itemList) {
			if (item != null && item.ItemIndex == person.FavoriteItemIndex) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Checks if the character contains a coffee to his/her preferences
	/// </summary>
	/// <returns><c>true</c>, if check was favorited, <c>false</c> otherwise.</returns>
	/// <param name="person">Person.</param>
	/// <param name="coffee">Coffee.</param>
	private bool _FavoriteCoffeeCheck (Character person, Coffee coffee)
	{
		// Only the main preference counts here, not OtherCoffeePreference.
		if (person.CoffeePreference == coffee.CoffeeIndex)
			return true;

		return false;
	}

	/// <summary>
	/// Calculates the chance the character will change its current state.
	/// </summary>
	/// <returns>The chance to change.</returns>
	/// <param name="person">Person.</param>
	private float _CalculateChanceToChange (Character person, bool isSideA)
	{
		// For a waiting guest the chance starts at PowerLevel × 0.002, then is multiplied by 1.5
		// if their favourite item is on that side and by 1.2 if that side's coffee is their main
		// preference; PowerLevel 100 gives 0.2, or 0.36 with both bonuses. For Inside and Left the
		// result is 1 once TimeFramesElapsed reaches StayDurationMinutes × 0.2 and 0 before; a
		// 60-minute stay gives 12 five-minute intervals.
		switch (person.CurrentState) {
		case Character.State.ToVisit:
			float visitChance = person.PowerLevel * 0.002f;
			if (isSideA) {
				if (this._FavoriteItemCheck (person, m_itemsInA)) {
					visitChance *= 1.5f;
				}
				if (this._FavoriteCoffeeCheck (person, m_coffeeSet [0])) {
					visitChance *= 1.2f;
				}
			} else {
				if (this._FavoriteItemCheck (person, m_itemsInB)) {
					visitChance *= 1.5f;
				}
				if (this._FavoriteCoffeeCheck (person, m_coffeeSet [1])) {
					visitChance *= 1.2f;
				}
			}

			// Character 15 will not come without internet
			if (person.CharacterIndex == 15) {
				if (!GameParam.IsInternetAvailable) {
					this.DebugLogEditor ("NO WIFI");
					return 0f;
				} else {
					// Online, the chance is 1, so with coffee in stock this guest always joins the
					// visit queue.
					return 1f;
				}
			} else {
				return visitChance;
			}
		case Character.State.Inside:
			if (person.TimeFramesElapsed >= person.StayDurationMinutes * 0.2f) {
				return 1f;
			} else {
				return 0f;
			}
		case Character.State.Left:
			if (person.TimeFramesElapsed >= person.StayDurationMinutes * 0.2f) {
				return 1f;
			} else {
				return 0f;
			}
		}

		// States not handled above give a chance of 0.
		return 0f;
	}

	/// <summary>
	/// Processes the character chance to change state
	/// </summary>
	private void _ProcessCharacterChance ()
	{
		// When DataManager reports negative time, nothing is simulated or saved.
		if (DataManager.Instance != null) {
			if (DataManager.Instance.IsTimeNegative ()) {
				Debug.Log ("not computing time negative");
				return;
			}
		}
		DateTime now = DateTime.Now;
		DateTime recordedTime = DataManager.Instance.GetRecordedTime ();
		// zeroTime works out to recordedTime, so timeThen is 0 and timeNow is the whole minutes
		// since the recorded time. The random seed is the seconds elapsed since then, so the same
		// elapsed seconds give the same random sequence.
		DateTime zeroTime = now.Subtract (now.Subtract (recordedTime));
		UnityEngine.Random.seed = (int)(now.Subtract (zeroTime)).TotalSeconds;

		int timeNow = (int)(now.Subtract (zeroTime)).TotalMinutes;
		int timeThen = (int)recordedTime.Subtract (zeroTime).TotalMinutes;

		// Each loop iteration covers five minutes. For example, 23 minutes gives intervalNow 4 and
		// intervalThen 0, so 4 iterations run; 300 minutes gives 60, which is clamped to 50.
		int intervalNow = Mathf.FloorToInt (timeNow / 5f);
		int intervalThen = Mathf.FloorToInt (timeThen / 5f);

		DebugLogEditor (intervalNow);
		DebugLogEditor (intervalThen);

		int forLoopIterations = Mathf.Clamp(Mathf.Abs (intervalThen - intervalNow), 0, 50);

		// for Dev
		if (DataManager.Instance != null && DataManager.Instance.Get (DataManager.DataID.PlayerName).ToString () == GameParam.PLAYER_NAME_FOR_DEV) {
			forLoopIterations = 0;
		}

		// charactersWhoCame and itemsInsideCafe are paired by position, so entry k is a guest
		// seated during this run and the item they took. Both persist across iterations, and a
		// pair is removed together when that guest leaves.
		List<Character> charactersWhoCame = new List<Character> ();
		List<Item> itemsInsideCafe = new List<Item> ();

		List<Character> peopleFromShortListA = new List<Character> (); // not yet chosen
		List<Character> peopleFromShortListB = new List<Character> (); // not yet chosen
		// Free items per side at the start, meaning areas with an item and no guest. Items stay in
		// these lists after being taken; only itemsInsideCafe marks them as taken.
		List<Item> unoccupiedItemsA = new List<Item> ();
		List<Item> unoccupiedItemsB = new List<Item> ();

		for (int i = 0; i < m_areaArray.Length; i++) {
			if (m_areaArray [i].ItemInArea != null && m_areaArray [i].CharacterIndexInArea == -1) {
				if (i < 5 || i == 10) {
					unoccupiedItemsA.Add (m_areaArray [i].ItemInArea);
				} else {
					unoccupiedItemsB.Add (m_areaArray [i].ItemInArea);
				}
			}
		}

		List<Character> charactersLeftA = new List<Character> ();
		List<Character> charactersToVisitA = new List<Character> ();
		float randNum = 0f;

		// Each iteration advances side A guests, settles side A departures and seats side A
		// visitors, then does the same for side B. It then places newly seated guests in their
		// areas, draws 50 volume from each coffee, and stops early once no coffee is left and no
		// one is inside.
		for (int i = 0; i < forLoopIterations; i++) {
			charactersLeftA = new List<Character> ();
			charactersToVisitA = new List<Character> ();
			int pplInside = 0;

			foreach (Character person in CharacterManager.Instance.CharacterShortListA) {
				DebugLogEditor (person.CharacterName + " :::::: " + person.CurrentState);
				switch (person.CurrentState) {
				case Character.State.ToVisit:
					// randNum is an integer from 0 to 99 divided by 100, so it lies between 0.00
					// and 0.99; a chance of 1 always passes and 0 never does. A winner joins the
					// queue only while coffee slot 0 has volume, and otherwise their wait count
					// grows.
					randNum = UnityEngine.Random.Range (0, 100) / 100f;

					if (randNum < this._CalculateChanceToChange (person, true) && m_coffeeSet [0].CurrentVolume > 0f) {
						DebugLogEditor (person.CharacterName + " CHANGE TO TOVISIT");

						person.TimeFramesElapsed = 0;

						charactersToVisitA.Add (person);
					} else {
						person.TimeFramesElapsed += 1;

					}
					break;
				case Character.State.Inside:
					// An inside guest whose stay threshold is reached always leaves, since the
					// chance is then 1, and is settled below; otherwise their time grows by one
					// interval.
					pplInside++;
					randNum = UnityEngine.Random.Range (0, 100) / 100f;
					if (randNum < this._CalculateChanceToChange (person, true)) {
						person.CurrentState = Character.State.Left;
						DebugLogEditor (person.CharacterName + "CHANGE TO INSIDE");
						charactersLeftA.Add (person);
					} else {
						person.TimeFramesElapsed += 1;
					}
					break;
				case Character.State.Left:
					// A guest who left turns back to waiting once the same threshold is reached,
					// and their count starts over.
					randNum = UnityEngine.Random.Range (0, 100) / 100f;
					if (randNum < this._CalculateChanceToChange (person, true)) {
						person.CurrentState = Character.State.ToVisit;
						DebugLogEditor (person.CharacterName + "CHANGE TO LEFT");
						person.TimeFramesElapsed = 0;
					} else {
						person.TimeFramesElapsed += 1;
					}
					break;
				}
			}
			DebugLogEditor ("INSIDE A :" + pplInside);
			DebugLogEditor ("Characters Who Left A Count: " + charactersLeftA.Count + " at loop: " + i);
			foreach (Character personLeft in charactersLeftA) {
				//processs who left for char.log increase
				DebugLogEditor ("LEAVER from A: " + personLeft.CharacterName);
				// Each departure becomes a new Area record for the sales log, holding the guest
				// index, the item and the earnings; it is separate from the entries of
				// m_areaArray.
				Area area = new Area ();
				area.CharacterIndexInArea = personLeft.CharacterIndex;
				// A leaver with no area is skipped before payment, so they earn nothing, keep
				// their time count and stay Left.
				if (personLeft.AreaIndex == -1) {
					continue;
				}
				area.ItemInArea = m_areaArray [personLeft.AreaIndex].ItemInArea;

				bool paysInGems = false;
				// Guests with index 15 or higher pay in gems when rand is above 0.4, about 60% of
				// the time, and all others when rand is above 0.75, about 25%.
				float rand = UnityEngine.Random.Range (0f, 1f);

				if (personLeft.CharacterIndex >= 15) {
					if (rand > 0.4f) {
						paysInGems = true;
					}
				} else {
					if (rand > 0.75f) {
						paysInGems = true;
					}
				}

				if (!paysInGems) {
					area.CoinsInArea = 10 * personLeft.TimeFramesElapsed;
					// Coins depend on the intervals stayed, T: indices 15 to 19 pay 10T + 30,
					// indices 10 to 14 pay 5T + 25, and all others pay 5T + 15, replacing the 10T
					// set just above. For example, guest 3 staying 12 intervals earns 75 coins.
					switch (area.CharacterIndexInArea) {
					case 15:
					case 16:
					case 17:
					case 18:
					case 19:
						area.CoinsInArea = 10 * personLeft.TimeFramesElapsed + 30;
						break;
					case 10:
					case 11:
					case 12:
					case 13:
					case 14:
						area.CoinsInArea = 5 * personLeft.TimeFramesElapsed + 25;
						break;
					default:
						area.CoinsInArea = 5 * personLeft.TimeFramesElapsed + 15;
						break;
					}
				} else {
					// Integer Random.Range excludes its maximum, so gems come to 3 to 5, 2 to 4 or
					// 1 to 3 for the same index groups.
					switch (area.CharacterIndexInArea) {
					case 15:
					case 16:
					case 17:
					case 18:
					case 19:
						area.GemsInArea = UnityEngine.Random.Range (3, 6);
						break;
					case 10:
					case 11:
					case 12:
					case 13:
					case 14:
						area.GemsInArea = UnityEngine.Random.Range (2, 5);
						break;
					default:
						area.GemsInArea = UnityEngine.Random.Range (1, 4);
						break;

					}
				}

				personLeft.VisitedCafe ();

				m_salesList.Add (area);
				// Reset so the Left state counts its waiting time from zero.
				personLeft.TimeFramesElapsed = 0;

				m_areaArray [personLeft.AreaIndex].CharacterIndexInArea = -1;
				// The seat is free again: the guest and the item leave the lists of who sat
				// where, and the item is free on its side.
				int seat = charactersWhoCame.IndexOf (personLeft);
				if (seat > -1) {
					charactersWhoCame.RemoveAt (seat);
					itemsInsideCafe.RemoveAt (seat);
				}
				// The item goes back to the free list of the side its area belongs to, without
				// adding a duplicate.
				List<Item> freeItems = (personLeft.AreaIndex < 5 || personLeft.AreaIndex == 10) ? unoccupiedItemsA : unoccupiedItemsB;
				if (!freeItems.Contains (area.ItemInArea)) {
					freeItems.Add (area.ItemInArea);
				}
				// Cleared last, because the steps above still need the old area index.
				personLeft.AreaIndex = -1;
			}

			for (int j = 0; j < unoccupiedItemsA.Count; j++) {
				peopleFromShortListA = new List<Character> ();

				// Only guests who won their roll during this iteration compete for a seat.
				foreach (Character person in charactersToVisitA) {
					if (charactersWhoCame.Contains (person)) {
						continue;
					}
					// Each free item on this side is matched with queued visitors who like it, and
					// an item whose guest is still seated is skipped.
					if (person.ItemPreferences.Contains (unoccupiedItemsA [j]) && !itemsInsideCafe.Contains (unoccupiedItemsA [j])) {
						peopleFromShortListA.Add (person);
					}
				}

				Character chosenPerson = null;
				// Higher PowerLevel replaces the current pick, and a later candidate whose
				// favourite item is this item and whose main coffee is side A's also replaces it,
				// so the result depends on list order.
				foreach (Character person in peopleFromShortListA) {
					if (charactersWhoCame.Contains (person)) {
						continue;
					}
					if (chosenPerson == null) {
						chosenPerson = person;
					} else {
						if (chosenPerson.PowerLevel < person.PowerLevel) {
							DebugLogEditor ("BUSTED: " + chosenPerson.CharacterName);
							chosenPerson = person;
						}
						if (person.FavoriteItemIndex == unoccupiedItemsA [j].ItemIndex && person.CoffeePreference == m_coffeeSet [0].CoffeeIndex) {
							chosenPerson = person;
						}
					}
				}

				// The state check keeps a guest who has already moved on from being seated. The
				// item is claimed by adding it to itemsInsideCafe at the same position as the
				// guest.
				if (chosenPerson != null && !charactersWhoCame.Contains (chosenPerson) && chosenPerson.CurrentState == Character.State.ToVisit) {
					charactersWhoCame.Add (chosenPerson);
					itemsInsideCafe.Add (unoccupiedItemsA [j]);
					chosenPerson.CurrentState = Character.State.Inside;
				}
			}



			//B
			charactersToVisitA = new List<Character> ();
			// Side B reuses the side A list variables for its queue and its leavers.
			charactersLeftA = new List<Character> ();
			pplInside = 0;

			foreach (Character person in CharacterManager.Instance.CharacterShortListB) {
				// A guest on both shortlists moves through the A loop above. Only while waiting to
				// visit may they also try for a seat on this side.
				if (CharacterManager.Instance.CharacterShortListA.Contains (person) && person.CurrentState != Character.State.ToVisit) {
					continue;
				}
				switch (person.CurrentState) {
				case Character.State.ToVisit:
					randNum = UnityEngine.Random.Range (0, 100) / 100f;

					// Side B visitors can join the queue only while coffee slot 1 has volume.
					if (randNum < this._CalculateChanceToChange (person, false) && m_coffeeSet[1].CurrentVolume > 0f) {
						DebugLogEditor (person.CharacterName + " CHANGE TO TOVISIT");

						person.TimeFramesElapsed = 0;

						charactersToVisitA.Add (person);
					} else {
						person.TimeFramesElapsed += 1;
					}

					break;
				case Character.State.Inside:
					pplInside++;
					randNum = UnityEngine.Random.Range (0, 100) / 100f;
					if (randNum < this._CalculateChanceToChange (person, false)) {
						person.CurrentState = Character.State.Left;
						DebugLogEditor (person.CharacterName + "CHANGE TO INSIDE");
						charactersLeftA.Add (person);
					} else {
						person.TimeFramesElapsed += 1;
					}
					break;
				case Character.State.Left:
					randNum = UnityEngine.Random.Range (0, 100) / 100f;
					if (randNum < this._CalculateChanceToChange (person, false)) {
						person.CurrentState = Character.State.ToVisit;
						DebugLogEditor (person.CharacterName + "CHANGE TO LEFT");
						person.TimeFramesElapsed = 0;
					} else {
						person.TimeFramesElapsed += 1;
					}
					break;
				}
			}
			DebugLogEditor ("INSIDE B :" + pplInside);
			DebugLogEditor ("Characters Who Left B Count: " + charactersLeftA.Count + " at loop: " + i);
			// Side B departures are settled in the same way as those on side A, and the freed item
			// goes back by the side of its area.
			foreach (Character personLeft in charactersLeftA) {
				//processs who left for char.log increase
				DebugLogEditor ("LEAVER from B: " + personLeft.CharacterName);
				Area area = new Area ();
				area.CharacterIndexInArea = personLeft.CharacterIndex;
				if (personLeft.AreaIndex == -1) {
					continue;
				}
				area.ItemInArea = m_areaArray [personLeft.AreaIndex].ItemInArea;

				bool paysInGems = false;
				float rand = UnityEngine.Random.Range (0f, 1f);

				if (personLeft.CharacterIndex >= 15) {
					if (rand > 0.4f) {
						paysInGems = true;
					}
				} else {
					if (rand > 0.75f) {
						paysInGems = true;
					}
				}

				if (!paysInGems) {
					area.CoinsInArea = 10 * personLeft.TimeFramesElapsed;
					switch (area.CharacterIndexInArea) {
					case 15:
					case 16:
					case 17:
					case 18:
					case 19:
						area.CoinsInArea = 10 * personLeft.TimeFramesElapsed + 30;
						break;
					case 10:
					case 11:
					case 12:
					case 13:
					case 14:
						area.CoinsInArea = 5 * personLeft.TimeFramesElapsed + 25;
						break;
					default:
						area.CoinsInArea = 5 * personLeft.TimeFramesElapsed + 15;
						break;
					}
				} else {
					switch (area.CharacterIndexInArea) {
					case 15:
					case 16:
					case 17:
					case 18:
					case 19:
						area.GemsInArea = UnityEngine.Random.Range (3, 6);
						break;
					case 10:
					case 11:
					case 12:
					case 13:
					case 14:
						area.GemsInArea = UnityEngine.Random.Range (2, 5);
						break;
					default:
						area.GemsInArea = UnityEngine.Random.Range (1, 4);
						break;

					}
				}

				personLeft.VisitedCafe ();

				m_salesList.Add (area);

				personLeft.TimeFramesElapsed = 0;

				m_areaArray [personLeft.AreaIndex].CharacterIndexInArea = -1;
				// The seat is free again: the guest and the item leave the lists of who sat
				// where, and the item is free on its side.
				int seat = charactersWhoCame.IndexOf (personLeft);
				if (seat > -1) {
					charactersWhoCame.RemoveAt (seat);
					itemsInsideCafe.RemoveAt (seat);
				}
				List<Item> freeItems = (personLeft.AreaIndex < 5 || personLeft.AreaIndex == 10) ? unoccupiedItemsA : unoccupiedItemsB;
				if (!freeItems.Contains (area.ItemInArea)) {
					freeItems.Add (area.ItemInArea);
				}
				personLeft.AreaIndex = -1;
			}

			// Seats side B items from the side B queue, with coffee slot 1 used for the favourite
			// rule.
			for (int j = 0; j < unoccupiedItemsB.Count; j++) {
				peopleFromShortListB = new List<Character> ();

				foreach (Character person in charactersToVisitA) {
					if (charactersWhoCame.Contains (person)) {
						continue;
					}
					if (person.ItemPreferences.Contains (unoccupiedItemsB [j]) && !itemsInsideCafe.Contains (unoccupiedItemsB [j])) {
						peopleFromShortListB.Add (person);
					}
				}

				Character chosenPerson = null;
				foreach (Character person in peopleFromShortListB) {
					if (charactersWhoCame.Contains (person)) {
						continue;
					}
					if (chosenPerson == null) {
						chosenPerson = person;
					} else {
						if (chosenPerson.PowerLevel < person.PowerLevel) {
							DebugLogEditor ("BUSTED: " + chosenPerson.CharacterName);
							chosenPerson = person;
						}
						if (person.FavoriteItemIndex == unoccupiedItemsB [j].ItemIndex && person.CoffeePreference == m_coffeeSet [1].CoffeeIndex) {
							chosenPerson = person;
						}
					}
				}

				if (chosenPerson != null && !charactersWhoCame.Contains (chosenPerson) && chosenPerson.CurrentState == Character.State.ToVisit) {
					charactersWhoCame.Add (chosenPerson);
					itemsInsideCafe.Add (unoccupiedItemsB [j]);
					chosenPerson.CurrentState = Character.State.Inside;
				}
			}


			for (int areaIndex = 0; areaIndex < m_areaArray.Length; areaIndex++) {
				// This relies on the paired indices of itemsInsideCafe and charactersWhoCame. The
				// same Item object placed in two areas would seat the same guest twice. Only a guest
				// new to the seat is seated and counted.
				for (int seat = 0; seat < itemsInsideCafe.Count; seat++) {
					if (m_areaArray [areaIndex].ItemInArea == itemsInsideCafe [seat] && m_areaArray [areaIndex].CharacterIndexInArea != charactersWhoCame [seat].CharacterIndex) {
						// The use count grows only when a guest takes a new seat, not for every
						// interval they stay.
						DataManager.Instance.IncrementItemUseCount (charactersWhoCame [seat].CharacterIndex, itemsInsideCafe [seat].ItemIndex);
						m_areaArray [areaIndex].CharacterIndexInArea = charactersWhoCame [seat].CharacterIndex;
						charactersWhoCame [seat].AreaIndex = areaIndex;
					}
				}
			}

			// Each interval draws 50 volume from both coffees, and the flag becomes true if any
			// coffee still has volume; for example, 200 volume lasts four intervals.
			bool isCafeFullyInStock = false;
			for (int index = 0; index < m_coffeeSet.Length; index++) {
				if (m_coffeeSet [index] != null) {
					m_coffeeSet [index].SubVolume (50f);
					if (m_coffeeSet [index].CurrentVolume > 0f) {
						isCafeFullyInStock = true;
					}
				}
			}

			// If no coffee is left and no one is inside, stop

			bool isSomeoneInCafe = false;

			// Checks all characters, not only the shortlisted ones.
			for (int index = 0; index < CharacterManager.Instance.CharacterList.Count; index++) {
				if (CharacterManager.Instance.CharacterList [index].CurrentState == Character.State.Inside) {
					isSomeoneInCafe = true;
					break;
				}
			}

			if (!isCafeFullyInStock && !isSomeoneInCafe) {
				break;
			}
		}

		// for Dev
		if (DataManager.Instance != null && DataManager.Instance.Get (DataManager.DataID.PlayerName).ToString () == GameParam.PLAYER_NAME_FOR_DEV) {
			// For the dev player the log is emptied and the first character is placed in every
			// area holding an item, so that character ends up with the last such area as their
			// AreaIndex.
			m_salesList = new List<Area> ();
			for (int areaIndex = 0; areaIndex < m_areaArray.Length; areaIndex++) {
				if(m_areaArray[areaIndex].ItemInArea != null)
				{
				Character firstCharacter = CharacterManager.Instance.CharacterList [0];
				m_areaArray [areaIndex].CharacterIndexInArea = firstCharacter.CharacterIndex;
				firstCharacter.AreaIndex = areaIndex;
				firstCharacter.CurrentState = Character.State.Inside;
				firstCharacter.TimeFramesElapsed = 0;
				DataManager.Instance.IncrementItemUseCount (firstCharacter.CharacterIndex, m_areaArray [areaIndex].ItemInArea.ItemIndex);
				}
			}
		}

		// Saves earlier log entries together with the departures from this run.
		DataManager.Instance.SaveAreaLog (m_salesList);

		foreach (Character person in CharacterManager.Instance.CharacterList) {
			DataManager.Instance.SetCharacterState (person.CharacterIndex, person.CurrentState);
			DataManager.Instance.SetCharacterInterval (person.CharacterIndex, person.TimeFramesElapsed);
		}

		foreach (Area area in m_areaArray) {
			// An area keeps its guest only while that guest is Inside; the others are cleared
			// before the areas are saved.
			if (area.CharacterIndexInArea != -1 && CharacterManager.Instance.GetCharacterFromIndex (area.CharacterIndexInArea).CurrentState != Character.State.Inside) {
				area.CharacterIndexInArea = -1;
			}
		}

		DataManager.Instance.SaveArea (m_areaArray);

		foreach (Area area in m_areaArray) {
			DebugLogEditor (area.AreaIndex + " : " + area.CharacterIndexInArea);
		}

		this.DebugLogEditor ("PEOPLE INSIDE INTERVALS");
		foreach (Character person in CharacterManager.Instance.CharacterList) {
			if (person.CurrentState == Character.State.Inside) {
				this.DebugLogEditor (person.CharacterIndex + " - " + person.CharacterName + " " + person.TimeFramesElapsed);
			}
		}
	}



	/// <summary>
	/// Collects the sales.
	/// </summary>
	public void CollectSales ()
	{
		// Each record adds its coins and gems, and zero amounts are skipped by AddCoins and
		// AddGems. The log is then replaced with an empty list and saved, so each record is paid
		// only once.
		if (m_salesList == null) {
			DebugLogEditor ("No Sales");
			return;
		}

		foreach (Area area in m_salesList) {
			if (area != null) {
				this.AddCoins (area.CoinsInArea);
				this.AddGems (area.GemsInArea);
			}
		}

		m_salesList = new List<Area> ();
		DataManager.Instance.SaveAreaLog (m_salesList);
	}

	/// <summary>
	/// Determines whether this instance is character in cafe the specified index.
	/// </summary>
	/// <returns><c>true</c> if this instance is character in cafe the specified index; otherwise, <c>false</c>.</returns>
	/// <param name="index">Index.</param>
	public bool IsCharacterInCafe (int index)
	{
		// Passing -1 matches any area that has no guest.
		foreach (Area area in m_areaArray) {
			if (area.CharacterIndexInArea == index) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds the coins.
	/// </summary>
	/// <param name="coins">Coins.</param>
	public void AddCoins (int coins)
	{
		// Amounts of zero or less, or a missing DataManager, are ignored; SubCoins, AddGems and
		// SubGems follow the same rule.
		if (coins > 0 && DataManager.Instance != null) {
			DataManager.Instance.IncreaseCoins (coins);
		}
	}

	/// <summary>
	/// Subs the coins.
	/// </summary>
	/// <param name="coins">Coins.</param>
	public void SubCoins (int coins)
	{
		if (coins > 0 && DataManager.Instance != null) {
			DataManager.Instance.DecreaseCoins (coins);
		}
	}

	/// <summary>
	/// Adds the gems.
	/// </summary>
	/// <param name="gems">Gems.</param>
	public void AddGems (int gems)
	{
		if (gems > 0 && DataManager.Instance != null) {
			DataManager.Instance.IncreaseGems (gems);
		}
	}

	/// <summary>
	/// Subs the gems.
	/// </summary>
	/// <param name="gems">Gems.</param>
	public void SubGems (int gems)
	{
		if (gems > 0 && DataManager.Instance != null) {
			DataManager.Instance.DecreaseGems (gems);
		}
	}

	/// <summary>
	/// Sets the coffee.
	/// </summary>
	/// <param name="coffee">Coffee.</param>
	/// <param name="index">Index.</param>
	public void SetCoffee (Coffee coffee, int index)
	{
		// Index must be 0 or 1. The coffee is refilled to FullVolume, the indices of both slots
		// are saved, and then its volume is saved.
		if (coffee == null)
			return;

		m_coffeeSet [index] = coffee;
		m_coffeeSet [index].CurrentVolume = m_coffeeSet [index].FullVolume;

		if (DataManager.Instance != null)
			DataManager.Instance.SaveEquippedCoffeeIndex (m_coffeeSet [0], m_coffeeSet [1]);

		m_coffeeSet [index].SaveVolume ();
	}

	/// <summary>
	/// Sets the name of the cafe.
	/// </summary>
	/// <param name="newName">New name.</param>
	public void RenameCafe (string newName)
	{
		// Only the in-memory field changes; empty or unchanged names are ignored.
		if (newName == string.Empty || newName == m_cafeName) {
			return;
		}

		m_cafeName = newName;
	}

	/// <summary>
	/// Removes the item in area.
	/// </summary>
	/// <param name="item">Item.</param>
	public void RemoveItemInArea (Item item)
	{
		if (item == null) {
			return;
		}

		// Only the first area holding this exact Item object is cleared. A guest seated there is
		// logged with 1 to 10 coins, since the upper bound 11 is excluded, then marked Left with a
		// zero count and persisted; the character index is used as a position in CharacterList.
		foreach (Area area in m_areaArray) {
			if (area != null && area.ItemInArea == item) {
				if (area.CharacterIndexInArea > -1) {

					Area areas = new Area ();
					areas.ItemInArea = area.ItemInArea;
					areas.CharacterIndexInArea = area.CharacterIndexInArea;
					areas.CoinsInArea = UnityEngine.Random.Range (1, 11);
					m_salesList.Add (areas);

					CharacterManager.Instance.CharacterList [area.CharacterIndexInArea].CurrentState = Character.State.Left;
					CharacterManager.Instance.CharacterList [area.CharacterIndexInArea].TimeFramesElapsed = 0;
					CharacterManager.Instance.CharacterList [area.CharacterIndexInArea].VisitedCafe ();

					DataManager.Instance.SetCharacterState (area.CharacterIndexInArea, Character.State.Left);
					DataManager.Instance.SetCharacterInterval (area.CharacterIndexInArea, 0);
				}
				area.ItemInArea = null;
				area.CharacterIndexInArea = -1;
				break;
			}
		}

		DataManager.Instance.SaveAreaLog (m_salesList); // side effect

		m_itemsInCafe = new List<Item> ();
		for (int i = 0; i < m_areaArray.Length; i++) {
			if (m_areaArray [i].ItemInArea != null) {
				m_itemsInCafe.Add (m_areaArray [i].ItemInArea);
			}
		}

		DataManager.Instance.SaveArea (m_areaArray);
	}

	/// <summary>
	/// Sets the item in area.
	/// </summary>
	/// <param name="areaIndex">Area index.</param>
	/// <param name="item">Item.</param>
	public void SetItemInArea (int areaIndex, Item item)
	{
		// areaIndex must not be negative. Indices past the array, a null area and a null item are
		// all ignored.
		if (areaIndex >= m_areaArray.Length) {
			return;
		}

		if (m_areaArray [areaIndex] == null) {
			return;
		}

		if (item == null) {
			return;
		}

		// Size-2 items go only in area 10 or 11. Placing into 10 first removes the items in areas
		// 3 and 4, and placing into 11 removes those in 8 and 9.
		if (item.ItemSize == 2 && areaIndex != 10 && areaIndex != 11) {
			DebugLogEditor ("Wrong Index");
			return;
		}
		if (areaIndex == 10) {
			if (m_areaArray [3].ItemInArea != null) {
				this.RemoveItemInArea (m_areaArray [3].ItemInArea);
			}
			if (m_areaArray [4].ItemInArea != null) {
				this.RemoveItemInArea (m_areaArray [4].ItemInArea);
			}
		}
		if (areaIndex == 11) {
			if (m_areaArray [8].ItemInArea != null) {
				this.RemoveItemInArea (m_areaArray [8].ItemInArea);
			}
			if (m_areaArray [9].ItemInArea != null) {
				this.RemoveItemInArea (m_areaArray [9].ItemInArea);
			}
		}

		// The item it replaces is removed first, so a guest seated there is sent away and logged.
		if (m_areaArray [areaIndex].ItemInArea != null) {
			this.RemoveItemInArea (m_areaArray [areaIndex].ItemInArea);
		}

		m_areaArray [areaIndex].ItemInArea = item;

		// The new item always starts with no guest.
		m_areaArray [areaIndex].CharacterIndexInArea = -1;

		m_itemsInCafe = new List<Item> ();
		for (int i = 0; i < m_areaArray.Length; i++) {
			if (m_areaArray [i].ItemInArea != null) {
				m_itemsInCafe.Add (m_areaArray [i].ItemInArea);
			}
		}

		DataManager.Instance.SaveArea (m_areaArray);
	}

	/// <summary>
	/// Loads the coffee from csv.
	/// </summary>
	private void _LoadCoffeeFromDB ()
	{
		// Without a database or coffee data, m_coffeeList stays null.
		string[] recipeData = null;

		m_database = GameManager.Instance.GetDatabase;
		if (m_database != null)
			recipeData = m_database.CoffeeData;

		if (recipeData != null) {
			m_coffeeList = new List<Coffee> ();
			if (m_coffeeList != null) {
				for (int j = 0; j < recipeData.Length; j++) {
					string coffeeName = _GetStringInRow (1, recipeData [j]);
					// Column 1 is the name, 2 the full volume, 3 the price and 4 the currency. Any
					// currency other than "coin" becomes gems. A non-numeric volume or price throws
					// here.
					int coffeeVolume = int.Parse (this._GetStringInRow (2, recipeData [j]));
					int coffeePrice = int.Parse (this._GetStringInRow (3, recipeData [j]));
					string coffeeSource = this._GetStringInRow (4, recipeData [j]);

					Coffee.CurrencyType coffeeSourceToAdd = Coffee.CurrencyType.NONE;


					if (coffeeSource == "coin") {
						coffeeSourceToAdd = Coffee.CurrencyType.COIN;
					} else {
						coffeeSourceToAdd = Coffee.CurrencyType.GEM;
					}

					// The coffee's index is its row position j.
					m_coffeeList.Add (new Coffee (j, coffeeName, coffeeVolume, coffeePrice, coffeeSourceToAdd));
				}
			}
		}
	}

	/// <summary>
	/// Loads the items from database.
	/// </summary>
	private void _LoadItemsFromDB ()
	{
		string[] itemData = null;

		m_database = GameManager.Instance.GetDatabase;
		if (m_database != null)
			itemData = m_database.ItemData;

		if (itemData != null) {
			m_itemList = new List<Item> ();
			if (m_itemList != null) {
				for (int j = 0; j < itemData.Length; j++) {
					string itemName = _GetStringInRow (1, itemData [j]);
					// Item columns are 1 name, 2 size, 3 price, 4 currency and 5 tabled flag,
					// where any currency other than "coin" becomes gems; a non-numeric size, price
					// or flag throws.
					int itemSize = int.Parse (this._GetStringInRow (2, itemData [j]));
					int itemPrice = int.Parse (this._GetStringInRow (3, itemData [j]));
					string itemSource = this._GetStringInRow (4, itemData [j]);
					int itemTabled = int.Parse (this._GetStringInRow (5, itemData [j]));

					Item.CurrencyType itemSourceToAdd = Item.CurrencyType.NONE;


					if (itemSource == "coin") {
						itemSourceToAdd = Item.CurrencyType.COIN;
					} else {
						itemSourceToAdd = Item.CurrencyType.GEM;
					}



					// A tabled flag of 1 turns into the boolean argument, and any other value gives false.
					m_itemList.Add (new Item (j, itemName, itemSize, itemPrice, itemSourceToAdd, itemTabled == 1));
				}
			}
		}
	}

	/// <summary>
	/// Loads the item preference to characters from database.
	/// </summary>
	private void _LoadItemPreferenceFromDB ()
	{
		string[] itemPreferences = null;

		m_database = GameManager.Instance.GetDatabase;
		if (m_database != null)
			itemPreferences = m_database.ItemPreferenceData;

		if (itemPreferences != null) {
			// Row i belongs to the character at position i in CharacterList, and columns 1 to 46
			// are flags for items 0 to 45 of m_itemList, where "1" adds that item. This needs a
			// row for each character and at least 46 items.
			for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; i++) {
				Character person = CharacterManager.Instance.CharacterList [i];
				person.ItemPreferences = new List<Item> ();
				if (person.ItemPreferences != null) {
					for (int j = 0; j < 46; j++) {
						if (this._GetStringInRow (j + 1, itemPreferences [i]) == "1") {
							person.ItemPreferences.Add (m_itemList [j]);
						}
					}
				}
			}
		}
	}

	private string _GetStringInRow (int colNum, string row)
	{
		// Columns count from 1 and are split on '|'; each pass drops the text up to and including
		// the first '|'. For the row 0|"Mocha"|200|5|coin, column 2 leaves "Mocha"|200|5|coin, and
		// column 3 gives 200.
		for (int j = 1; j < colNum; j++) {
			row = row.Substring (row.IndexOf ('|') + 1);
		}

		// A field starting with a double quote returns the text from after it up to the last
		// double quote in the rest of the row, so column 2 above gives Mocha. Otherwise the text
		// stops at the next '|', and the last field, or any column past the end, returns what
		// remains.
		if (row.Length > 0 && row [0] == '"') {
			row = row.Substring (1, row.LastIndexOf ('"') - 1);
			return row;
		} else if (row.IndexOf ('|') >= 0) {
			row = row.Substring (0, row.IndexOf ('|'));
		}

		return row;
	}

	/// <summary>
	/// Both overloads have empty bodies, so every DebugLogEditor call does nothing.
	/// </summary>
	private void DebugLogEditor (string log)
	{
	}

	private void DebugLogEditor (int log)
	{
	}
}
