/*
 * Describes one purchasable item with a fixed name, size, cost, currency and tabled flag, plus an
 * unlock flag. The constructor marks the item unlocked, without writing back, when DataManager
 * reports a count above zero. UnlockItem sets the flag and, by default, records a count of 1.
 */
using UnityEngine;

public class Item {
	public enum CurrencyType {
		COIN,
		GEM,
		NONE
	}

	private bool m_unlocked = false;
	private bool m_isTabled = false;

	private string m_itemName = "Item A";
	private int m_itemSize = -1;
	private int m_itemCost = -1;
	private int m_itemIndex = -1;
	private CurrencyType m_type = CurrencyType.NONE;

	public Item(int itemIndex, string name, int size, int cost, CurrencyType type, bool isTabled) {
		m_itemIndex = itemIndex;
		m_itemName = name;
		m_itemSize = size;
		m_itemCost = cost;
		m_type = type;
		m_isTabled = isTabled;

		if (DataManager.Instance != null && DataManager.Instance.GetItemCount(m_itemIndex) > 0) {
			// saveToData is false here because the stored count already shows the item as owned.
			UnlockItem(false);
		}
	}
	public string ItemName { get { return m_itemName; } }
	public int ItemSize { get { return m_itemSize; } }
	public int ItemCost { get { return m_itemCost; } }
	public int ItemIndex { get { return m_itemIndex; } }
	public bool IsUnlocked { get { return m_unlocked; } }
	public CurrencyType Currency { get { return m_type; } }
	public bool IsTabled { get { return m_isTabled; } }

	public SVGImporter.SVGAsset GetSVG {
		get { return ResourceLoader.GetResource (SVGAssetID.ItemStartIndex + m_itemIndex); }	//index offset is 79
	}
	public Sprite GetSprite {
		get{ 
			// Only item indices 17, 18 and 19 have a sprite; every other index gives null.
			switch (m_itemIndex) {
			case 17:
				return ResourceLoader.GetResource (SpriteID.Flower_Painting);
			case 18:
				return ResourceLoader.GetResource (SpriteID.Kanji_Painting);
			case 19:
				return ResourceLoader.GetResource (SpriteID.Painting_of_a_Lady);
			default:
				return null;
			}
		}
	}
	public void UnlockItem(bool saveToData=true) {
		// Unlocking an item that is already unlocked just writes a count of 1 again.
		m_unlocked = true;
		if (saveToData && DataManager.Instance != null) {
			DataManager.Instance.SetItemCount (m_itemIndex, 1);
		}
	}
}
