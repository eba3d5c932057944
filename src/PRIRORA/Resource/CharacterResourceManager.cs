/*
 * Supplies the character resource pack's asset tables to the ResourceManager base class. Relative
 * asset paths for prefabs, CG sprites and SVG faces, notes and special faces are kept in static
 * dictionaries. The static constructor builds these once, and every instance shares them. Each
 * instance owns its own cache dictionaries for loaded objects. The instance constructor sets the
 * CHAR_START/CHAR_END ID ranges and creates empty caches, the overrides hand both kinds of table
 * to the base class, and _Destroy empties and drops the caches, after which the cache getters
 * return null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PRIRORA.Resource
{
    /// <summary>
    /// Each path dictionary is paired with a cache dictionary of the same key type: the path side
    /// is static, and the cache side belongs to one instance.
    /// </summary>
    public class CharacterResourceManager : ResourceManager
    {
        /// <summary>
        /// Being readonly fixes only the reference. The contents can still be changed through the
        /// value GetPrefabPathDictionary returns, and such a change reaches every instance.
        /// </summary>
        private static readonly Dictionary<PrefabID, string> s_prefabPathDictionary;
        /// <summary>
        /// Per-instance prefab cache keyed like s_prefabPathDictionary.
        /// </summary>
        private Dictionary<PrefabID, GameObject> m_prefabDictionary;

        /// <summary>
        /// Twenty-five entries: one CG for each character plus a second CG for the five characters
        /// of the last group.
        /// </summary>
        private static readonly Dictionary<SpriteID, string> s_spritePathDictionary;
        private Dictionary<SpriteID, Sprite> m_spriteDictionary;

        /// <summary>
        /// Built with no entries, so this pack lists no spritesheets.
        /// </summary>
        private static readonly Dictionary<SpritesheetID, string> s_spritesheetPathDictionary;
        private Dictionary<SpritesheetID, Sprite[]> m_spritesheetDictionary;

        /// <summary>
        /// Also built empty, so this pack lists no materials.
        /// </summary>
        private static readonly Dictionary<MaterialID, string> s_materialPathDictionary;
        private Dictionary<MaterialID, Material> m_materialDictionary;

        /// <summary>
        /// Face, note and special-face paths. Each special face sits in the same folder as its
        /// normal face, with " 2" appended to the file name.
        /// </summary>
        private static readonly Dictionary<SVGAssetID, string> s_svgAssetPathDictionary;
        /// <summary>
        /// Cache of SVGImporter.SVGAsset objects keyed by SVGAssetID, with the same lifetime as the
        /// other caches.
        /// </summary>
        private Dictionary<SVGAssetID, SVGImporter.SVGAsset> m_svgAssetDictionary;

        /// <summary>
        /// Runs after the static constructor, so the path tables already exist. It loads nothing
        /// itself; it only sets ranges and creates caches.
        /// </summary>
        public CharacterResourceManager()
        {
            // These range fields are declared in the base class; the CHAR_START and CHAR_END
            // markers bound this pack's prefab IDs.
            m_startPrefabID = PrefabID.CHAR_START;
            m_endPrefabID = PrefabID.CHAR_END;

            // The sprite range uses the CHAR_ markers of SpriteID in the same way.
            m_startSpriteID = SpriteID.CHAR_START;
            m_endSpriteID = SpriteID.CHAR_END;

            // Caches start empty and fill as the pack preloads.
            m_prefabDictionary = new Dictionary<PrefabID, GameObject>();
            m_spriteDictionary = new Dictionary<SpriteID, Sprite>();
            m_spritesheetDictionary = new Dictionary<SpritesheetID, Sprite[]>();

            m_startSVGAssetID = SVGAssetID.CHAR_START;
            m_endSVGAssetID = SVGAssetID.CHAR_END;

            m_svgAssetDictionary = new Dictionary<SVGAssetID, SVGImporter.SVGAsset>();
        }

        /// <summary>
        /// Runs once, before the first instance is built or any static member is used. If an
        /// initializer below adds the same key twice, Dictionary throws ArgumentException. The type
        /// then fails to initialize, and every later use of CharacterResourceManager throws
        /// TypeInitializationException.
        /// </summary>
        static CharacterResourceManager()
        {
            // Twenty prefab paths under Prefabs/Characters, one per character, with no file
            // extensions.
            s_prefabPathDictionary = new Dictionary<PrefabID, string>()
            {
                {PrefabID.Nerd_Senpai, "Prefabs/Characters/Character_Nerd"},
                {PrefabID.Young_Senpai, "Prefabs/Characters/Character_Young"},
                {PrefabID.Lazy_Senpai, "Prefabs/Characters/Character_Lazy"},

                {PrefabID.Art_Club_Senpai, "Prefabs/Characters/Character_Art"},
                {PrefabID.Matsuri_Senpai, "Prefabs/Characters/Character_Matsuri"},
                {PrefabID.Science_Lab_Senpai, "Prefabs/Characters/Character_Science"},

                {PrefabID.Gamer_Senpai, "Prefabs/Characters/Character_Gamer"},
                {PrefabID.Gourmet_Club_Senpai, "Prefabs/Characters/Character_Gourmet"},
                {PrefabID.Delinquent_Senpai, "Prefabs/Characters/Character_Delinquent"},

                {PrefabID.Basketball_Captain_Senpai, "Prefabs/Characters/Character_Basketball"},
                {PrefabID.Drama_Club_Senpai, "Prefabs/Characters/Character_Drama"},
                {PrefabID.Goat_Senpai, "Prefabs/Characters/Character_Goat"},
                {PrefabID.Calligraphy_Club_Senpai, "Prefabs/Characters/Character_Calligraphy"},
                {PrefabID.Butler_Senpai, "Prefabs/Characters/Character_Butler"},
                {PrefabID.Student_Council_President_Senpai, "Prefabs/Characters/Character_Council"},

                {PrefabID.Crammer_Senpai, "Prefabs/Characters/Character_Crammer"},
                {PrefabID.Idol_Senpai, "Prefabs/Characters/Character_Idol"},
                {PrefabID.Rocker_Senpai, "Prefabs/Characters/Character_Rocker"},
                {PrefabID.Sensei_Senpai, "Prefabs/Characters/Character_Sensei"},
                {PrefabID.Childhood_Friend_Senpai, "Prefabs/Characters/Character_Childhood"}
            };

            // Each of the twenty characters gets a _CG entry. For Crammer, Idol, Rocker, Sensei
            // and Childhood Friend, the _CG path points at a middle image (crammer_middlecg,
            // idol_cg_mid) and a separate _CG2 key points at the end image (crammer_endcg,
            // idol_cg_end). File names vary in case and wording between characters, so no single
            // rule derives a path from its ID.
            s_spritePathDictionary = new Dictionary<SpriteID, string>()
            {
                {SpriteID.Nerd_Senpai_CG, "Source/CG Export/Nerd_cg"},
                {SpriteID.Young_Senpai_CG, "Source/CG Export/young_cg"},
                {SpriteID.Lazy_Senpai_CG, "Source/CG Export/Lazy_cg"},

                {SpriteID.Art_Club_Senpai_CG, "Source/CG Export/art_cg"},
                {SpriteID.Matsuri_Senpai_CG, "Source/CG Export/festival_cg"},
                {SpriteID.Science_Lab_Senpai_CG, "Source/CG Export/science_cg"},

                {SpriteID.Gamer_Senpai_CG, "Source/CG Export/gamer_endcg"},
                {SpriteID.Gourmet_Club_Senpai_CG, "Source/CG Export/gourmet_endcg"},
                {SpriteID.Delinquent_Senpai_CG, "Source/CG Export/delinquent_cg"},

                {SpriteID.Basketball_Captain_Senpai_CG, "Source/CG Export/Basketball_cg"},
                {SpriteID.Drama_Club_Senpai_CG, "Source/CG Export/drama_cg"},
                {SpriteID.Goat_Senpai_CG, "Source/CG Export/Goat_cg"},
                {SpriteID.Calligraphy_Club_Senpai_CG, "Source/CG Export/calligraphy_cg"},
                {SpriteID.Butler_Senpai_CG, "Source/CG Export/Butler_cg"},
                {SpriteID.Student_Council_President_Senpai_CG, "Source/CG Export/council_cg"},

                {SpriteID.Crammer_Senpai_CG, "Source/CG Export/crammer_middlecg"},
                {SpriteID.Idol_Senpai_CG, "Source/CG Export/idol_cg_mid"},
                {SpriteID.Rocker_Senpai_CG, "Source/CG Export/rocker_cg_mid"},
                {SpriteID.Sensei_Senpai_CG, "Source/CG Export/sensei_cg_mid"},
                {SpriteID.Childhood_Friend_Senpai_CG, "Source/CG Export/Childhood_cg_mid"},
                {SpriteID.Crammer_Senpai_CG2, "Source/CG Export/crammer_endcg"},
                {SpriteID.Idol_Senpai_CG2, "Source/CG Export/idol_cg_end"},
                {SpriteID.Rocker_Senpai_CG2, "Source/CG Export/rocker_cg_END"},
                {SpriteID.Sensei_Senpai_CG2, "Source/CG Export/sensei_cg_end"},
                {SpriteID.Childhood_Friend_Senpai_CG2, "Source/CG Export/Childhood_cg_end"}
            };

            // The empty initializers keep these dictionaries non-null, so a lookup finds nothing
            // instead of failing on null.
            s_spritesheetPathDictionary = new Dictionary<SpritesheetID, string>() { };
            s_materialPathDictionary = new Dictionary<MaterialID, string>() { };

            // Forty-three entries: twenty _FACE heads, twenty _NOTE collection notes and three
            // _SPECIALFACE heads for Goat, Delinquent and Crammer. Some face paths sit inside a
            // uniform subfolder and others directly under Source/Characters. File names contain
            // spaces.
            s_svgAssetPathDictionary = new Dictionary<SVGAssetID, string>()
            {
                {SVGAssetID.Nerd_Senpai_FACE, "Source/Characters/uniform/nerd/nerd head"},
                {SVGAssetID.Young_Senpai_FACE, "Source/Characters/uniform/young/young head"},
                {SVGAssetID.Lazy_Senpai_FACE, "Source/Characters/uniform/lazy/lazy head"},

                {SVGAssetID.Art_Club_Senpai_FACE, "Source/Characters/uniform/art/art head"},
                {SVGAssetID.Matsuri_Senpai_FACE, "Source/Characters/matsuri_senpai/matsuri head"},
                {SVGAssetID.Science_Lab_Senpai_FACE, "Source/Characters/science_lab_senpai/sciencelab head"},

                {SVGAssetID.Gamer_Senpai_FACE, "Source/Characters/uniform/gamer/gamer head"},
                {SVGAssetID.Gourmet_Club_Senpai_FACE, "Source/Characters/uniform/gourmet/gourmet head"},
                {SVGAssetID.Delinquent_Senpai_FACE, "Source/Characters/delinquent/delinquent head"},

                {SVGAssetID.Basketball_Captain_Senpai_FACE, "Source/Characters/basketball/basketball head"},
                {SVGAssetID.Drama_Club_Senpai_FACE, "Source/Characters/drama_club_senpai/drama head"},
                {SVGAssetID.Goat_Senpai_FACE, "Source/Characters/uniform/goat/goat head"},
                {SVGAssetID.Calligraphy_Club_Senpai_FACE, "Source/Characters/calligraphy_senpai/calligraphy head"},
                {SVGAssetID.Butler_Senpai_FACE, "Source/Characters/butler_senpai/butler head"},
                {SVGAssetID.Student_Council_President_Senpai_FACE, "Source/Characters/uniform/council/council head"},

                {SVGAssetID.Crammer_Senpai_FACE, "Source/Characters/crammer_senpai/crammer head"},
                {SVGAssetID.Idol_Senpai_FACE, "Source/Characters/idol/idol head"},
                {SVGAssetID.Rocker_Senpai_FACE, "Source/Characters/rocker_senpai/rocker head"},
                {SVGAssetID.Sensei_Senpai_FACE, "Source/Characters/sensei/sensei head"},
                {SVGAssetID.Childhood_Friend_Senpai_FACE, "Source/Characters/uniform/childhood/childhood head"},

                {SVGAssetID.Nerd_Senpai_NOTE, "Source/UI/Collection/notes/Note_Nerd"},
                {SVGAssetID.Young_Senpai_NOTE, "Source/UI/Collection/notes/Note_Young"},
                {SVGAssetID.Lazy_Senpai_NOTE, "Source/UI/Collection/notes/Note_Lazy"},

                {SVGAssetID.Art_Club_Senpai_NOTE, "Source/UI/Collection/notes/Note_ArtClub"},
                {SVGAssetID.Matsuri_Senpai_NOTE, "Source/UI/Collection/notes/Note_Matsuri"},
                {SVGAssetID.Science_Lab_Senpai_NOTE, "Source/UI/Collection/notes/Note_ScienceLab"},

                {SVGAssetID.Gamer_Senpai_NOTE, "Source/UI/Collection/notes/Note_Gamer"},
                {SVGAssetID.Gourmet_Club_Senpai_NOTE, "Source/UI/Collection/notes/Note_GourmetClub"},
                {SVGAssetID.Delinquent_Senpai_NOTE, "Source/UI/Collection/notes/Note_Delinquent"},

                {SVGAssetID.Basketball_Captain_Senpai_NOTE, "Source/UI/Collection/notes/Note_Basketball"},
                {SVGAssetID.Drama_Club_Senpai_NOTE, "Source/UI/Collection/notes/Note_DramaClub"},
                {SVGAssetID.Goat_Senpai_NOTE, "Source/UI/Collection/notes/Note_Goat"},
                {SVGAssetID.Calligraphy_Club_Senpai_NOTE, "Source/UI/Collection/notes/Note_Calligraphy"},
                {SVGAssetID.Butler_Senpai_NOTE, "Source/UI/Collection/notes/Note_Butler"},
                {
                    SVGAssetID.Student_Council_President_Senpai_NOTE,
                    "Source/UI/Collection/notes/Note_StudentCouncilPresident"
                },

                {SVGAssetID.Crammer_Senpai_NOTE, "Source/UI/Collection/notes/Note_Crammer"},
                {SVGAssetID.Idol_Senpai_NOTE, "Source/UI/Collection/notes/Note_Idol"},
                {SVGAssetID.Rocker_Senpai_NOTE, "Source/UI/Collection/notes/Note_Rocker"},
                {SVGAssetID.Sensei_Senpai_NOTE, "Source/UI/Collection/notes/Note_Sensei"},
                {SVGAssetID.Childhood_Friend_Senpai_NOTE, "Source/UI/Collection/notes/Note_ChildhoodFriend"},


                {SVGAssetID.Goat_Senpai_SPECIALFACE, "Source/Characters/uniform/goat/goat head 2"},
                {SVGAssetID.Delinquent_Senpai_SPECIALFACE, "Source/Characters/delinquent/delinquent head 2"},
                {SVGAssetID.Crammer_Senpai_SPECIALFACE, "Source/Characters/crammer_senpai/crammer head 2"},
            };
        }

        /// <summary>
        /// Marks this manager as serving the Character pack.
        /// </summary>
        public override ResourcePack GetResourcePack()
        {
            return ResourcePack.Character;
        }

        /// <summary>
        /// Returns the shared static table, not a copy.
        /// </summary>
        protected override Dictionary<PrefabID, string> GetPrefabPathDictionary()
        {
            return s_prefabPathDictionary;
        }

        /// <summary>
        /// Returns this instance's cache, which is null once _Destroy has run.
        /// </summary>
        protected override Dictionary<PrefabID, GameObject> GetPrefabDictionary()
        {
            return m_prefabDictionary;
        }

        protected override Dictionary<SpriteID, string> GetSpritePathDictionary()
        {
            return s_spritePathDictionary;
        }

        /// <summary>
        /// Null once _Destroy has run.
        /// </summary>
        protected override Dictionary<SpriteID, Sprite> GetSpriteDictionary()
        {
            return m_spriteDictionary;
        }

        /// <summary>
        /// Returns the empty spritesheet path table.
        /// </summary>
        protected override Dictionary<SpritesheetID, string> GetSpritesheetPathDictionary()
        {
            return s_spritesheetPathDictionary;
        }

        protected override Dictionary<SpritesheetID, Sprite[]> GetSpritesheetDictionary()
        {
            return m_spritesheetDictionary;
        }

        /// <summary>
        /// Returns the empty material path table.
        /// </summary>
        protected override Dictionary<MaterialID, string> GetMaterialPathDictionary()
        {
            return s_materialPathDictionary;
        }

        protected override Dictionary<MaterialID, Material> GetMaterialDictionary()
        {
            return m_materialDictionary;
        }

        /// <summary>
        /// Returns the face, note and special-face path table shared by all instances.
        /// </summary>
        protected override Dictionary<SVGAssetID, string> GetSVGAssetPathDictionary()
        {
            return s_svgAssetPathDictionary;
        }

        /// <summary>
        /// Returns this instance's SVG cache, which is null once _Destroy has run.
        /// </summary>
        protected override Dictionary<SVGAssetID, SVGImporter.SVGAsset> GetSVGAssetDictionary()
        {
            return m_svgAssetDictionary;
        }

        /// <summary>
        /// Empties and releases the prefab, sprite, spritesheet and SVG caches. Dropping the
        /// references lets loaded assets become eligible for unloading. The null checks make a second
        /// call do nothing.
        /// </summary>
        protected override void _Destroy()
        {
            // Clear runs before the reference is dropped, so any holder that kept the dictionary
            // from an earlier getter call also sees it emptied.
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

            if (m_svgAssetDictionary != null)
            {
                m_svgAssetDictionary.Clear();
                m_svgAssetDictionary = null;
            }
        }
    }
}
