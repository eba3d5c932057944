/*
 * Represents one coffee type with a price, a currency and a full volume, plus a stock count and a
 * current volume kept in step with DataManager. LoadCount reads the count on demand, and every
 * change to it is written back. The current volume is saved only to the equipped slot or slots
 * that hold this same coffee index.
 */
using UnityEngine;

public class Coffee {
	public enum CurrencyType {
		COIN,
		GEM,
		NONE
	}

	private string m_coffeeName = "Brand X";
	private int m_coffeeIndex = -1;
	private float m_cost;
	private int m_count;

	private int m_fullVolume;
	private float m_currentVolume;

	private CurrencyType m_type;

	public Coffee(int coffeeIndex, string name, int fullVolume, int cost, CurrencyType type) {
		m_coffeeIndex = coffeeIndex;
		m_coffeeName = name;
		m_cost = cost;
		m_fullVolume = fullVolume;
		m_type = type;
	}

	public void LoadCount() {
		if (DataManager.Instance != null) {
			m_count = DataManager.Instance.GetCoffeeCount (m_coffeeIndex);
		}
	}
	private void _SaveCount() {
		if (DataManager.Instance != null) {
			DataManager.Instance.SetCoffeeCount (m_coffeeIndex, m_count);
		}
	}
	public void SubCount() {
		// The count never drops below zero; at zero the call returns without saving.
		if (m_count <= 0)
			return;

		m_count--;
		_SaveCount ();
	}
	public void AddCount() {
		m_count++;
		_SaveCount ();
	}

	public void SaveVolume() {
		if (DataManager.Instance == null)
			return;

		// Slots 0 and 1 are checked separately, so the same coffee equipped in both has its volume
		// saved to both.
		Coffee[] equipped = DataManager.Instance.GetEquippedCoffees ();
		if(equipped[0] != null && equipped[0].CoffeeIndex == m_coffeeIndex)
			DataManager.Instance.SaveCoffeeVolume (0,m_currentVolume);
		if (equipped [1] != null && equipped [1].CoffeeIndex == m_coffeeIndex)
			DataManager.Instance.SaveCoffeeVolume (1, m_currentVolume);
	}

	public void SubVolume(float consumption) {
		// An empty coffee is left alone. Otherwise the volume is reduced, clamped and saved; for
		// example, 0.5 minus 2 ends at 0.
		if (m_currentVolume <= 0)
			return;
		
		m_currentVolume -= consumption;
		if (m_currentVolume < 0) {
			m_currentVolume = 0;
		}

		SaveVolume ();
	}

	#region Access to Protected Stuff
	public string CoffeeName {
		get { return m_coffeeName; }
	}
	public int CoffeeIndex {
		get { return m_coffeeIndex; }
	}
	public float Cost { get { return m_cost; } }
	public int Count { get { return m_count; } }
	public int FullVolume { get { return m_fullVolume; } }
	public float CurrentVolume { 
		get { return m_currentVolume; } 
		set { m_currentVolume = value; } 
	}

	public CurrencyType Currency { get { return m_type; } }

	public SVGImporter.SVGAsset GetSVG {
		get { return ResourceLoader.GetResource (SVGAssetID.Basic_Beans + m_coffeeIndex); }
	}
	#endregion
}
