/*
 * Runs the main cafe screen as a Scene. It loads resource packs, builds the themed background with
 * its item areas, coffee spots and character spots, wires the HUD and the menu popup, and reacts
 * to taps on areas. _InitializeScene creates the GameManager first, then the scene objects, which
 * read the cafe theme through it, and then the UI. _UpdateScene moves the state from INITIALIZING
 * to RUNNING once the UI and the transition are done. Child scenes such as the shop, the inventory
 * or the nested EquipCoffeeScene are pushed through SceneManager, and _UnpauseScene restores this
 * screen when they close, guided by static GameParam flags and the tutorial state. Cafe data lives
 * in GameManager.Instance.GetCafe and DataManager; this class mirrors it into renderers, text
 * meshes and buttons through RefreshAreas.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PRIRORA.Animation;
using PRIRORA.UI;
using PRIRORA.Ads;
using SVGImporter;
using PRIRORA.Security;

/// <summary>
/// Instance reaches the current scene object. The static tables below are indexed either by area
/// index (0 to 11) or by item index.
/// </summary>
public class GameScene : Scene {
    private const float SCROLL_SPEED = 21f;

	/// <summary>
	/// States handled by _UpdateScene. This class moves itself from NONE to INITIALIZING in
	/// _InitializeScene, and to RUNNING once the UI and the opening transition are ready. Most
	/// button handlers act only while the state is RUNNING.
	/// </summary>
	public enum SceneState
	{
		LOADING_RESOURCES,
		INITIALIZING,
		PREGAME,
		RUNNING,
		ENDING,
		END,
		NONE,
	}
	private SceneState m_currState   = SceneState.NONE;
	/// <summary>
	/// Set in _InitializeScene and cleared in _DisposeScene, so Instance is null before
	/// initialization and after disposal.
	/// </summary>
	private static GameScene m_instance  = null;

    /// <summary>
    /// Reported by _HasInitializeScene; it becomes true at the end of _InitializeScene.
    /// </summary>
    private bool m_hasInitialized;
    private GameObject m_root;
    /// <summary>
    /// Indexed by area: 0 to 9 are the small areas small1 to small10, and 10 and 11 are large1 and
    /// large2. The item, character-spot and sorting-order arrays use the same index.
    /// </summary>
    private Transform[] m_areaTransforms;
    /// <summary>
    /// Selection circles. Slots 0 to 11 match the areas, and the two extra slots 12 and 13 hold the
    /// coffee1 and coffee2 nodes. _StartEquipMode enables only the circles that a pending item or
    /// coffee may go to.
    /// </summary>
    private SVGRenderer[] m_areaCircleRenderers;
    private Transform[] m_areaItemTransforms;
    private SVGRenderer[] m_areaItemRenderers;
    private Transform[] m_areaCharacterSpots;
    /// <summary>
    /// The painting1 to painting3 nodes; each is moved under whichever area holds item 17, 18 or
    /// 19.
    /// </summary>
    private Transform[] m_paintingTransforms;
    /// <summary>
    /// Tables belong to the small areas only, so table i matches area i for every i below this
    /// array's length.
    /// </summary>
    private GameObject[] m_areaTables;
    private Transform m_bgRoot;
    private GameObject m_bgThemeProper;
    /// <summary>
    /// Left limit for background scrolling, computed in _ResetTheme. Dragging keeps the background
    /// x within [m_maxX, 0].
    /// </summary>
    private float m_maxX;
    /// <summary>
    /// Touch x in world space, and the background x, both captured when a drag begins. Every later
    /// frame of the drag places the background from these two values, not from the previous frame.
    /// </summary>
    private float m_touchStartPos;
    private float m_bgStartPos;
    /// <summary>
    /// Coffee pot renderers: A shows CoffeeSet[0] and B shows CoffeeSet[1]. Which scene node each
    /// one points at depends on the theme.
    /// </summary>
    private SVGRenderer m_hufferRendA;
    private SVGRenderer m_hufferRendB;
    private GameObject m_wifiObject;
    /// <summary>
    /// Character objects currently placed in each area; _UpdateCharactersAndItems replaces or
    /// destroys them.
    /// </summary>
    private GameObject[] m_senpaiObjects;
    private GameObject m_menuObj;
    private GameObject m_bannerObj;
    /// <summary>
    /// Popup root handed to EquipCoffeeScene, which shows and hides it.
    /// </summary>
    private Transform m_equipPopupTrans;
    /// <summary>
    /// Tutorial pointer found under the menu button. It is reparented to m_fingerTrans1 (shop
    /// button) or m_fingerTrans2 (inventory button) to point at those buttons.
    /// </summary>
    private GameObject m_fingerObj;
    private Transform m_fingerTrans1;
    private Transform m_fingerTrans2;
    private UIButton m_menuButton;
    private UIButton m_salesButton;
    private UIButton m_notesButton;
    private TextMesh m_coinTextMesh;
    private TextMesh m_gemTextMesh;
    /// <summary>
    /// Ad button in the menu popup. Its local y also serves as state for _OnAdButtonPress: 90 after
    /// the menu opens, 215 once slid up.
    /// </summary>
    private Transform m_adButtonTransform;
    /// <summary>
    /// Badges taken from the first child of the sales and notes buttons; _UpdateCounts toggles
    /// them.
    /// </summary>
    private GameObject m_salesNotifObj;
    private GameObject m_notesNotifObj;
    /// <summary>
    /// The UPPER_RIGHT, LOWER_RIGHT and LOWER_LEFT HUD groups. They are hidden while an area is
    /// being chosen in equip mode and shown again once an area is picked.
    /// </summary>
    private GameObject[] m_equipModeObjs;
    /// <summary>
    /// Clickable areas, including the two coffee spots. The list is rebuilt on each theme reset
    /// after the previous buttons are removed from UIManager.
    /// </summary>
    private List<UIButton> m_areaButtons;

    /// <summary>
    /// Local upward offset of a painting above the origin of its area.
    /// </summary>
    public static readonly float m_paintingHeightOverItem = 40f;
    /// <summary>
    /// Sorting order of the theme background, placed below the area offsets of -20000 to -10000.
    /// </summary>
    public static readonly int m_bgSortingOrder = -30000;
    /// <summary>
    /// Sorting offset per area index, added to the orders of that area's table, item, painting and
    /// character renderers. For example, area 0 gets -20000 and large area 10 gets -10000, so
    /// content in area 10 draws over content in area 0.
    /// </summary>
    public static readonly int[] m_areaSortingOrder = { -20000, -20000, -15000, -10000, -10000, -20000, -20000, -15000, -10000, -10000, -10000, -10000 };
    /// <summary>
    /// Base sorting order per item index, 46 entries. The item renderer gets this value plus the
    /// area offset, and a table under it gets ten less. Example: item 2 (-5) in area 0 gives
    /// -20005, with its table at -20015.
    /// </summary>
    public static readonly int[] m_itemSortingOrder = { -2000, -2000, -5, -2000, -2000, -5, -5, -5, -5, -2000, -2000, -2000, -2000, -2000, -2000, -2000, -2000, -2000, -2000, -2000, -5, -5, -5, -5, -5, -5, -5, -5, -5, -5, -2000, -5, -5, -5, -5, -5, -2000, -2000, -2000, -5, -5, -5, -2000, -5, -5, -5, };
    /// <summary>
    /// Uniform scale per item index. _UpdateCharactersAndItems forces y and z positive, so a
    /// negative entry only mirrors the item horizontally.
    /// </summary>
    public static readonly float[] m_itemScale = { 1, 1, 0.8f, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, -1, 1, 1, 1 };
    /// <summary>
    /// Local x and y per item index for the area's item node. Vector3.zero entries convert to
    /// Vector2, and the node keeps its own z.
    /// </summary>
    public static readonly Vector2[] m_itemLocalPos = { new Vector2(-80, -20), new Vector2(0, 25), new Vector2(-80, 0), new Vector2(0, 60), new Vector2(14, 0), Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector2(-100, 0), Vector3.zero, new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0), Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector2(0, 30), new Vector2(0, 30), new Vector2(-70, -35), new Vector2(-45, 75), new Vector2(-85, -43), new Vector2(-30, -25), new Vector2(-30, -25), new Vector2(0, -30), new Vector2(0, -30), new Vector2(0, -30), Vector3.zero, new Vector2(-45, 35), new Vector2(0, 75), new Vector2(-65, 75), new Vector2(0, 15), new Vector2(0, 15), new Vector2(0, 10), new Vector2(-85, 35), new Vector2(0, -65), Vector3.zero, Vector3.zero };

	/// <summary>
	/// The current instance of this scene.
	/// </summary>
	public static GameScene Instance
	{
		get
		{
			return m_instance;
		}
	}
	public SceneState CurrentState
	{
		get
		{
			return m_currState;
		}
	}

    /// <summary>
    /// An accessor for all the areas that an item can go to.
    /// </summary>
    public SVGRenderer[] AreaItemRenderers
    {
        get
        {
            return m_areaItemRenderers;
        }
    }

    /// <summary>
    /// An accessor for all areas that a senpai can go to.
    /// </summary>
    public Transform[] AreaCharacterSpots
    {
        get
        {
            return m_areaCharacterSpots;
        }
    }

    /// <summary>
    /// An accessor to determine whether or not the wifi object is active or not.
    /// </summary>
    public bool IsWifiObjectActive
    {
        get
        {
            if (this.m_wifiObject == null)
            {
                return false;
            }

            // Uses activeSelf, so it reports the wifi stand's own flag even when a parent is
            // inactive. It returns false when the theme has no wifiStand node.
            return this.m_wifiObject.activeSelf;
        }
    }

	/// <summary>
	/// Loads the resources that will be used by this scene.
	/// </summary>
	public override void LoadResources()
	{
        // Loads the packs whose prefabs and SVG assets this scene fetches through ResourceLoader,
        // such as the game root, theme, character and item graphics.
        ResourceLoader.LoadResourcePack(ResourcePack.Main);
        ResourceLoader.LoadResourcePack(ResourcePack.Title);
        ResourceLoader.LoadResourcePack(ResourcePack.Game);
        ResourceLoader.LoadResourcePack(ResourcePack.Options);
        ResourceLoader.LoadResourcePack(ResourcePack.Character);
        ResourceLoader.LoadResourcePack(ResourcePack.Item);
	}

	/// <summary>
	/// Disposes the current scene.
	/// </summary>
	protected override void _DisposeScene()
	{
        // The banner was detached from m_root in _InitializeUI, so it is destroyed here on its
        // own.
        if(this.m_bannerObj != null)
        {
            GameObject.Destroy(this.m_bannerObj);
        }

        m_instance = null;
	}

	/// <summary>
	/// Determines whether this scene has already been initialized.
	/// </summary>
	/// <returns><c>true</c> if this scene has already been initialized; otherwise, <c>false</c>.</returns>
	protected override bool _HasInitializeScene()
	{
		return m_hasInitialized;
	}

	/// <summary>
	/// Initializes this scene.
	/// </summary>
	/// <param name="param">Scene parameters.</param>
	protected override void _InitializeScene(params object [] param)
    {
        // The top banner ad is requested first. The banner object in the scene stays hidden until
        // _UpdateScene reaches RUNNING.
        if(AdManager.Instance != null)
        {
            AdManager.Instance.ShowBannerTop();
        }

		// Set before the helper calls below, so Instance is already non-null while they run.
		m_instance = this;
		
		// Order matters. _InitializeObjects reaches GameManager.Instance.GetCafe through
		// ResetTheme, so the manager must exist first. _InitializeUI searches m_root, which
		// _InitializeObjects loads.
		_InitializeManagers();
		_InitializeObjects();
		_InitializeUI();

        // _UpdateScene waits in this state until the UI and the loading transition have finished.
        m_currState = SceneState.INITIALIZING;
		m_hasInitialized = true;
	}

	/// <summary>
	/// Initializes the managers of this scene.
	/// </summary>
	private void _InitializeManagers()
	{
        // GameManager is created as a manager of this scene; the theme and area code reads its
        // cafe.
        UtilityLib.CreateManager<GameManager>(this);
	}
		
	/// <summary>
	/// Update this instance.
	/// </summary>
	/// <param name="dt">Time since the last frame.</param>
	protected override void _UpdateScene(float dt)
	{
		switch(m_currState)
		{
		default:
			break;
		case GameScene.SceneState.INITIALIZING:
            // Moves to RUNNING on the first frame where the root exists, no internet check is
            // pending and the transition animation has ended. Because the state then changes, the
            // rest of this block runs once.
            if(_HasUIInitialized() && TransitionAnimationManager.HasFinishedAnimation)
            {
                m_currState = SceneState.RUNNING;
                TransitionAnimationManager.CloseLoadingScreen();
                UIManager.IsActive = true;

                if(m_bannerObj != null)
                {
                    m_bannerObj.SetActive(true);
                }

                // Fades the black screen out, with an empty callback.
                TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT, () => {});

                // Chooses at most one opening popup, taking the first branch that applies:
                // tutorial text if the tutorial is unfinished, a clock error if the device time
                // went backwards, the daily scene on a new day, otherwise any unseen CG event.
                if(DataManager.Instance != null && !(bool)DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial))
                {
                    // The stored player name is compared with a fixed value. A match takes the
                    // closing tutorial message, marks the tutorial done, and queues the name
                    // prompt through WillShowName for _UnpauseScene. Otherwise the opening message
                    // starts the WAIT_GO_TO_SHOP step.
                    if(DataManager.Instance.Get(DataManager.DataID.PlayerName).ToString() == "\n\n\n\n\n")
                    {
                        SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Congratulations!", "A customer has visited your shop and you successfully completed the tutorial! Get more visits to earn your customer's affection!");
                        DataManager.Instance.Save(DataManager.DataID.HasDoneTutorial, true);
                        GameParam.WillShowName = true;
                        GameParam.WillReset = false;

                    }
                    else if(SceneManager.Instance != null)
                    {
                        SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Welcome!", "We need items to attract customers to the 3rd Year building cafe.\nTap the menu button and find the shop.");

                        GameParam.CurrentTutorialState = GameParam.TutorialState.WAIT_GO_TO_SHOP;    
                    }
                }
                else if(DataManager.Instance != null && DataManager.Instance.IsTimeNegative())
                {
                    if(SceneManager.Instance != null)
                    {
                        // Closes the menu with isUnpause true, so no exit dialog appears.
                        // WillCloseMenu keeps _UnpauseScene from reopening the menu when the popup
                        // closes.
                        _OnBackToGameButtonPress(true);
                        GameParam.WillCloseMenu = true;
                        SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Error", "Your clock has reversed since your last play session. The game will not update until: " + DataManager.Instance.GetRecordedTime());
                    }
                }
                else if(GameParam.IsNewDay)
                {
                    if(SceneManager.Instance != null)
                    {
                        this._OnBackToGameButtonPress(true);
                        GameParam.WillCloseMenu = true;
                        SceneManager.Instance.SetCurrentSceneChild<DailyScene>();
                    }
                }
                else
                {
                    // Collects every character whose CG is marked new. The whole list goes to
                    // GameParam.s_newCGList, but only the first character's CGEventScene opens,
                    // after a fade to black.
                    List<Character> toShowCG = new List<Character>();
                    foreach(Character c in CharacterManager.Instance.CharacterList)
                    {
                        if(c != null && c.IsCGNew)
                        {
                            toShowCG.Add(c);
                        }
                    }

                    GameParam.s_newCGList = toShowCG;

                    if(toShowCG.Count > 0 && SceneManager.Instance != null)
                    {
                        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, () => {
                            this._OnBackToGameButtonPress(true);
                            GameParam.WillCloseMenu = true;
                            SceneManager.Instance.SetCurrentSceneChild<CGEventScene>(toShowCG[0].CharacterIndex, -1);
                        });
                    }
                }

                m_hasInitialized = true;
            }
            break;
            
        case GameScene.SceneState.PREGAME:
            // Same start-up as INITIALIZING, but without the opening popups or tutorial checks.
            if(_HasUIInitialized() && TransitionAnimationManager.HasFinishedAnimation)
            {
                m_currState = SceneState.RUNNING;
                TransitionAnimationManager.CloseLoadingScreen();
                UIManager.IsActive = true;

                if(m_bannerObj != null)
                {
                    m_bannerObj.SetActive(true);
                }
                
                TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT, () => {});

                m_hasInitialized = true;
            }
		    break;
		    
        case GameScene.SceneState.RUNNING:
            // During WAIT_GO_TO_SHOP, any touch that ends off the UI repeats the hint to open the
            // menu.
            if(GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_GO_TO_SHOP)
            {
                if(TapHandler.TouchCount > 0)
                {
                    TapHandler.Touch tap = TapHandler.GetTouch(0);

                    if(!UIManager.WillHitUIElement(tap.position) && tap.phase == TouchPhase.Ended)
                    {
                        SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Welcome!", "We need items to make our senpai notice us.\nTap the menu button then go to the shop.");
                    }
                }
            }

            //SCROLLING
            if(m_bgThemeProper != null)
            {
                // Dragging works only with the menu closed and once HasUpgradedCafe is true.
                // Otherwise the background is pinned at local zero every frame.
                if(m_menuObj != null && !m_menuObj.activeInHierarchy && DataManager.Instance != null && (bool)DataManager.Instance.Get(DataManager.DataID.HasUpgradedCafe))
                {
                    Vector3 bgPos = m_bgThemeProper.transform.localPosition;

                    if(TapHandler.TouchCount > 0)
                    {
                        TapHandler.Touch tap = TapHandler.GetTouch(0);
                        Vector3 pos = UILib.ScreenToWorldPos(tap.position);

                        if(tap.phase == TouchPhase.Began)
                        {
                            this.m_touchStartPos = pos.x;
                            this.m_bgStartPos = bgPos.x;
                        }

                        // The drag offset is doubled, scaled by the aspect factor, then clamped to
                        // [m_maxX, 0]. Example: with the background starting at 0, the finger
                        // moved 100 units left and AspectScale.x 1, x becomes -200. With m_maxX at
                        // -1305 it stays -200; a rightward drag from 0 clamps back to 0.
                        float diff = pos.x - m_touchStartPos;

                        bgPos.x = m_bgStartPos + diff * 2 * Main.Instance.AspectScale.x;

                        if(bgPos.x > 0)
                        {
                            bgPos.x = 0;
                        }

                        if(bgPos.x < this.m_maxX)
                        {
                            bgPos.x = this.m_maxX;
                        }

                        m_bgThemeProper.transform.localPosition = bgPos;
                    }
                }
                else
                {
                    m_bgThemeProper.transform.localPosition = Vector3.zero;
                }
            }
            break;
        case GameScene.SceneState.ENDING:
            break;
        case GameScene.SceneState.END:
            // While the state is END, each update requests a black fade-in.
            TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN);
            break;
		}
	}

	/// <summary>
	/// Unpauses this scene.
	/// </summary>
	protected override void _UnpauseScene()
	{
        // Fades out only when the last transition was the fade-in that _OnChangeScreen starts
        // before pushing a child scene.
        if(TransitionAnimationManager.PreviousAnimation == TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN)
        {
            TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);
        }

        // Turns input back on after _OnChangeScreen or an area equip switched it off.
        UIManager.IsActive = true;

        // After the tutorial: refresh the areas, close the menu without the exit dialog, refresh
        // the stars and counters, then pick one follow-up. The options are equip mode when an
        // index is pending, the name prompt, consuming WillCloseMenu, or reopening the menu. So
        // returning from a menu screen reopens the menu unless the caller set WillCloseMenu.
        if(DataManager.Instance != null && (bool)DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial))
        {
            this.RefreshAreas();
            this._OnBackToGameButtonPress(true);
            this._UpdateScreen();
            if(GameParam.s_equipItemIndex != -1)
            {
                this._StartEquipMode();
            }
            else if(GameParam.WillShowName)
            {
                if(SceneManager.Instance != null)
                {
                    SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.NAME_CHANGE, "Character Name", "Please enter your name:", null);
                }
            }
            else if(GameParam.WillCloseMenu)
            {
                GameParam.WillCloseMenu = false;
            }
            else
            {
                this._OnMenuButtonPress();
            }
        }
        else if(GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_GO_TO_SHOP)
        {
            // First tutorial step: the pointer bounces between 60 and 45 units below its anchor
            // over a period of 1, and its alpha flickers.
            if(m_fingerObj != null)
            {
                m_fingerObj.SetActive(true);
                AnimationLib.PingPongLocalPosGameObject(m_fingerObj, Vector3.down * 60, Vector3.down * 45, 1f);
                AnimationLib.FlickerColorAlpha(m_fingerObj.GetComponent<SVGRenderer>(), 7);
            }
        }
        else if(GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_EQUIP_TEA)
        {
            // After the tea is chosen the pointer hides and the state advances to WAIT_EQUIP_TEA2,
            // one of the two tutorial states in which _OnAreaButtonPress accepts taps.
            if(m_fingerObj != null)
            {
                m_fingerObj.SetActive(false);
            }

            GameParam.CurrentTutorialState = GameParam.TutorialState.WAIT_EQUIP_TEA2;
            SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Equipping Items", "Tap on any circle to equip the item!");
        }
        else if(GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_EQUIP_TEA2 || GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_EQUIP_COFFEE)
        {
            if(m_fingerObj != null)
            {
                m_fingerObj.SetActive(false);
            }

            // Closes the menu and re-enables the area buttons that _OnMenuButtonPress disabled, so
            // the player can tap a circle.
            if(m_menuObj != null)
            {
                m_menuObj.SetActive(false);

                foreach(UIButton button in this.m_areaButtons)
                {
                    button.IsEnabled = true;
                }
            }

            this._StartEquipMode();
        }
        else
        {
            // Other tutorial states return to the open menu. Only in WAIT_GO_TO_INVENTORY is the
            // pointer shown again, moved under the inventory button's anchor.
            this._OnMenuButtonPress();
            m_fingerObj.SetActive(false);

            if(GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_GO_TO_INVENTORY)
            {
                m_fingerObj.SetActive(true);
                m_fingerObj.transform.parent = m_fingerTrans2;
                AnimationLib.PingPongLocalPosGameObject(m_fingerObj, Vector3.down * 60, Vector3.down * 45, 1f);
                AnimationLib.FlickerColorAlpha(m_fingerObj.GetComponent<SVGRenderer>(), 7);
            }
        }

        // Persists data on every unpause, whichever branch ran.
        DataManager.Instance.SaveToDevice();
	}

	/// <summary>
	/// Pauses this scene.
	/// </summary>
	protected override void _PauseScene()
	{}

    public GameObject FingerObj
    {
        get
        {
            return this.m_fingerObj;
        }
    }

    /// <summary>
    /// Needs m_root from _InitializeObjects and returns without it. Wires the HUD (menu, sales and
    /// notes buttons, coin and gem counters) and each menu popup button it finds, then leaves the
    /// popup hidden and fills the counters.
    /// </summary>
    private void _InitializeUI()
    {
        if(m_root == null)
        {
            return;
        }

        UILib.AutoPositionOnScreen(m_root);
        this.m_equipModeObjs = new GameObject[3];
        this.m_equipModeObjs[0] = m_root.transform.FindChild("UPPER_RIGHT").gameObject;
        this.m_equipModeObjs[1] = m_root.transform.FindChild("LOWER_RIGHT").gameObject;
        this.m_equipModeObjs[2] = m_root.transform.FindChild("LOWER_LEFT").gameObject;

        Transform adBanner = m_root.transform.FindChild("BANNER");

        if(adBanner != null)
        {
            UILib.PositionForAdTop(adBanner);
            this.m_bannerObj = adBanner.gameObject;
            // Setting the parent to null keeps the banner's world position but detaches it from
            // m_root. It stays hidden until RUNNING.
            this.m_bannerObj.transform.parent = null;

            Transform bannerSpace = adBanner.FindChild("bannerSpace");

            if(bannerSpace != null)
            {
                // Sizes the banner area to the full screen width and a tenth of the screen height,
                // for example 1080 by 192 on a 1080x1920 screen. Screen.height / 10 is integer
                // division.
                UtilityLib.SetLossyScale(bannerSpace, new Vector3(Screen.width, Screen.height / 10, 1));
            }

            this.m_bannerObj.SetActive(false);
        }

        Transform tButtonTrans = m_root.transform.FindChild("UPPER_RIGHT/menu button");

        if(tButtonTrans != null)
        {
            this.m_menuButton = UILib.AddDefaultButton(tButtonTrans, this._OnMenuButtonPress);
            m_menuButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null,
                ResourceLoader.GetResource(SVGAssetID.MenuButtonPress));

            Transform trans = tButtonTrans.FindChild("finger");

            if(trans != null)
            {
                this.m_fingerObj = trans.gameObject;
                m_fingerObj.SetActive(false);
            }
        }
        
        Transform tSalesButton = m_root.transform.FindChild("LOWER_RIGHT/sales button");

        if(tSalesButton != null)
        {
            this.m_salesButton = UILib.AddDefaultButton(tSalesButton, this._OnSalesButtonPress);
            m_salesButton.SetAnimation(UIButton.HoverAnimTypes.POPUP_SCALE, null, null);

            // The badge is the button's first child; it starts hidden, and _UpdateCounts turns it
            // on when there is something to show.
            this.m_salesNotifObj = tSalesButton.GetChild(0).gameObject;
            this.m_salesNotifObj.SetActive(false);
        }

        Transform tNotesButton = m_root.transform.FindChild("LOWER_RIGHT/notes button");

        if(tNotesButton != null)
        {
            this.m_notesButton = UILib.AddDefaultButton(tNotesButton, this._OnNotesButtonPress);
            m_notesButton.SetAnimation(UIButton.HoverAnimTypes.POPUP_SCALE, null, null);

            this.m_notesNotifObj = tNotesButton.GetChild(0).gameObject;
            this.m_notesNotifObj.SetActive(false);
        }

        Transform tCoinTrans = m_root.transform.FindChild("LOWER_LEFT/coin/text");

        if(tCoinTrans != null)
        {
            this.m_coinTextMesh = tCoinTrans.GetComponent<TextMesh>();
            // Sparkles are attached to the 'sparkle root' sibling of the text, under the coin
            // node.
            AnimationLib.AddSparkleAnimations(tCoinTrans.parent.FindChild("sparkle root").gameObject, 1f, 3f);
        }

        Transform tGemTrans = m_root.transform.FindChild("LOWER_LEFT/gem/text");

        if(tGemTrans != null)
        {
            this.m_gemTextMesh = tGemTrans.GetComponent<TextMesh>();
            AnimationLib.AddSparkleAnimations(tGemTrans.parent.FindChild("sparkle root").gameObject, 1f, 3f);
        }

        this.m_equipPopupTrans = m_root.transform.FindChild("equip popup");
        // Hidden until EquipCoffeeScene shows it.
        m_equipPopupTrans.gameObject.SetActive(false);

        Transform tMenuPopup = m_root.transform.FindChild("menu popup");
        if(tMenuPopup != null)
        {
            UILib.AutoPositionOnScreen(tMenuPopup);
            this.m_menuObj = tMenuPopup.gameObject;

            Transform tBG = tMenuPopup.FindChild("bg");
            // The popup background is stretched to the full screen size.
            UtilityLib.SetLossyScale(tBG, new Vector3(Screen.width, Screen.height, 1));

            this.m_adButtonTransform = tMenuPopup.FindChild("LOWER_RIGHT/ad button");

            if(this.m_adButtonTransform != null)
            {
                // The ad button gets a handler only when a rewarded video is ready and the
                // tutorial state is NONE. _OnMenuButtonPress re-evaluates this each time the menu
                // opens.
                if(AdManager.Instance.IsRewardedVideoAvailable() && GameParam.CurrentTutorialState == GameParam.TutorialState.NONE)
                {
                    this.m_adButtonTransform.gameObject.SetActive(true);

                    Vector3 pos = this.m_adButtonTransform.localPosition;
                    pos.x += 5;
                    UIButton adButton = UILib.AddDefaultButton(this.m_adButtonTransform, this._OnAdButtonPress);
                    adButton.SetAnimation(UIButton.HoverAnimTypes.NONE, null, null);
                }
                else
                {
                    this.m_adButtonTransform.gameObject.SetActive(false);
                }
            }

            //Left
            Transform tBackButton = tMenuPopup.FindChild("UPPER_LEFT/back button");

            if(tBackButton != null)
            {
                // Wrapped in a lambda so that isUnpause stays false, which lets a back press on a
                // closed menu ask to quit.
                UIButton button = UILib.AddDefaultButton(tBackButton, () => this._OnBackToGameButtonPress());
                button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null,
                    ResourceLoader.GetResource(SVGAssetID.BackButtonPress));
            }

            Transform tPhotoButton = tMenuPopup.FindChild("photo button");

            if(tPhotoButton != null)
            {
                UIButton button = UILib.AddDefaultButton(tPhotoButton, this._OnPhotoButtonPress);
                button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null,
                    ResourceLoader.GetResource(SVGAssetID.OblongButtonPress));

                Transform tTrans = button.transform.FindChild("text");

                GameObject disObj = tTrans.GetChild(0).gameObject;
                TextMesh tMesh = tTrans.GetComponent<TextMesh>();

                // Hover off: the text sits at its raised spot in the normal colour, with its first
                // child shown. Hover over: the text drops by 9.62 units, turns white and its child
                // hides.
                button.HoverOffDeleg = () => {
                    tTrans.localPosition = new Vector3(-49, 9, 0);
                    tMesh.color = GameParam.TEXT_COLOR;
                    disObj.SetActive(true);
                };

                button.HoverOverDeleg = () => {
                    tTrans.localPosition = new Vector3(-49, -0.62f, 0);
                    tMesh.color = Color.white;
                    disObj.SetActive(false);
                };
            }

            Transform tSenpaiButton = tMenuPopup.FindChild("senpai button");

            if(tSenpaiButton != null)
            {
                UIButton button = UILib.AddDefaultButton(tSenpaiButton, this._OnSenpaiButtonPress);
                button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null,
                    ResourceLoader.GetResource(SVGAssetID.MenuLongButtonPress));

                TextMesh tMesh = button.transform.FindChild("text").GetComponent<TextMesh>();

                // The long menu buttons only swap the text colour between TEXT_COLOR and
                // TEXT_COLOR2 on hover.
                button.HoverOffDeleg = () => {
                    tMesh.color = GameParam.TEXT_COLOR;
                };

                button.HoverOverDeleg = () => {
                    tMesh.color = GameParam.TEXT_COLOR2;
                };
            }

            Transform tShopButton = tMenuPopup.FindChild("shop button");

            if(tShopButton != null)
            {
                UIButton button = UILib.AddDefaultButton(tShopButton, this._OnShopButtonPress);
                button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null,
                    ResourceLoader.GetResource(SVGAssetID.MenuLongButtonPress));

                TextMesh tMesh = button.transform.FindChild("text").GetComponent<TextMesh>();

                button.HoverOffDeleg = () => {
                    tMesh.color = GameParam.TEXT_COLOR;
                };

                button.HoverOverDeleg = () => {
                    tMesh.color = GameParam.TEXT_COLOR2;
                };

                // Anchor the tutorial pointer is parented to while it points at the shop button.
                this.m_fingerTrans1 = tShopButton.FindChild("fingerTrans");
            }

            Transform tInvenButton = tMenuPopup.FindChild("inventory button");

            if(tInvenButton != null)
            {
                UIButton button = UILib.AddDefaultButton(tInvenButton, this._OnInventoryButtonPress);
                button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null,
                    ResourceLoader.GetResource(SVGAssetID.MenuLongButtonPress));

                TextMesh tMesh = button.transform.FindChild("text").GetComponent<TextMesh>();

                button.HoverOffDeleg = () => {
                    tMesh.color = GameParam.TEXT_COLOR;
                };

                button.HoverOverDeleg = () => {
                    tMesh.color = GameParam.TEXT_COLOR2;
                };

                // Anchor the tutorial pointer is parented to while it points at the inventory
                // button.
                this.m_fingerTrans2 = tInvenButton.FindChild("fingerTrans");
            }

            Transform tThemeButton = tMenuPopup.FindChild("theme button");

            if(tThemeButton != null)
            {
                UIButton button = UILib.AddDefaultButton(tThemeButton, this._OnThemeButtonPress);
                button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null,
                    ResourceLoader.GetResource(SVGAssetID.MenuLongButtonPress));

                TextMesh tMesh = button.transform.FindChild("text").GetComponent<TextMesh>();

                button.HoverOffDeleg = () => {
                    tMesh.color = GameParam.TEXT_COLOR;
                };

                button.HoverOverDeleg = () => {
                    tMesh.color = GameParam.TEXT_COLOR2;
                };
            }

            Transform tProgButton = tMenuPopup.FindChild("progress button");

            if(tProgButton != null)
            {
                UIButton button = UILib.AddDefaultButton(tProgButton, this._OnProgressButtonPress);
                button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null,
                    ResourceLoader.GetResource(SVGAssetID.MenuLongButtonPress));

                TextMesh tMesh = button.transform.FindChild("text").GetComponent<TextMesh>();

                button.HoverOffDeleg = () => {
                    tMesh.color = GameParam.TEXT_COLOR;
                };

                button.HoverOverDeleg = () => {
                    tMesh.color = GameParam.TEXT_COLOR2;
                };
            }

            Transform tOptionsButton = tMenuPopup.FindChild("options button");

            if(tOptionsButton != null)
            {
                UIButton button = UILib.AddDefaultButton(tOptionsButton, this._OnOptionsPress);
                button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null,
                    ResourceLoader.GetResource(SVGAssetID.MenuLongButtonPress));

                TextMesh tMesh = button.transform.FindChild("text").GetComponent<TextMesh>();

                button.HoverOffDeleg = () => {
                    tMesh.color = GameParam.TEXT_COLOR;
                };

                button.HoverOverDeleg = () => {
                    tMesh.color = GameParam.TEXT_COLOR2;
                };
            }

            // The menu starts closed; _OnMenuButtonPress opens it.
            m_menuObj.SetActive(false);
        }

        // _UpdateCounts with its default isFirst writes the values directly instead of counting
        // up.
        this._UpdateCounts();
        this._UpdateScreen();
    }

    /// <summary>
    /// True once m_root exists and no internet check is in progress; _UpdateScene waits on this.
    /// </summary>
    private bool _HasUIInitialized()
    {
        if(this.m_root == null)
        {
            return false;
        }

        if(GameParam.IsCheckingInternet)
        {
            return false;
        }

        return true;
    }

    private void _InitializeObjects()
    {
        // Fetches the game root prefab and puts it under this scene's Root. Without it nothing is
        // built, and _HasUIInitialized keeps the scene in INITIALIZING.
        this.m_root = ResourceLoader.GetResource(PrefabID.GameRoot);

        if(m_root == null)
        {
            return;
        }

        m_root.transform.parent = Root.transform;
        UILib.AutoPositionOnScreen(m_root);

        // The theme comes from saved data, or 0 when DataManager is absent. ResetTheme stores it
        // on the cafe and rebuilds the scene.
        int index = 0;
        if(DataManager.Instance != null)
        {
            index = DataManager.Instance.GetEquippedTheme();
        }

        this.ResetTheme(index);
    }

    private void _ResetTheme()
    {
        // Recreates every per-area array, so references from a previous theme are dropped.
        int count = Cafe.AREA_COUNT;

        this.m_areaTransforms = new Transform[count];
        this.m_areaItemTransforms = new Transform[count];
        this.m_areaCharacterSpots = new Transform[count];
        this.m_areaItemRenderers = new SVGRenderer[count];
        this.m_senpaiObjects = new GameObject[count];
        // Two extra circle slots hold the coffee spots, and there are two fewer tables because the
        // large areas have none.
        this.m_areaCircleRenderers = new SVGRenderer[count + 2];
        this.m_areaTables = new GameObject[count - 2];
        this.m_paintingTransforms = new Transform[3];

        this.m_bgRoot = m_root.transform.FindChild("UPPER_LEFT/BGRoot");

        if(m_bgRoot != null)
        {
            // The theme prefab id is ThemeStartIndex offset by the cafe theme, so theme 3 loads
            // ThemeStartIndex + 3. The previous theme object is destroyed first.
            PrefabID bgId = PrefabID.ThemeStartIndex + GameManager.Instance.GetCafe.CafeTheme;

            if(m_bgThemeProper != null)
            {
                GameObject.Destroy(m_bgThemeProper);
            }

            this.m_bgThemeProper = ResourceLoader.GetResource(bgId);

            if(m_bgThemeProper != null)
            {
                SVGRenderer rend = m_bgThemeProper.GetComponent<SVGRenderer>();

                if(rend != null)
                {
                    rend.sortingOrder = GameScene.m_bgSortingOrder;
                }

                m_bgThemeProper.transform.parent = this.m_bgRoot;
                m_bgThemeProper.transform.localPosition = Vector3.zero;
                m_bgThemeProper.transform.localScale = Vector3.one * 1.07f;

                // UPPER_RIGHT is moved under BGRoot only to read its x in BGRoot's space, then
                // moved back. Reparenting keeps the world position, so only the local value
                // changes. With that x at 300, m_maxX is -1305.
                Transform upRight = m_root.transform.FindChild("UPPER_RIGHT");
                upRight.parent = this.m_bgRoot;
                this.m_maxX = -1605 + upRight.localPosition.x;
                upRight.parent = this.m_root.transform;
            }

            this._InitializeAreaReferences(m_bgThemeProper.transform);
        }

        this.SetWifiObjectEnable();
    }

    private void _InitializeAreaReferences(Transform bgRoot)
    {
        // Stops when the background or any per-area array is missing.
        if(UtilityLib.CheckIfOneIsNull(bgRoot, this.m_areaTransforms, this.m_areaCharacterSpots, this.m_areaItemRenderers, this.m_senpaiObjects, this.m_areaCircleRenderers))
        {
            return;
        }

        Transform hufferA = null, hufferB = null;
        // The wifi stand may sit under either coffee node, depending on the theme.
        Transform wifiTrans = bgRoot.FindChild("coffee1/wifiStand");

        if(wifiTrans == null)
        {
            wifiTrans = bgRoot.FindChild("coffee2/wifiStand");
        }

        if(wifiTrans != null)
        {
            this.m_wifiObject = wifiTrans.gameObject;
        }

        // Coffee spot circles start hidden, like the area circles below.
        this.m_areaCircleRenderers[12] = bgRoot.FindChild("coffee1").GetComponent<SVGRenderer>();
        this.m_areaCircleRenderers[12].enabled = false;

        this.m_areaCircleRenderers[13] = bgRoot.FindChild("coffee2").GetComponent<SVGRenderer>();
        this.m_areaCircleRenderers[13].enabled = false;

        this.m_paintingTransforms[0] = bgRoot.FindChild("painting1");
        this.m_paintingTransforms[1] = bgRoot.FindChild("painting2");
        this.m_paintingTransforms[2] = bgRoot.FindChild("painting3");

        // Paintings start hidden; only an area holding item 17, 18 or 19 shows one.
        for(int ii = 0; ii < this.m_paintingTransforms.Length; ii++)
        {
            this.m_paintingTransforms[ii] = bgRoot.FindChild("painting" + (ii + 1));

            if(this.m_paintingTransforms[ii].gameObject != null)
            {
                this.m_paintingTransforms[ii].gameObject.SetActive(false);
            }
        }

        // Themes 0, 2 and 3 draw CoffeeSet[0]'s pot at coffee1; themes 1 and 4 draw it at coffee2.
        // Any other theme value leaves both pots null.
        switch(GameManager.Instance.GetCafe.CafeTheme)
        {
        case 0:
        case 2:
        case 3:
            hufferA = bgRoot.FindChild("coffee1/coffeeSet/huffer");
            hufferB = bgRoot.FindChild("coffee2/huffer");
            break;
        case 1:
        case 4:
            hufferA = bgRoot.FindChild("coffee2/huffer");
            hufferB = bgRoot.FindChild("coffee1/coffeeSet/huffer");
            break;
        }

        if(hufferA != null)
        {
            this.m_hufferRendA = hufferA.GetComponent<SVGRenderer>();
        }

        if(hufferB != null)
        {
            this.m_hufferRendB = hufferB.GetComponent<SVGRenderer>();
        }

        // Old area buttons are removed from UIManager before the new list is built, so a theme
        // change does not leave the previous spots clickable.
        if(m_areaButtons != null)
        {
            foreach(UIButton button in m_areaButtons)
            {
                if(button != null)
                {
                    UIManager.RemoveButton(button);
                }
            }
        }

        this.m_areaButtons = new List<UIButton>();

        //Going through most areas.
        for(int ii = 0; ii < Cafe.AREA_COUNT; ii++)
        {
            // Area index to node: 0 to 9 map to small1 to small10 (index 3 is small4), 10 maps to
            // large1 and 11 to large2.
            if(ii < 10)
            {
                this.m_areaTransforms[ii] = bgRoot.FindChild("small" + (ii + 1));
            }
            else if(ii == 10)
            {
                this.m_areaTransforms[ii] = bgRoot.FindChild("large1");
            }
            else if(ii == 11)
            {
                this.m_areaTransforms[ii] = bgRoot.FindChild("large2");
            }

            if(m_areaTransforms[ii] != null)
            {
                this.m_areaItemTransforms[ii] = m_areaTransforms[ii].FindChild("item");

                if(m_areaItemTransforms[ii] != null)
                {
                    this.m_areaItemRenderers[ii] = m_areaItemTransforms[ii].GetComponent<SVGRenderer>();
                }

                this.m_areaCharacterSpots[ii] = m_areaTransforms[ii].FindChild("charSpot");

                if(ii < 10)
                {
                    // Only small areas have a table; its prefab sorting order is shifted by the
                    // area offset.
                    this.m_areaTables[ii] = m_areaTransforms[ii].FindChild("table").gameObject;

                    if(this.m_areaTables[ii] != null)
                    {
                        SVGRenderer tableRend = this.m_areaTables[ii].GetComponent<SVGRenderer>();

                        if(tableRend != null)
                        {
                            tableRend.sortingOrder += GameScene.m_areaSortingOrder[ii];
                        }
                    }
                }

                // The area node's own renderer is its selection circle, hidden until equip mode.
                this.m_areaCircleRenderers[ii] = m_areaTransforms[ii].GetComponent<SVGRenderer>();
                m_areaCircleRenderers[ii].enabled = false;

                // A copy made per iteration. A for-loop variable captured directly would be shared
                // by every lambda and read its final value.
                int index = ii;
                UIButton button = new UIButton(m_areaTransforms[ii],
                                            () =>
                                            {
                                                this._OnAreaButtonPress(index);
                                            });
                button.SetAnimation(UIButton.HoverAnimTypes.NONE);
                this.m_areaButtons.Add(button);
            }
        }

        // The coffee spots get fixed indices 12 and 13, which _OnAreaButtonPress maps to coffee
        // slots 0 and 1.
        UIButton coffeeButton1 = new UIButton(m_areaCircleRenderers[12].transform,
                                    () =>
                                    {
                                        this._OnAreaButtonPress(12);
                                    });
        coffeeButton1.SetAnimation(UIButton.HoverAnimTypes.NONE);
        this.m_areaButtons.Add(coffeeButton1);

        UIButton coffeeButton2 = new UIButton(m_areaCircleRenderers[13].transform,
                                    () =>
                                    {
                                        this._OnAreaButtonPress(13);
                                    });
        coffeeButton2.SetAnimation(UIButton.HoverAnimTypes.NONE);
        this.m_areaButtons.Add(coffeeButton2);

        // The spots go into this scene's own UIManager, also when ThemeScene is on top.
        this.m_areaButtons.ForEach(UIManager.AddButton);

        this._UpdateCharactersAndItems();
    }

    /// <summary>
    /// Mirrors cafe state into the scene: first the coffee pot pictures, then, for each area, its
    /// character and animation, item picture, position, scale, sort order, table and paintings.
    /// Called from _InitializeAreaReferences and RefreshAreas; it relies on the area arrays the
    /// theme reset filled.
    /// </summary>
    private void _UpdateCharactersAndItems()
    {
        if(this.m_hufferRendA != null)
        {
            SVGAssetID assetId = SVGAssetID.Size;

            // Picks the pot picture by fill ratio: above 0.8 is full, at most 0.1 is empty,
            // anything else is half. The asset id is that variant's start index plus CoffeeIndex;
            // for example, 40 of 100 gives 0.4 and the half picture.
            float percentage = GameManager.Instance.GetCafe.CoffeeSet[0].CurrentVolume / GameManager.Instance.GetCafe.CoffeeSet[0].FullVolume;

            if(percentage > 0.8f)
            {
                assetId = SVGAssetID.HufferFullStartIndex + GameManager.Instance.GetCafe.CoffeeSet[0].CoffeeIndex;
            }
            else if(percentage <= 0.1f)
            {
                assetId = SVGAssetID.HufferEmptyStartIndex + GameManager.Instance.GetCafe.CoffeeSet[0].CoffeeIndex;
            }
            else
            {
                assetId = SVGAssetID.HufferHalfStartIndex + GameManager.Instance.GetCafe.CoffeeSet[0].CoffeeIndex;
            }

            this.m_hufferRendA.vectorGraphics = ResourceLoader.GetResource(assetId);
        }

        if(this.m_hufferRendB != null)
        {
            // The second pot shows only in an expanded cafe with a coffee in slot 1; otherwise it
            // is hidden.
            if(GameManager.Instance.GetCafe.IsCafeExpanded && GameManager.Instance.GetCafe.CoffeeSet[1] != null)
            {
                SVGAssetID assetId = SVGAssetID.Size;

                float percentage = GameManager.Instance.GetCafe.CoffeeSet[1].CurrentVolume / GameManager.Instance.GetCafe.CoffeeSet[1].FullVolume;

                if(percentage > 0.8f)
                {
                    assetId = SVGAssetID.HufferFullStartIndex + GameManager.Instance.GetCafe.CoffeeSet[1].CoffeeIndex;
                }
                else if(percentage <= 0.1f)
                {
                    assetId = SVGAssetID.HufferEmptyStartIndex + GameManager.Instance.GetCafe.CoffeeSet[1].CoffeeIndex;
                }
                else
                {
                    assetId = SVGAssetID.HufferHalfStartIndex + GameManager.Instance.GetCafe.CoffeeSet[1].CoffeeIndex;
                }

                this.m_hufferRendB.vectorGraphics = ResourceLoader.GetResource(assetId);
                m_hufferRendB.transform.gameObject.SetActive(true);
            }
            else
            {
                m_hufferRendB.transform.gameObject.SetActive(false);
            }
        }

        for(int ii = 0; ii < GameManager.Instance.GetCafe.CurrentAreaArray.Length; ii++)
        {
            // Areas beyond the scene's spot arrays are skipped.
            if(ii < this.m_areaCharacterSpots.Length)
            {
                int charIndex = GameManager.Instance.GetCafe.CurrentAreaArray[ii].CharacterIndexInArea;

                if(charIndex != -1)
                {
                    // Any character already in the area is destroyed and a fresh prefab for
                    // charIndex is placed, so occupied areas rebuild their character on every
                    // refresh.
                    if(this.m_senpaiObjects[ii] != null)
                    {
                        GameObject.Destroy(this.m_senpaiObjects[ii]);
                    }

                    PrefabID id = PrefabID.CharacterStartIndex + charIndex;
                    GameObject obj = ResourceLoader.GetResource(id);
                    this.m_senpaiObjects[ii] = obj;

                    obj.transform.parent = this.m_areaCharacterSpots[ii];
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;
                    SVGRenderer[] rends = obj.GetComponentsInChildren<SVGRenderer>();

                    // Each renderer's prefab sorting order is shifted by the area offset, so
                    // characters layer with their area.
                    foreach(SVGRenderer rend in rends)
                    {
                        if(rend != null)
                        {
                            rend.sortingOrder += GameScene.m_areaSortingOrder[ii];
                        }
                    }

                    // A special face replaces the head only when the character has an entry in
                    // SPECIALFACES and their InterestLevel is exactly 4.
                    if(GameDatabase.SPECIALFACES.ContainsKey(charIndex) && CharacterManager.Instance.CharacterList[charIndex].InterestLevel == 4)
                    {
                        Transform headTrans = obj.transform.FindChild("torso/head");

                        if(headTrans != null)
                        {
                            SVGRenderer rend = headTrans.GetComponent<SVGRenderer>();

                            if(rend != null)
                            {
                                rend.vectorGraphics = ResourceLoader.GetResource(GameDatabase.SPECIALFACES[charIndex]);
                            }
                        }
                    }

                    Animator animator = obj.GetComponent<Animator>();

                    if(animator != null)
                    {
                        // Animation choice: the character's special animation on their favourite
                        // item, 'Sitting' on items 11, 12, 13, 15 or 16, otherwise their idle
                        // animation.
                        if(GameManager.Instance.GetCafe.CurrentAreaArray[ii].ItemInArea.ItemIndex == CharacterManager.Instance.CharacterList[charIndex].FavoriteItemIndex)
                        {
                            animator.Play(CharacterManager.m_characterSpecialAnimation[charIndex]);
                        }
                        else if(GameManager.Instance.GetCafe.CurrentAreaArray[ii].ItemInArea.ItemIndex == 11 ||
                                GameManager.Instance.GetCafe.CurrentAreaArray[ii].ItemInArea.ItemIndex == 12 ||
                                GameManager.Instance.GetCafe.CurrentAreaArray[ii].ItemInArea.ItemIndex == 13 ||
                                GameManager.Instance.GetCafe.CurrentAreaArray[ii].ItemInArea.ItemIndex == 15 ||
                                GameManager.Instance.GetCafe.CurrentAreaArray[ii].ItemInArea.ItemIndex == 16)
                        {
                            animator.Play("Sitting");
                        }
                        else
                        {
                            animator.Play(CharacterManager.m_characterIdleAnimation[charIndex]);
                        }
                    }
                }
                else
                {
                    if(this.m_senpaiObjects[ii] != null)
                    {
                        GameObject.Destroy(this.m_senpaiObjects[ii]);
                    }
                }

                Item item = GameManager.Instance.GetCafe.CurrentAreaArray[ii].ItemInArea;

                if(item != null)
                {
                    // Only small areas have tables. A tabled item shows its table ten orders below
                    // the item.
                    if(ii < m_areaTables.Length)
                    {
                        this.m_areaTables[ii].gameObject.SetActive(item.IsTabled);
                        if(item.IsTabled)
                        {
                            SVGRenderer tableRend = this.m_areaTables[ii].GetComponent<SVGRenderer>();

                            if(tableRend != null)
                            {
                                tableRend.sortingOrder = m_itemSortingOrder[item.ItemIndex] + m_areaSortingOrder[ii] - 10;
                            }
                        }
                    }

                    // A filled large area hides the two small areas it covers: large1 hides areas
                    // 3 and 4, and large2 hides 8 and 9. The large areas come last in the loop, so
                    // this wins over the reactivation an empty small area received earlier in the
                    // same pass.
                    if(ii == 10)
                    {
                        m_areaTransforms[3].gameObject.SetActive(false);
                        m_areaTransforms[4].gameObject.SetActive(false);
                    }
                    else if(ii == 11)
                    {
                        m_areaTransforms[8].gameObject.SetActive(false);
                        m_areaTransforms[9].gameObject.SetActive(false);
                    }

                    // Only x and y come from the table; the item node's z is left as it was.
                    Vector3 pos = this.m_areaItemTransforms[ii].localPosition;

                    pos.x = m_itemLocalPos[item.ItemIndex].x;
                    pos.y = m_itemLocalPos[item.ItemIndex].y;

                    this.m_areaItemTransforms[ii].localPosition = pos;
                    Vector3 itemScale = this.m_areaItemTransforms[ii].localScale;

                    itemScale = Vector3.one * m_itemScale[item.ItemIndex];

                    // Items 42 and 9 are mirrored on x regardless of the table. Then y and z are
                    // made positive, so only x can be negative.
                    if(item.ItemIndex == 42 || item.ItemIndex == 9)
                    {
                        itemScale.x = -1f;
                    }

                    itemScale.y = Mathf.Abs(itemScale.y);
                    itemScale.z = Mathf.Abs(itemScale.z);

                    this.m_areaItemTransforms[ii].localScale = itemScale;

                    // Item order is the item base plus the area offset; for example, item 1
                    // (-2000) in area 5 (-20000) gives -22000.
                    this.m_areaItemRenderers[ii].sortingOrder = m_itemSortingOrder[item.ItemIndex] + m_areaSortingOrder[ii];
                    SVGAssetID assetId = SVGAssetID.ItemStartIndex + item.ItemIndex;
                    this.m_areaItemRenderers[ii].vectorGraphics = ResourceLoader.GetResource(assetId);
                    this.m_areaItemRenderers[ii].enabled = true;
                    // Shown again, in case a favourite's item hid it (below).
                    this.m_areaItemTransforms[ii].gameObject.SetActive(true);

                    // Items 9 and 10 move the character spot down 120 units, and items 4 and 1
                    // move it down 70.
                    if(item.ItemIndex == 9 || item.ItemIndex == 10)
                    {
                        m_areaCharacterSpots[ii].localPosition = new Vector3(0, -120, 0);
                    }
                    else if(item.ItemIndex == 4 || item.ItemIndex == 1)
                    {
                        m_areaCharacterSpots[ii].localPosition = new Vector3(0, -70, 0);
                    }

                    // Items 17 to 19 are paintings. Painting number (item minus 17) moves under
                    // this area, 40 units up, and its SpriteRenderer takes the item order. The SVG
                    // item picture is hidden, the character spot moves to (95, -50), and the table
                    // is shown ten orders lower.
                    if(item.ItemIndex == 17 || item.ItemIndex == 18 || item.ItemIndex == 19)
                    {
                        if(this.m_paintingTransforms[item.ItemIndex - 17].gameObject != null)
                        {
                            this.m_paintingTransforms[item.ItemIndex - 17].gameObject.SetActive(true);
                            this.m_paintingTransforms[item.ItemIndex - 17].transform.parent = m_areaTransforms[ii];
                            this.m_paintingTransforms[item.ItemIndex - 17].transform.localPosition = Vector3.up * m_paintingHeightOverItem;

                            SpriteRenderer rend = m_paintingTransforms[item.ItemIndex - 17].GetComponent<SpriteRenderer>();

                            if(rend != null)
                            {
                                rend.sortingOrder = m_itemSortingOrder[item.ItemIndex] + m_areaSortingOrder[ii];
                            }
                        }

                        m_areaCharacterSpots[ii].localPosition = new Vector3(95, -50, 0);
                        this.m_areaItemRenderers[ii].enabled = false;
                        m_areaTables[ii].SetActive(true);
                        SVGRenderer tableRend = m_areaTables[ii].GetComponent<SVGRenderer>();

                        if(tableRend != null)
                        {
                            tableRend.sortingOrder = m_itemSortingOrder[item.ItemIndex] + m_areaSortingOrder[ii] - 10;
                        }
                    }

                    // Items 43 and 2 are hidden when they are the occupant's own favourite, the
                    // same case that plays the special animation above.
                    if(charIndex != -1)
                    {
                        if(item.ItemIndex == 43 || item.ItemIndex == 2)
                        {
                            if(CharacterManager.Instance.CharacterList[charIndex].FavoriteItemIndex == item.ItemIndex)
                            {
                                this.m_areaItemTransforms[ii].gameObject.SetActive(false);
                            }
                        }
                    }
                }
                else
                {
                    // Empty area: any painting parented here is hidden, and the area node and its
                    // table come back. The item picture is cleared and the spot returns to the
                    // origin.
                    foreach(Transform trans in m_paintingTransforms)
                    {
                        if(trans.parent == m_areaTransforms[ii])
                        {
                            trans.gameObject.SetActive(false);
                        }
                    }

                    m_areaTransforms[ii].gameObject.SetActive(true);

                    if(ii < m_areaTables.Length)
                    {
                        this.m_areaTables[ii].gameObject.SetActive(true);
                        SVGRenderer tableRend = this.m_areaTables[ii].GetComponent<SVGRenderer>();

                        if(tableRend != null)
                        {
                            tableRend.sortingOrder = -10 + m_areaSortingOrder[ii];
                        }
                    }

                    if(this.m_areaItemRenderers[ii] != null)
                    {
                        this.m_areaItemRenderers[ii].enabled = false;
                        this.m_areaItemRenderers[ii].vectorGraphics = null;
                    }

                    if(this.m_areaCharacterSpots[ii] != null)
                    {
                        this.m_areaCharacterSpots[ii].localPosition = Vector3.zero;
                    }
                }
            }
        }
    }

    private void _OnPausePress()
    {
        if(this.m_currState != SceneState.RUNNING)
        {
            return;
        }
    }

    /// <summary>
    /// Opens the menu popup. It logs the screen, disables the area, menu, sales and notes buttons,
    /// re-rolls the ad button, and stops the character animators until _OnBackToGameButtonPress
    /// restarts them.
    /// </summary>
    private void _OnMenuButtonPress()
    {
        GoogleAnalyticsV3.instance.LogScreen("Menu Screen");

        // In WAIT_GO_TO_SHOP the pointer moves to the shop button's anchor.
        if(GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_GO_TO_SHOP)
        {
            if(this.m_fingerObj != null)
            {
                this.m_fingerObj.transform.parent = m_fingerTrans1;
            }
        }

        if(m_menuObj != null)
        {
            m_menuObj.SetActive(true);

            foreach(UIButton button in this.m_areaButtons)
            {
                button.IsEnabled = false;
            }
        }
        m_menuButton.IsEnabled = false;
        m_salesButton.IsEnabled = false;
        m_notesButton.IsEnabled = false;

        if(m_adButtonTransform != null)
        {
            // Resets the ad button to y 90, its starting height for the two-tap sequence in
            // _OnAdButtonPress.
            Vector3 pos = m_adButtonTransform.localPosition;
            pos.y = 90;
            m_adButtonTransform.localPosition = pos;

            if(AdManager.Instance.IsRewardedVideoAvailable())
            {
                pos = m_adButtonTransform.localPosition;
                pos.x += 5;
                // Random.Range with ints excludes the upper bound, so randNum is 0 to 3. The
                // button shows for 2 or 3, a one-in-two chance, and only when the tutorial state
                // is NONE.
                int randNum = UnityEngine.Random.Range(0, 4);
                m_adButtonTransform.gameObject.SetActive(randNum >= 2 && GameParam.CurrentTutorialState == GameParam.TutorialState.NONE);
                UIButton adButton = UILib.AddDefaultButton(m_adButtonTransform, this._OnAdButtonPress);
                adButton.SetAnimation(UIButton.HoverAnimTypes.NONE, null, null);
            }
            else
            {
                m_adButtonTransform.gameObject.SetActive(false);
                // With no video ready the button hides and a new video is fetched for a later
                // opening.
                AdManager.Instance.FetchRewardedVideo();
            }
        }

        if(m_senpaiObjects != null)
        {
            foreach(GameObject obj in m_senpaiObjects)
            {
                if(obj != null)
                {
                    Animator anim = obj.GetComponent<Animator>();

                    if(anim != null)
                    {
                        anim.enabled = false;
                    }
                }
            }
        }
    }

    public override void OnDeviceBackButtonPress()
    {
        this._OnBackToGameButtonPress();
    }

    /// <summary>
    /// Closes the menu and restores the HUD, but does nothing until the tutorial is done. From the
    /// device back button (isUnpause false) with the menu already closed, it asks to quit; the menu
    /// is hidden either way.
    /// </summary>
    private void _OnBackToGameButtonPress(bool isUnpause = false)
    {
        if(DataManager.Instance != null && !(bool)DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial))
        {
            return;
        }

        if(this.m_menuObj != null)
        {
            if(!isUnpause && !m_menuObj.activeInHierarchy && SceneManager.Instance != null)
            {
                SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.QUIT_APPLICATION, "Exit game?", "Are you sure you want to exit the game?");
            }

            this.m_menuObj.SetActive(false);
        }

        foreach(UIButton button in this.m_areaButtons)
        {
            button.IsEnabled = true;
        }

        // Re-shows the counters and buttons that _OnPhotoButtonPress hid.
        this.m_coinTextMesh.transform.parent.gameObject.SetActive(true);
        this.m_gemTextMesh.transform.parent.gameObject.SetActive(true);
        this.m_menuButton.transform.gameObject.SetActive(true);
        this.m_salesButton.transform.gameObject.SetActive(true);
        this.m_notesButton.transform.gameObject.SetActive(true);
        this.m_menuButton.IsEnabled = true;
        this.m_salesButton.IsEnabled = true;
        this.m_notesButton.IsEnabled = true;

        // Restarts the animators that _OnMenuButtonPress stopped.
        if(m_senpaiObjects != null)
        {
            foreach(GameObject obj in m_senpaiObjects)
            {
                if(obj != null)
                {
                    Animator anim = obj.GetComponent<Animator>();

                    if(anim != null)
                    {
                        anim.enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works in two taps. The first tap slides the button up to y 215 over 0.5; a tap once it is at
    /// 215 or above opens AdPopUpScene. Each menu opening resets y to 90.
    /// </summary>
    private void _OnAdButtonPress()
    {
        if(this.m_adButtonTransform == null)
        {
            return;
        }

        if(this.m_adButtonTransform.localPosition.y < 215)
        {
            Vector3 pos = this.m_adButtonTransform.localPosition;
            pos.y = 215;
            AnimationLib.LerpLocalPosGameObject(m_adButtonTransform.gameObject, pos, 0.5f);

            return;
        }

        this._OnChangeScreen<AdPopUpScene>();
    }

    /// <summary>
    /// Pushes a child scene of type T after a black fade-in, closing the menu and re-enabling the
    /// area buttons in the callback. It does nothing outside RUNNING. Before the tutorial is done
    /// it allows only ShopScene in WAIT_GO_TO_SHOP, and InventoryScene in WAIT_GO_TO_INVENTORY or
    /// EQUIP_COFFEE_TEXT; new T() builds an instance only to test its type.
    /// </summary>
    private void _OnChangeScreen<T>(params object [] param) where T : Scene, new()
    {
        if(this.m_currState != SceneState.RUNNING)
        {
            return;
        }

        if((bool)DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial))
        {
            // Input stays off until _UnpauseScene turns it back on.
            UIManager.IsActive = false;
            TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, () =>
                {
                    if(m_menuObj != null)
                    {
                        m_menuObj.SetActive(false);

                        foreach(UIButton button in this.m_areaButtons)
                        {
                            button.IsEnabled = true;
                        }
                    }

                    if(SceneManager.Instance != null)
                    {
                        SceneManager.Instance.SetCurrentSceneChild<T>(param);
                    }
                });
        }
        else if((GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_GO_TO_SHOP && new T() is ShopScene) ||
            (GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_GO_TO_INVENTORY && new T() is InventoryScene) ||
            (GameParam.CurrentTutorialState == GameParam.TutorialState.EQUIP_COFFEE_TEXT &&
              new T() is InventoryScene))
        {

            UIManager.IsActive = false;
            TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, () =>
                {
                    if(m_menuObj != null)
                    {
                        m_menuObj.SetActive(false);

                        foreach(UIButton button in this.m_areaButtons)
                        {
                            button.IsEnabled = true;
                        }
                    }

                    if(SceneManager.Instance != null)
                    {
                        SceneManager.Instance.SetCurrentSceneChild<T>(param);
                    }
                });
        }
    }

    private void _OnSalesButtonPress()
    {
        // These screens open from the HUD, not the menu, so WillCloseMenu keeps _UnpauseScene from
        // opening the menu on return.
        GameParam.WillCloseMenu = true;
        this._OnChangeScreen<SalesScene>();
    }

    private void _OnNotesButtonPress()
    {
        GameParam.WillCloseMenu = true;
        this._OnChangeScreen<NotesScene>();
    }

    private void _OnPhotoButtonPress()
    {
        // The HUD is hidden only after the tutorial, the same case in which _OnChangeScreen starts
        // its transition.
        this._OnChangeScreen<PictureSaveScene>();

        if(!(bool)DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial))
        {
            return;
        }

        this.m_coinTextMesh.transform.parent.gameObject.SetActive(false);
        this.m_gemTextMesh.transform.parent.gameObject.SetActive(false);
        this.m_menuButton.transform.gameObject.SetActive(false);
        this.m_salesButton.transform.gameObject.SetActive(false);
        this.m_notesButton.transform.gameObject.SetActive(false);
    }

    private void _OnSenpaiButtonPress()
    {
        this._OnChangeScreen<SenpaiScene>();
    }

    private void _OnShopButtonPress()
    {
        this._OnChangeScreen<ShopScene>();
    }

    private void _OnInventoryButtonPress()
    {
        this._OnChangeScreen<InventoryScene>();
    }

    private void _OnThemeButtonPress()
    {
        this._OnChangeScreen<ThemeScene>();
    }

    private void _OnProgressButtonPress()
    {
        this._OnChangeScreen<CollectionScene>();
    }

    private void _OnOptionsPress()
    {
        this._OnChangeScreen<OptionsScene>();
    }

    /// <summary>
    /// Refreshes the menu header, with stars from total interest and the cafe name, then the
    /// counters.
    /// </summary>
    private void _UpdateScreen()
    {
        if(m_menuObj != null)
        {
            Transform tMenuPopup = m_menuObj.transform;

            Transform tInfoRoot = tMenuPopup.FindChild("info root");
            if(tInfoRoot != null)
            {
                // info adds InterestLevel + 1 per character, and every 20 points is one star,
                // rounded; a total of 34 gives 34/20 = 1.7, so 2 stars. Children '0' to '4' show
                // when their index is below the star count, so a count of 5 or more lights all
                // five.
                float info = 0;
                foreach(Character character in CharacterManager.Instance.CharacterList)
                {
                    if(character != null)
                    {
                        info += character.InterestLevel + 1;
                    }
                }
                int showStar = Mathf.RoundToInt(info / 20f);

                for(int ii = 0; ii < 5; ii++)
                {
                    UtilityLib.SafeSetActive(tInfoRoot.FindChild(ii.ToString()), ii < showStar);
                }

                // The header reads the saved cafe name followed by ' Cafe'.
                UtilityLib.ChangeText(tInfoRoot.FindChild("text"), DataManager.Instance.Get(DataManager.DataID.CafeName).ToString() + " Cafe");
            }
        }

        this._UpdateCounts();
    }

    /// <summary>
    /// Coins and gems are clamped to 0..MAX_COINS or 0..MAX_GEMS, so a stored -5 shows 0. With
    /// isFirst false and numeric current text, the value counts up from the old number; otherwise
    /// it is written at once.
    /// </summary>
    private void _UpdateCounts(bool isFirst = true)
    {
        if(m_coinTextMesh != null)
        {
            int prevCoins = -1;

            if(int.TryParse(m_coinTextMesh.text, out prevCoins) && !isFirst)
            {
                AnimationLib.CountAnimation(m_coinTextMesh, prevCoins, Mathf.Clamp((int)(SecureInt)DataManager.Instance.Get(DataManager.DataID.Coins), 0, GameParam.MAX_COINS));
            }
            else
            {
                m_coinTextMesh.text = Mathf.Clamp((int)(SecureInt)DataManager.Instance.Get(DataManager.DataID.Coins), 0, GameParam.MAX_COINS).ToString();
            }
        }

        if(m_gemTextMesh != null)
        {
            int prevGems = -1;

            if(int.TryParse(m_gemTextMesh.text, out prevGems) && !isFirst)
            {
                AnimationLib.CountAnimation(m_gemTextMesh, prevGems, Mathf.Clamp((int)(SecureInt)DataManager.Instance.Get(DataManager.DataID.Gems), 0, GameParam.MAX_GEMS));
            }
            else
            {
                m_gemTextMesh.text = Mathf.Clamp((int)(SecureInt)DataManager.Instance.Get(DataManager.DataID.Gems), 0, GameParam.MAX_GEMS).ToString();
            }
        }

        if(CharacterManager.Instance != null)
        {
            // The notes badge shows if any character has a new note; the sales badge shows if the
            // cafe's SalesListArea has entries.
            bool hasNew = false;

            foreach(Character character in CharacterManager.Instance.CharacterList)
            {
                if(character != null && character.IsNoteNew)
                {
                    hasNew = true;
                    break;
                }
            }

            this.m_notesNotifObj.SetActive(hasNew);
        }

        if(GameManager.Instance != null)
        {
            if(GameManager.Instance.GetCafe.SalesListArea != null && GameManager.Instance.GetCafe.SalesListArea.Count > 0)
            {
                m_salesNotifObj.SetActive(true);
            }
            else
            {
                m_salesNotifObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Enters area selection for the pending coffee or item. It closes the menu, hides the HUD
    /// groups, and turns on only the circles that the choice may go to.
    /// </summary>
    private void _StartEquipMode()
    {
        if(m_menuObj != null)
        {
            m_menuObj.SetActive(false);
        }

        if(this.m_equipModeObjs != null)
        {
            foreach(GameObject obj in this.m_equipModeObjs)
            {
                if(obj != null)
                {
                    obj.SetActive(false);
                }
            }
        }

        bool isExpand = GameManager.Instance.GetCafe.IsCafeExpanded;

        // Coffee: circle 12 is always enabled, and circle 13 only in an expanded cafe.
        if(GameParam.s_isCoffeeEquip)
        {
            if(this.m_areaCircleRenderers != null)
            {
                this.m_areaCircleRenderers[12].enabled = true;

                if(isExpand)
                {
                    this.m_areaCircleRenderers[13].enabled = true;
                }
            }
        }
        else
        {
            // Item: ItemSize 2 marks a table item for the large areas. Small areas 0 to 4 always
            // take part, and 5 to 9 only when expanded, showing circles for non-table items. The
            // coffee circles are turned off. Large area 10 always, and 11 only when expanded,
            // shows circles for table items. Circles not touched here keep their current state.
            Item item = GameManager.Instance.GetCafe.ItemList[GameParam.s_equipItemIndex];
            bool isTable = item.ItemSize == 2;

            if(this.m_areaCircleRenderers != null)
            {
                for(int ii = 0; ii < this.m_areaCircleRenderers.Length; ii++)
                {
                    if(this.m_areaCircleRenderers[ii] == null)
                    {
                        continue;
                    }

                    if(ii < 10)
                    {
                        if(ii < 5 || isExpand)
                        {
                            this.m_areaCircleRenderers[ii].enabled = !isTable;
                        }
                    }
                    else if(ii > 11)
                    {
                        this.m_areaCircleRenderers[ii].enabled = false;
                    }
                    else if((ii == 10 || isExpand))
                    {
                        this.m_areaCircleRenderers[ii].enabled = isTable;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles a tap on an area or coffee spot: indices 0 to 11 are areas, and 12 and 13 are coffee
    /// slots 0 and 1. With nothing pending it opens the occupant's SenpaiScene or the coffee popup.
    /// With a pending coffee or item it equips it, saves, and then returns to InventoryScene.
    /// </summary>
    private void _OnAreaButtonPress(int index)
    {
        if(index < 0)
        {
            return;
        }

        // Taps are ignored while the menu is open, and during the tutorial except in the two equip
        // steps.
        if(m_menuObj.activeSelf)
        {
            return;
        }

        if(!(bool)DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial) &&
            GameParam.CurrentTutorialState != GameParam.TutorialState.WAIT_EQUIP_TEA2 &&
            GameParam.CurrentTutorialState != GameParam.TutorialState.WAIT_EQUIP_COFFEE)
        {
            return;
        }

        bool isExpand = GameManager.Instance.GetCafe.IsCafeExpanded;

        // Covers both a pending coffee and the case where nothing is pending. Area taps here only
        // open the occupant, if there is one.
        if(GameParam.s_isCoffeeEquip || GameParam.s_equipItemIndex == -1)
        {
            if(index < 12)
            {
                if(GameManager.Instance.GetCafe.CurrentAreaArray[index].CharacterIndexInArea != -1)
                {
                    GameParam.WillCloseMenu = true;
                    this._OnChangeScreen<SenpaiScene>(GameManager.Instance.GetCafe.CurrentAreaArray[index].CharacterIndexInArea);
                }

                return;
            }
            
            // The second coffee spot takes part only in an expanded cafe.
            if(!isExpand && index == 13)
            {
                return;
            }

            // Nothing pending: opens the refill or replace popup for slot 0 or 1 (index 12 or 13).
            if(GameParam.s_equipItemIndex == -1)
            {
                if(SceneManager.Instance != null)
                {
                    SceneManager.Instance.SetCurrentSceneChild<EquipCoffeeScene>(this.m_equipPopupTrans, index - 12);
                }

                return;
            }

            SoundManager.Instance.PlaySFX(SoundManager.SfxID.Coffee);

            if(GameManager.Instance != null)
            {
                Coffee coffee = GameManager.Instance.GetCafe.CoffeeList[GameParam.s_equipItemIndex];
                
                // Coffee 0 is not counted down, matching EquipCoffeeScene, which shows no count
                // for it.
                if(GameParam.s_equipItemIndex != 0)
                {
                    coffee.SubCount();
                }

                GameManager.Instance.GetCafe.SetCoffee(coffee, index - 12);

                DataManager.Instance.SaveToDevice();

                // The index is cleared before the shared steps below, so InventoryScene later
                // receives -1 after a coffee equip.
                GameParam.s_equipItemIndex = -1;
            }
        }
        else
        {
            if(GameParam.s_equipItemIndex == -1)
            {
                if(GameManager.Instance.GetCafe.CurrentAreaArray[index].CharacterIndexInArea != -1)
                {
                    this._OnChangeScreen<SenpaiScene>(GameManager.Instance.GetCafe.CurrentAreaArray[index].CharacterIndexInArea);
                }

                return;
            }

            // Item placement rules. A cafe that is not expanded allows only areas 0 to 4 and 10.
            // Table items (ItemSize 2) only go to 10 or 11, and other items only to 0 to 9. A
            // non-table item tapped on area 10 returns with no change, and index 12 passes the
            // first check but fails both size checks.
            if(index > 12)
            {
                return;
            }

            if(!isExpand && index > 4 && index != 10)
            {
                return;
            }

            Item item = GameManager.Instance.GetCafe.ItemList[GameParam.s_equipItemIndex];
            bool isTable = item.ItemSize == 2;
            
            if(isTable)
            {
                if(index < 10 || index > 11)
                {
                    return;
                }
            }
            else
            {
                if(index < 0 || index > 9)
                {
                    return;
                }
            }

            GameManager.Instance.GetCafe.SetItemInArea(index, item);
            DataManager.Instance.SaveToDevice();
        }

        // Every selection circle is hidden again after a successful placement.
        if(this.m_areaCircleRenderers != null)
        {
            foreach(SVGRenderer rend in this.m_areaCircleRenderers)
            {
                if(rend != null)
                {
                    rend.enabled = false;
                }
            }
        }

        // A coffee placed in WAIT_EQUIP_COFFEE advances the tutorial to SUSPEND_GAME_TEXT, shows
        // the waiting message and returns before the refresh and inventory steps. A tea placed in
        // WAIT_EQUIP_TEA2 advances to EQUIP_COFFEE_TEXT, the state in which _OnChangeScreen allows
        // InventoryScene.
        if(GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_EQUIP_TEA2 ||
            GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_EQUIP_COFFEE)
        {
            if(GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_EQUIP_COFFEE)
            {
                GameParam.CurrentTutorialState = GameParam.TutorialState.SUSPEND_GAME_TEXT;
                SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Waiting Game", "Great! It takes time before the customers visit. Suspend or close the app to wait. For this tutorial, reopen the app right away.");
                return;
            }
            else
            {
                GameParam.CurrentTutorialState = GameParam.TutorialState.EQUIP_COFFEE_TEXT;
            }
        }

        this.RefreshAreas();
        // Input stays off until _UnpauseScene restores it after the child scene closes.
        UIManager.IsActive = false;

        // The alpha lerp from 0.99 to 1 over 0.5 barely changes the coin text. Its onEnd runs the
        // remaining steps once it finishes.
        AnimationBehavior anim = AnimationLib.LerpAlphaColorChange(m_coinTextMesh, 0.99f, 1f, 0.5f);
        anim.onEnd = () => 
        {
            if(this.m_equipModeObjs != null)
            {
                foreach(GameObject obj in this.m_equipModeObjs)
                {
                    if(obj != null)
                    {
                        obj.SetActive(true);
                    }
                }
            }

            if(SceneManager.Instance != null)
            {
                // The parameter array is built here, before the next line clears the index, so
                // InventoryScene receives the index that was just equipped.
                this._OnChangeScreen<InventoryScene>(GameParam.s_equipItemIndex);
            }

            GameParam.s_equipItemIndex = -1;
        };
    }

    /// <summary>
    /// The wifi stand shows only after daily rewards are completed, and then only while internet is
    /// available; otherwise it is hidden.
    /// </summary>
    private void SetWifiObjectEnable()
    {
        if(m_wifiObject != null && DataManager.Instance != null && DataManager.Instance.HasCompletedDailyRewards)
        {
            m_wifiObject.SetActive(GameParam.IsInternetAvailable);
        }
        else if(m_wifiObject != null)
        {
            m_wifiObject.SetActive(false);
        }
    }

    /// <summary>
    /// Accepts themes 0 to 4, the values the huffer switch handles; any other value is ignored
    /// without change.
    /// </summary>
    public void ResetTheme(int themeIndex)
    {
        if(themeIndex < 0 || themeIndex > 4)
        {
            return;
        }

		GameManager.Instance.GetCafe.CafeTheme = themeIndex;

        this._ResetTheme();
    }

    /// <summary>
    /// Public entry point for redrawing characters, items and pots from cafe data.
    /// </summary>
    public void RefreshAreas()
    {
        this._UpdateCharactersAndItems();
    }

    /// <summary>
    /// Popup for refilling or replacing the coffee in one slot. It uses the equip popup transform
    /// passed as param[0] and the slot number in param[1], and cycles through five coffees by
    /// arrows or swipes.
    /// </summary>
    private class EquipCoffeeScene : Scene
    {
        public EquipCoffeeScene()
        {}

        protected override void _InitializeScene(params object [] param)
        {
            GoogleAnalyticsV3.instance.LogScreen("Cafe Screen");

            // Expects exactly the transform and the slot. Otherwise it returns with m_root unset,
            // so _HasInitializeScene stays false.
            if(param == null || param.Length != 2)
            {
                return;
            }

            GameParam.WillCloseMenu = true;

            this.m_root = (Transform)param[0];
            this.m_equipIndex = (int)param[1];

            // m_toChange is the coffee equipped in the slot, or CoffeeList[0] when the slot is
            // empty; browsing starts at that coffee.
            this.m_toChange = DataManager.Instance.GetEquippedCoffees()[m_equipIndex];

            if(m_toChange == null)
            {
                m_toChange = GameManager.Instance.GetCafe.CoffeeList[0];
            }

            this.m_currIndex = m_toChange.CoffeeIndex;

            this.m_root.gameObject.SetActive(true);

            UtilityLib.SetLossyScale(m_root.FindChild("bg"), new Vector3(Screen.width, Screen.height, 1));

            Transform tLabel = m_root.FindChild("popup/label");

            if(tLabel != null)
            {
                this.m_labelMesh = tLabel.GetComponent<TextMesh>();
            }

            Transform tCount = m_root.FindChild("popup/count");

            if(tCount != null)
            {
                this.m_countMesh = tCount.GetComponent<TextMesh>();
            }

            this.m_volumeTrans = m_root.FindChild("loading/loading bar");

            Transform tSprite = m_root.FindChild("spriteObj");

            if(tSprite != null)
            {
                this.m_rend = tSprite.GetComponent<SVGRenderer>();
            }

            Transform tLeft = m_root.FindChild("left arrow");

            if(tLeft != null)
            {
                UIButton button = UILib.AddDefaultButton(tLeft, this._OnPrevButtonPress);
                button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.ArrowButtonPress));
            }

            Transform tRight = m_root.FindChild("right arrow");

            if(tRight != null)
            {
                UIButton button = UILib.AddDefaultButton(tRight, this._OnNextButtonPress);
                button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.ArrowButtonPress));
            }

            Transform tCancel = m_root.FindChild("cancel button");

            if(tCancel != null)
            {
                UIButton button = UILib.AddDefaultButton(tCancel, this.OnDeviceBackButtonPress);
                button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.RedButtonPress));
                // On hover over, the label drops 8.48 units and its renderer hides; hover off
                // restores both.
                Transform textTrans = tCancel.FindChild("text");
                MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();

                button.HoverOffDeleg = () =>
                {
                    textTrans.localPosition = new Vector3(0, 5, 0);
                    textMesh.enabled = true;
                };

                button.HoverOverDeleg = () =>
                {
                    textTrans.localPosition = new Vector3(0, -3.48f, 0);
                    textMesh.enabled = false;
                };
            }

            Transform tEquip = m_root.FindChild("equip button");

            if(tEquip != null)
            {
                this.m_equipButton = UILib.AddDefaultButton(tEquip, this._OnEquipButtonPress);
                m_equipButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BlueButtonPress));
                Transform textTrans = tEquip.FindChild("text");
                MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();
                // The label and its first child both receive 'Refill' or 'Equip' from
                // _UpdateScreen.
                this.m_equipMesh1 = textTrans.GetComponent<TextMesh>();
                this.m_equipMesh2 = textTrans.GetChild(0).GetComponent<TextMesh>();

                m_equipButton.HoverOffDeleg = () =>
                {
                    textTrans.localPosition = new Vector3(0, 5, 0);
                    textMesh.enabled = true;
                };

                m_equipButton.HoverOverDeleg = () =>
                {
                    textTrans.localPosition = new Vector3(0, -3.48f, 0);
                    textMesh.enabled = false;
                };
            }

            this._UpdateScreen();
        }

        protected override void _UpdateScene(float dt)
        {
            this._DetectSwipes(dt);
        }

        /// <summary>
        /// Also used by the cancel button. It hides the popup, resets the equip button's pressed
        /// look and exits this child scene.
        /// </summary>
        public override void OnDeviceBackButtonPress()
        {
            m_root.gameObject.SetActive(false);
            m_equipButton.NotifyButtonDownIsHovering(false);
            m_equipButton.SetUnpressedSprite();

            if(SceneManager.Instance != null)
            {
                SceneManager.Instance.ExitCurrentScene();
            }
        }

        protected override bool _HasInitializeScene()
        {
            if(this.m_root == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows CoffeeList[m_currIndex]. Coffee 0 has no count and can always be equipped; the
        /// others show 'x N' and need N above 0. The same coffee as the one in the slot offers a
        /// refill with a bar; a different one offers a replacement.
        /// </summary>
        private void _UpdateScreen()
        {
            this.m_showing = GameManager.Instance.GetCafe.CoffeeList[m_currIndex];

            this.m_rend.vectorGraphics = m_showing.GetSVG;

            if(m_showing.CoffeeIndex == 0)
            {
                this.m_countMesh.text = string.Empty;
                this.m_canEquip = true;
            }
            else
            {
                this.m_countMesh.text = "x " + m_showing.Count;

                if(m_showing.Count == 0)
                {
                    this.m_canEquip = false;
                }
                else
                {
                    this.m_canEquip = true;
                }
            }

            if(m_showing.CoffeeIndex == m_toChange.CoffeeIndex)
            {
                m_labelMesh.text = "Refill " + m_showing.CoffeeName + "?";
                m_volumeTrans.parent.gameObject.SetActive(true);
                // The bar width is 500 times the empty fraction, clamped: a pot 75 percent full
                // gives 125, and an empty one gives 500.
                float percentage = Mathf.Clamp(m_toChange.CurrentVolume / m_toChange.FullVolume, 0, 1);
                m_volumeTrans.localScale = new Vector3(500 * (1 - percentage), 39.34f, 1);
                m_equipMesh1.text = "Refill";
                m_equipMesh2.text = "Refill";
            }
            else
            {
                m_labelMesh.text = "Replace with " + m_showing.CoffeeName + "?";
                m_volumeTrans.parent.gameObject.SetActive(false);
                m_equipMesh1.text = "Equip";
                m_equipMesh2.text = "Equip";
            }
        }

        /// <summary>
        /// One swipe changes the coffee once. A move past 10 percent of the screen width (108 px on
        /// a 1080-wide screen) steps to the previous coffee when rightward and to the next when
        /// leftward. The start is then set to 0, meaning no swipe is pending until the next Began.
        /// </summary>
        private void _DetectSwipes(float dt)
        {
            if(TapHandler.TouchCount < 1)
            {
                return;
            }

            TapHandler.Touch touch = TapHandler.GetTouch(0);

            if(touch.phase == TouchPhase.Began)
            {
                this.m_startSwipePos = touch.position.x;
            }
            else if(touch.phase != TouchPhase.Canceled && this.m_startSwipePos != 0)
            {
                float diff = touch.position.x - this.m_startSwipePos;

                if(Mathf.Abs(diff) > Screen.width * 0.1f)
                {
                    if(diff > 0)
                    {
                        _OnPrevButtonPress();
                    }
                    else
                    {
                        _OnNextButtonPress();
                    }

                    this.m_startSwipePos = 0;
                }
            }
        }

        private void _OnNextButtonPress()
        {
            // Wraps over indices 0 to 4: next from 4 goes to 0, and previous from 0 goes to 4.
            this.m_currIndex++;

            if(m_currIndex > 4)
            {
                m_currIndex = 0;
            }

            this._UpdateScreen();
        }

        private void _OnPrevButtonPress()
        {
            this.m_currIndex--;

            if(m_currIndex < 0)
            {
                m_currIndex = 4;
            }

            this._UpdateScreen();
        }

        /// <summary>
        /// Refuses with an error dialog when the shown coffee has none left. Otherwise it puts the
        /// coffee into the slot, counts one down, hides the popup and exits.
        /// </summary>
        private void _OnEquipButtonPress()
        {
            if(!m_canEquip)
            {
                if(SceneManager.Instance != null)
                {
                    SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Error", "You have no more " + this.m_showing.CoffeeName + ". Buy more at the shop to continue.");
                }

                return;
            }

            m_equipButton.SetUnpressedSprite();

            if(GameManager.Instance != null)
            {
                GameManager.Instance.GetCafe.SetCoffee(m_showing, m_equipIndex);
                m_showing.SubCount();
            }

            m_root.gameObject.SetActive(false);

            if(SceneManager.Instance != null)
            {
                SceneManager.Instance.ExitCurrentScene();
            }
        }

        /// <summary>
        /// m_toChange is the coffee already in the slot and m_showing is the one on display;
        /// comparing their CoffeeIndex picks refill or replace.
        /// </summary>
        private Transform m_root;
        private Coffee m_toChange;
        private Coffee m_showing;
        private TextMesh m_labelMesh;
        /// <summary>
        /// Index into CoffeeList, kept within 0 to 4.
        /// </summary>
        private int m_currIndex;
        private SVGRenderer m_rend;
        private TextMesh m_countMesh;
        private UIButton m_equipButton;
        /// <summary>
        /// The coffee slot being edited, 0 or 1.
        /// </summary>
        private int m_equipIndex;
        private Transform m_volumeTrans;
        private bool m_canEquip;
        private TextMesh m_equipMesh1;
        private TextMesh m_equipMesh2;
        /// <summary>
        /// Swipe start x in screen pixels; 0 means no swipe is being tracked.
        /// </summary>
        private float m_startSwipePos;
    }
}
