using System;
using System.Collections.Generic;
using UnityEngine;
using SVGImporter;

namespace PRIRORA.Resource
{
    /// <summary>
    /// Preloads one asset kind per phase, spending at most LOAD_TIME_PER_FRAME of real time per
    /// Update call. A subclass fills the ID ranges and dictionaries. Each ID range is exclusive at
    /// both ends, so start = 3 and end = 7 loads IDs 4, 5 and 6.
    /// </summary>
    public abstract class ResourceManager
    {
        // ==================================================
        // Private Types
        // ==================================================
        
        // 여러 리소스 타입을 로드할 때 사용하는 로딩 페이즈
        // 각 페이즈마다, 리소스 로딩과 파괴의 작업을 수행할 수 있다.
        public enum LoadPhase
        {
            /// <summary>
            /// The order of the members is not the load order. The chain in Update is PREFAB,
            /// SPRITE, SPRITESHEET, MATERIAL, SVGASSET, then DONE.
            /// </summary>
            NONE = 0,
            
            PREFAB,
            SPRITE,
            MATERIAL,
            SPRITESHEET,
            SVGASSET,
            DONE
        }
        
        // 리소스들의 로딩 또는 파괴를 수행
        private enum LoadState
        {
            NONE = 0,
            
            /// <summary>
            /// Each Update call either loads a batch (LOAD) or destroys that batch's preview
            /// objects (DESTROY). The two states alternate across frames.
            /// </summary>
            LOAD,
            DESTROY
        }
        
        
        // ==================================================
        // Variables
        // ==================================================
        
        // 프레임 레이트의 목표치 (프레임 레이트가 높아질수록 프레임 정상화가 더 잘되긴 함.)
        //  * Max Frame Rate의 변경은 프로젝트 단에서 관리하는 것으로 한다.
        private const float TARGET_FRAMERATE = 120.0f;
        
        // 한 프레임 내에서 리소스의 로드에 할당해주는 시간.
        // 한 프레임 시간 안에 로딩이 모두 끝나지 않으면, 잠시 로딩을 멈추었다가 다음 프레임에 다시 로딩을 수행한다.
        private const float LOAD_TIME_PER_FRAME = 1.0f / TARGET_FRAMERATE;
        
        /// <summary>
        /// This is set at the start of every Update call. The per-frame time budget is measured
        /// from it, using real time so the budget is not affected by Time.timeScale.
        /// </summary>
        private float m_startTime;
        
        /// <summary>
        /// This is the next raw ID to load within the current phase. It persists across frames so a
        /// batch resumes where the last one stopped.
        /// </summary>
        private int m_loadIndex;
        
        /// <summary>
        /// This is the exclusive end of the current phase. When m_loadIndex reaches it, the phase
        /// advances.
        /// </summary>
        private int m_endIndex;
        
        private LoadPhase m_loadPhase;
        
        private LoadState m_loadState;
        
        /// <summary>
        /// m_totalItems is the denominator of LoadingPercentage. For a sprite sheet, the expected
        /// count is one item per sheet ID, but m_loadedItems rises once per sprite in the sheet.
        /// Progress can therefore differ from one phase to the next and can exceed 1.
        /// </summary>
        private int m_totalItems;
        private int m_loadedItems;
        
        
        // 로딩된 GameObject 리스트
        //  * 여기서 관리하는 GameObject 들은 Destroy() 함수를 통해서 Destroy 가능.
        //  * 프리팹의 경우 실제 오브젝트가 생기기 때문에 파괴해줘야 하고, 스프라이트는 스프라이트 렌더러가 들어가 프리뷰 이미지를 보여주도록 한다.
        private List<GameObject> m_loadedResourceList;
        
        
        // 머티리얼의 시작 ID (프로젝트에 맞는, _ResourceManager 에서 오버라이드 해야함.)
        protected MaterialID m_startMaterialID;
        
        // 머티리얼의 끝 ID (프로젝트에 맞는, _ResourceManager 에서 오버라이드 해야함.)
        protected MaterialID m_endMaterialID;
        
