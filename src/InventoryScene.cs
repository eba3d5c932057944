/*
 * Shows the player's coffees and unlocked items as pages of four tappable slots. Combined
 * positions 0 to 4 are the five coffees, and each later position is an unlocked item offset by
 * five. _InitializeScene builds the item list, wires buttons and text from the loaded prefab and
 * derives the page count. Every page turn, return from a child scene or equip redraws through
 * _UpdateScreen, which refreshes the page label, the slots and the currency and badge counters. A
 * second tap on a highlighted slot either stores an equip choice in GameParam and exits, or opens
 * the nested confirm scene that calls back into _OnUnEquip; tutorial states gate these actions and
 * drive the finger hint animations.
 */
using UnityEngine;
using System.Collections.Generic;
using PRIRORA;
using PRIRORA.Animation;
using PRIRORA.UI;

/** \class InventoryScene
 *  \brief Handles the inventory page.
 */
public class InventoryScene : Scene {
    /** \internal
     *  \{
     */
    private const int MAX_ITEMS_PER_PAGE = 4;

    /// <summary>
    /// Instance of the inventory prefab; every later lookup uses paths under it, and when it fails
    /// to load, initialization stops early and _HasInitializeScene reports the scene as not ready.
    /// </summary>
    private GameObject m_rootObj;

    /// <summary>
    /// Starting value only, replaced in _InitializeScene by a count derived from the unlocked
    /// items; _OnNextButtonPress uses it as the upper page bound and the page label shows it as the
    /// total.
    /// </summary>
    private int MAX_PAGES = 13;
    private int m_currentPageIndex = 0;
    /// <summary>
    /// Combined position whose slot is highlighted, -1 meaning none; a tap on the slot already
    /// showing this position triggers equip or unequip instead of just moving the highlight.
    /// </summary>
    private int m_currentSelectedIndex = -1;
    /// <summary>
    /// Holds an ItemIndex, not a list position; it is captured when the unequip popup opens and
    /// read back by _OnUnEquip once the player confirms.
    /// </summary>
    private int m_toUnEquipIndex = -1;

    private TextMesh m_pageTextMesh;
    private TextMesh m_coinTextMesh;
    private TextMesh m_gemTextMesh;

    private ImageUIObj[] m_imageObjs;

    /// <summary>
    /// Unlocked, non-null items in ItemList order; list position p is shown at combined position p
    /// + 5.
    /// </summary>
    private List<Item> m_unlockedItemList;

    private GameObject m_popupObj;
    private GameObject m_bgObj;

    private GameObject m_salesNotifObj;
    private GameObject m_notesNotifObj;

    /// <summary>
    /// Screen x where the current touch began; 0 means no swipe is in progress, and it is reset to
    /// 0 after a page turn so one drag turns at most one page.
    /// </summary>
    private float m_startSwipePos;

    /// <summary>
    /// At most one of these three finger hint animations is kept alive; _CheckForAnimationChange
    /// deletes the other two before starting one.
    /// </summary>
    private AnimationBehavior m_leftAnimation = null;
    private AnimationBehavior m_rightAnimation = null;
    private AnimationBehavior m_selectAnimation = null;
    /** \} */

