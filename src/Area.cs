/*
 * Holds one area's state: an index fixed at construction, at most one item, the index of a
 * character placed in it (starting at -1), and coin and gem tallies that callers read and
 * overwrite.
 */
using UnityEngine;

public class Area {
	private int m_areaIndex = -1;
	private Item m_itemInArea;	//each area can have at max 1 item

	private int m_characterIndexInArea = -1;

	private int m_coinsInArea;
	private int m_gemsInArea;

	public Area(int areaIndex, string name, Item item = null) {
		m_areaIndex = areaIndex;
		m_itemInArea = item;
	}

	public Area() {

	}

	public int AreaIndex { get { return m_areaIndex; } }
	public int CharacterIndexInArea { 
		get { return m_characterIndexInArea; } 
		set { m_characterIndexInArea = value; } 
	}
	public Item ItemInArea { 
		get { return m_itemInArea; }
		set { m_itemInArea = value; }
	}

	public int CoinsInArea {
		get { return m_coinsInArea; }
		set { m_coinsInArea = value; }
	}
	public int GemsInArea{
		get { return m_gemsInArea; }
		set { m_gemsInArea = value; }
	}
}