        // 프리팹의 시작 ID (프로젝트에 맞는, _ResourceManager 에서 오버라이드 해야함.)
        protected PrefabID m_startPrefabID = PrefabID.Size;
        
        // 프리팹의 끝 ID (프로젝트에 맞는, _ResourceManager 에서 오버라이드 해야함.)
        protected PrefabID m_endPrefabID = PrefabID.Size;
        
        // 스프라이트의 시작 ID (프로젝트에 맞는, _ResourceManager 에서 오버라이드 해야함.)
        protected SpriteID m_startSpriteID = SpriteID.Size;
        
        // 스프라이트의 끝 ID (프로젝트에 맞는, _ResourceManager 에서 오버라이드 해야함.)
        protected SpriteID m_endSpriteID = SpriteID.Size;
        
        // 스프라이트 시트의 시작 ID (프로젝트에 맞는, _ResourceManager 에서 오버라이드 해야함.)
        protected SpritesheetID m_startSpritesheetID = SpritesheetID.Size;
        
        // 스프라이트 시트의 끝 ID (프로젝트에 맞는, _ResourceManager 에서 오버라이드 해야함.)
        protected SpritesheetID m_endSpritesheetID = SpritesheetID.Size;
        
        // SVG Asset 시작 ID (프로젝트에 맞는, _ResourceManager 에서 오버라이드 해야함.)
        protected SVGAssetID m_startSVGAssetID = SVGAssetID.Size;
        
        // SVG Asset 끝 ID (프로젝트에 맞는, _ResourceManager 에서 오버라이드 해야함.)
        protected SVGAssetID m_endSVGAssetID = SVGAssetID.Size;
        
        
        // ==================================================
        // Functions
        // ==================================================
        
        // 반드시 오버라이드 되어야 하는 함수
        public abstract ResourcePack GetResourcePack();
        protected abstract Dictionary<PrefabID, GameObject> GetPrefabDictionary();
        protected abstract Dictionary<PrefabID, string> GetPrefabPathDictionary();
        protected abstract Dictionary<SpriteID, Sprite> GetSpriteDictionary();
        protected abstract Dictionary<SpriteID, string> GetSpritePathDictionary();
        protected abstract Dictionary<SpritesheetID, Sprite[]> GetSpritesheetDictionary();
        protected abstract Dictionary<SpritesheetID, string> GetSpritesheetPathDictionary();
        protected abstract Dictionary<MaterialID, Material> GetMaterialDictionary();
        protected abstract Dictionary<MaterialID, string> GetMaterialPathDictionary();
        protected abstract Dictionary<SVGAssetID, SVGAsset> GetSVGAssetDictionary();
        protected abstract Dictionary<SVGAssetID, string> GetSVGAssetPathDictionary();
        
        protected abstract void _Destroy();
        
        
        
        // 로딩 페이즈 타입 리턴
        public LoadPhase Phase
        {
            get { return m_loadPhase; }
        }
        
        // 로딩 과정을 얼마나 진행했는지 리턴 (0.0f ~ 1.0f)
        public float LoadingPercentage
        {
            // If m_totalItems is 0, this is 0/0 in float arithmetic, which gives NaN rather than
            // throwing.
            get { return (float)m_loadedItems / (float)m_totalItems; }
        }
        
