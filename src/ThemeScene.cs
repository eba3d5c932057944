/*
 * Runs the theme selection screen. _InitializeScene finds the prefab's named children, wires their
 * buttons and reads whether themes are unlocked, then _UpdateScreen draws the current page from
 * DataManager. Themes sit in four slots per page over two pages, and each is addressed by an item
 * code of page index times four plus slot. m_currentPageIndex, m_currentSelectedIndex and
 * m_isLocked are the state the handlers read. Tapping a slot once selects it; tapping it again
 * equips an owned theme or opens the nested ShopConfirmPopupScene, whose confirm path calls back
 * into _OnBuyItem to play the star animation and refresh.
 */
using UnityEngine;
using PRIRORA;
using PRIRORA.UI;
using PRIRORA.Security;
using PRIRORA.Animation;
using SVGImporter;

/// <summary>
/// Overrides the Scene hooks for setup, readiness, per-frame update and unpause; the rest is
/// private handlers bound to buttons and swipes.
/// </summary>
public class ThemeScene : Scene
{
    protected override void _InitializeScene(params object[] param)
    {
        // Everything below hangs off this root; if it isn't returned, setup stops here and
        // _HasInitializeScene then reports the scene as not ready.
        m_rootObj = ResourceLoader.GetResource(PrefabID.ThemeRoot, true);

        if (m_rootObj == null)
            return;

        UILib.AutoPositionOnScreen(m_rootObj.transform);

        // Set bg size
        Transform bg = m_rootObj.transform.FindChild("bg");

        // Stretches the background so its world scale matches the screen size in pixels, e.g. 1920
        // by 1080.
        UtilityLib.SetLossyScale(bg, new Vector3(Screen.width, Screen.height, 1.0f));

        // Themes stay locked until the cafe upgrade flag is saved; while locked, paging and slot
        // taps are ignored and the lock popup is shown.
        m_isLocked = !(bool)DataManager.Instance.Get(DataManager.DataID.HasUpgradedCafe);

        // Set popup
        Transform tempTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/Popup");

        if (tempTrans != null)
        {
            m_popupObj = tempTrans.gameObject;
            // The popup holder starts hidden; it is handed to ShopConfirmPopupScene, which shows
            // it and hides it again.
            m_popupObj.SetActive(false);
        }

        // Sales button
        tempTrans = m_rootObj.transform.FindChild("LOWER_RIGHT/sales button");

        if (tempTrans != null)
        {
            UIButton button = UILib.AddDefaultButton(tempTrans, _OnSalesButtonPress);
            button.SetAnimation(UIButton.HoverAnimTypes.POPUP_SCALE);
            // The button's first child is the badge that _UpdateCounts shows when the sales list
            // has entries.
            m_salesNotifObj = tempTrans.GetChild(0).gameObject;
            m_salesNotifObj.SetActive(false);
        }

        // Notebook button
        tempTrans = m_rootObj.transform.FindChild("LOWER_RIGHT/notes button");

        if (tempTrans != null)
        {
            UIButton button = UILib.AddDefaultButton(tempTrans, _OnNotesButtonPress);
            button.SetAnimation(UIButton.HoverAnimTypes.POPUP_SCALE);
            // The first child is the badge that _UpdateCounts shows when any character has a new
            // note.
            m_notesNotifObj = tempTrans.GetChild(0).gameObject;
            m_notesNotifObj.SetActive(false);
        }

        // Back button
        tempTrans = m_rootObj.transform.FindChild("UPPER_LEFT/back button");

        if (tempTrans != null)
        {
            UIButton button = UILib.AddDefaultButton(tempTrans, _OnBackButtonPress);
            button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BackButtonPress));
        }

        // Left button
        tempTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/left arrow");

        if (tempTrans != null)
        {
            UIButton button = UILib.AddDefaultButton(tempTrans, _OnPrevButtonPress);
            button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.ArrowButtonPress));
        }

        // Right button
        tempTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/right arrow");

        if (tempTrans != null)
        {
            UIButton button = UILib.AddDefaultButton(tempTrans, _OnNextButtonPress);
            button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.ArrowButtonPress));
        }

        tempTrans = m_rootObj.transform.FindChild("LOWER_LEFT/coin/text");

        if (tempTrans != null)
        {
            m_coinTextMesh = tempTrans.GetComponent<TextMesh>();

            // The sparkle effect goes on the sibling "sparkle root" under the coin icon, not on
            // the text itself.
            AnimationLib.AddSparkleAnimations(tempTrans.parent.FindChild("sparkle root").gameObject, 1.0f, 3.0f);
        }

        tempTrans = m_rootObj.transform.FindChild("LOWER_LEFT/gem/text");

        if (tempTrans != null)
        {
            m_gemTextMesh = tempTrans.GetComponent<TextMesh>();

            AnimationLib.AddSparkleAnimations(tempTrans.parent.FindChild("sparkle root").gameObject, 1.0f, 3.0f);
        }

        // Page Count
        tempTrans = m_rootObj.transform.FindChild("page number");

        if (tempTrans != null)
            m_pageTextMesh = tempTrans.GetComponent<TextMesh>();

        // Allocated even if the photo root is missing, so the loops that enable or disable slot
        // buttons can iterate it without a null array.
        m_buttons = new UIButton[MAX_ITEMS_PER_PAGE];

        Transform photoRoot = m_rootObj.transform.FindChild("MIDDLE_CENTER/photo root");

        if(photoRoot != null)
        {
            m_imageObjs = new ImageUIObj[MAX_ITEMS_PER_PAGE];

            for (int i = 0; i < MAX_ITEMS_PER_PAGE; ++i)
            {
                // Slots are children named "0" to "3"; a missing one leaves null entries at that
                // index in both arrays.
                Transform tTrans = photoRoot.FindChild(i.ToString());
                
                if (tTrans != null)
                {
                    // Copies the loop counter so each lambda captures its own slot; capturing i
                    // directly would make every button report the value left after the loop, 4.
                    int index = i;

                    UIButton button = UILib.AddDefaultButton(tTrans, () => { _OnEquipButtonPress(index); });

                    button.SetAnimation(UIButton.HoverAnimTypes.NONE);

                    m_buttons[i] = button;
                    
                    m_imageObjs[i] = new ImageUIObj(tTrans, i);
                }
            }

            Transform starRootTrans = photoRoot.FindChild("star root");

            if (starRootTrans != null)
            {
                m_starRoot = starRootTrans.gameObject;
                // The star marker stays hidden at zero scale until _OnBuyItem moves it onto a
                // purchased slot and grows it.
                starRootTrans.localScale = Vector3.zero;
            }
        }

        Transform lockTransform = m_rootObj.transform.FindChild("MIDDLE_CENTER/lock popup");

        if(lockTransform != null)
        {
            m_lockPopupObj = lockTransform.gameObject;

            // While locked, the lock popup's background covers the screen and every slot button is
            // disabled; _OnUnlockThemeButtonPress turns them back on.
            if(m_isLocked)
            {
                Transform bgTrans = lockTransform.FindChild("bg");

                UtilityLib.SetLossyScale(bgTrans, new Vector3(Screen.width, Screen.height, 1.0f));

                Transform buyTransform = lockTransform.FindChild("buy button");

                if(buyTransform != null)
                {
                    UIButton button = UILib.AddDefaultButton(buyTransform, _OnUnlockThemeButtonPress);

                    button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.RedLongButtonPress));

                    Transform textTrans = buyTransform.FindChild("text");
					MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();

					// Hovering moves the label down to 0.15 and hides it; hovering off puts it
					// back at 8.63 and shows it.
					button.HoverOffDeleg = () => {
						textTrans.localPosition = new Vector3(0, 8.63f, 0);
                        textMesh.enabled = true;
                    };

                    button.HoverOverDeleg = () => {
						textTrans.localPosition = new Vector3(0, 0.15f, 0);
                        textMesh.enabled = false;
                    };
                }

                if(m_buttons != null)
                {
                    foreach(UIButton b in m_buttons)
                    {
                        if(b != null)
                            b.IsEnabled = false;
                    }
                }
            }
            else
            {
                lockTransform.gameObject.SetActive(false);
            }
        }

        // The first count update writes the coin and gem totals straight into the text instead of
        // animating from whatever text the prefab held.
        _UpdateCounts(true);
        _UpdateScreen();
    }

    protected override bool _HasInitializeScene()
    {
        // On success the fade-out from black starts, revealing the screen.
        if (UtilityLib.CheckIfOneIsNull(m_rootObj))
            return false;

		TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT, null);

        return true;
    }

    protected override void _UpdateScene(float dt)
    {
        _DetectSwipes(dt);
    }

    protected override void _UnpauseScene()
    {
        // Sales, notes and child scenes are entered after a fade to black, so the fade-out only
        // starts if that fade-in was the last transition; Root and UI input are then turned back
        // on since the sales and notes handlers switched them off.
        if (TransitionAnimationManager.PreviousAnimation == TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN)
            TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT, null);

        Root.SetActive(true);
        UIManager.IsActive = true;
    }

    private void _DetectSwipes(float dt)
    {
        // Only the first touch is tracked.
        if (TapHandler.TouchCount < 1)
            return;

        TapHandler.Touch touch = TapHandler.GetTouch(0);

        // Start Swipe
        if (touch.phase == TouchPhase.Began)
        {
            // Records where the swipe began; 0 doubles as the value for no swipe in progress.
            m_startSwipePos = touch.position.x;
        }

        // End Swipe
        else if (touch.phase != TouchPhase.Canceled && m_startSwipePos != 0)
        {
            // Every later phase except Canceled, including Moved, is measured, so a page turns as
            // soon as the drag passes the threshold rather than when the finger lifts.
            float dir = touch.position.x - m_startSwipePos;

            // Make sure movement is enough to register
            if (Mathf.Abs(dir) > Screen.width * 0.1f)
            {
                // The drag must exceed a tenth of the screen width, e.g. more than 108 pixels on a
                // 1080-wide screen; a rightward drag (positive) goes to the previous page, a
                // leftward one to the next.
                if (dir > 0)
                    _OnPrevButtonPress();

                else
                    _OnNextButtonPress();

                // Clearing the start point stops the same drag from turning more pages until a new
                // touch begins.
                m_startSwipePos = 0.0f;
            }
        }
    }

    private void _OnUnlockThemeButtonPress()
    {
        // The slot buttons disabled during locked setup are re-enabled here, before the gem total
        // is checked.
        if(m_buttons != null)
        {
            foreach(UIButton b in m_buttons)
            {
                if(b != null)
                    b.IsEnabled = true;
            }
        }

        if(DataManager.Instance != null)
        {
            // Unlocking costs 200 gems; with fewer, an error child scene opens and m_isLocked
            // stays set.
            if((SecureInt)DataManager.Instance.Get(DataManager.DataID.Gems) < 200)
            {
                if(SceneManager.Instance != null)
                    SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Error", "You do not have enough gems to unlock more themes.");
            }
            else
            {
                // Spends the gems, saves the upgrade flag that _InitializeScene reads next time,
                // and writes the data to the device before hiding the lock popup.
                DataManager.Instance.DecreaseGems(200);
                DataManager.Instance.Save(DataManager.DataID.HasUpgradedCafe, true);
                m_isLocked = false;

                DataManager.Instance.SaveToDevice();

                if(m_lockPopupObj != null)
                    m_lockPopupObj.SetActive(false);

                // Animates the gem counter from its shown value down to the new total.
                _UpdateCounts();
            }
        }
    }

    private void _OnBuyItem()
    {
        // Maps the absolute item code back to its slot on the current page, e.g. item 5 gives slot
        // 1; the star is reparented there at zero scale.
        int tempIndex = m_currentSelectedIndex % MAX_ITEMS_PER_PAGE;

        m_starRoot.transform.parent = m_imageObjs[tempIndex].m_root;
        m_starRoot.transform.localPosition = Vector3.zero;
        m_starRoot.transform.localScale = Vector3.zero;

        // Deletes a star animation still running so two never scale the same object.
        if (m_starAnim != null)
            m_starAnim.Delete();

        m_starAnim = AnimationLib.LerpLocalScaleGameObject(m_starRoot, Vector3.one, 1.0f);
        // Once it has grown to full size, the star snaps back to hidden.
        m_starAnim.onEnd = () => { m_starRoot.transform.localScale = Vector3.zero; };

        // Redraws so the slot shows as owned and the gem counter shows the deduction.
        _UpdateScreen();
    }

    private void _OnSalesButtonPress()
    {
        // UI input is off during the fade; _UnpauseScene turns it back on when this scene resumes.
        UIManager.IsActive = false;

        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN,
            () => {
                // Runs once the screen is black: this scene's root is hidden and the sales scene
                // is pushed as a child.
                Root.SetActive(false);

                if (SceneManager.Instance != null)
                    SceneManager.Instance.SetCurrentSceneChild<SalesScene>();
            });
    }

    private void _OnNotesButtonPress()
    {
        UIManager.IsActive = false;

        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN,
            () => {
                // Once the screen is black, this scene's root is hidden and the notes scene is
                // pushed as a child.
                Root.SetActive(false);

                if (SceneManager.Instance != null)
                    SceneManager.Instance.SetCurrentSceneChild<NotesScene>();
            });
    }

    private void _OnEquipButtonPress(int index)
    {
        // Slot taps are ignored while themes are locked.
        if(m_isLocked)
            return;

        // Converts the slot to an item code, e.g. page index 1, slot 0 gives item 4.
        int tempItemCode = m_currentPageIndex * MAX_ITEMS_PER_PAGE + index;

        // A tap on a different item only moves the selection; tapping the selected item again acts
        // on it.
        if (tempItemCode != m_currentSelectedIndex)
        {
            m_currentSelectedIndex = tempItemCode;
        }
        else
        {
            if (DataManager.Instance != null && GameScene.Instance != null)
            {
                if (DataManager.Instance.IsThemeBought(tempItemCode))
                {
                    // Already equipped: nothing to do, and returning here also skips the redraw
                    // below.
                    if (DataManager.Instance.GetEquippedTheme() == tempItemCode)
                        return;

                    DataManager.Instance.SetEquippedTheme(tempItemCode);

                    // Applies the theme to the game scene, then saves the choice to the device.
                    GameScene.Instance.ResetTheme(tempItemCode);

                    DataManager.Instance.SaveToDevice();
                }
                else
                {
                    // Unowned themes open the confirm popup with the popup holder, _OnBuyItem as
                    // the callback and the item code, in the order ShopConfirmPopupScene reads
                    // them.
                    if (SceneManager.Instance != null)
                        SceneManager.Instance.SetCurrentSceneChild<ShopConfirmPopupScene>(m_popupObj.transform, new ShopConfirmPopupScene.OnBuyDeleg(_OnBuyItem), tempItemCode);

                }
            }
        }

        // Redraws the frames so only the selected item shows the pressed frame.
        _PopulateImages();
    }

    public override void OnDeviceBackButtonPress()
    {
        _OnBackButtonPress();
    }

    private void _OnBackButtonPress()
    {
        UIManager.IsActive = false;

        // Leaves this scene only after the fade to black finishes.
        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, 
            () => {
                if (SceneManager.Instance != null)
                    SceneManager.Instance.ExitCurrentScene();
            });
    }

    private void _OnNextButtonPress()
    {
        // Paging stops at the last page, index MAX_PAGES - 1, and is disabled while locked.
        if (m_isLocked || m_currentPageIndex >= (MAX_PAGES - 1))
            return;

        ++m_currentPageIndex;
     
        _UpdateScreen();
    }

    private void _OnPrevButtonPress()
    {
        if (m_isLocked || m_currentPageIndex <= 0)
            return;

        --m_currentPageIndex;

        _UpdateScreen();
    }

    private void _UpdateScreen()
    {
        // Page numbers are shown one-based, e.g. index 0 shows "1/2".
        _UpdatePageNumber(m_currentPageIndex + 1);
        _PopulateImages();
        _UpdateCounts();
    }

    private void _UpdatePageNumber(int newNumber)
    {
        if (m_pageTextMesh == null)
            return;

        m_pageTextMesh.text = newNumber.ToString() + "/" + MAX_PAGES;
    }

    private void _UpdateCounts(bool isFirst = false)
    {
        if (m_coinTextMesh != null)
        {
            // The previous value is read back from the displayed text; if it parses and this isn't
            // the first update, the counter animates from it, e.g. 350 down to 150 after an
            // unlock, otherwise the total is written at once. Totals are clamped to 0 up to the
            // GameParam maximum.
            int oldCount = -1;

            if (int.TryParse(m_coinTextMesh.text, out oldCount) &&
               !isFirst)
                AnimationLib.CountAnimation(m_coinTextMesh, oldCount, Mathf.Clamp((int)(SecureInt)DataManager.Instance.Get(DataManager.DataID.Coins), 0, GameParam.MAX_COINS), 1.0f);
            else 
                m_coinTextMesh.text = Mathf.Clamp((int)(SecureInt)DataManager.Instance.Get(DataManager.DataID.Coins), 0, GameParam.MAX_COINS).ToString();
        }

        if (m_gemTextMesh != null)
        {
            int oldCount = -1;

            if (int.TryParse(m_gemTextMesh.text, out oldCount) &&
               !isFirst)
                AnimationLib.CountAnimation(m_gemTextMesh, oldCount, Mathf.Clamp((int)(SecureInt)DataManager.Instance.Get(DataManager.DataID.Gems), 0, GameParam.MAX_GEMS), 1.0f);
            else
                m_gemTextMesh.text = Mathf.Clamp((int)(SecureInt)DataManager.Instance.Get(DataManager.DataID.Gems), 0, GameParam.MAX_GEMS).ToString();
        }

        if (CharacterManager.Instance != null)
        {
            // The notes badge shows if at least one character has a new note; the loop stops at
            // the first match.
            bool anyNew = false;

            foreach (Character c in CharacterManager.Instance.CharacterList)
            {
                if (c != null && c.IsNoteNew)
                {
                    anyNew = true;
                    break;
                }
            }

            m_notesNotifObj.SetActive(anyNew);
        }

        if (GameManager.Instance != null)
        {
            // The sales badge shows only when the cafe's sales list exists and has entries.
            if (GameManager.Instance.GetCafe.SalesListArea != null &&
              GameManager.Instance.GetCafe.SalesListArea.Count > 0)
            {
                m_salesNotifObj.SetActive(true);
            }
            else
            {
                m_salesNotifObj.SetActive(false);
            }
        }
    }

    private void _PopulateImages()
    {
        if (m_imageObjs == null || DataManager.Instance == null)
            return;

        int curEquippedTheme = DataManager.Instance.GetEquippedTheme();

        for (int i = 0; i < m_imageObjs.Length; ++i)
        {
            // Slot i on page p shows item p*4+i; with five themes over eight slots, page index 1
            // shows item 4 in slot 0 and hides slots 1 to 3 (items 5 to 7).
            int tempItemCode = m_currentPageIndex * MAX_ITEMS_PER_PAGE + i;

            m_imageObjs[i].SetActive(tempItemCode < MAX_THEMES);

            if (tempItemCode == m_currentSelectedIndex)
                m_imageObjs[i].SetFrameSprite(ResourceLoader.GetResource(SVGAssetID.InventoryFramePressed));
            else
                m_imageObjs[i].SetFrameSprite(ResourceLoader.GetResource(SVGAssetID.InventoryFrame));

            // Codes beyond the last theme get a null sprite from GetCafePreview.
            m_imageObjs[i].SetSprite(GetCafePreview(tempItemCode));

            m_imageObjs[i].SetIsOwned(DataManager.Instance.IsThemeBought(tempItemCode));

            m_imageObjs[i].SetIsEquipped(tempItemCode == curEquippedTheme);
        }
    }

    /// <summary>
    /// Maps item codes 0 to 4 to the five cafe preview sprites; any other code gives null. Also
    /// read by ShopConfirmPopupScene for its image.
    /// </summary>
    public static Sprite GetCafePreview(int index)
    {
        switch (index)
        {
            default:                    return null;
            case 0:                     return ResourceLoader.GetResource(SpriteID.Cafe1);
            case 1:                     return ResourceLoader.GetResource(SpriteID.Cafe2);
            case 2:                     return ResourceLoader.GetResource(SpriteID.Cafe3);
            case 3:                     return ResourceLoader.GetResource(SpriteID.Cafe4);
            case 4:                     return ResourceLoader.GetResource(SpriteID.Cafe5);
        }
    }

    /// <summary>
    /// Wraps one photo slot's renderers and marker objects; each setter checks its target, so a
    /// missing child makes that call a no-op.
    /// </summary>
    private class ImageUIObj
    {
        public ImageUIObj(Transform root, int index)
        {
            // A null root leaves every field unset, so later calls do nothing.
            if (root == null)
                return;

            m_root = root;

            m_index = index;

            Transform temp = root.FindChild("sample");

            if (temp != null)
                m_sRend = temp.GetComponent<SpriteRenderer>();

            temp = root.FindChild("owned");

            if (temp != null)
                m_isInUseObj = temp.gameObject;

            m_costObjRoot = root.FindChild("GameObject").gameObject;

            // The frame renderer sits on the slot root itself, so SetActive shows or hides the
            // whole slot.
            m_frameRend = root.GetComponent<SVGRenderer>();

            ResetAll();
        }

        public void ResetAll(bool isSpriteIncluded = true)
        {
            // Does nothing if the in-use marker is missing; otherwise clears the preview unless
            // told not to and hides the marker.
            if (UtilityLib.CheckIfOneIsNull(m_isInUseObj))
                return;

            if (isSpriteIncluded && m_sRend != null)
                m_sRend.sprite = null;

            m_isInUseObj.SetActive(false);
        }

        public int GetIndex()
        {
            return m_index;
        }

        public void SetIsEquipped(bool isEquipped)
        {
            if (m_isInUseObj != null)
                m_isInUseObj.SetActive(isEquipped);
        }

        public void SetIsOwned(bool isOwned)
        {
            // The cost marker shows only for themes not yet owned.
            if (m_costObjRoot != null)
                m_costObjRoot.SetActive(!isOwned);
        }

        public void SetActive(bool isActive)
        {
            if (m_frameRend != null)
                m_frameRend.gameObject.SetActive(isActive);
        }

        public void SetFrameSprite(SVGAsset t)
        {
            if (m_frameRend != null)
                m_frameRend.vectorGraphics = t;
        }

        public void SetSprite(Sprite t)
        {
            if (m_sRend != null)
                m_sRend.sprite = t;
        }

        private SpriteRenderer m_sRend;
        private SVGRenderer m_frameRend;
        private GameObject m_isInUseObj;
        private GameObject m_costObjRoot;

        private int m_index = -1;

        /// <summary>
        /// Public so _OnBuyItem can parent the star marker to this slot.
        /// </summary>
        public Transform m_root;
    }

    /// <summary>
    /// Child scene for the purchase confirmation, built on a popup holder owned by ThemeScene and
    /// visible while it is the current scene.
    /// </summary>
    private class ShopConfirmPopupScene : Scene
    {
        public ShopConfirmPopupScene() : base()
        {

        }

        protected override void _InitializeScene(params object[] param)
        {
            // Expects exactly the holder transform, the buy callback and the item code; otherwise
            // the fields stay null and _HasInitializeScene reports failure.
            if (param.Length != 3)
                return;

            m_root = (Transform)param[0];
            m_deleg = (OnBuyDeleg)param[1];
            m_itemIndex = (int)param[2];

            if (m_root == null)
                return;

            // Image
            Transform spriteTrans = m_root.FindChild("spriteObj");

            SpriteRenderer sRend = spriteTrans.GetComponent<SpriteRenderer>();

            bool isEnough = false;

            // Keeps the caller's callback so it can be chained after the gem deduction.
            OnBuyDeleg oldDeleg = m_deleg;

            sRend.sprite = ThemeScene.GetCafePreview(m_itemIndex);

            // A theme costs COST_THEME (80) gems here, compared against the stored gem total.
            isEnough = (SecureInt)DataManager.Instance.Get(DataManager.DataID.Gems) >= COST_THEME;

            if(isEnough)
            {
                m_deleg = () => {
                    if(DataManager.Instance != null)
                        DataManager.Instance.DecreaseGems(COST_THEME);
                };
            }

            // When affordable, m_deleg is now the deduction with the caller's callback appended,
            // so invoking it takes 80 gems and then runs _OnBuyItem; when not, m_deleg is just the
            // caller's callback.
            m_deleg += oldDeleg;

            m_root.gameObject.SetActive(true);

            Transform bgTrans = m_root.FindChild("bg");

            UtilityLib.SetLossyScale(bgTrans, new Vector3(Screen.width, Screen.height, 1.0f));

            Transform labelTrans = m_root.FindChild("popup/label");

            if (labelTrans != null)
            {
                m_labelMesh = labelTrans.GetComponent<TextMesh>();

               // The label text and position depend on affordability; the second label and gem
               // icon are shown only when the theme is affordable.
               if (isEnough)
                {
                    m_labelMesh.text = "Buy this\ntheme for";
                    labelTrans.localPosition = new Vector3(58.3f, 7.1f, 0);
                }
                else
                {
                    m_labelMesh.text = "You don't have\nenough to buy\nthis theme.";
                    labelTrans.localPosition = new Vector3(18.1f, 7.1f, 0);
                }

                UtilityLib.SafeSetActive(m_root.FindChild("popup/label2"), isEnough);
                UtilityLib.SafeSetActive(m_root.FindChild("popup/icon"), isEnough);
            }

            // Cancel
            Transform tempTrans = m_root.FindChild("cancel button");

            if (tempTrans != null)
            {
                // Cancel reuses the device back behavior: hide the holder and leave this scene.
                UIButton button = UILib.AddDefaultButton(tempTrans, OnDeviceBackButtonPress);

                button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BlueButtonPress));

				Transform textTrans = tempTrans.FindChild("text");
				MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();

				button.HoverOffDeleg = new UIButton.ButtonDelegate(() => {
					textTrans.localPosition = new Vector3(0, 5, 0);
                    textMesh.enabled = true;
                });

				button.HoverOverDeleg = new UIButton.ButtonDelegate(() => {
					textTrans.localPosition = new Vector3(0, -3.48f, 0);
                    textMesh.enabled = false;
                });
            }

            // Confirm
            tempTrans = m_root.FindChild("buy button");

            if (tempTrans != null)
            {
                m_buyButton = UILib.AddDefaultButton(tempTrans, _OnConfirmButtonPress);

                m_buyButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.RedButtonPress));

				Transform textTrans = tempTrans.FindChild("text");
				MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();

					m_buyButton.HoverOffDeleg = new UIButton.ButtonDelegate(() => {
						textTrans.localPosition = new Vector3(35.2f, 5, 0);
                        textMesh.enabled = true;
                    });

					m_buyButton.HoverOverDeleg = new UIButton.ButtonDelegate(() => {
						textTrans.localPosition = new Vector3(35.2f, -3.48f, 0);
                        textMesh.enabled = false;
                    });

                // When unaffordable, the buy button is shown pressed and disabled with its label
                // moved and hidden, the same look as its hover state.
                if(!isEnough)
                {
                    m_buyButton.SetPressedSprite();
                    m_buyButton.IsEnabled = false;
                    textTrans.localPosition = new Vector3(35.2f, -3.48f, 0);
                    textMesh.enabled = false;
                }
            }
        }

        public override void OnDeviceBackButtonPress()
        {
            // Hides the popup holder and leaves this child scene, returning control to the theme
            // screen.
            m_root.gameObject.SetActive(false);

            if (SceneManager.Instance != null)
                SceneManager.Instance.ExitCurrentScene();
        }

        protected override bool _HasInitializeScene()
        {
            // Ready only if both the holder and the callback were set.
            if (UtilityLib.CheckIfOneIsNull(m_root, m_deleg))
                return false;

            return true;
        }

        private void _OnConfirmButtonPress()
        {
            // Hides the popup, records the purchase, leaves the child scene, then runs the chained
            // callback (gem deduction, then _OnBuyItem's star and redraw); the save comes last,
            // after the deduction.
            m_root.gameObject.SetActive(false);

            m_buyButton.SetUnpressedSprite();

            DataManager.Instance.BuyTheme(m_itemIndex);

            if (SceneManager.Instance != null)
                SceneManager.Instance.ExitCurrentScene();

            if (m_deleg != null)
                m_deleg();

            DataManager.Instance.SaveToDevice();
        }

        public delegate void OnBuyDeleg();

        private const int COST_THEME = 80;

        private Transform m_root;
        private OnBuyDeleg m_deleg;

        private TextMesh m_labelMesh;

        private int m_itemIndex = -1;

        private UIButton m_buyButton;
    }

    /// <summary>
    /// Two pages of four slots give eight slots for five themes; _PopulateImages hides the extra
    /// slots.
    /// </summary>
    private const int MAX_PAGES = 2;
    private const int MAX_ITEMS_PER_PAGE = 4;
    private const int MAX_THEMES = 5;

    private GameObject m_rootObj;

    /// <summary>
    /// Zero-based page index, kept between 0 and MAX_PAGES - 1 by the paging handlers.
    /// </summary>
    private int m_currentPageIndex = 0;

    /// <summary>
    /// Absolute item code of the selected theme, not a slot index; -1 means none, and it is kept
    /// across page changes.
    /// </summary>
    private int m_currentSelectedIndex = -1;

    private TextMesh m_pageTextMesh;

    private TextMesh m_coinTextMesh;
    private TextMesh m_gemTextMesh;

    private ImageUIObj[] m_imageObjs;

    private GameObject m_salesNotifObj;
    private GameObject m_notesNotifObj;

    private GameObject m_popupObj;

    private GameObject m_lockPopupObj;

    private GameObject m_starRoot;
    private AnimationBehavior m_starAnim;

    /// <summary>
    /// Slot buttons indexed like m_imageObjs; disabled while locked and re-enabled on unlock.
    /// </summary>
    private UIButton[] m_buttons;

    private bool m_isLocked = true;

    /// <summary>
    /// X position where the current swipe started; 0 means no swipe in progress.
    /// </summary>
    private float m_startSwipePos = 0.0f;
}
