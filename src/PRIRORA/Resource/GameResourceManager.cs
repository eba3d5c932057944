/*
 * Supplies the asset tables of the Game resource pack to the ResourceManager base class. Static
 * maps link IDs to asset paths, and per-instance dictionaries hold the loaded objects. Each
 * protected override hands one of these tables to the base class, and the path map and object
 * cache for one ID type are returned by matching overrides. The constructor sets the prefab and
 * sprite ID bounds and creates the caches. _Destroy empties the prefab, sprite and spritesheet
 * caches and drops them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PRIRORA.Resource {

    public class GameResourceManager : ResourceManager {

        #region prefab path data
        /// <summary>
        /// Static, so all instances share these paths, none of which has a file extension. Counter
        /// is the one entry whose name differs from its file: it points to coffeeSet in the BGs
        /// folder.
        /// </summary>
        static readonly Dictionary<PrefabID, string> s_prefabPathDictionary = new Dictionary<PrefabID, string> {
            { PrefabID.GameRoot, "Prefabs/GameRoot" },
            { PrefabID.BG1, "Prefabs/BGs/BG1" },
            { PrefabID.BG2, "Prefabs/BGs/BG2" },
            { PrefabID.BG3, "Prefabs/BGs/BG3" },
            { PrefabID.BG4, "Prefabs/BGs/BG4" },
            { PrefabID.BG5, "Prefabs/BGs/BG5" },
            { PrefabID.Counter, "Prefabs/BGs/coffeeSet" }
        };

        /// <summary>
        /// Filled per instance, unlike the static path map. _Destroy empties it and sets it to
        /// null.
        /// </summary>
        Dictionary<PrefabID, GameObject> m_prefabDictionary;
        #endregion prefab data

        #region sprite path data
        static readonly Dictionary<SpriteID, string> s_spritePathDictionary = new Dictionary<SpriteID, string> {
            { SpriteID.Cafe1, "Source/UI/Cafe Theme/cafe1" },
            { SpriteID.Cafe2, "Source/UI/Cafe Theme/cafe2" },
            { SpriteID.Cafe3, "Source/UI/Cafe Theme/cafe3" },
            { SpriteID.Cafe4, "Source/UI/Cafe Theme/cafe4" },
            { SpriteID.Cafe5, "Source/UI/Cafe Theme/cafe5" }
        };

        Dictionary<SpriteID, Sprite> m_spriteDictionary;
        #endregion sprite data

        #region spritesheet path data
        /// <summary>
        /// Empty, so no spritesheet ID has a path in this pack. The material and SVG path maps
        /// below are empty too.
        /// </summary>
        static readonly Dictionary<SpritesheetID, string> s_spritesheetPathDictionary = new Dictionary<SpritesheetID, string> {
        };

        Dictionary<SpritesheetID, Sprite[]> m_spritesheetDictionary;
        #endregion spritesheet data

        #region material path data
        static readonly Dictionary<MaterialID, string> s_materialPathDictionary = new Dictionary<MaterialID, string> {
        };

        Dictionary<MaterialID, Material> m_materialDictionary;
        #endregion material path data

        #region svg asset path data
        static readonly Dictionary<SVGAssetID, string> s_svgAssetPathDictionary = new Dictionary<SVGAssetID, string> {
        };

        Dictionary<SVGAssetID, SVGImporter.SVGAsset> m_svgAssetDictionary;
        #endregion svg asset path data

        /// <summary>
        /// Sets the inherited prefab and sprite ID bounds to the GAME_START and GAME_END values. No
        /// bounds are set here for spritesheets, materials or SVG assets.
        /// </summary>
        public GameResourceManager() {
            m_startPrefabID = PrefabID.GAME_START;
            m_endPrefabID = PrefabID.GAME_END;
            m_startSpriteID = SpriteID.GAME_START;
            m_endSpriteID = SpriteID.GAME_END;

            m_prefabDictionary = new Dictionary<PrefabID, GameObject>();
            m_spriteDictionary = new Dictionary<SpriteID, Sprite>();
            m_spritesheetDictionary = new Dictionary<SpritesheetID, Sprite[]>();
            m_svgAssetDictionary = new Dictionary<SVGAssetID, SVGImporter.SVGAsset>();
        }

        /// <summary>
        /// Tags these tables as the Game pack.
        /// </summary>
        public override ResourcePack GetResourcePack() {
            return ResourcePack.Game;
        }

        protected override Dictionary<PrefabID, string> GetPrefabPathDictionary() {
            return s_prefabPathDictionary;
        }

        protected override Dictionary<PrefabID, GameObject> GetPrefabDictionary() {
            return m_prefabDictionary;
        }

        protected override Dictionary<SpriteID, string> GetSpritePathDictionary() {
            return s_spritePathDictionary;
        }

        protected override Dictionary<SpriteID, Sprite> GetSpriteDictionary() {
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
        /// Each cache is cleared and then set to null, so afterwards the matching override returns
        /// null for prefabs, sprites and spritesheets. The null checks make a second call do
        /// nothing.
        /// </summary>
        protected override void _Destroy() {
            if (m_prefabDictionary != null) {
                m_prefabDictionary.Clear();
                m_prefabDictionary = null;
            }

            if (m_spriteDictionary != null) {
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