    /** \brief Initializing the Scene.
     *  The function initializes start up variables and depending on the scene will start certain animations and transitions.
     *  The function also logs this scene to Google Analytics.
     *
     *  \param[in] param The different parameters to the initial scene.
     *  Index 0 is the item index to select.
     */
    protected override void _InitializeScene(params object[] param) {
		GoogleAnalyticsV3.instance.LogScreen("Inventory Screen");

        m_rootObj = ResourceLoader.GetResource(PrefabID.InventoryRoot, true);
        if (m_rootObj == null) {
            return;
        }

        // Filtered with the same rule the confirm popup uses, so a combined position minus five
        // names the same item in both lists.
        m_unlockedItemList = new List<Item>();
        foreach (Item item in GameManager.Instance.GetCafe.ItemList) {
            if ((item != null) && 
                (item.IsUnlocked))
            {
                m_unlockedItemList.Add(item);
            }
        }
        // A single argument is treated as an ItemIndex to preselect; any other argument count
        // leaves page 0 open with nothing selected.
        if ((param != null) && 
            (param.Length == 1)) 
        {   // go to a certain item type
            for (int i = 0; i < m_unlockedItemList.Count; i++) {
                if ((m_unlockedItemList[i] != null) && 
                    (m_unlockedItemList[i].ItemIndex == (PRIRORA.Security.SecureInt)param[0])) 
                {
                    // Offset by five because the first five combined positions are coffees.
                    // Example: a match at list position 2 gives 7, which lands on page 1, slot 3.
                    m_currentSelectedIndex = i + 5;
                    break;
                }
            }
            // Integer division by four per page; when no item matched, -1 / 4 truncates to 0, so
            // the first page opens.
            m_currentPageIndex = m_currentSelectedIndex / MAX_ITEMS_PER_PAGE;
        }

        UILib.AutoPositionOnScreen(m_rootObj.transform);

        Transform bgTransform = m_rootObj.transform.FindChild("bg");
        // Stretches the background so it covers the full screen size.
        UtilityLib.SetLossyScale(bgTransform, new Vector3(Screen.width, Screen.height, 1));

        Transform salesTransform = m_rootObj.transform.FindChild("LOWER_RIGHT/sales button");
        if (salesTransform != null) {
            // Each button found in the prefab gets its press handler and hover animation; a button
            // whose path is missing is skipped.
            UIButton salesButton = UILib.AddDefaultButton(salesTransform, _OnSalesButtonPress);
            salesButton.SetAnimation(UIButton.HoverAnimTypes.POPUP_SCALE, null, null);

            // Child 0 of the sales and notes buttons is the notification badge, kept hidden until
            // _UpdateCounts decides whether to show it.
            m_salesNotifObj = salesTransform.GetChild(0).gameObject;
            m_salesNotifObj.SetActive(false);
        }
        Transform notesTransform = m_rootObj.transform.FindChild("LOWER_RIGHT/notes button");
        if (notesTransform != null) {
            UIButton notesButton = UILib.AddDefaultButton(notesTransform, _OnNotesButtonPress);
            notesButton.SetAnimation(UIButton.HoverAnimTypes.POPUP_SCALE, null, null);

            m_notesNotifObj = notesTransform.GetChild(0).gameObject;
            m_notesNotifObj.SetActive(false);
        }
        Transform backTransform = m_rootObj.transform.FindChild("UPPER_LEFT/back button");
        if (backTransform != null) {
            UIButton backButton = UILib.AddDefaultButton(backTransform, _OnBackButtonPress);
            backButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BackButtonPress));
        }

        // left and right buttons
        Transform leftArrowTransform = m_rootObj.transform.FindChild("MIDDLE_CENTER/left arrow");
        if (leftArrowTransform != null) {
            UIButton leftButton = UILib.AddDefaultButton(leftArrowTransform, _OnPrevButtonPress);
            leftButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.ArrowButtonPress));
        }

        Transform rightArrowTransform = m_rootObj.transform.FindChild("MIDDLE_CENTER/right arrow");
        if (rightArrowTransform != null) {
            UIButton rightButton = UILib.AddDefaultButton(rightArrowTransform, _OnNextButtonPress);
            rightButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.ArrowButtonPress));
        }

        // coin text
        Transform coinTextTransform = m_rootObj.transform.FindChild("LOWER_LEFT/coin/text");
        if (coinTextTransform != null) {
            m_coinTextMesh = coinTextTransform.GetComponent<TextMesh>();
        }

        // gem text
        Transform gemTextTransform = m_rootObj.transform.FindChild("LOWER_LEFT/gem/text");
        if (gemTextTransform != null) {
            m_gemTextMesh = gemTextTransform.GetComponent<TextMesh>();
        }

        // page text
        Transform pageTextTransform = m_rootObj.transform.FindChild("MIDDLE_CENTER/page number");
        if (pageTextTransform != null) {
            m_pageTextMesh = pageTextTransform.GetComponent<TextMesh>();
        }

        Transform imageRootTransform = m_rootObj.transform.FindChild("MIDDLE_CENTER/photo root");
        if (imageRootTransform != null) {
            // Four slots, taken from children named 0 to 3 under the photo root.
            m_imageObjs = new ImageUIObj[MAX_ITEMS_PER_PAGE];

            for (int i = 0; i < MAX_ITEMS_PER_PAGE; i++) {
                Transform childTransform = imageRootTransform.FindChild(i.ToString());
                if (childTransform != null) {
                    // Copies the loop variable so each lambda keeps its own slot number; a lambda
                    // capturing i itself would see its final value of 4 for every slot.
                    int curIndex = i;
                    UIButton imgButton = UILib.AddDefaultButton(childTransform, () => {
                        _OnEquipButtonPress(curIndex);
                    });
                    imgButton.SetAnimation(UIButton.HoverAnimTypes.NONE, null, null);

                    m_imageObjs[i] = new ImageUIObj(childTransform, curIndex);
                }
            }
        }

        // Five coffee positions plus every unlocked item, divided by four per page and rounded up;
        // with 10 unlocked items, (5 + 10) / 4 = 3.75 gives 4 pages.
        MAX_PAGES = Mathf.CeilToInt(((MAX_ITEMS_PER_PAGE + 1) + m_unlockedItemList.Count) / (float)MAX_ITEMS_PER_PAGE);

        Transform popUpTransform = m_rootObj.transform.FindChild("Popup");
        if (popUpTransform != null) {
            m_popupObj = popUpTransform.gameObject;
            // The popup container starts hidden; it is later passed to the confirm scene, which
            // shows and hides it.
            m_popupObj.SetActive(false);
        }

        Transform bg1Transform = m_rootObj.transform.FindChild("BG1");
        if (bg1Transform != null) {
            m_bgObj = bg1Transform.gameObject;
            m_bgObj.SetActive(false);
        }

        // Draws the opening page before any tutorial hint is set up.
        _UpdateScreen();

        // Tutorial step that leads here: the finger is made visible, the instruction text opens as
        // a child scene, and the state advances to waiting for the swipe toward the target item.
        if (GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_GO_TO_INVENTORY) {
            SVGImporter.SVGRenderer fingerRend = GameScene.Instance.FingerObj.GetComponent<SVGImporter.SVGRenderer>();
            fingerRend.color = Color.white;

            SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Menu Navigation", "Let's find and equip the Cute Tea Set." +
                "\nSwipe left or right until you find it.");

            GameParam.CurrentTutorialState = GameParam.TutorialState.WAIT_SWIPE_TO_TEA2;
        }
        else if (GameParam.CurrentTutorialState == GameParam.TutorialState.EQUIP_COFFEE_TEXT) {
            SVGImporter.SVGRenderer fingerRend = GameScene.Instance.FingerObj.GetComponent<SVGImporter.SVGRenderer>();
            fingerRend.color = Color.white;

            SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Menu Navigation", "Customers won't visit your shop if you run out of coffee!" +
                " Equip the unlimited Basic Beans for now.");

            GameParam.CurrentTutorialState = GameParam.TutorialState.WAIT_SWIPE_TO_COFFEE;
        }
    }
    /** \brief Checks if all the variables are set at the start of the scene.
     *  This is called at the start of the scene routine.
     *
     *  \return True if scene should run, false otherwise.
     */
    protected override bool _HasInitializeScene() {
        // Fails when the prefab could not be loaded in _InitializeScene; the fade-out only starts
        // once the scene is known to be usable.
        if (UtilityLib.CheckIfOneIsNull(m_rootObj)) {
            return false;
        }
        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);

        return true;
    }
    /** \brief Updates the scene every tick.
     *  \param[in] dt Delta Time.
     */
    protected override void _UpdateScene(float dt) {
        _DetectSwipes(dt);
    }
    /** \brief Unpause the scene after it has been paused previously.
     */
    protected override void _UnpauseScene() {
        // Replays the fade-out only if the last transition was one, undoing the black fade-in that
        // played before a child scene opened.
        if (TransitionAnimationManager.PreviousAnimation == TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT) {
            TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);
        }

        // Sales and Notes hide the root before opening their scene, so it is shown again here
        // together with UI input.
        Root.SetActive(true);
        UIManager.IsActive = true;

        // Restarts the finger hint for the current page while the player is still being guided to
        // a slot.
        if ((GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_SWIPE_TO_TEA2) || 
            (GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_SWIPE_TO_COFFEE)) 
        {
            GameScene.Instance.FingerObj.SetActive(true);
            _CheckForAnimationChange(m_currentPageIndex);
        }

        // Redraws because a child scene may have changed coins, gems, badges or what is placed in
        // the cafe.
        _UpdateScreen();
    }
    /** \brief Detects swipes across the screen so player can traverse the pages.
     *  \param[in] dt Delta Time.
     */
    private void _DetectSwipes(float dt) {
        // Only the first touch is tracked.
        if (TapHandler.TouchCount < 1) {
            return;
        }
        TapHandler.Touch touch = TapHandler.GetTouch(0);
        if (touch.phase == TouchPhase.Began) {
            m_startSwipePos = touch.position.x;
        }
        else if ((touch.phase != TouchPhase.Canceled) && 
                 (m_startSwipePos != 0)) 
        {
            // A positive difference means the finger moved right, which turns to the previous
            // page.
            float swipeDiff = touch.position.x - m_startSwipePos;

            // The drag must pass a tenth of the screen width, 108 pixels on a 1080 pixel wide
            // screen. The check runs every frame of the drag, so the page turns as soon as the
            // threshold is crossed rather than on release.
            if (Mathf.Abs(swipeDiff) > Screen.width * 0.1f) {
                if (swipeDiff > 0) {
                    _OnPrevButtonPress();
                }
                else {
                    _OnNextButtonPress();
                }
                // Clearing the start position blocks further turns until a new touch begins.
                m_startSwipePos = 0;
            }
        }
    }
    /** \brief Transition to Sales Scene.
     */
    private void _OnSalesButtonPress() {
        // Sales stays closed until the tutorial is completed; when DataManager is absent the check
        // is skipped.
        if ((DataManager.Instance != null) && 
            (!(bool)DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial)))
        {
            return;
        }

        // Input is disabled during the fade, and the root is hidden and the child scene opened
        // only when the fade-in finishes; _UnpauseScene reverses both.
        UIManager.IsActive = false;
        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, () => {
            Root.SetActive(false);
            if (SceneManager.Instance != null) {
                SceneManager.Instance.SetCurrentSceneChild<SalesScene>();
            }
        });
    }
    /** \brief Transition to Notes Scene.
     */
    private void _OnNotesButtonPress() {
        // Same tutorial gate and fade sequence as the Sales button.
        if ((DataManager.Instance != null) &&
            (!(bool)DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial)))
        {
            return;
        }

        UIManager.IsActive = false;
        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, () => {
            Root.SetActive(false);
            if (SceneManager.Instance != null) {
                SceneManager.Instance.SetCurrentSceneChild<NotesScene>();
            }
        });
    }
    /** \brief Equip or show a popup to unequip an inventory item (based on press).
     *  \param[in] index Index of the inventory item pressed.
     */
    private void _OnEquipButtonPress(int index) {
        // Converts the pressed slot to a combined position: page 2, slot 1 gives 9, which is
        // unlocked item 4.
        int itemIndex = (m_currentPageIndex * MAX_ITEMS_PER_PAGE) + index;
        // A first tap on a slot only moves the highlight and redraws the slots.
        if (itemIndex != m_currentSelectedIndex) {
            m_currentSelectedIndex = itemIndex;
            _PopulateImages();
        }
        else {
            // Positions 5 and up are items; positions 0 to 4 are the coffees handled in the else
            // branch.
            if (itemIndex >= 5) {
                // After the tutorial, an item already placed in the cafe opens the unequip popup
                // instead of being equipped again.
                if ((DataManager.Instance != null) && 
                     ((bool)DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial)))
                {
                     List<Item> itemsInCafe = GameManager.Instance.GetCafe.ItemsInCafe;

                     Item pressedItem = m_unlockedItemList[itemIndex - 5];

                     // Matching is by ItemIndex and returns at the first hit; if no placed item
                     // matches, control falls through to the equip path below.
                     foreach (Item item in itemsInCafe) {
                         if ((item != null) && (item.ItemIndex == pressedItem.ItemIndex)) {
                             m_toUnEquipIndex = item.ItemIndex;

                             if (SceneManager.Instance != null) {
                                 // Passes the popup root, the callback and the combined position;
                                 // the confirm scene rebuilds the unlocked list to map that
                                 // position back to the item.
                                 SceneManager.Instance.SetCurrentSceneChild<InventoryConfirmUnequipScene>(
                                     m_popupObj.transform,
                                     new InventoryConfirmUnequipScene.OnUnequipDeleg(_OnUnEquip),
                                     itemIndex);
                             }
                             return;
                         }
                     }
                }
                else {
                    // During the tutorial: while nothing is placed, items can only be equipped in
                    // the tea step; once something is placed, items are refused while the coffee
                    // step is awaited.
                    List<Item> itemsInCafe = GameManager.Instance.GetCafe.ItemsInCafe;
                    if (itemsInCafe.Count == 0) {
                        if (GameParam.CurrentTutorialState != GameParam.TutorialState.WAIT_SWIPE_TO_TEA2) {
                            return;
                        }
                    }
                    else {
                        if (GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_SWIPE_TO_COFFEE) {
                            return;
                        }
                    }
                }

                if (GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_SWIPE_TO_TEA2) {
                    GameParam.CurrentTutorialState = GameParam.TutorialState.WAIT_EQUIP_TEA;
                }

                // The choice is only stored in GameParam before this scene exits; nothing in this
                // method places the item.
                GameParam.s_equipItemIndex = m_unlockedItemList[itemIndex - 5].ItemIndex;
                GameParam.s_isCoffeeEquip = false;

                if (SceneManager.Instance != null) {
                    SceneManager.Instance.ExitCurrentScene();
                }
            }
            else {
                // Before the tutorial is done, coffee can only be chosen during the coffee step.
                if ((DataManager.Instance != null) &&
                    (!(bool)DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial)) &&
                    (GameParam.CurrentTutorialState != GameParam.TutorialState.WAIT_SWIPE_TO_COFFEE))
                {
                    return;
                }

                // Coffee 0 has no stock check and shows no count; every other coffee needs at
                // least one unit.
                if (itemIndex != 0) {
                    Coffee coffee = GameManager.Instance.GetCafe.CoffeeList[itemIndex];
                    if (coffee.Count < 1) {
                        return;
                    }
                }

                if (GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_SWIPE_TO_COFFEE) {
                    GameParam.CurrentTutorialState = GameParam.TutorialState.WAIT_EQUIP_COFFEE;
                }

                GameParam.s_isCoffeeEquip = true;
                GameParam.s_equipItemIndex = itemIndex;

                if (SceneManager.Instance != null) {
                    SceneManager.Instance.ExitCurrentScene();
                }

                _UpdateScreen();
            }
         }
    }
    /** \brief Unequip an inventory item.
     */
    private void _OnUnEquip() {
        // Ignores values outside 0 to 45, including the -1 left when no popup has been opened. The
        // stored ItemIndex is then used directly as a position in ItemList.
        if ((m_toUnEquipIndex < 0) ||
            (m_toUnEquipIndex > 45))
        {
            return;
        }
        GameManager.Instance.GetCafe.RemoveItemInArea(GameManager.Instance.GetCafe.ItemList[m_toUnEquipIndex]);
    }
    /** \copydoc Scene::OnDeviceBackButtonPress()
     *  \details Back button gets the scene to exit the current scene.
     */
    public override void OnDeviceBackButtonPress() {
        // The device back key goes through the same tutorial gate as the on-screen button.
        _OnBackButtonPress();
    }
    /** \brief Exits the current scene to go back to the previous scene.
     */
    private void _OnBackButtonPress() {
        // Leaving is allowed only in these four tutorial states; in the others the press does
        // nothing.
        if ((GameParam.CurrentTutorialState == GameParam.TutorialState.NONE) || 
            (GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_GO_TO_INVENTORY) || 
            (GameParam.CurrentTutorialState == GameParam.TutorialState.DONE) || 
            (GameParam.CurrentTutorialState == GameParam.TutorialState.SUSPEND_GAME_TEXT)) 
        {
            UIManager.IsActive = false;
            TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, () => {
                if (SceneManager.Instance != null) {
                    SceneManager.Instance.ExitCurrentScene();
                }
            });
        }
    }
    /** \brief Go to the next page for inventory items.
     */
    private void _OnNextButtonPress() {
        // Pages run from 0 to MAX_PAGES - 1; presses at either end are ignored.
        if (m_currentPageIndex >= (MAX_PAGES - 1)) {
            return;
        }
        m_currentPageIndex++;
        _CheckForAnimationChange(m_currentPageIndex);
        _UpdateScreen();
    }
    /** \brief Go to the previous page for inventory items.
     */
    private void _OnPrevButtonPress() {
        if (m_currentPageIndex <= 0) {
            return;
        }
        m_currentPageIndex--;
        _CheckForAnimationChange(m_currentPageIndex);
        _UpdateScreen();
    }
    /** \brief Idle hand animation based on the current tutorial text.
     *  \param[in] currentPage The current page to the user.
     */
    private void _CheckForAnimationChange(int currentPage) {
        // No hint when there is no tutorial.
        if (GameParam.CurrentTutorialState == GameParam.TutorialState.NONE) {
            return;
        }

        // Both hint points sit at 45% of screen height, a quarter of the width in from the left
        // and from the right.
        Vector3 leftPos  = UILib.ScreenToWorldPos(Screen.width * 0.25f, Screen.height * 0.45f);
        Vector3 rightPos = UILib.ScreenToWorldPos(Screen.width * 0.75f, Screen.height * 0.45f);
        GameObject fingerObj = GameScene.Instance.FingerObj;
        if (fingerObj == null) {
            return;
        }
        // Detached from any parent so the world positions set below apply unchanged.
        fingerObj.transform.parent = null;

		// Target page is 0 for the coffee step and 1 for every other tutorial state.
		int pageToCheckWith = 1;
		if (GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_SWIPE_TO_COFFEE) {
			pageToCheckWith = 0;
		}

        // Past the target page, the finger slides left to right, the rightward swipe that
        // _DetectSwipes maps to the previous page. An animation already running for this side is
        // left alone so repeated calls do not restart it.
        if (currentPage > pageToCheckWith) {
            if (m_rightAnimation != null) {
                m_rightAnimation.Delete();
                m_rightAnimation = null;
            }
            if (m_selectAnimation != null) {
                m_selectAnimation.Delete();
                m_selectAnimation = null;
            }
            if (m_leftAnimation != null) {
                return;
            }

            fingerObj.transform.position = leftPos;
            m_leftAnimation = AnimationLib.LerpWorldPosGameObject(fingerObj, rightPos, 0.75f, true);
        }
        else if (currentPage < pageToCheckWith) {
            if (m_selectAnimation != null) {
                m_selectAnimation.Delete();
                m_selectAnimation = null;
            }
            if (m_leftAnimation != null) {
                m_leftAnimation.Delete();
                m_leftAnimation = null;
            }
            if (m_rightAnimation != null) {
                return;
            }

            fingerObj.transform.position = rightPos;
            m_rightAnimation = AnimationLib.LerpWorldPosGameObject(fingerObj, leftPos, 0.75f, true);
        }
        else {
            if (m_rightAnimation != null) {
                m_rightAnimation.Delete();
                m_rightAnimation = null;
            }
            if (m_leftAnimation != null) {
                m_leftAnimation.Delete();
                m_leftAnimation = null;
            }
            if (m_selectAnimation != null) {
                return;
            }

            Vector3 middlePos = m_imageObjs[pageToCheckWith].m_root.position;
            Vector3 lowerMiddlePos = middlePos;
            lowerMiddlePos.y -= 15;
            m_selectAnimation = AnimationLib.PingPongWorldPosGameObject(fingerObj, middlePos, lowerMiddlePos, 1.0f);
        }
    }

    /** \brief Updates the screen.
     */
    private void _UpdateScreen() {
        // The page label is one-based, so page index 0 shows as 1 over MAX_PAGES.
        _UpdatePageNumber(m_currentPageIndex + 1);
        _PopulateImages();
        _UpdateCounts();
    }
    /** \brief Updates the page number on screen.
     *  \param[in] newNumber The new page number to display.
     */
    private void _UpdatePageNumber(int newNumber) {
        if (m_pageTextMesh == null) {
            return;
        }

        m_pageTextMesh.text = newNumber.ToString() + "/" + MAX_PAGES.ToString();
    }
    /** \brief Updates the count text for Gems and Coins.
     */
    private void _UpdateCounts() {
        if (m_coinTextMesh != null) {
            // Stored values are clamped into 0 to the game maximum before display.
            m_coinTextMesh.text = Mathf.Clamp((PRIRORA.Security.SecureInt)DataManager.Instance.Get(DataManager.DataID.Coins), 0, GameParam.MAX_COINS).ToString();
        }
        if (m_gemTextMesh != null) {
            m_gemTextMesh.text = Mathf.Clamp((PRIRORA.Security.SecureInt)DataManager.Instance.Get(DataManager.DataID.Gems), 0, GameParam.MAX_GEMS).ToString();
        }
        if (CharacterManager.Instance != null) {
            bool hasNewNote = false;
            // The notes badge shows when any character has a new note.
            foreach (Character character in CharacterManager.Instance.CharacterList) {
                if ((character != null) && (character.IsNoteNew)) {
                    hasNewNote = true;
                    break;
                }
            }
            m_notesNotifObj.SetActive(hasNewNote);
        }
        if (GameManager.Instance != null) {
            // The sales badge shows only when the sales list exists and is not empty.
            if ((GameManager.Instance.GetCafe.SalesListArea != null) &&
                (GameManager.Instance.GetCafe.SalesListArea.Count > 0))
            {
                m_salesNotifObj.SetActive(true);
            }
            else {
                m_salesNotifObj.SetActive(false);
            }
        }
    }
    /** \brief Populates the inventory item images on screen.
     */
    private void _PopulateImages() {
        if ((m_imageObjs == null) ||
            (DataManager.Instance == null))
        {
            return;
        }

        List<Item> itemsInCafe = GameManager.Instance.GetCafe.ItemsInCafe;

        for (int i = 0; i < m_imageObjs.Length; i++) {
            int itemIndex = (m_currentPageIndex * MAX_ITEMS_PER_PAGE) + i;

            // Re-enabled on each pass because an earlier page may have hidden this slot for lying
            // past the end of the list.
            m_imageObjs[i].SetActive(true);

            // Only the slot holding the selected combined position gets the pressed frame.
            if (itemIndex == m_currentSelectedIndex) {
                m_imageObjs[i].SetFrameSprite(ResourceLoader.GetResource(SVGAssetID.InventoryFramePressed));
            }
            else {
                m_imageObjs[i].SetFrameSprite(ResourceLoader.GetResource(SVGAssetID.InventoryFrame));
            }

            if (itemIndex < 5) {
                Coffee selectedCoffee = GameManager.Instance.GetCafe.CoffeeList[itemIndex];

                m_imageObjs[i].SetName(selectedCoffee.CoffeeName);
                // Coffees use the first five entries of ShopScene.m_itemScales, and items use
                // their ItemIndex plus five, so the two never share an entry.
                m_imageObjs[i].SetSprite(selectedCoffee.GetSVG, ShopScene.m_itemScales[itemIndex]);

                m_imageObjs[i].SetIsInUse(false);

                if (itemIndex != 0) {
                    m_imageObjs[i].SetCountText("x " + selectedCoffee.Count.ToString());
                }
                else {
                    m_imageObjs[i].SetCountText(string.Empty);
                }
            }
            else {
                // Example: combined position 9 is unlocked item 4.
                int coffeeCorrectedIndex = itemIndex - 5;

                // Positions past the last unlocked item leave the slot hidden, which happens on
                // the final page.
                if (coffeeCorrectedIndex >= m_unlockedItemList.Count) {
                    m_imageObjs[i].SetActive(false);
                }
                else {
                    // Items carry no count; the in-use marker starts cleared and is set below when
                    // a placed cafe item shares this ItemIndex.
                    m_imageObjs[i].SetCountText(" ");
                    m_imageObjs[i].SetIsInUse(false);

                    Item selectedItem = m_unlockedItemList[coffeeCorrectedIndex];
                    if (itemsInCafe != null) {
                        foreach (Item item in itemsInCafe) {
                            if ((item != null) && 
                                (item.ItemIndex == selectedItem.ItemIndex)) 
                            {
                                m_imageObjs[i].SetIsInUse(true);
                                break;
                            }
                        }
                    }

                    m_imageObjs[i].SetName(selectedItem.ItemName);

                    // Items with ItemIndex 17 to 19 are drawn from a raster sprite; all others use
                    // SVG art with a per-item scale.
                    if (selectedItem.ItemIndex < 17 || 
                        selectedItem.ItemIndex > 19) 
                    {
                        m_imageObjs[i].SetSprite(selectedItem.GetSVG, ShopScene.m_itemScales[selectedItem.ItemIndex + 5]);
                    }
                    else {
                        m_imageObjs[i].SetSprite2(selectedItem.GetSprite);
                    }
                }
            }
        }
    }

    /** \class ImageUIObj
     *  \brief Custom class to hold UI components of an item in the inventory.
     */
    private class ImageUIObj {
        /// <summary>
        /// Slot root; _CheckForAnimationChange also reads its position to place the finger hint.
        /// </summary>
        public Transform m_root;

        private SVGImporter.SVGRenderer m_sRend;
        private SpriteRenderer m_sRend2;

        /// <summary>
        /// Taken from the root itself, so SetActive on its GameObject shows or hides the whole
        /// slot.
        /// </summary>
        private SVGImporter.SVGRenderer m_frameRend;

        private GameObject m_isInUseObj;

        private UIText m_nameMesh;
        private TextMesh m_countMesh;

        /// <summary>
        /// Slot number 0 to 3 from the constructor; stays -1 only when construction stopped on a
        /// null root.
        /// </summary>
        private int m_index = -1;
        /// <summary>
        /// Looks up each child by name; a missing child leaves its field null and the matching
        /// setter then does nothing.
        /// </summary>
        public ImageUIObj(Transform root, int index) {
            if (root == null) {
                return;
            }
            m_root = root;
            m_index = index;

            Transform countTransform = root.FindChild("count");
            if (countTransform != null) {
                m_countMesh = countTransform.GetComponent<TextMesh>();
            }
            Transform spriteTransform = root.FindChild("spriteObj");
            if (spriteTransform != null) {
                m_sRend = spriteTransform.GetComponent<SVGImporter.SVGRenderer>();
            }
            Transform sprite2Transform = root.FindChild("spriteObj2");
            if (sprite2Transform != null) {
                m_sRend2 = sprite2Transform.GetComponent<SpriteRenderer>();
            }

            Transform isInUseTransform = root.FindChild("owned");
            if (isInUseTransform != null) {
                m_isInUseObj = isInUseTransform.gameObject;
            }

            Transform textTransform = root.FindChild("name");
            if (textTransform != null) {
                m_nameMesh = new UIText(textTransform, UIText.AnimType.NONE);
            }

            m_frameRend = root.GetComponent<SVGImporter.SVGRenderer>();

            // Starts with no SVG art and the in-use marker hidden.
            ResetAll(true);
        }
        /** \brief Reset all the variables of this object.
         *  \param[in] isSpriteIncluded Should we also reset the sprite components?
         */
        public void ResetAll(bool isSpriteIncluded = true) {
            // Does nothing at all, sprite included, unless both the in-use marker and the name
            // label exist.
            if (UtilityLib.CheckIfOneIsNull(m_isInUseObj,
                                            m_nameMesh)) 
            {
                return;
            }
            if (isSpriteIncluded && (m_sRend != null)) {
                m_sRend.vectorGraphics = null;
            }
            m_isInUseObj.SetActive(false);
        }

        public int GetIndex() {
            return m_index;
        }
        /** \brief Sets the name of the item.
         *  \param[in] name The name of the item.
         */
        public void SetName(string name) {
            if (m_nameMesh != null) {
                m_nameMesh.text = name;
            }
        }
        /** \brief Shows or hides the in-use marker of the item.
         *  \param[in] isInUse Whether the item is in use or not.
         */
        public void SetIsInUse(bool isInUse) {
            if (m_isInUseObj != null) {
                m_isInUseObj.SetActive(isInUse);
            }
        }
        /** \brief Sets the frame of the item.
         *  \param[in] t The SVG Asset that will display the frame of the item.
         */
        public void SetFrameSprite(SVGImporter.SVGAsset t) {
            if (m_frameRend != null) {
                m_frameRend.vectorGraphics = t;
            }
        }
        /** \brief Set the item to be displayed or not.
         *  \param[in] isActive Whether the item is displayed or not.
         */
        public void SetActive(bool isActive) {
            if (m_frameRend != null) {
                m_frameRend.gameObject.SetActive(isActive);
            }
        }
        /** \brief Set the count amount of this item.
         *  \param[in] newText The count amount of the item.
         */
        public void SetCountText(string newText) {
            if (m_countMesh != null) {
                m_countMesh.text = newText;
            }
        }
        /** \brief Sets the SVG sprite for this item.
         *  \param[in] t The SVG asset that will hold the artwork for the item.
         *  \param[in] scale Changes the size of the item artwork.
         */
        public void SetSprite(SVGImporter.SVGAsset t, float scale = 0.7f) {
            // The SVG and raster renderers are mutually exclusive: showing the SVG one hides the
            // raster one and clears its sprite.
            if (m_sRend != null) {
                m_sRend.gameObject.SetActive(true);
                m_sRend.vectorGraphics = t;
                m_sRend.transform.localScale = Vector3.one * scale;
                if (m_sRend2 != null) {
                    m_sRend2.sprite = null;
                    m_sRend2.gameObject.SetActive(false);
                }
            }
        }
        /** \brief Sets the texture sprite for this item.
         *  \param[in] s The Sprite that will display a rasterized image of the item.
         */
        public void SetSprite2(Sprite s) {
            // Counterpart of SetSprite; the raster sprite keeps whatever scale its object already
            // has.
            if (m_sRend2 != null) {
                m_sRend2.gameObject.SetActive(true);
                m_sRend2.sprite = s;
                if (m_sRend != null) {
                    m_sRend.gameObject.SetActive(false);
                }
            }
        }
    }
    /** \class InventoryConfirmUnequipScene
     *  \brief Custom class for confirming an equippable item to be removed from the game scene.
     */
    private class InventoryConfirmUnequipScene : Scene {
        /// <summary>
        /// Signature of the callback run when the player confirms.
        /// </summary>
        public delegate void OnUnequipDeleg();

        private Transform m_root;
        private OnUnequipDeleg m_deleg;

        private UIText m_labelMesh;

        /// <summary>
        /// Item name used in the confirmation label.
        /// </summary>
        private string m_itemName = string.Empty;

        /** \brief Initializing the Scene.
         *  The function initializes start up variables and depending on the scene will start certain animations and transitions.
         *
         *  \param[in] param The different parameters to the initial scene.
         *  Index 0 is the Root Transform.
         *  Index 1 is the OnUnequipDeleg.
         *  Index 2 is the index of the item selected.
         */
        protected override void _InitializeScene(params object[] param) {
            // Expects exactly root, callback and combined position; otherwise m_root and m_deleg
            // stay null and _HasInitializeScene stops the scene.
            if (param.Length != 3) {
                return;
            }
            m_root = (Transform)param[0];
            m_deleg = (OnUnequipDeleg)param[1];
            // Unboxed as int, so the caller has to pass an int position.
            int itemIndex = (int)param[2];

            if (m_root == null) {
                return;
            }

            // Default view is the SVG renderer on and the raster renderer off; raster items switch
            // the two below.
            Transform spriteTransform = m_root.FindChild("spriteObj");
            SVGImporter.SVGRenderer sRend = spriteTransform.GetComponent<SVGImporter.SVGRenderer>();

            sRend.gameObject.SetActive(true);
            Transform sprite2Transform = m_root.FindChild("spriteObj2");
            SpriteRenderer sRend2 = sprite2Transform.GetComponent<SpriteRenderer>();
            sRend2.gameObject.SetActive(false);

            if (itemIndex < 5) {
                Coffee coffee = GameManager.Instance.GetCafe.CoffeeList[itemIndex];

                m_itemName = coffee.CoffeeName;
                sRend.vectorGraphics = coffee.GetSVG;
            }
            else {
                // Rebuilt with the same filter as the inventory's unlocked list, so position minus
                // five selects the same item as long as ItemList is unchanged in between.
                List<Item> cafeItemList = new List<Item>();
                foreach (Item item in GameManager.Instance.GetCafe.ItemList) {
                    if ((item != null) &&
                        (item.IsUnlocked))
                    {
                        cafeItemList.Add(item);
                    }
                }
                Item pressedItem = cafeItemList[itemIndex - 5];

                // Line breaks become spaces so the name fits the one-line question.
                m_itemName = pressedItem.ItemName.Replace("\n", " ");

                if (pressedItem.ItemIndex < 17 ||
                    pressedItem.ItemIndex > 19)
                {
                    sRend.vectorGraphics = pressedItem.GetSVG;
                    sRend.transform.localScale = Vector3.one * ShopScene.m_itemScales[pressedItem.ItemIndex + 5];
                }
                else {
                    sRend.gameObject.SetActive(false);
                    sRend2.gameObject.SetActive(true);
                    sRend2.sprite = pressedItem.GetSprite;
                    // Raster art is drawn at 1.5 times the scale from the table.
                    sRend2.transform.localScale = Vector3.one * ShopScene.m_itemScales[pressedItem.ItemIndex + 5] * 1.5f;
                }
            }

            m_root.gameObject.SetActive(true);

            Transform bgTransform = m_root.FindChild("bg");
            UtilityLib.SetLossyScale(bgTransform, new Vector3(Screen.width, Screen.height, 1));

            Transform labelTransform = m_root.FindChild("popup/label");
            if (labelTransform != null) {
                m_labelMesh = new UIText(labelTransform, UIText.AnimType.NONE);
                m_labelMesh.SetText("Unequip " + m_itemName + "?");
            }

            // Cancel reuses the back-key handler, so both close the popup without unequipping.
            Transform cancelTransform = m_root.FindChild("cancel button");
            if (cancelTransform != null) {
                UIButton cancelButton = UILib.AddDefaultButton(cancelTransform, OnDeviceBackButtonPress);
                cancelButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BlueButtonPress));

                Transform textTrans = cancelTransform.FindChild("text");
                MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();

                // While hovered, the label moves down to y -3.48 and is hidden; ending the hover
                // restores it at y 5.
                cancelButton.HoverOffDeleg = () => {
                    textTrans.localPosition = new Vector3(0, 5, 0);
                    textMesh.enabled = true;
                };
                cancelButton.HoverOverDeleg = () => {
                    textTrans.localPosition = new Vector3(0, -3.48f, 0);
                    textMesh.enabled = false;
                };
            }
            Transform unequipTransform = m_root.FindChild("unequip button");
            if (unequipTransform != null) {
                UIButton unequipButton = UILib.AddDefaultButton(unequipTransform, _OnConfirmButtonPress);
                unequipButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.RedButtonPress));

                Transform textTrans = unequipTransform.FindChild("text");
                MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();

                // Same hover handling as the cancel button.
                unequipButton.HoverOffDeleg = () => {
                    textTrans.localPosition = new Vector3(0, 5, 0);
                    textMesh.enabled = true;
                };
                unequipButton.HoverOverDeleg = () => {
                    textTrans.localPosition = new Vector3(0, -3.48f, 0);
                    textMesh.enabled = false;
                };
            }
        }
        /** \copydoc Scene::OnDeviceBackButtonPress()
         *  \details Back button gets the scene to exit the current scene.
         */
        public override void OnDeviceBackButtonPress() {
            // Hides the popup container before leaving this scene, on both cancel and back key.
            m_root.gameObject.SetActive(false);
            if (SceneManager.Instance != null) {
                SceneManager.Instance.ExitCurrentScene();
            }
        }
        /** \brief Checks if all the variables are set at the start of the scene.
         *  This is called at the start of the scene routine.
         *
         *  \return True if scene should run, false otherwise.
         */
        protected override bool _HasInitializeScene() {
            // Both the root and the callback must have been set by _InitializeScene.
            if (UtilityLib.CheckIfOneIsNull(m_root,
                                            m_deleg))
            {
                return false;
            }
            return true;
        }
        /** \brief Called when confirm button is pressed.
         */
        private void _OnConfirmButtonPress() {
            // The callback runs before the popup closes, so the cafe item is removed while this
            // scene is still current.
            if (m_deleg != null) {
                m_deleg();
            }
            m_root.gameObject.SetActive(false);
            if (SceneManager.Instance != null) {
                SceneManager.Instance.ExitCurrentScene();
            }
        }
    }
}