        // 초기화
        public void Initialize()
        {
            // 이미 초기화된 경우 리턴
            if (IsInitialized == true)
            {
                // IsInitialized only becomes true after loading finishes. A second call made while
                // loading is still running gets past this check, adds to m_totalItems again and
                // restarts the prefab phase.
                return;
            }
            
            // 레이지 인스턴스 생성
            m_loadedResourceList = new List<GameObject>();
            
            // 로딩할 개별 아이템의 총 합계 구하기
            if (m_startPrefabID != PrefabID.Size || m_endPrefabID != PrefabID.Size)
            {
                Dictionary<PrefabID, string> prefabPathDict = GetPrefabPathDictionary();
                // Both ends are excluded, so the count is end - start - 1. For example, start 0
                // and end 5 gives 4. The same rule applies to every kind below.
                int totalPrefabCount = (int)m_endPrefabID - (int)m_startPrefabID - 1;
                
                // 리소스팩을 지정되지 않은 경우는 없어야 한다. (프리팹의 경우)
                if (prefabPathDict != null)
                {
                    // 만약 프리팹 리소스의 개수와 Total 리소스의 개수가 동일하지 않다면 오류 경고
                    if (totalPrefabCount != prefabPathDict.Count)
                    {
                        Debug.LogError("Inconsistent Prefab Path Count");
                    }
                }
                else if (totalPrefabCount != 0)
                {
                    Debug.LogError("Inconsistent Prefab Path Count");
                }
                
                // A mismatch is only logged. The expected count is still used as the progress
                // total, so missing paths keep the percentage below 1.
                m_totalItems += totalPrefabCount;
            }
            
            if (m_startSpriteID != SpriteID.Size || m_endSpriteID != SpriteID.Size)
            {
                Dictionary<SpriteID, string> spritePathDict = GetSpritePathDictionary();
                int totalSpriteCount = (int)m_endSpriteID - (int)m_startSpriteID - 1;

                // 리소스팩을 지정되지 않은 경우는 없어야 한다. (스프라이트의 경우)
                if (spritePathDict != null)
                {
                    // 만약 스프라이트 리소스의 개수와 Total 리소스의 개수가 동일하지 않다면 오류 경고
                    if (totalSpriteCount != spritePathDict.Count)
                    {
                        Debug.Log(totalSpriteCount + " | " + spritePathDict.Count);
                        Debug.LogError("Inconsistent Sprite Path Count");
                    }
                }
                else if (totalSpriteCount != 0)
                {
                    Debug.LogError("Inconsistent Sprite Path Count");
                }

                m_totalItems += totalSpriteCount;
            }
            
            if (m_startSpritesheetID != SpritesheetID.Size || m_endSpritesheetID != SpritesheetID.Size)
            {
                Dictionary<SpritesheetID, string> spritesheetPathDict = GetSpritesheetPathDictionary();
                int totalSpritesheetCount = (int)m_endSpritesheetID - (int)m_startSpritesheetID - 1;
                
                // 리소스팩을 지정되지 않은 경우는 없어야 한다. (스프라이트시트의 경우)
                if (spritesheetPathDict != null)
                {
                    // 만약 스프라이트시트 리소스의 개수와 Total 리소스의 개수가 동일하지 않다면 오류 경고
                    if (totalSpritesheetCount != spritesheetPathDict.Count)
                    {
                        Debug.LogError("Inconsistent Spritesheet Path Count");
                    }
                }
                else if (totalSpritesheetCount != 0)
                {
                    Debug.LogError("Inconsistent Spritesheet Path Count");
                }

                m_totalItems += totalSpritesheetCount;
            }
            
            // Unlike the other kinds, materials use NONE rather than Size as the "unset" marker,
            // because these fields have no Size default.
            if (m_startMaterialID != MaterialID.NONE || m_endMaterialID != MaterialID.NONE)
            {
                Dictionary<MaterialID, string> materialPathDict = GetMaterialPathDictionary();
                int totalMaterialCount = (int)m_endMaterialID - (int)m_startMaterialID - 1;
                
                // 리소스팩을 지정되지 않은 경우는 없어야 한다. (머티리얼의 경우)
                if (materialPathDict != null)
                {
                    // 만약 머티리얼 리소스의 개수와 Total 리소스의 개수가 동일하지 않다면 오류 경고
                    if (totalMaterialCount != materialPathDict.Count)
                    {
                        Debug.LogError("Inconsistent Material Path Count");
                    }
                }
                else if (totalMaterialCount != 0)
                {
                    Debug.LogError("Inconsistent Material Path Count");
                }

                m_totalItems += totalMaterialCount;
            }

            if (m_startSVGAssetID != SVGAssetID.Size || m_endSVGAssetID != SVGAssetID.Size)
            {
                Dictionary<SVGAssetID, string> svgAssetPathDict = GetSVGAssetPathDictionary();
                int totalSVGAssetCount = (int)m_endSVGAssetID - (int)m_startSVGAssetID - 1;
                
                // 리소스팩을 지정되지 않은 경우는 없어야 한다. (SVG Asset의 경우)
                if (svgAssetPathDict != null)
                {
                    // 만약 SVG Asset 리소스의 개수와 Total 리소스의 개수가 동일하지 않다면 오류 경고
                    if (totalSVGAssetCount != svgAssetPathDict.Count)
                    {
                        Debug.LogError("Inconsistent SVGAsset Path Count");
                    }
                }
                else if (totalSVGAssetCount != 0)
                {
                    Debug.LogError("Inconsistent SVGAsset Path Count");
                }
                
                m_totalItems += totalSVGAssetCount;
            }
            
            // 프리팹 로딩 시작
            _StartPrefabLoad();
        }
        
