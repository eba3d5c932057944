/*
 * Maps item-related asset IDs to asset paths and keeps a per-instance cache dictionary for each
 * asset kind, for use by the ResourceManager base class. The base class reaches both through the
 * protected Get…Dictionary overrides. Each path getter returns a static table shared by every
 * instance, and each cache getter returns this instance's own dictionary. Only the sprite and SVG
 * asset tables have entries; the prefab, spritesheet and material tables are empty. The
 * constructor sets the prefab, sprite and SVG ID ranges to the item start and end markers, and
 * _Destroy releases three of the caches.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PRIRORA.Resource
{
	/// <summary>
	/// Holds no loading logic of its own: every override returns either a field or a constant.
	/// </summary>
	public class ItemResourceManager : ResourceManager
	{
		//=[ Prefab dictionaries ]========================
		private static readonly Dictionary<PrefabID, string> s_prefabPathDictionary = new Dictionary<PrefabID, string>
		{
		};

		/// <summary>
		/// Per-instance prefab cache, created empty. _Destroy clears it and sets it to null, so
		/// after that GetPrefabDictionary returns null.
		/// </summary>
		private Dictionary<PrefabID, GameObject> m_prefabDictionary = new Dictionary<PrefabID, GameObject>();
		//=================================================




		//=[ Sprite dictionaries ]========================
		private static readonly Dictionary<SpriteID, string> s_spritePathDictionary = new Dictionary<SpriteID, string>
		{
			// Paintings
			{ SpriteID.Flower_Painting, "Source/Item/painting_flowers"},
			{ SpriteID.Kanji_Painting, "Source/Item/painting_kanji" },
			{ SpriteID.Painting_of_a_Lady, "Source/Item/painting_lady" },
		};

		/// <summary>
		/// Per-instance sprite cache keyed by SpriteID. In s_spritePathDictionary only the three
		/// painting IDs have paths.
		/// </summary>
		private Dictionary<SpriteID, Sprite> m_spriteDictionary = new Dictionary<SpriteID, Sprite>();
		//=================================================




		//=[ Spritesheet dictionaries ]===================
		private static readonly Dictionary<SpritesheetID, string> s_spritesheetPathDictionary = new Dictionary<SpritesheetID, string>
		{
		};

		/// <summary>
		/// Holds one Sprite array per spritesheet ID rather than a single Sprite. Its path table
		/// has no entries.
		/// </summary>
		private Dictionary<SpritesheetID, Sprite[]> m_spritesheetDictionary = new Dictionary<SpritesheetID, Sprite[]>();
		//=================================================




		//=[ Material dictionaries ]======================
		private static readonly Dictionary<MaterialID, string> s_materialPathDictionary = new Dictionary<MaterialID, string>
		{
		};

		/// <summary>
		/// Per-instance material cache. _Destroy neither clears nor nulls this one, unlike the
		/// prefab, sprite and spritesheet caches.
		/// </summary>
		private Dictionary<MaterialID, Material> m_materialDictionary = new Dictionary<MaterialID, Material>();
		//=================================================




		//=[ SVGAsset dictionaries ]=======================
		private static readonly Dictionary<SVGAssetID, string> s_svgAssetPathDictionary = new Dictionary<SVGAssetID, string>
		{
			// HOMESCREEN
			// Furniture
			{ SVGAssetID.Stuffed_Bear, "Source/Item/stuffed_bear" },
			{ SVGAssetID.Reclining_Chair, "Source/Item/armchair_reclining" },
			{ SVGAssetID.Guitar, "Source/Item/guitar" },
			{ SVGAssetID.Grand_Piano, "Source/Item/piano" },
			{ SVGAssetID.PC_Station, "Source/Item/pc station" },
			// Tea set
			{ SVGAssetID.Fancy_Tea_Set, "Source/Item/teaset_fancy" },
			{ SVGAssetID.Cute_Tea_Set, "Source/Item/teaset_cute" },
			{ SVGAssetID.Traditional_Tea_Set, "Source/Item/teaset_traditional" },
			{ SVGAssetID.White_Tea_Set, "Source/Item/teaset_white" },
			// Furniture 2
			{ SVGAssetID.Large_Bookshelf, "Source/Item/bookshelf_large" },
			{ SVGAssetID.Small_Bookshelf, "Source/Item/bookshelf_small" },
			{ SVGAssetID.Soft_Armchair, "Source/Item/armchair_soft" },
			{ SVGAssetID.Leather_Armchair, "Source/Item/armchair_leather-03" },
			{ SVGAssetID.Frilly_Armchair, "Source/Item/armchair_frilly" },
			{ SVGAssetID.L_Sofa_Set, "Source/Item/sofa_L_Shaped" },
			{ SVGAssetID.Pink_Sofa, "Source/Item/sofa_pink" },
			{ SVGAssetID.Brown_Sofa, "Source/Item/sofa_brown" },
			// Framed pictures
			{ SVGAssetID.Flower_Painting, "Source/Item/" },
			{ SVGAssetID.Kanji_Painting, "Source/Item/" },
			{ SVGAssetID.Painting_of_a_Lady, "Source/Item/" },

			
			// Cookies
			{ SVGAssetID.Chocolate_Cookies, "Source/Item/chocochipcookies_plate" },
			{ SVGAssetID.Buttermilk_Cookies, "Source/Item/buttermilkcookies_plate" },
			// Cupcakes
			{ SVGAssetID.Vanilla_Cupcakes, "Source/Item/cupcake_vanilla_plate" },
			{ SVGAssetID.Chocolate_Cupcakes, "Source/Item/cupcake_chocolate_plate" },
			// Cakes
			{ SVGAssetID.Strawberry_Shortcake, "Source/Item/strawberry_shortcake_plate" },
			// Deco
			{ SVGAssetID.Flower_Vase, "Source/Item/vase_flowers" },
			{ SVGAssetID.Rose_Vase, "Source/Item/vase_rose_2" },
			{ SVGAssetID.Bonsai_Plant, "Source/Item/bonsai_pot" },
			{ SVGAssetID.Small_Orange_Tree, "Source/Item/orange_tree" },
			{ SVGAssetID.Taiko_Drum, "Source/Item/taiko_drum" },
			{ SVGAssetID.Pet_Cat, "Source/Item/pet_cat" },
			{ SVGAssetID.Pet_Dog, "Source/Item/pet_dog" },
			
			// misc cozy items
			{ SVGAssetID.Pink_Frilly_Table_Cloth, "Source/Item/table_cloth_pink" },
			{ SVGAssetID.Plain_Blue_Table_Cloth, "Source/Item/table_cloth_blue" },
			{ SVGAssetID.Plain_White_Table_Cloth, "Source/Item/table_cloth_white" },
			{ SVGAssetID.Chess_Set, "Source/Item/chess_set" },
			{ SVGAssetID.Ice_Cream_Machine, "Source/Item/ice_cream_machine" },
			{ SVGAssetID.Jukebox, "Source/Item/jukebox" },
			{ SVGAssetID.Gumball_Machine, "Source/Item/gumball_machine" },
			{ SVGAssetID.Brown_Pillow, "Source/Item/pillow_brown" },
			{ SVGAssetID.Yellow_Pillow, "Source/Item/pillow_yellow" },
			{ SVGAssetID.Fluffy_Pink_Pillow, "Source/Item/pillow_fluffy_pink" },
			{ SVGAssetID.Mirror, "Source/Item/mirror" },
			{ SVGAssetID.Basketball, "Source/Item/basketball" },
			{ SVGAssetID.Pumpkin_Soup, "Source/Item/soup_pumpkin" },
			{ SVGAssetID.Miso_Soup, "Source/Item/soup_miso" },

			// COFFEE
			{ SVGAssetID.Basic_Beans, "Source/Coffee/basic_beans_pack" },
			{ SVGAssetID.Premium_Beans, "Source/Coffee/premium_beans_pack" },
			{ SVGAssetID.Gourmet_Beans, "Source/Coffee/gourmet_beans_pack" },
			{ SVGAssetID.Golden_Beans, "Source/Coffee/golden_beans_pack" },
			{ SVGAssetID.Magic_Beans, "Source/Coffee/magic_beans_pack" },
			{ SVGAssetID.Basic_Huffer_FULL, "Source/Coffee/_edited coffee/basic_full" },
			{ SVGAssetID.Premium_Huffer_FULL, "Source/Coffee/_edited coffee/premium_full" },
			{ SVGAssetID.Gourmet_Huffer_FULL, "Source/Coffee/_edited coffee/gourmet_full" },
			{ SVGAssetID.Golden_Huffer_FULL, "Source/Coffee/_edited coffee/golden_full" },
			{ SVGAssetID.Magic_Huffer_FULL, "Source/Coffee/_edited coffee/magic_full" },
			{ SVGAssetID.Basic_Huffer_HALF, "Source/Coffee/_edited coffee/basic_half" },
			{ SVGAssetID.Premium_Huffer_HALF, "Source/Coffee/_edited coffee/premium_half" },
			{ SVGAssetID.Gourmet_Huffer_HALF, "Source/Coffee/_edited coffee/gourmet_half" },
			{ SVGAssetID.Golden_Huffer_HALF, "Source/Coffee/_edited coffee/golden_half" },
			{ SVGAssetID.Magic_Huffer_HALF, "Source/Coffee/_edited coffee/magic_half" },
			{ SVGAssetID.Basic_Huffer_NONE, "Source/Coffee/_edited coffee/basic_empty" },
			{ SVGAssetID.Premium_Huffer_NONE, "Source/Coffee/_edited coffee/premium_empty" },
			{ SVGAssetID.Gourmet_Huffer_NONE, "Source/Coffee/_edited coffee/gourmet_empty" },
			{ SVGAssetID.Golden_Huffer_NONE, "Source/Coffee/_edited coffee/golden_empty" },
			{ SVGAssetID.Magic_Huffer_NONE, "Source/Coffee/_edited coffee/magic_empty" }
		};

		/// <summary>
		/// Per-instance cache of SVGImporter assets. It pairs with the largest path table, which
		/// covers furniture, food, decoration and coffee items. Like the material cache, _Destroy
		/// leaves it as it is.
		/// </summary>
		private Dictionary<SVGAssetID, SVGImporter.SVGAsset> m_svgAssetDictionary = new Dictionary<SVGAssetID, SVGImporter.SVGAsset>();
		//=================================================


		public ItemResourceManager() : base()
		{
			//surrounding prefix for the type this class will hold
			m_startPrefabID = PrefabID.ITEM_START;
			// The start and end markers are written into fields inherited from ResourceManager.
			// The prefab range is set even though this class lists no prefab paths.
			m_endPrefabID = PrefabID.ITEM_END;

			//surrounding prefix for the type this class will hold
			m_startSpriteID = SpriteID.ITEM_START;
			// The sprite range uses the SpriteID item markers, and the three painting sprites are
			// the only sprite paths listed.
			m_endSpriteID = SpriteID.ITEM_END;

			//surrounding prefix for the type this class will hold
			m_startSVGAssetID = SVGAssetID.ITEM_START;
			// The SVG range uses the SVGAssetID item markers. Spritesheet and material ranges are
			// not set in this constructor.
			m_endSVGAssetID = SVGAssetID.ITEM_END;
		}

		/// <summary>
		/// Identifies this manager as the Item resource pack.
		/// </summary>
		public override ResourcePack GetResourcePack() { return ResourcePack.Item; }

		/// <summary>
		/// Returns the static table itself, not a copy. `readonly` fixes only the reference, so any
		/// change made through the returned dictionary is seen by every ItemResourceManager
		/// instance.
		/// </summary>
		protected override System.Collections.Generic.Dictionary<PrefabID, string> GetPrefabPathDictionary() { return s_prefabPathDictionary; }

		/// <summary>
		/// Returns the instance field directly. After _Destroy has run, this getter and the sprite
		/// and spritesheet cache getters return null.
		/// </summary>
		protected override System.Collections.Generic.Dictionary<PrefabID, UnityEngine.GameObject> GetPrefabDictionary() { return m_prefabDictionary; }

		protected override System.Collections.Generic.Dictionary<SpriteID, string> GetSpritePathDictionary() { return s_spritePathDictionary; }

		protected override System.Collections.Generic.Dictionary<SpriteID, UnityEngine.Sprite> GetSpriteDictionary() { return m_spriteDictionary; }

		protected override System.Collections.Generic.Dictionary<SpritesheetID, string> GetSpritesheetPathDictionary() { return s_spritesheetPathDictionary; }

		protected override System.Collections.Generic.Dictionary<SpritesheetID, UnityEngine.Sprite[]> GetSpritesheetDictionary() { return m_spritesheetDictionary; }

		protected override System.Collections.Generic.Dictionary<MaterialID, string> GetMaterialPathDictionary() { return s_materialPathDictionary; }

		protected override System.Collections.Generic.Dictionary<MaterialID, UnityEngine.Material> GetMaterialDictionary() { return m_materialDictionary; }

		protected override System.Collections.Generic.Dictionary<SVGAssetID, string> GetSVGAssetPathDictionary() { return s_svgAssetPathDictionary; }

		protected override System.Collections.Generic.Dictionary<SVGAssetID, SVGImporter.SVGAsset> GetSVGAssetDictionary() { return m_svgAssetDictionary; }

		/// <summary>
		/// Releases three caches by emptying them and then dropping the references. Because of the
		/// null checks, a second call does nothing.
		/// </summary>
		protected override void _Destroy()
		{
			if (m_prefabDictionary != null)
			{
				// Clear empties the dictionary object itself. Any reference previously handed out
				// by GetPrefabDictionary therefore sees it empty, not just this field.
				m_prefabDictionary.Clear();
				// Setting the field to null after the clear is what makes the null check above
				// skip this block on later calls.
				m_prefabDictionary = null;
			}

			if (m_spriteDictionary != null)
			{
				// Same clear-then-null order as the prefab cache, so earlier holders of
				// GetSpriteDictionary's result see it emptied.
				m_spriteDictionary.Clear();
				m_spriteDictionary = null;
			}

			if (m_spritesheetDictionary != null)
			{
				// Empties the spritesheet cache. Its Sprite array values are dropped from the
				// dictionary; the arrays themselves are not modified.
				m_spritesheetDictionary.Clear();
				m_spritesheetDictionary = null;
			}
		}
	}
}
