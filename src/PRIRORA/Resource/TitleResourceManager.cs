/*
 * Follows the same scheme as the Main pack, but for the title screen. The static tables map IDs to
 * paths and the instance caches are keyed by the same IDs. The prefab table holds a single entry
 * and every other table is empty. The constructor sets just the prefab and sprite bounds and
 * creates the prefab, sprite, spritesheet and SVG caches; _Destroy clears and nulls the first
 * three.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PRIRORA.Resource
{
	/// <summary>
	/// Resource pack of the title screen: its root prefab only. The title sprite range is empty.
	/// </summary>
	public class TitleResourceManager : ResourceManager
	{
		/// <summary>
		/// Static and shared by all instances; TitleRoot is the only prefab this pack gives a path
		/// for.
		/// </summary>
		private static readonly Dictionary<PrefabID, string> s_prefabPathDictionary = new Dictionary<PrefabID, string> {
			{ PrefabID.TitleRoot, "Prefabs/TitleRoot" }
		};
		private Dictionary<PrefabID, GameObject> m_prefabDictionary;

		/// <summary>
		/// Empty, so any SpriteID in the title range finds no path here.
		/// </summary>
		private static readonly Dictionary<SpriteID, string> s_spritePathDictionary = new Dictionary<SpriteID, string> {
		};
		private Dictionary<SpriteID, Sprite> m_spriteDictionary;

		private static readonly Dictionary<SpritesheetID, string> s_spritesheetPathDictionary = new Dictionary<SpritesheetID, string> {
		};
		private Dictionary<SpritesheetID, Sprite[]> m_spritesheetDictionary;

		private static readonly Dictionary<MaterialID, string> s_materialPathDictionary = new Dictionary<MaterialID, string> {
		};
		private Dictionary<MaterialID, Material> m_materialDictionary;

		private static readonly Dictionary<SVGAssetID, string> s_svgAssetPathDictionary = new Dictionary<SVGAssetID, string> {
		};
		private Dictionary<SVGAssetID, SVGImporter.SVGAsset> m_svgAssetDictionary;

		public TitleResourceManager()
		{
			// Only the prefab and sprite bounds are set; the spritesheet and SVG bounds keep
			// whatever values the base class gives them.
			m_startPrefabID = PrefabID.TITLE_START;
			m_endPrefabID = PrefabID.TITLE_END;
			m_startSpriteID = SpriteID.TITLE_START;
			m_endSpriteID = SpriteID.TITLE_END;

			// Caches are made even for kinds whose path tables are empty, so those getters return
			// an empty dictionary rather than null.
			m_prefabDictionary = new Dictionary<PrefabID, GameObject>();
			m_spriteDictionary = new Dictionary<SpriteID, Sprite>();
			m_spritesheetDictionary = new Dictionary<SpritesheetID, Sprite[]>();
			m_svgAssetDictionary = new Dictionary<SVGAssetID, SVGImporter.SVGAsset>();
		}

		public override ResourcePack GetResourcePack()
		{
			return ResourcePack.Title;
		}

		/// <summary>
		/// Returns the shared static table itself rather than a copy, so the same dictionary
		/// reaches every instance.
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
			// Clearing before nulling empties the dictionary for any caller still holding it from
			// GetPrefabDictionary, and the null check lets this run more than once.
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