        // 초기화가 되었는지 확인
        public bool IsInitialized
        {
            get { return m_loadPhase == LoadPhase.DONE; }
        }
        
        // 업데이트 함수
        public void Update(float deltaTime)
        {
            if (m_loadPhase != LoadPhase.DONE)
            {
                // Taken once per Update call, so all loops in this frame share one budget.
                m_startTime = Time.realtimeSinceStartup;
                
                if (m_loadState == LoadState.LOAD)
                {
                    switch (m_loadPhase)
                    {
                        case LoadPhase.PREFAB:      _UpdatePrefabLoad();        break;
                        case LoadPhase.SPRITE:      _UpdateSpriteLoad();        break;
                        case LoadPhase.SPRITESHEET: _UpdateSpritesheetLoad();   break;
                        case LoadPhase.MATERIAL:    _UpdateMaterialLoad();      break;
                        case LoadPhase.SVGASSET:    _UpdateSVGAssetLoad();      break;
                    }
                }
                else if (m_loadState == LoadState.DESTROY)
                {
                    // Preview objects from the previous batch live for exactly one frame. They are
                    // destroyed before the next batch is loaded.
                    _DestroyLoadedResources();

                    // 아직 로드할 아이템이 남은 경우
                    //  -> 로드 과정 실행
                    if (m_loadIndex < m_endIndex)
                    {
                        m_loadState = LoadState.LOAD;
                    }
                    // 현재 로드 페이즈의 로드가 모두 완료되었을 때
                    //  -> 다음 로드 페이즈가 존재하는 경우, 해당 로드 페이즈 시작
                    //  -> 아니면 최종 로딩 완료 처리
                    else
                    {
                        switch (m_loadPhase)
                        {
                            case LoadPhase.PREFAB:      _StartSpriteLoad();           break;
                            case LoadPhase.SPRITE:      _StartSpritesheetLoad();      break;
                            case LoadPhase.SPRITESHEET: _StartMaterialLoad();         break;
                            case LoadPhase.MATERIAL:    _StartSVGAssetLoad();         break;
                            case LoadPhase.SVGASSET:    m_loadPhase = LoadPhase.DONE; break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Destroys only the preview instances. The loaded assets stay cached in the subclass
        /// dictionaries.
        /// </summary>
        private void _DestroyLoadedResources()
        {
            if (m_loadedResourceList != null)
            {
                for (int i = 0; i < m_loadedResourceList.Count; ++i)
                {
                    GameObject item = m_loadedResourceList[i];
                    _SafeDestroy(ref item);
                }

                m_loadedResourceList.Clear();
            }
        }
        
        // 파괴
        public void Destroy()
        {
            _Destroy();
        }
        
        
        // 프리팹 ID 시작 번호
        public PrefabID StartPrefabID
        {
            get { return m_startPrefabID; }
        }

        // 프리팹 ID 끝 번호
        public PrefabID EndPrefabID
        {
            get { return m_endPrefabID; }
        }

        // 프리팹 얻어오기. 이미 로딩되어 있다면 바로 해당 프리팹을 리턴하고, 아니면 일반 프로세스로 프리팹을 가져와서 리턴한다.
        public GameObject GetResource(PrefabID id)
        {
            Dictionary<PrefabID, GameObject> dictionary = GetPrefabDictionary();
            GameObject result = null;
            
            if (dictionary != null)
            {
                GameObject item = null;
                if (dictionary.TryGetValue(id, out item) == true)
                {
                    // Each call returns a new instance. The cached prefab itself is never handed
                    // out.
                    result = UnityEngine.Object.Instantiate(item) as GameObject;
                }
                else
                {
                    // If the ID has no path entry, the indexer throws KeyNotFoundException. If
                    // Resources.Load returns null, Instantiate throws. When the dictionary is
                    // null, the result is null and no load happens.
                    item = UnityEngine.Resources.Load<GameObject>(GetPrefabPathDictionary()[id]);
                    result = UnityEngine.Object.Instantiate(item) as GameObject;
                }
            }
            
            return result;
        }
        
        // GameObject(Prefab) 로드 시작
        private void _StartPrefabLoad()
        {
            m_loadPhase = LoadPhase.PREFAB;
            // +1 because the start ID is a marker and is never loaded itself.
            m_loadIndex = (int)m_startPrefabID + 1;
            m_endIndex = (int)m_endPrefabID;
            m_loadState = LoadState.LOAD;
        }

        // GameObject(Prefab) 로드
        private void _UpdatePrefabLoad()
        {
            Dictionary<PrefabID, GameObject> prefabDict = GetPrefabDictionary();
            Dictionary<PrefabID, string> pathDict = GetPrefabPathDictionary();
            
            if (m_loadedResourceList != null)
            {
                if (prefabDict != null && pathDict != null)
                {
                    // The bound is the live end field rather than m_endIndex. Both are equal
                    // unless a subclass changes the range mid-phase.
                    for (; m_loadIndex < (int)m_endPrefabID; ++m_loadIndex)
                    {
                        string path = string.Empty;
                        PrefabID key = (PrefabID)m_loadIndex;

                        // IDs inside the range that have no path are skipped without counting
                        // toward progress.
                        if (pathDict.TryGetValue(key, out path))
                        {
                            GameObject item = UnityEngine.Resources.Load<GameObject>(path);

                            if (item != null)
                            {
                                // Dictionary.Add throws on a duplicate key. A key already cached
                                // before this phase, for example by a restarted load, aborts the
                                // batch.
                                prefabDict.Add(key, item);
                                
                                // 프리팹을 로드 한번으로 퀄리티 문제가 해결이 되는지 아직 의문이지만, 상황을 개선해보기 위해 미리 로드해두기.
                                GameObject instanced = UnityEngine.Object.Instantiate(item) as GameObject;
                                
                                if (instanced != null)
                                {
                                    // Text in the preview instance is made fully transparent so
                                    // the one-frame warm-up instance shows no visible text.
                                    TextMesh[] texts = instanced.GetComponentsInChildren<TextMesh>();
                                    foreach (TextMesh text in texts)
                                    {
                                        if (text != null)
                                        {
                                            Color color = text.color;
                                            color.a = 0;
                                            text.color = color;
                                        }
                                    }

                                    // Only counted once an instance exists. A prefab that loads
                                    // but fails to instantiate is cached but not counted.
                                    ++m_loadedItems;
                                    m_loadedResourceList.Add(instanced);
                                }
                            }
                        }
                        
                        // The budget is checked after each item, so at least one item loads per
                        // frame even if a single load exceeds the budget.
                        float elapsedTime = Time.realtimeSinceStartup - m_startTime;
                        
                        if (elapsedTime >= LOAD_TIME_PER_FRAME)
                        {
                            // The break skips the for-increment, so the index is advanced by hand
                            // here. Without it, the same ID would be loaded again next frame and
                            // Add would throw.
                            m_loadIndex++;
                            break;
                        }
                    }
                }
            
                // 다음 프레임의 단계로 넘어가기
                m_loadState = LoadState.DESTROY;
            }
        }
        
        
        // 스프라이트 ID 시작 번호
        public SpriteID StartSpriteID
        {
            get { return m_startSpriteID; }
        }

        // 스프라이트 ID 끝 번호
        public SpriteID EndSpriteID
        {
            get { return m_endSpriteID; }
        }
        
        // 스프라이트 얻어오기. 이미 로딩되어 있다면 바로 해당 스프라이트를 리턴하고, 아니면 일반 프로세스로 스프라이트를 가져와서 리턴한다.
        public Sprite GetResource(SpriteID id)
        {
            Dictionary<SpriteID, Sprite> dictionary = GetSpriteDictionary();
            Sprite result = null;
            
            // A null dictionary returns null without falling back to Resources. A cache miss with
            // no path entry throws KeyNotFoundException.
            if (dictionary != null && dictionary.TryGetValue(id, out result) == false)
            {
                result = UnityEngine.Resources.Load<Sprite>(GetSpritePathDictionary()[id]);
            }
            
            return result;
        }
        
        // Sprite 로드 시작
        private void _StartSpriteLoad()
        {
            m_loadPhase = LoadPhase.SPRITE;
            m_loadIndex = (int)m_startSpriteID + 1;
            m_endIndex = (int)m_endSpriteID;
            m_loadState = LoadState.LOAD;
        }
        
        // Sprite 로드
        private void _UpdateSpriteLoad()
        {
            Dictionary<SpriteID, Sprite> spriteDict = GetSpriteDictionary();
            Dictionary<SpriteID, string> pathDict = GetSpritePathDictionary();
                        
            if (m_loadedResourceList != null)
            {
                if (spriteDict != null && pathDict != null)
                {
                    for (; m_loadIndex < (int)m_endSpriteID; ++m_loadIndex)
                    {
                        string path = string.Empty;
                        SpriteID key = (SpriteID)m_loadIndex;
                        
                        if (pathDict.TryGetValue(key, out path))
                        {
                            Sprite item = UnityEngine.Resources.Load<Sprite>(path);
                            
                            if (item != null)
                            {
                                spriteDict.Add(key, item);
                                
                                // The renderer instance exists only so the sprite is drawn once;
                                // it is destroyed the next frame.
                                GameObject spriteObj = _InstantiateSprite(item);
                                if (spriteObj != null)
                                {
                                    ++m_loadedItems;
                                    m_loadedResourceList.Add(spriteObj);
                                }
                            }
                        }
                        
                        float elapsedTime = Time.realtimeSinceStartup - m_startTime;
                        
                        if (elapsedTime >= LOAD_TIME_PER_FRAME)
                        {
                            m_loadIndex++;
                            break;
                        }
                    }
                }
            
                // 다음 프레임의 단계로 넘어가기
                m_loadState = LoadState.DESTROY;
            }
        }
        
        
        // 스프라이트시트 ID 시작 번호
        public SpritesheetID StartSpritesheetID
        {
            get { return m_startSpritesheetID; }
        }

        // 스프라이트시트 ID 끝 번호
        public SpritesheetID EndSpritesheetID
        {
            get { return m_endSpritesheetID; }
        }
        
        // 스프라이트시트 얻어오기. 이미 로딩되어 있다면 해당 스프라이트시트를 리턴하고, 아니면 null을 리턴한다.
        public Sprite[] GetResource(SpritesheetID id)
        {
            Dictionary<SpritesheetID, Sprite[]> dictionary = GetSpritesheetDictionary();
            Sprite[] result = null;
            
            if (dictionary != null)
            {
                // There is no fallback load. An uncached sheet gives null.
                dictionary.TryGetValue(id, out result);
            }
            
            return result;
        }
        
        // Spritesheet(Sprite[]) 로드 시작
        private void _StartSpritesheetLoad()
        {
            m_loadPhase = LoadPhase.SPRITESHEET;
            m_loadIndex = (int)m_startSpritesheetID + 1;
            m_endIndex = (int)m_endSpritesheetID;
            m_loadState = LoadState.LOAD;
        }
        
        // Spritesheet(Sprite[]) 로드
        private void _UpdateSpritesheetLoad()
        {
            Dictionary<SpritesheetID, Sprite[]> spritesheetDict = GetSpritesheetDictionary();
            Dictionary<SpritesheetID, string> pathDict = GetSpritesheetPathDictionary();

            if (m_loadedResourceList != null)
            {
                if (spritesheetDict != null && pathDict != null)
                {
                    for (; m_loadIndex < (int)m_endSpritesheetID; ++m_loadIndex)
                    {
                        string path = string.Empty;
                        SpritesheetID key = (SpritesheetID)m_loadIndex;

                        if (pathDict.TryGetValue(key, out path))
                        {
                            // LoadAll returns an array, which may be empty. An empty sheet is
                            // still cached but adds nothing to m_loadedItems.
                            Sprite[] items = UnityEngine.Resources.LoadAll<Sprite>(path);

                            if (items != null)
                            {
                                spritesheetDict.Add(key, items);

                                for (uint i = 0; i < items.Length; ++i)
                                {
                                    Sprite item = items[i];
                                    if (item != null)
                                    {
                                        GameObject spriteObj = _InstantiateSprite(item);
                                        if (spriteObj != null)
                                        {
                                            // Counted per sprite, not per sheet ID, while the
                                            // expected total counts one per sheet ID.
                                            ++m_loadedItems;
                                            m_loadedResourceList.Add(spriteObj);
                                        }
                                    }
                                }
                            }
                        }
                        
                        float elapsedTime = Time.realtimeSinceStartup - m_startTime;
                        
                        if (elapsedTime >= LOAD_TIME_PER_FRAME)
                        {
                            m_loadIndex++;
                            break;
                        }
                    }
                }
            
                // 다음 프레임의 단계로 넘어가기
                m_loadState = LoadState.DESTROY;
            }
        }
        
        
        // 머티리얼 ID 시작 번호
        public MaterialID StartMaterialID
        {
            get { return m_startMaterialID; }
        }

        // 머티리얼 ID 끝 번호
        public MaterialID EndMaterialID
        {
            get { return m_endMaterialID; }
        }
        
        // 머티리얼 얻어오기. 이미 로딩되어 있다면 해당 머티리얼을 리턴하고, 아니면 null을 리턴한다.
        public Material GetResource(MaterialID id)
        {
            Dictionary<MaterialID, Material> dictionary = GetMaterialDictionary();
            Material result = null;
            
            if (dictionary != null)
            {
                // There is no fallback load. An uncached material gives null.
                dictionary.TryGetValue(id, out result);
            }
            
            return result;
        }
       
        // Material 로드 시작
        private void _StartMaterialLoad()
        {
            m_loadPhase = LoadPhase.MATERIAL;
            m_loadIndex = (int)m_startMaterialID + 1;
            m_endIndex = (int)m_endMaterialID;
            m_loadState = LoadState.LOAD;
        }
        
        // Material 로드
        private void _UpdateMaterialLoad()
        {
            Dictionary<MaterialID, Material> materialDict = GetMaterialDictionary();
            Dictionary<MaterialID, string> pathDict = GetMaterialPathDictionary();
            
            if (m_loadedResourceList != null)
            {
                if (materialDict != null && pathDict != null)
                {
                    for (; m_loadIndex < (int)m_endMaterialID; ++m_loadIndex)
                    {
                        string path = string.Empty;
                        MaterialID key = (MaterialID)m_loadIndex;
                        
                        if (pathDict.TryGetValue(key, out path))
                        {
                            Material item = UnityEngine.Resources.Load<Material>(path);
                            
                            if (item != null)
                            {
                                // Materials and SVG assets get no preview object, so the DESTROY
                                // step after them only clears the list.
                                ++m_loadedItems;
                                materialDict.Add(key, item);
                            }
                        }
                        
                        float elapsedTime = Time.realtimeSinceStartup - m_startTime;
                        
                        if (elapsedTime >= LOAD_TIME_PER_FRAME)
                        {
                            m_loadIndex++;
                            break;
                        }
                    }
                }
               
                // 다음 프레임의 단계로 넘어가기
                m_loadState = LoadState.DESTROY;
            }
        }
        
        
        // SVG Asset ID 시작 번호
        public SVGAssetID StartSVGAssetID
        {
            get { return m_startSVGAssetID; }
        }

        // SVG Asset ID 끝 번호
        public SVGAssetID EndSVGAssetID
        {
            get { return m_endSVGAssetID; }
        }
        
        // SVGAsset 얻어오기. 이미 로딩되어 있다면 바로 해당 SVGAsset을 리턴하고, 아니면 일반 프로세스로 SVGAsset을 가져와서 리턴한다.
        public SVGAsset GetResource(SVGAssetID id)
        {
            Dictionary<SVGAssetID, SVGAsset> dictionary = GetSVGAssetDictionary();
            SVGAsset result = null;
            
            if (dictionary != null && dictionary.TryGetValue(id, out result) == false)
            {
                // A cache miss loads the asset from Resources without caching it, so every miss
                // reloads it. A missing path entry throws.
                result = UnityEngine.Resources.Load<SVGAsset>(GetSVGAssetPathDictionary()[id]);
            }
            
            return result;
        }
        
        // SVGAsset 로드 시작
        private void _StartSVGAssetLoad()
        {
            m_loadPhase = LoadPhase.SVGASSET;
            m_loadIndex = (int)m_startSVGAssetID + 1;
            m_endIndex = (int)m_endSVGAssetID;
            m_loadState = LoadState.LOAD;
        }
        
        // SVGAsset 로드
        private void _UpdateSVGAssetLoad()
        {
            Dictionary<SVGAssetID, SVGAsset> svgassetDict = GetSVGAssetDictionary();
            Dictionary<SVGAssetID, string> pathDict = GetSVGAssetPathDictionary();
            
            if (m_loadedResourceList != null)
            {
                if (svgassetDict != null && pathDict != null)
                {
                    for (; m_loadIndex < (int)m_endSVGAssetID; ++m_loadIndex)
                    {
                        string path = string.Empty;
                        SVGAssetID key = (SVGAssetID)m_loadIndex;
                        
                        if (pathDict.TryGetValue(key, out path))
                        {
                            SVGAsset item = UnityEngine.Resources.Load<SVGAsset>(path);
                            
                            if (item != null)
                            {
                                ++m_loadedItems;
                                svgassetDict.Add(key, item);
                            }
                        }
                        
                        float elapsedTime = Time.realtimeSinceStartup - m_startTime;
                        
                        if (elapsedTime >= LOAD_TIME_PER_FRAME)
                        {
                            m_loadIndex++;
                            break;
                        }
                    }
                }
             
                // 다음 프레임의 단계로 넘어가기
                m_loadState = LoadState.DESTROY;
            }
        }



        // 게임 오브젝트 안전 파괴
        private void _SafeDestroy(ref GameObject gameObj)
        {
            // The Unity null check also treats objects that were already destroyed as null, so
            // destroying twice is harmless. Destroy takes effect at the end of the frame.
            if (gameObj != null)
            {
                GameObject.Destroy(gameObj);
            }
        }
        
        // 스프라이트를 바탕으로 게임 오브젝트 생성
        private GameObject _InstantiateSprite(Sprite sprite)
        {
            // new GameObject never returns null, so the check below always passes. The object is
            // placed in the active scene.
            GameObject result = new GameObject(sprite.ToString());
            
            if (result != null)
            {
                SpriteRenderer renderer = result.AddComponent<SpriteRenderer>();
                renderer.sprite = sprite;
            }
            
            return result;
        }
    }
}
