/*
 * Loads groups of assets, called packs, and hands out single assets by ID. LoadResourcePack queues
 * a pack, and each Update of this manager advances the queued packs one at a time. Progress and a
 * loading flag are kept in static fields. A pack moves from the loading list to the dictionary
 * once it reports ready. Each asset ID maps to a pack by the START..END range of its enum that it
 * falls in. Lookups then use the manager for that pack. All state is static, and until _Initialize
 * runs, loads are ignored and lookups return null.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIRORA.Resource;
using SVGImporter;

public class ResourceLoader : Manager
{
	// Variables
	private static List<ResourceManager> s_resourceManagerLoadingList;
	/// <summary>
	/// Progress of the current batch from 0 to 1, recomputed each frame by _UpdateResourceLoading.
	/// </summary>
	private static float s_percentageLoaded = 0f;
	/// <summary>
	/// True from the first queued pack that is not yet ready until the loading list is empty.
	/// </summary>
	private static bool s_isLoading;
	
	private bool m_isInitialized;
	
	// Prefabs
	private static Dictionary<ResourcePack, ResourceManager> s_resourceManagerDictionary = null;
	private static void _LoadResourcePack(ResourcePack pack) 
	{
		ResourceManager rsrc = null;
		
		// Before _Initialize creates these collections, a load request is dropped.
		if (s_resourceManagerDictionary == null || s_resourceManagerLoadingList == null) {
			return;
		}
		
		// A pack already queued is not queued again.
		if (!s_resourceManagerDictionary.ContainsKey(pack) && !s_resourceManagerLoadingList.Exists(delegate(ResourceManager r) { return r.GetResourcePack() == pack; })) {
			rsrc = _GetManagerFromPack(pack);
			if (rsrc != null) {
				s_resourceManagerLoadingList.Add(rsrc);
			}
		}
		
		if (rsrc != null) {
			// This line only ever raises the flag. A pack that is already ready when created does
			// not start loading mode, but it still waits for one update before it moves into the
			// dictionary.
			s_isLoading |= !rsrc.IsInitialized;
			rsrc.Initialize();
		} 
	}
	
	/// <summary>
	/// Returns null for any pack without a case here, such as Size.
	/// </summary>
	private static ResourceManager _GetManagerFromPack(ResourcePack rp) {
		ResourceManager rsrc = null;
		switch(rp) {
		case ResourcePack.Main				: 	rsrc = new MainResourceManager(); 			break;
		case ResourcePack.Game 				: 	rsrc = new GameResourceManager(); 			break;
		case ResourcePack.Options 			: 	rsrc = new OptionsResourceManager(); 		break;
		case ResourcePack.Title 			: 	rsrc = new TitleResourceManager(); 			break;
		case ResourcePack.Character			: 	rsrc = new CharacterResourceManager(); 		break;
		case ResourcePack.Item				: 	rsrc = new ItemResourceManager(); 			break;
		default:	break;
		}
		return rsrc;
	}
	
	private static void _UnloadResourcePack(ResourcePack pack) 
	{
		if (s_resourceManagerDictionary != null) {
			ResourceManager rsrc = null;
			if (s_resourceManagerDictionary.TryGetValue(pack, out rsrc)) {
				if (rsrc != null) {
					// Only packs in the dictionary are destroyed; packs still in the loading list
					// are left as they are.
					rsrc.Destroy();
				}
				s_resourceManagerDictionary.Remove(pack);
			}
		}
	}
	
	private void _UpdateResourceLoading(float dt) {
		if (s_resourceManagerLoadingList != null && s_resourceManagerDictionary != null) {
			// Only the first pack in the list advances each frame, because of the break. Progress
			// is (packs done + that pack's fraction) / all packs of this load. For example, with 3
			// packs, one done and the head pack at 0.5, progress is 1.5 / 3.
			for (int i = 0; i < s_resourceManagerLoadingList.Count; i++) {
				ResourceManager rsrc = s_resourceManagerLoadingList[i];
				if (rsrc != null) {
					rsrc.Update(dt);
					s_percentageLoaded = ((float)s_loadedNum + rsrc.LoadingPercentage) / (float)(s_loadedNum + s_resourceManagerLoadingList.Count);
					// When the head pack is ready it moves into the dictionary and leaves the
					// list. The break means the next pack starts on the following frame.
					if (rsrc.IsInitialized) {
						// If this is the last pack in the list, progress is pinned at exactly 1
						// instead of the computed fraction.
						if (i + 1 == s_resourceManagerLoadingList.Count) {
							s_percentageLoaded = 1f;
						}
						++s_loadedNum;
						s_resourceManagerDictionary.Add(rsrc.GetResourcePack(), rsrc);
						s_resourceManagerLoadingList.RemoveAt(i--);
					}
					break;
				}
			}
			
			// The batch counter resets only when the queue empties, so packs queued during a load
			// join the same progress total.
			if (s_isLoading && s_resourceManagerLoadingList.Count == 0) {
				s_isLoading = false;
				s_loadedNum = 0;
			}
		}
		
	}
	
	/// <summary>
	/// Also true before any load has been requested.
	/// </summary>
	public static bool HasFinishedLoading { get { return s_isLoading == false; } }
	public static float LoadingPercentageComplete { get { return ( s_isLoading == false 
		|| s_resourceManagerLoadingList == null 
		|| s_resourceManagerDictionary == null || s_resourceManagerLoadingList.Count == 0 ) ? 1f : s_percentageLoaded; } }
	/// <summary>
	/// Count of packs finished in the current batch, used as the completed part of the progress
	/// fraction.
	/// </summary>
	private static int s_loadedNum = 0;
	
	
	// Resource Pack Searching
	private static ResourcePack _GetResourcePack(PrefabID id) {
		// Bounds are exclusive, so the START and END markers belong to no pack. Ranges are tested
		// in order and the first match wins. An ID outside every range gives Size.
		int id_int = (int)id;
		if ( ( id_int > (int)PrefabID.MAIN_START ) && ( id_int < (int)PrefabID.MAIN_END ) ) { return ResourcePack.Main; }
		if ( ( id_int > (int)PrefabID.GAME_START ) && ( id_int < (int)PrefabID.GAME_END ) ) { return ResourcePack.Game; }
		if ( ( id_int > (int)PrefabID.OPTIONS_START ) && ( id_int < (int)PrefabID.OPTIONS_END ) ) { return ResourcePack.Options; }
		if ( ( id_int > (int)PrefabID.TITLE_START ) && ( id_int < (int)PrefabID.TITLE_END ) ) { return ResourcePack.Title; }
		if ( ( id_int > (int)PrefabID.CHAR_START ) && ( id_int < (int)PrefabID.CHAR_END ) ) { return ResourcePack.Character; }
		if ( ( id_int > (int)PrefabID.ITEM_START ) && ( id_int < (int)PrefabID.ITEM_END ) ) { return ResourcePack.Item; }
		
		return ResourcePack.Size;
	}
	
	private static ResourcePack _GetResourcePack(SpriteID id) {
		int id_int = (int)id;
		if ( ( id_int > (int)SpriteID.MAIN_START ) && ( id_int < (int)SpriteID.MAIN_END ) ) { return ResourcePack.Main; }
		if ( ( id_int > (int)SpriteID.GAME_START ) && ( id_int < (int)SpriteID.GAME_END ) ) { return ResourcePack.Game; }
		if ( ( id_int > (int)SpriteID.OPTIONS_START ) && ( id_int < (int)SpriteID.OPTIONS_END ) ) { return ResourcePack.Options; }
		if ( ( id_int > (int)SpriteID.TITLE_START ) && ( id_int < (int)SpriteID.TITLE_END ) ) { return ResourcePack.Title; }
		if ( ( id_int > (int)SpriteID.ITEM_START ) && ( id_int < (int)SpriteID.ITEM_END ) ) { return ResourcePack.Item; }
		if ( ( id_int > (int)SpriteID.CHAR_START ) && ( id_int < (int)SpriteID.CHAR_END ) ) { return ResourcePack.Character; }
		
		return ResourcePack.Size;
	}
	
	private static ResourcePack _GetResourcePack(SpritesheetID id) {
		int id_int = (int)id;
		if ( ( id_int > (int)SpritesheetID.MAIN_START ) && ( id_int < (int)SpritesheetID.MAIN_END ) ) { return ResourcePack.Main; }
		
		return ResourcePack.Size;
	}
	
	/// <summary>
	/// Every material ID maps to Size.
	/// </summary>
	private static ResourcePack _GetResourcePack(MaterialID id) {
		
		return ResourcePack.Size;
	}
	
	private static ResourcePack _GetResourcePack(SVGAssetID id) {
		int id_int = (int)id;
		if ( ( id_int > (int)SVGAssetID.MAIN_START ) && ( id_int < (int)SVGAssetID.MAIN_END ) ) { return ResourcePack.Main; }
		if ( ( id_int > (int)SVGAssetID.CHAR_START ) && ( id_int < (int)SVGAssetID.CHAR_END ) ) { return ResourcePack.Character; }
		if ( ( id_int > (int)SVGAssetID.ITEM_START ) && ( id_int < (int)SVGAssetID.ITEM_END ) ) { return ResourcePack.Item; }
		
		return ResourcePack.Size;
	}
	
	
	// Public Wrapped Methods
	public static void LoadResourcePack(ResourcePack pack) {
		_LoadResourcePack(pack);
	}
	
	public static void UnloadResourcePack(ResourcePack pack) {
		_UnloadResourcePack(pack);
	}
	
	public static bool IsResourcePackInDictionary(ResourcePack pack) {
		if (s_resourceManagerDictionary != null && s_resourceManagerDictionary.ContainsKey(pack)) {
			return true;
		}
		
		return false;
	}
	
	public static GameObject GetResource(PrefabID id, bool willUseAspectScale = true) {
		GameObject obj = null;
		if (s_resourceManagerDictionary != null) {
			ResourcePack rp = _GetResourcePack(id);
			ResourceManager rsrc = null;
			
			// If the pack is not loaded, a new manager for it is created for this lookup only and
			// is not stored, so later calls create another.
			if (s_resourceManagerDictionary.TryGetValue(rp, out rsrc)) {
				obj = rsrc.GetResource(id);
			} else {
				rsrc = _GetManagerFromPack(rp);
				obj = rsrc.GetResource(id);
			}
		}
		if(obj != null) {
			// Text meshes in the new object are set to full alpha and keep their colour.
			TextMesh[] txtMeshArray = obj.GetComponentsInChildren<TextMesh>();
			foreach(TextMesh txtMesh in txtMeshArray) {
				if(txtMesh != null) {
					Color col = txtMesh.color;
					col.a = 1;
					txtMesh.color = col;
				}
			}
			
			if ( willUseAspectScale ) {
				obj.transform.localScale = Main.Instance.AspectScale;
			}
			
			// Object becomes our child.
			if ( SceneManager.Instance != null && 
				SceneManager.Instance.CurrentScene != null && 
				SceneManager.Instance.CurrentScene.Root != null ) {
				// The object is parented to the current scene's root. If there is no scene or
				// root, it stays at the top level.
				obj.transform.parent = SceneManager.Instance.CurrentScene.Root.transform;
			}
			
			// Runs last, so the scale holds under the new parent.
			if ( willUseAspectScale ) {
				// With an AspectScale of 1.5, the final local scale is 1.5 * 0.91 = 1.365 on each
				// axis.
				obj.transform.localScale = Main.Instance.AspectScale * 0.91f;
			}
		}
		
		return obj;
	}
	
	public static Sprite GetResource(SpriteID id) {
		Sprite spr = null;
		
		if (s_resourceManagerDictionary != null) {
			ResourcePack rp = _GetResourcePack(id);
			ResourceManager rsrc = null;
			
			if (s_resourceManagerDictionary.TryGetValue(rp, out rsrc)) {
				spr = rsrc.GetResource(id);
			} else {
				rsrc = _GetManagerFromPack(rp);
				spr = rsrc.GetResource(id);
			}
		}
		
		return spr;
	}
	
	public static Sprite[] GetResource(SpritesheetID id) {
		Sprite[]
			sprArray = null;
		
		if (s_resourceManagerDictionary != null) {
			ResourcePack
				rp = _GetResourcePack(id);
			ResourceManager
				rsrc = null;
			// Spritesheets have no fallback: if the pack is not loaded, the result is null.
			if (s_resourceManagerDictionary.TryGetValue(rp, out rsrc)) {
				sprArray = rsrc.GetResource(id);
			}
		}
		
		return sprArray;
	}
	
	public static Material GetResource(MaterialID id) {
		Material mat = null;
		
		if (s_resourceManagerDictionary != null) {
			ResourcePack rp = _GetResourcePack(id);
			ResourceManager rsrc = null;
			
			if (s_resourceManagerDictionary.TryGetValue(rp, out rsrc)) {
				mat = rsrc.GetResource(id);
			}
		}
		
		return mat;
	}
	
	public static SVGAsset GetResource(SVGAssetID id) {
		SVGAsset svgAsset = null;
		
		if (s_resourceManagerDictionary != null) {
			ResourcePack rp = _GetResourcePack(id);
			ResourceManager rsrc = null;
			
			// Uses the same unloaded-pack fallback as prefabs and sprites.
			if (s_resourceManagerDictionary.TryGetValue(rp, out rsrc)) {
				svgAsset = rsrc.GetResource(id);
			} else {
				rsrc = _GetManagerFromPack(rp);
				svgAsset = rsrc.GetResource(id);
			}
		}
		return svgAsset;
	}
	
	// Internal Methods
	protected override void _Initialize(params object[] param)
	{
		s_resourceManagerLoadingList = new List<ResourceManager>();
		s_resourceManagerDictionary = new Dictionary<ResourcePack, ResourceManager>();
		
		// Compiles all loaded shaders now, so their first use later does not stall a frame.
		Shader.WarmupAllShaders();
		
		m_isInitialized = true;
	}
	protected override void _Update(float dt) 
	{
		_UpdateResourceLoading(dt);
	}
	
	
	// Inherited Functions
	protected override bool _HasInitialized()
	{
		return m_isInitialized;
	}
}
