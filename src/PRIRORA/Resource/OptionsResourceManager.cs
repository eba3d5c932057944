/*
 * Supplies the Options resource pack: a static table mapping PrefabID.OptionsRoot to its Resources
 * path, plus per-instance caches, each handed to the ResourceManager base through the
 * Get...Dictionary overrides. The sprite, spritesheet, material and SVG path tables are empty, so
 * OptionsRoot is the only asset listed by this pack.
 */
using UnityEngine;
using System.Collections.Generic;
using PRIRORA.Resource;

namespace PRIRORA.Resource
{
	public class OptionsResourceManager : ResourceManager
	{
		/// <summary>
		/// Path tables are static and shared by every instance, while the loaded-object caches
		/// below belong to one instance.
		/// </summary>
		private static readonly Dictionary<PrefabID, string> s_prefabPathDictionary = new Dictionary<PrefabID, string> {
			{PrefabID.OptionsRoot, "Prefabs/OptionsRoot"},
		};
        private Dictionary<PrefabID, GameObject> m_prefabDictionary;
		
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

		/// <summary>
		/// Records the prefab and sprite ID ranges this pack claims, bounded by OPTIONS_START and
		/// OPTIONS_END, and creates the caches.
		/// </summary>
		public OptionsResourceManager()
		{
            m_startPrefabID = PrefabID.OPTIONS_START;
            m_endPrefabID = PrefabID.OPTIONS_END;
            m_startSpriteID = SpriteID.OPTIONS_START;
            m_endSpriteID = SpriteID.OPTIONS_END;

            m_prefabDictionary = new Dictionary<PrefabID, GameObject>();
            m_spriteDictionary = new Dictionary<SpriteID, Sprite>();
            m_spritesheetDictionary = new Dictionary<SpritesheetID, Sprite[]>();
            m_svgAssetDictionary = new Dictionary<SVGAssetID, SVGImporter.SVGAsset>();
		}

		public override ResourcePack GetResourcePack()
		{
			// Identifies this manager as the Options pack.
			return ResourcePack.Options;
		}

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

        protected override Dictionary<SpritesheetID, string> GetSpritesheetPathDictionary() {
            return s_spritesheetPathDictionary;
        }

        protected override Dictionary<SpritesheetID, Sprite[]> GetSpritesheetDictionary() {
            return m_spritesheetDictionary;
        }

        protected override Dictionary<MaterialID, string> GetMaterialPathDictionary() {
            return s_materialPathDictionary;
        }

        protected override Dictionary<MaterialID, Material> GetMaterialDictionary() {
            return m_materialDictionary;
        }

        protected override Dictionary<SVGAssetID, string> GetSVGAssetPathDictionary() {
            return s_svgAssetPathDictionary;
        }

        protected override Dictionary<SVGAssetID, SVGImporter.SVGAsset> GetSVGAssetDictionary() {
            return m_svgAssetDictionary;
        }

		/// <summary>
		/// Empties and drops the prefab, sprite and spritesheet caches, after which their
		/// Get...Dictionary overrides return null; the null checks make a second call skip them.
		/// </summary>
		protected override void _Destroy()
		{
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

            if (m_spritesheetDictionary != null) {
                m_spritesheetDictionary.Clear();
                m_spritesheetDictionary = null;
            }
		}
	}
}
