/*
 * Supplies the base ResourceManager with the Main pack's data. For each kind of asset (prefab,
 * sprite, spritesheet, material and SVG) it holds a static table from ID to resource path and an
 * instance cache keyed by the same IDs. The base class reaches both only through the protected
 * getter overrides, so these tables are the pack's only record of where each asset lives. The
 * constructor fixes the Main ID bounds and creates the caches, GetResourcePack names the pack, and
 * _Destroy empties and drops the prefab, sprite and spritesheet caches.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PRIRORA.Resource
{
	/// <summary>
	/// Resource pack shared by every screen: the root prefab of each popup scene, the analytics
	/// prefab, the splash sprite sheet and the common button, icon and frame SVGs, all preloaded.
	/// </summary>
	public class MainResourceManager : ResourceManager
	{
		/// <summary>
		/// The field is static and its reference read-only, so every instance hands the base the
		/// same dictionary; no code here changes its entries. GAnalytics is the one entry whose
		/// path does not follow its key's name, pointing at Prefabs/GAv3.
		/// </summary>
		private static readonly Dictionary<PrefabID, string> s_prefabPathDictionary = new Dictionary<PrefabID, string> {
			{ PrefabID.AlbumRoot, "Prefabs/AlbumRoot" },
			{ PrefabID.PhotoRoot, "Prefabs/PhotoRoot" },
			{ PrefabID.SenpaiRoot, "Prefabs/SenpaiRoot" },
			{ PrefabID.ShopRoot, "Prefabs/ShopRoot" },
			{ PrefabID.SalesRoot, "Prefabs/SalesRoot" },
			{ PrefabID.InventoryRoot, "Prefabs/InventoryRoot" },
			{ PrefabID.ThemeRoot, "Prefabs/ThemeRoot" },
			{ PrefabID.CollectionRoot, "Prefabs/CollectionRoot" },
			{ PrefabID.AdPopUpRoot, "Prefabs/AdPopUpRoot" },
			{ PrefabID.NotesRoot, "Prefabs/NotesRoot" },
			{ PrefabID.GenericRoot, "Prefabs/GenericRoot" },
			{ PrefabID.CGEventRoot, "Prefabs/CGEventRoot" },
			{ PrefabID.GAnalytics, "Prefabs/GAv3" },
			{ PrefabID.DailyRoot, "Prefabs/DailyRoot" }
		};
		/// <summary>
		/// Per-instance prefab cache, empty after construction and set to null by _Destroy, after
		/// which GetPrefabDictionary returns null.
		/// </summary>
		private Dictionary<PrefabID, GameObject> m_prefabDictionary;

		/// <summary>
		/// Empty: the Main pack lists no standalone sprites, so any SpriteID looked up through this
		/// table finds no path.
		/// </summary>
		private static readonly Dictionary<SpriteID, string> s_spritePathDictionary = new Dictionary<SpriteID, string> {
		};
		private Dictionary<SpriteID, Sprite> m_spriteDictionary;

		/// <summary>
		/// The splash scene loads this sheet itself, from the same path.
		/// </summary>
		private static readonly Dictionary<SpritesheetID, string> s_spritesheetPathDictionary = new Dictionary<SpritesheetID, string> {
			{ SpritesheetID.SplashCubey, "Source/Splash/Source/splash_cubey" }
		};
		/// <summary>
		/// Caches a whole Sprite array per sheet ID, so one entry stands for every slice of the
		/// sheet.
		/// </summary>
		private Dictionary<SpritesheetID, Sprite[]> m_spritesheetDictionary;

		/// <summary>
		/// Empty, like the sprite table: no materials are listed for this pack.
		/// </summary>
		private static readonly Dictionary<MaterialID, string> s_materialPathDictionary = new Dictionary<MaterialID, string> {
		};
		private Dictionary<MaterialID, Material> m_materialDictionary;

		/// <summary>
		/// The grouping comments only order the entries and have no effect on lookup, since a
		/// Dictionary is keyed by ID alone. The collection initializer calls Add for each entry, so
		/// a repeated SVGAssetID would throw while the static fields are initialized; each key may
		/// appear once.
		/// </summary>
		private static readonly Dictionary<SVGAssetID, string> s_svgAssetPathDictionary = new Dictionary<SVGAssetID, string> {
			// Buttons
			{ SVGAssetID.BackButtonPress, "Source/UI/Buttons/back button press" },
			{ SVGAssetID.BlueButtonPress, "Source/UI/Buttons/blue button press" },
			{ SVGAssetID.BlueLongButtonPress, "Source/UI/Buttons/blue long button press" },
			{ SVGAssetID.RedButtonPress, "Source/UI/Buttons/red button press" },
			{ SVGAssetID.RedLongButton, "Source/UI/Buttons/red long button" },
			{ SVGAssetID.RedLongButtonPress, "Source/UI/Buttons/red long button press" },
			{ SVGAssetID.OblongButtonPress, "Source/UI/Buttons/oblong button press" },
			{ SVGAssetID.DeleteButton, "Source/UI/Buttons/delete button" },
			{ SVGAssetID.DeleteButtonPress, "Source/UI/Buttons/delete button press" },
			{ SVGAssetID.MenuButtonPress, "Source/UI/Buttons/menu button press" },
			// Icons
			{ SVGAssetID.IconCoin, "Source/UI/Icons/icon coin" },
			{ SVGAssetID.IconGem, "Source/UI/Icons/icon gem" },
			// Social buttons
			{ SVGAssetID.FBButtonPress, "Source/UI/Buttons/fb button press" },
			{ SVGAssetID.FBLongButtonPress, "Source/UI/Buttons/fb long button press" },
			{ SVGAssetID.TwitterButtonPress, "Source/UI/Buttons/twitter button press" },
			{ SVGAssetID.ArrowButtonPress, "Source/UI/Buttons/arrow button press" },
			// Frames
			{ SVGAssetID.InventoryFrame, "Source/UI/Frames/inventory frame" },
			{ SVGAssetID.InventoryFrameInUse, "Source/UI/Frames/inventory frame in use" },
			{ SVGAssetID.InventoryFramePressed, "Source/UI/Frames/inventory frame pressed" },
			{ SVGAssetID.CGFrame, "Source/UI/Frames/cg frame" },
			{ SVGAssetID.CGFramePressed, "Source/UI/Frames/cg frame pressed" },
			{ SVGAssetID.ShopFrame, "Source/UI/Frames/shop frame" },
			{ SVGAssetID.ShopFramePressed, "Source/UI/Frames/shop frame pressed" },
			{ SVGAssetID.SalesPanelFrame, "Source/UI/Frames/sales panel frame" },
			// More buttons
			{ SVGAssetID.MenuLongButtonPress, "Source/UI/Buttons/menu long button press" },
			{ SVGAssetID.OvalButtonPress, "Source/UI/Buttons/oval button press" },
			{ SVGAssetID.ChangeButtonPress, "Source/UI/Buttons/change button press" },
			{ SVGAssetID.CollectionViewButtonPress, "Source/UI/Buttons/collection view button press" },
			{ SVGAssetID.NameChangeButton, "Source/UI/Buttons/name change button" },
			{ SVGAssetID.NameChangeButtonPress, "Source/UI/Buttons/name change button press" },
			{ SVGAssetID.CGNextButtonPress, "Source/UI/Buttons/cg next button press" }
		};
		/// <summary>
		/// Per-instance SVG cache, created empty in the constructor alongside the prefab, sprite
		/// and spritesheet caches.
		/// </summary>
		private Dictionary<SVGAssetID, SVGImporter.SVGAsset> m_svgAssetDictionary;

		/// <summary>
		/// The caches are made here, so a throw-away instance (Main asks one for the analytics
		/// prefab before the pack has loaded) can answer at once.
		/// </summary>
		public MainResourceManager()
		{
			// Each start/end pair takes the MAIN_START and MAIN_END markers of its ID enum,
			// setting this pack's bounds in fields the base class declares.
			m_startPrefabID = PrefabID.MAIN_START;
			m_endPrefabID = PrefabID.MAIN_END;
			m_startSpriteID = SpriteID.MAIN_START;
			m_endSpriteID = SpriteID.MAIN_END;
			m_startSpritesheetID = SpritesheetID.MAIN_START;
			m_endSpritesheetID = SpritesheetID.MAIN_END;
			m_startSVGAssetID = SVGAssetID.MAIN_START;
			m_endSVGAssetID = SVGAssetID.MAIN_END;

			// Fresh empty caches per instance, so two instances never share loaded assets, unlike
			// the static path tables.
			m_prefabDictionary = new Dictionary<PrefabID, GameObject>();
			m_spriteDictionary = new Dictionary<SpriteID, Sprite>();
			m_spritesheetDictionary = new Dictionary<SpritesheetID, Sprite[]>();
			m_svgAssetDictionary = new Dictionary<SVGAssetID, SVGImporter.SVGAsset>();
		}

		/// <summary>
		/// Tells callers which pack this instance stands for; the title pack's override returns
		/// ResourcePack.Title instead.
		/// </summary>
		public override ResourcePack GetResourcePack()
		{
			return ResourcePack.Main;
		}

		/// <summary>
		/// Returns the static table itself, not a copy, so a change made through the result would
		/// reach every instance.
		/// </summary>
		protected override Dictionary<PrefabID, string> GetPrefabPathDictionary()
		{
			return s_prefabPathDictionary;
		}

		protected override Dictionary<PrefabID, GameObject> GetPrefabDictionary()
		{
			return m_prefabDictionary;
		}

		protected override Dictionary<SpriteID, string> GetSpritePathDictionary()
		{
			return s_spritePathDictionary;
		}

		protected override Dictionary<SpriteID, Sprite> GetSpriteDictionary()
		{
			return m_spriteDictionary;
		}

		protected override Dictionary<SpritesheetID, string> GetSpritesheetPathDictionary()
		{
			return s_spritesheetPathDictionary;
		}

		protected override Dictionary<SpritesheetID, Sprite[]> GetSpritesheetDictionary()
		{
			return m_spritesheetDictionary;
		}

		protected override Dictionary<MaterialID, string> GetMaterialPathDictionary()
		{
			return s_materialPathDictionary;
		}

		protected override Dictionary<MaterialID, Material> GetMaterialDictionary()
		{
			return m_materialDictionary;
		}

		protected override Dictionary<SVGAssetID, string> GetSVGAssetPathDictionary()
		{
			return s_svgAssetPathDictionary;
		}

		protected override Dictionary<SVGAssetID, SVGImporter.SVGAsset> GetSVGAssetDictionary()
		{
			return m_svgAssetDictionary;
		}

		/// <summary>
		/// Clears and drops the prefab, sprite and spritesheet caches; a second call finds them gone.
		/// </summary>
		protected override void _Destroy()
		{
			// Clear runs before the reference is dropped, so a caller that kept the dictionary
			// from a getter sees it empty rather than still holding the old assets.
			if (m_prefabDictionary != null)
			{
				m_prefabDictionary.Clear();
				m_prefabDictionary = null;
			}

			if (m_spriteDictionary != null)
			{
				m_spriteDictionary.Clear();
				m_spriteDictionary = null;
			}

			if (m_spritesheetDictionary != null)
			{
				m_spritesheetDictionary.Clear();
				m_spritesheetDictionary = null;
			}
		}
	}
}
