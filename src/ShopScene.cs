/*
 * Runs the shop screen, which shows coffees and items four to a page over 13 pages and sells them
 * through a nested confirmation popup scene. Page changes come from the arrow buttons and
 * horizontal swipes, and each change rebuilds the four slot views through _UpdateScreen. A slot is
 * bought in two taps: the first selects it and the second pushes the popup, which charges coins or
 * gems and then calls back into _OnBuyItem. That callback sets a flag that _UnpauseScene later
 * uses to play a star on the bought slot. The shared GameParam tutorial state is read and advanced
 * here, and it gates buttons and moves the guiding finger object.
 */
using UnityEngine;
using PRIRORA;
using PRIRORA.UI;
using PRIRORA.Security;
using PRIRORA.Animation;

/// <summary>
/// Slot positions are absolute: page * 4 + slot. Positions 0-3 are coffees read from CoffeeList at
/// position + 1, and position 4 onward maps to ItemList at position - 4.
/// </summary>
public class ShopScene : Scene
{
	/// <summary>
	/// Wraps one shop slot transform and its named children. Any child that is missing leaves its
	/// field null, and the matching setter then does nothing.
	/// </summary>
	private class ImageUIObj
	{
		private SVGImporter.SVGRenderer m_sRend;
		private SpriteRenderer m_sRend2;
		private SVGImporter.SVGRenderer m_iconRend;
		private SVGImporter.SVGRenderer m_frameRend;
		private GameObject m_highlightObj;
		private GameObject m_isOwnedObj;
		private UIText m_nameMesh;
		private TextMesh m_costMesh;

		public Transform m_root;
		/// <summary>
		/// Stays -1 when the constructor gets a null root and returns before reading any children.
		/// </summary>
		private int m_index = -1;
		public ImageUIObj(Transform root, int index)
		{
			if(root == null)
				return;
			
			m_index = index;
			m_root = root;
			
			var sNode = root.FindChild("spriteObj");
			if(sNode != null)
			{
				m_sRend = sNode.GetComponent<SVGImporter.SVGRenderer>();
			}

			var sNode2 = root.FindChild("spriteObj2");
			if(sNode2 != null)
			{
				m_sRend2 = sNode2.GetComponent<SpriteRenderer>();
			}
			
			var ownNode = root.FindChild("owned");
			if(ownNode != null)
			{
				m_isOwnedObj = ownNode.gameObject;
			}
			
			var nameNode = root.FindChild("name");
			if(nameNode != null)
			{
				m_nameMesh = new UIText(nameNode);
			}
			
			var costNode = root.FindChild("cost");
			if(costNode != null)
			{
				m_costMesh = costNode.GetComponent<TextMesh>();
			}
			
			var highlightNode = root.FindChild("highlight");
			if(highlightNode != null)
			{
				m_highlightObj = highlightNode.gameObject;
				// The highlight is hidden here, and ResetAll hides it again when every field it
				// checks was found.
				m_highlightObj.SetActive(false);
			}
			
			var iconNode = root.FindChild("icon");
			if(iconNode != null)
			{
				m_iconRend = iconNode.GetComponent<SVGImporter.SVGRenderer>();
			}
			
			// The frame renderer sits on the slot root itself, so SetActive on this renderer shows
			// or hides the whole slot.
			m_frameRend = root.GetComponent<SVGImporter.SVGRenderer>();
			
			ResetAll();
		}
		
		/// <summary>
		/// Returns without changing anything if the cost, highlight, owned or name part is missing,
		/// so the sprite is cleared only when all four were found.
		/// </summary>
		public void ResetAll(bool isSpriteIncluded = true)
		{
			if(UtilityLib.CheckIfOneIsNull(m_costMesh, m_highlightObj, m_isOwnedObj, m_nameMesh))
				return;
			
			if(isSpriteIncluded && m_sRend != null)
			{
				m_sRend.vectorGraphics = null;
			}
			m_highlightObj.SetActive(false);
			m_isOwnedObj.SetActive(false);
		}
		
		public int GetIndex()
		{
			return m_index;
		}
		
		public void SetActive(bool isActive)
		{
			if(m_frameRend != null)
			{
				m_frameRend.gameObject.SetActive(isActive);
			}
		}
		
		public void SetFrameSprite(SVGImporter.SVGAsset t)
		{
			if(m_frameRend != null)
			{
				m_frameRend.vectorGraphics = t;
			}
		}
		
		public void SetCost(int cost)
		{
			if(m_costMesh != null)
			{
				m_costMesh.text = cost.ToString();
			}
		}
		
		public void SetName(string name)
		{
			if(m_nameMesh != null)
			{
				m_nameMesh.text = name;
			}
		}
		
		public void SetIsOwned(bool isOwned)
		{
			if(m_isOwnedObj != null)
			{
				m_isOwnedObj.SetActive(isOwned);
			}
		}
		
		public void SetHighlightActive(bool isActive)
		{
			if(m_highlightObj != null)
			{
				m_highlightObj.SetActive(isActive);
			}
		}
		
		public void SetIconSprite(SVGImporter.SVGAsset t)
		{
			if(m_iconRend != null)
			{
				m_iconRend.vectorGraphics = t;
			}
		}
		
		/// <summary>
		/// Shows the SVG renderer and hides the sprite renderer, so only one image is visible per
		/// slot. The sprite renderer is left alone when no SVG renderer exists.
		/// </summary>
		public void SetSprite(SVGImporter.SVGAsset t, float scale = 0.7f)
		{
			if(m_sRend != null)
			{
				m_sRend.gameObject.SetActive(true);
				m_sRend.vectorGraphics = t;
				m_sRend.transform.localScale = Vector3.one * scale;
				if(m_sRend2 != null)
				{
					m_sRend2.sprite = null;
					m_sRend2.gameObject.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Does the reverse of SetSprite: it shows the plain sprite and hides the SVG renderer.
		/// </summary>
		public void SetSprite2(Sprite s)
		{
			if(m_sRend2 != null)
			{
				m_sRend2.gameObject.SetActive(true);
				m_sRend2.sprite = s;
				if(m_sRend != null)
				{
					m_sRend.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Scale for each shop position, offset by one: position p uses element p+1. Element 0 is a
	/// placeholder, and elements 1-4 are the coffees. Its 51 entries cover every position that can
	/// show on screen: the 4 coffees and the 46 items of ItemList, positions 0-49. Later positions
	/// are hidden before their scale is read.
	/// </summary>
	public static readonly float[] m_itemScales = new float[]
	{	
//		dummy, coffee
			0.7f, 0.7f, 0.7f, 0.7f, 0.7f, 0.7f, 
			0.5f, 0.6f, 0.4f, 0.45f, 1.4f,
			1.4f, 1.4f, 1.4f, 0.35f, 
			0.35f, 0.6f, 0.6f, 0.6f, 0.35f, 
			0.5f, 0.5f, 0.7f, 0.7f, 0.7f, 2.4f, 
			2.4f, 2.4f, 2.4f, 2.4f, 1.5f, 
			1.5f, 0.8f, 0.6f, 1f, 0.7f,
			0.7f, 0.8f, 0.8f, 0.8f, 0.9f, 
			0.55f, 0.5f, 0.6f, 1f, 1f,
			1f, 0.6f, 2f, 1.9f, 4f
	};

	/// <summary>
	/// Pages run 0-12. The page label shows index + 1 over this count, for example "3/13" on page
	/// index 2.
	/// </summary>
	private const int MAX_PAGES = 13;
	private const int MAX_ITEMS_PER_PAGE = 4;
	
	private GameObject m_rootObj;

	private int m_currentPageIndex = 0;
	private TextMesh m_pageTextMesh;

	private TextMesh m_coinTextMesh;
	private TextMesh m_gemTextMesh;
	
	/// <summary>
	/// Holds the absolute position of the selected slot, not the slot number. -1 means nothing is
	/// selected.
	/// </summary>
	private int m_currentSelectedIndex = -1;
	
	private ImageUIObj[] m_imageObjs;

	private GameObject m_popupObj;

	private GameObject m_salesNotifObj;
	private GameObject m_notesNotifObj;

	private GameObject m_starRoot;
	private AnimationBehavior m_starAnim;

	/// <summary>
	/// 0 means no swipe is in progress. It is reset after each page change so that one drag turns
	/// only one page.
	/// </summary>
	private float m_startSwipePos = 0.0f;

	/// <summary>
	/// Set by _OnBuyItem and cleared by _AnimateBoughtItem once the star has started.
	/// </summary>
	private bool m_isItemBought = false;

	/// <summary>
	/// At most one of these three finger animations is kept at a time by _CheckForAnimationChange.
	/// </summary>
	private AnimationBehavior m_leftAnimation;
	private AnimationBehavior m_rightAnimation;
	private AnimationBehavior m_selectAnimation;
	
	/// <summary>
	/// Confirmation popup pushed as a child scene. It takes the popup transform, the caller's buy
	/// callback and the absolute slot position, and after a purchase it swaps the buy button for a
	/// use-now button.
	/// </summary>
	private class ShopConfirmPopupScene : Scene
	{
		public delegate void OnBuyDeleg();
		
		private Transform m_root;
	
		private OnBuyDeleg m_deleg;
		
		private string m_itemName = string.Empty;
		private int m_itemIndex = -1;
		private int m_realIndex = -1;
		
		private GameObject m_firstObj;
		private GameObject m_secondObj;
		
		private UIText m_labelMesh;
		private UIButton m_buyButton;

		protected override void _InitializeScene (params object[] param)
		{
			// Any other count leaves the fields null, so _HasInitializeScene reports failure.
			if(param.Length != 3)
				return;
			
			m_root = (Transform)param[0];
			m_deleg = (OnBuyDeleg)param[1];
			m_realIndex = (int) param[2];
			
			if(m_root == null)
				return;

			var spNode = m_root.FindChild("spriteObj");
			var sRend = spNode.GetComponent<SVGImporter.SVGRenderer>();
			// Uses the same one-offset scale lookup as the shop slots. The plain-sprite renderer
			// below gets 1.5 times that scale.
			sRend.transform.localScale = Vector3.one * m_itemScales[m_realIndex + 1];
			sRend.gameObject.SetActive(true);


			var spNode2 = m_root.FindChild("spriteObj2");
			var sRend2 = spNode2.GetComponent<SpriteRenderer>();
			sRend2.transform.localScale = Vector3.one * m_itemScales[m_realIndex + 1]*1.5f;
			sRend2.gameObject.SetActive(false);
			
			var typTrans = m_root.FindChild("buy button/text/icon");
			var typNode = typTrans.GetComponent<SVGImporter.SVGRenderer>();
			
			var textNode = m_root.FindChild("buy button/text");

			bool isAble = false;

			// Keeps the caller's callback so it can be appended after the purchase delegate
			// replaces m_deleg.
			OnBuyDeleg myDeleg = m_deleg;

			if(m_realIndex < 4)
			{
				// Position 0 reads CoffeeList[1], so CoffeeList entry 0 is never offered here.
				var coffee = GameManager.Instance.GetCafe.CoffeeList[m_realIndex+1];
				m_itemName = coffee.CoffeeName;
				sRend.vectorGraphics = coffee.GetSVG;
				if(m_realIndex == 3)
				{
					m_itemIndex = 0;
				}
				int cost = (int) coffee.Cost;
				if(coffee.Currency == Coffee.CurrencyType.COIN)
				{
					typNode.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.IconCoin);
					// Affordability is decided once, when the popup opens, by comparing the stored
					// balance with the cost.
					isAble = ((SecureInt) DataManager.Instance.Get(DataManager.DataID.Coins)) >= cost;
					if(isAble)
					{
						// The closure captures cost and coffee, so currency is only deducted when
						// the buy button is pressed. If DataManager is gone, the count is still
						// added.
						m_deleg = delegate {
							if(DataManager.Instance != null)
							{
								DataManager.Instance.DecreaseCoins(cost);
							}
							coffee.AddCount();
						};
					}
				}
				else
				{
					typNode.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.IconGem);
					isAble = ((SecureInt) DataManager.Instance.Get(DataManager.DataID.Gems)) >= cost;
					
					if(isAble)
					{
						m_deleg = delegate {
							if(DataManager.Instance != null)
							{
								DataManager.Instance.DecreaseGems(cost);
							}
							coffee.AddCount();
						};
					}

				}

				// The same cost is written both to the button text and to its child "text" node.
				UtilityLib.ChangeText(textNode, cost.ToString());
				UtilityLib.ChangeText(textNode.FindChild("text") , cost.ToString());
			}
			else
			{
				// -5 + 1 is -4, so position 4 reads ItemList[0] and position 10 reads ItemList[6].
				var item = GameManager.Instance.GetCafe.ItemList[m_realIndex -5 + 1];
				m_itemIndex = item.ItemIndex;
				UtilityLib.ChangeText(textNode, item.ItemCost.ToString());
				UtilityLib.ChangeText(textNode.FindChild("text"), item.ItemCost.ToString());
				// Newlines are turned into spaces so the name fits inside the one-line label
				// sentences below.
				m_itemName = item.ItemName.Replace("\n", " ");

				// Items with ItemIndex 17 to 19 are shown through the SpriteRenderer rather than
				// the SVG renderer, the same as in _PopulateImages.
				if(item.ItemIndex >= 17 && item.ItemIndex <= 19)
				{
					sRend2.gameObject.SetActive(true);
					sRend.gameObject.SetActive(false);
					sRend2.sprite = item.GetSprite;
				}
				else sRend.vectorGraphics = item.GetSVG;
				if(item.Currency == Item.CurrencyType.COIN)
				{
					typNode.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.IconCoin);
					isAble = ((SecureInt) DataManager.Instance.Get(DataManager.DataID.Coins)) >= item.ItemCost;
					if(isAble)
					{
						m_deleg = delegate {
							if(DataManager.Instance != null)
							{
								DataManager.Instance.DecreaseCoins(item.ItemCost);
							}

							item.UnlockItem(true);
						};
					}
				}
				else
				{
					typNode.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.IconGem);
					isAble = ((SecureInt) DataManager.Instance.Get(DataManager.DataID.Gems)) >= item.ItemCost;
					
					if(isAble)
					{
						m_deleg = delegate {
							if(DataManager.Instance != null)
							{
								DataManager.Instance.DecreaseGems(item.ItemCost);
							}
							item.UnlockItem(true);
						};
					}
				}
			}


			// When the player can afford the item, the invocation list becomes: charge and grant
			// first, then the caller's callback, which refreshes the shop.
			m_deleg += myDeleg;

			m_root.gameObject.SetActive(true);
			
			var bgNode = m_root.FindChild("bg");
			UtilityLib.SetLossyScale(bgNode, new Vector3(Screen.width, Screen.height, 1.0f));

			var textNode2 = m_root.FindChild("popup/label");
			if(textNode2 != null)
			{
				m_labelMesh = new UIText(textNode2);
				if(isAble)
					m_labelMesh.SetText("Buy " + m_itemName + "?");
				else m_labelMesh.SetText("You don't have enough to buy " + m_itemName);
			}
			
			var canNode = m_root.FindChild("cancel button");
			if(canNode != null)
			{
				// Cancel reuses the back-button handler, so it obeys the same tutorial-state
				// check.
				var uiButton = canNode.AddDefaultButton(OnDeviceBackButtonPress);
				uiButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, 
				                      null, 
				                      ResourceLoader.GetResource(SVGAssetID.BlueButtonPress));
				var textTrans = canNode.FindChild("text"); 
				var textMesh = textTrans.GetComponent<MeshRenderer>();
				// While the button is hovered, its label drops to y -3.48 and is hidden. On hover
				// off it returns to y 5 and shows again.
				uiButton.HoverOffDeleg = delegate {
					textTrans.localPosition = new Vector3(0, 5.0f,0);
					textMesh.enabled = true;
				};
				uiButton.HoverOverDeleg = delegate {
					textTrans.localPosition = new Vector3(0,-3.48f,0);
					textMesh.enabled = false;
				};
			}
			
			var confNode = m_root.FindChild("buy button");
			if(confNode != null)
			{
				m_buyButton = confNode.AddDefaultButton(this._OnConfirmButtonPress);
				m_buyButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, 
				                         null, 
				                         ResourceLoader.GetResource(SVGAssetID.RedButtonPress));

				var textTrans = confNode.FindChild("text"); 
				var textMesh = textTrans.GetComponent<MeshRenderer>();

				m_buyButton.HoverOffDeleg = delegate {
					textTrans.localPosition = new Vector3(35.2f, 5.0f,0);
					textMesh.enabled = true;
				};
				m_buyButton.HoverOverDeleg = delegate {
					textTrans.localPosition = new Vector3(35.2f, -3.48f,0);
					textMesh.enabled = false;
				};

				// With too little currency, the button is drawn pressed, disabled, and its label
				// is put in the hovered position and hidden.
				if(!isAble)
				{
					m_buyButton.SetPressedSprite();

					m_buyButton.IsEnabled = false;

					textTrans.localPosition = new Vector3(35.2f, -3.48f,0);
					textMesh.enabled = false;
				}

				m_firstObj = confNode.gameObject;
			}

			var setNow = m_root.FindChild("use now button");
			if(setNow != null)
			{
				var uiButton = setNow.AddDefaultButton(this._OnUseNow);
				uiButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, 
				                      null, 
				                      ResourceLoader.GetResource(SVGAssetID.RedButtonPress));

				var textTrans = setNow.FindChild("text"); 
				var textMesh = textTrans.GetComponent<MeshRenderer>();

				uiButton.HoverOffDeleg = delegate {
					textTrans.localPosition = new Vector3(0, 5.0f,0);
					textMesh.enabled = true;
				};
				uiButton.HoverOverDeleg = delegate {
					textTrans.localPosition = new Vector3(0, -3.48f,0);
					textMesh.enabled = false;
				};

				m_secondObj = setNow.gameObject;
			}
			
			// The buy button shows first. _OnConfirmButtonPress swaps in the use-now button after
			// a purchase outside the tutorial.
			m_firstObj.SetActive(true);
			m_secondObj.SetActive(false);
		}
		
		public override void OnDeviceBackButtonPress ()
		{
			// In any other tutorial state the back button is ignored and the popup stays open.
			if(GameParam.CurrentTutorialState == GameParam.TutorialState.NONE ||
			   GameParam.CurrentTutorialState == GameParam.TutorialState.DONE ||
			   GameParam.CurrentTutorialState == GameParam.TutorialState.SUSPEND_GAME_TEXT)
			{
				m_buyButton.SetUnpressedSprite();
				m_root.gameObject.SetActive(false);
				if(SceneManager.Instance != null)
				{
					SceneManager.Instance.ExitCurrentScene();
				}
			}
		}
		
		protected override bool _HasInitializeScene ()
		{
			if(UtilityLib.CheckIfOneIsNull(m_root, m_deleg, m_firstObj, m_secondObj))
				return false;
			
			return true;
		}
		
		private void _OnUseNow()
		{
			// The use-now button is only live after a purchase has made it visible.
			if(m_secondObj.activeSelf)
			{
				if(SceneManager.Instance != null)
				{
					UIManager.IsActive = false;
					TransitionAnimationManager.StartTransition(TransitionAnimationManager.
					                                               TransitionTypes.BLACK_FADE_IN,
					                                               delegate {
						// Records what to equip in GameParam. Coffees store their CoffeeList index
						// (position + 1), and items store their ItemIndex.
						if(m_realIndex < 4)
						{
							GameParam.s_isCoffeeEquip = true;
							GameParam.s_equipItemIndex = m_realIndex + 1;
						}
						else
						{
							GameParam.s_isCoffeeEquip = false;
							GameParam.s_equipItemIndex = m_itemIndex;
						}
						
						// The first exit closes the popup and the second closes the shop behind
						// it.
						SceneManager.Instance.ExitCurrentScene();
						
						SceneManager.Instance.ExitCurrentScene();
					});
				}
			}
		}
		
		/// <summary>
		/// Runs the purchase and callback chain before choosing between the tutorial path and the
		/// normal path.
		/// </summary>
		private void _OnConfirmButtonPress()
		{
			if(m_deleg != null)
				m_deleg();

			m_buyButton.SetUnpressedSprite();
			SoundManager.Instance.PlaySFX(SoundManager.SfxID.Buy);
			// While the tutorial is unfinished, the popup closes at once and sets EQUIP_TEXT,
			// which ShopScene._UnpauseScene turns into the next tutorial dialog.
			if(!(bool)DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial))
			{
				m_root.gameObject.SetActive(false);
				GameParam.CurrentTutorialState = GameParam.TutorialState.EQUIP_TEXT;
				SceneManager.Instance.ExitCurrentScene();
			}
			else
			{
				// Outside the tutorial the new balance is saved to the device, and the popup stays
				// open to offer use-now.
				DataManager.Instance.SaveToDevice();
				m_firstObj.SetActive(false);
				m_secondObj.SetActive(true);
				m_labelMesh.SetText("You bought " + m_itemName + "!");
			}
		}
	}

	/// <summary>
	/// Refreshes the 1-based page label, the four slots, the currency counters and the badges.
	/// </summary>
	private void _UpdateScreen()
	{
		_UpdatePageNumber(m_currentPageIndex + 1);
		_PopulateImages();
		_UpdateCounts();
	}

	private void _UpdatePageNumber(int newNumber)
	{
		if(m_pageTextMesh == null)
			return;

		m_pageTextMesh.text = newNumber.ToString()  + "/" +
			MAX_PAGES.ToString();
	}

	/// <summary>
	/// When isFirst is false and the shown text parses as a number, the counter animates from that
	/// value to the current clamped balance over one second. Otherwise the text is set directly.
	/// </summary>
	private void _UpdateCounts(bool isFirst = false)
	{
		if(m_coinTextMesh != null)
		{
			int c = -1;
			if(int.TryParse(m_coinTextMesh.text, out c) && !isFirst)
			{
				AnimationLib.CountAnimation(m_coinTextMesh, c,
				                            Mathf.Clamp((int)(SecureInt) DataManager.Instance.Get(DataManager.DataID.Coins),
				                            0,GameParam.MAX_COINS), 1.0f);
			}
			else
			{
				// Values are clamped to 0..MAX_COINS before display, so out-of-range stored values
				// never show.
				m_coinTextMesh.text = Mathf.Clamp((int)(SecureInt) DataManager.Instance.Get(DataManager.DataID.Coins),
				                                  0,GameParam.MAX_COINS).ToString();
			}
		}

		if(m_gemTextMesh != null)
		{
			int c = -1;
			if(int.TryParse(m_gemTextMesh.text, out c) && !isFirst)
			{
				AnimationLib.CountAnimation(m_gemTextMesh, c,
				                            Mathf.Clamp((int)(SecureInt) DataManager.Instance.Get(DataManager.DataID.Gems),
				                            0,GameParam.MAX_GEMS), 1.0f);
			}
			else
			{
				m_gemTextMesh.text = Mathf.Clamp((int)(SecureInt) DataManager.Instance.Get(DataManager.DataID.Gems),
				                                 0,GameParam.MAX_GEMS).ToString();
			}
		}

		// The notes badge is shown if any character has a new note.
		if(CharacterManager.Instance != null)
		{
			bool isNew = false;
			foreach(var character in CharacterManager.Instance.CharacterList)
			{
				if(character != null && character.IsNoteNew)
				{
					isNew = true;
					break;
				}
			}

			m_notesNotifObj.SetActive(isNew);
		}

		if(GameManager.Instance != null)
		{
			// The sales badge is shown only when the sales list exists and is not empty.
			if(GameManager.Instance.GetCafe.SalesListArea != null && 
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

	/// <summary>
	/// Fills each of the four slots for the current page. The frame uses the pressed sprite for the
	/// selected position.
	/// </summary>
	private void _PopulateImages()
	{
		if(m_imageObjs == null || DataManager.Instance == null)
			return;

		for(int i = 0; i < m_imageObjs.Length; ++i)
		{
			// For example, page 2 slot 3 gives position 11.
			int realIndex = m_currentPageIndex*MAX_ITEMS_PER_PAGE + i;
			if(realIndex == m_currentSelectedIndex)
			{
				m_imageObjs[i].SetFrameSprite(ResourceLoader.GetResource(SVGAssetID.ShopFramePressed));
			}
			else
			{
				m_imageObjs[i].SetFrameSprite(ResourceLoader.GetResource(SVGAssetID.ShopFrame));
			}

			if(realIndex < MAX_ITEMS_PER_PAGE)
			{
				var coffee = GameManager.Instance.GetCafe.CoffeeList[realIndex+1];
				m_imageObjs[i].SetName(coffee.CoffeeName);
				m_imageObjs[i].SetCost((int) coffee.Cost);
				// Coffee slots never show the owned marker.
				m_imageObjs[i].SetIsOwned(false);
				if(coffee.Currency == Coffee.CurrencyType.COIN)
				{
					m_imageObjs[i].SetIconSprite(ResourceLoader.GetResource(SVGAssetID.IconCoin));
				}
				else
				{
					m_imageObjs[i].SetIconSprite(ResourceLoader.GetResource(SVGAssetID.IconGem));
				}
				m_imageObjs[i].SetSprite(coffee.GetSVG, m_itemScales[realIndex+1]);
			}
			else
			{
				// Same -4 mapping as the popup. Position 11 reads ItemList[7].
				int itemListIndex = realIndex - 5 + 1;
				// Positions past the end of ItemList hide the whole slot and skip its setters.
				if(itemListIndex >= GameManager.Instance.GetCafe.ItemList.Count)
				{
					m_imageObjs[i].SetActive(false);
					continue;
				}
				else
				{
					m_imageObjs[i].SetActive(true);
				}
				
				var item = GameManager.Instance.GetCafe.ItemList[itemListIndex];
				m_imageObjs[i].SetName(item.ItemName);
				m_imageObjs[i].SetCost(item.ItemCost);
				m_imageObjs[i].SetIsOwned(item.IsUnlocked);
				if(item.Currency == Item.CurrencyType.COIN)
				{
					m_imageObjs[i].SetIconSprite(ResourceLoader.GetResource(SVGAssetID.IconCoin));
				}
				else
				{
					m_imageObjs[i].SetIconSprite(ResourceLoader.GetResource(SVGAssetID.IconGem));
				}
				if(item.ItemIndex >= 17 && item.ItemIndex <= 19)
				{
					m_imageObjs[i].SetSprite2(item.GetSprite);
				}
				else m_imageObjs[i].SetSprite(item.GetSVG, m_itemScales[realIndex+1]);
			}
		}
	}
	
	/// <summary>
	/// Loads the shop prefab, wires every button and text node it finds by path, fills the screen,
	/// and may start the shop part of the tutorial.
	/// </summary>
	protected override void _InitializeScene (params object[] param)
	{
		GoogleAnalyticsV3.instance.LogScreen("Shop Screen");
		m_rootObj = ResourceLoader.GetResource(PrefabID.ShopRoot);
		if(m_rootObj == null)
			return;

		UILib.AutoPositionOnScreen(m_rootObj.transform);

		var bgNode = m_rootObj.transform.FindChild("bg");
		UtilityLib.SetLossyScale(bgNode, new Vector3(Screen.width, Screen.height, 1.0f));
		
		var salesNode = m_rootObj.transform.FindChild("LOWER_RIGHT/sales button");
		if(salesNode != null)
		{
			var uiButton = UILib.AddDefaultButton(salesNode, this._OnSalesButtonPress);

			uiButton.SetAnimation(UIButton.HoverAnimTypes.POPUP_SCALE, null);

			// The badge is the first child of the sales button and starts hidden until
			// _UpdateCounts decides.
			m_salesNotifObj = salesNode.GetChild(0).gameObject;
			m_salesNotifObj.SetActive(false);
		}
		
		var notesNode = m_rootObj.transform.FindChild("LOWER_RIGHT/notes button");
		if(notesNode != null)
		{
			var uiButton = UILib.AddDefaultButton(notesNode, this._OnNotesButtonPress);

			uiButton.SetAnimation(UIButton.HoverAnimTypes.POPUP_SCALE, null);

			m_notesNotifObj = notesNode.GetChild(0).gameObject;
			m_notesNotifObj.SetActive(false);
		}
		
		var backNode = m_rootObj.transform.FindChild("UPPER_LEFT/back button");
		if(backNode != null)
		{
			var uiButton = UILib.AddDefaultButton(backNode, this._OnBackButtonPress);
			uiButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, 
			                      null, 
			                      ResourceLoader.GetResource(SVGAssetID.BackButtonPress));
		}
		
		var arrLeft = m_rootObj.transform.FindChild("MIDDLE_CENTER/left arrow");
		if(arrLeft != null)
		{
			var uiButton = UILib.AddDefaultButton(arrLeft, this._OnPrevButtonPress);
			uiButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, 
			                      null, 
			                      ResourceLoader.GetResource(SVGAssetID.ArrowButtonPress));
		}
		
		var arrRight = m_rootObj.transform.FindChild("MIDDLE_CENTER/right arrow");
		if(arrRight != null)
		{
			var uiButton = UILib.AddDefaultButton(arrRight, this._OnNextButtonPress);
			uiButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, 
			                      null, 
			                      ResourceLoader.GetResource(SVGAssetID.ArrowButtonPress));
		}
		
		var coinNode = m_rootObj.transform.FindChild("LOWER_LEFT/coin/text");
		if(coinNode != null)
		{
			m_coinTextMesh = coinNode.GetComponent<TextMesh>();
			AnimationLib.AddSparkleAnimations(coinNode.parent.FindChild("sparkle root").gameObject, 1.0f, 3.0f);
		}
		
		var gemNode = m_rootObj.transform.FindChild("LOWER_LEFT/gem/text");
		if(gemNode != null)
		{
			m_gemTextMesh = gemNode.GetComponent<TextMesh>();
			AnimationLib.AddSparkleAnimations(gemNode.parent.FindChild("sparkle root").gameObject, 1.0f, 3.0f);
		}
		
		var pageNode = m_rootObj.transform.FindChild("MIDDLE_CENTER/page number");
		if(pageNode != null)
		{
			m_pageTextMesh = pageNode.GetComponent<TextMesh>();
		}
		
		var photoNode = m_rootObj.transform.FindChild("MIDDLE_CENTER/photo root");
		if(photoNode != null)
		{
			m_imageObjs = new ImageUIObj[MAX_ITEMS_PER_PAGE];
			for(int i = 0; i < MAX_ITEMS_PER_PAGE; ++i)
			{
				// Slot children are named "0" to "3" under the photo root.
				var photoChild = photoNode.FindChild(i.ToString());
				if(photoChild != null)
				{
					// The loop index is copied so each button's closure keeps its own slot number.
					int index = i;
					var uiButton = photoChild.AddDefaultButton(delegate {
						_OnBuyButtonPress(index);
					});
					uiButton.SetAnimation(UIButton.HoverAnimTypes.NONE, null, null);
					m_imageObjs[i] = new ImageUIObj(photoChild, index);
				}
			}
			
			var starNode = photoNode.FindChild("star root");
			if(starNode != null)
			{
				m_starRoot = starNode.gameObject;
				// The star starts at zero scale and is only grown by _AnimateBoughtItem.
				starNode.localScale = Vector3.zero;
			}
		}
		
		var popupNode = m_rootObj.transform.FindChild("Popup");
		if(popupNode != null)
		{
			m_popupObj = popupNode.gameObject;
			m_popupObj.SetActive(false);
		}
		
		// isFirst makes the counters show their values directly instead of counting up from the
		// prefab text.
		_UpdateCounts(true);
		_UpdateScreen();

		// On arriving from the tutorial step, the finger is made opaque, the dialog is pushed, and
		// the state moves to WAIT_SWIPE_TO_TEA, which _UnpauseScene and the page handlers use to
		// guide the finger.
		if(GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_GO_TO_SHOP)
		{
			var svgGraphic = GameScene.Instance.FingerObj.GetComponent<SVGImporter.SVGRenderer>();
			svgGraphic.color = Color.white;

			SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, 
			           "Menu Navigation",
			           "Let's find and buy the Cute Tea Set.\nSwipe left or right until you find it.");

			GameParam.CurrentTutorialState = GameParam.TutorialState.WAIT_SWIPE_TO_TEA;
		}
	}

	protected override bool _HasInitializeScene ()
	{
		if(UtilityLib.CheckIfOneIsNull(m_rootObj))
			return false;
		
		// Initialization counts as done only when the prefab loaded. The fade-out starts at that
		// point.
		TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.
		                                           BLACK_FADE_OUT);
		
		return true;
	}
	
	protected override void _UpdateScene (float dt)
	{
		_DetectSwipes(dt);
	}
	
	/// <summary>
	/// Runs when a child scene such as the popup, sales, notes or a dialog returns control to the
	/// shop.
	/// </summary>
	protected override void _UnpauseScene ()
	{
		_AnimateBoughtItem();

		// A fade-out is started only if no transition was last recorded.
		if(TransitionAnimationManager.PreviousAnimation == TransitionAnimationManager.
		   TransitionTypes.NONE)
		{
			TransitionAnimationManager.StartTransition(TransitionAnimationManager.
			                                           TransitionTypes.BLACK_FADE_OUT);
		}
		
		Root.SetActive(true);
		UIManager.IsActive = true;

		if(GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_SWIPE_TO_TEA)
		{
			_CheckForAnimationChange(m_currentPageIndex);
		}
		else if(GameParam.CurrentTutorialState == GameParam.TutorialState.EQUIP_TEXT)
		{
			SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, 
			           "Equip Items",
			           "Now we should place the Cute Tea Set in our cafe. Let's go back to the main menu and go to the inventory.");
			GameParam.CurrentTutorialState = GameParam.TutorialState.WAIT_GO_TO_INVENTORY;
		}
		else if(GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_GO_TO_INVENTORY)
		{
			// On the way to the inventory, the swipe hints are removed and the finger bobs between
			// local y -120 and -105 under the UPPER_LEFT anchor, where the back button sits.
			if(m_rightAnimation != null)
				m_rightAnimation.Delete();

			if(m_selectAnimation != null)
				m_selectAnimation.Delete();

			if(m_leftAnimation != null)
				m_leftAnimation.Delete();
			
			var fingerObj = GameScene.Instance.FingerObj;
			fingerObj.SetActive(true);

			fingerObj.transform.parent = m_rootObj.transform.FindChild("UPPER_LEFT");

			AnimationLib.
				PingPongLocalPosGameObject(fingerObj, 
				                       new Vector3(60.0f, -120.0f, 0.0f),
				                       new Vector3(60.0f, -105.0f, 0.0f), 1.0f);

			AnimationLib.FlickerColorAlpha(fingerObj.GetComponent<SVGImporter.SVGRenderer>(), 7.0f);
		}

		_UpdateScreen();
	}
	
	
	
	/// <summary>
	/// Stops at page 0. The tutorial finger is updated before the slots are redrawn.
	/// </summary>
	private void _OnPrevButtonPress()
	{
		if(m_currentPageIndex <= 0)
			return;

		m_currentPageIndex--;

		_CheckForAnimationChange(m_currentPageIndex);
		_UpdateScreen();
	}

	private void _OnNextButtonPress()
	{
		// Stops at the last page, index 12.
		if(m_currentPageIndex >= MAX_PAGES - 1)
			return;
		
		m_currentPageIndex++;

		_CheckForAnimationChange(m_currentPageIndex);
		_UpdateScreen();
	}

	/// <summary>
	/// Only acts in WAIT_SWIPE_TO_TEA. It shows a left-to-right drag on pages after 2, a
	/// right-to-left drag on pages before 2, and a tap hint on page 2. Each branch removes the
	/// other two animations and keeps its own if it is already running.
	/// </summary>
	private void _CheckForAnimationChange(int currentPage)
	{
		if(GameParam.CurrentTutorialState != GameParam.TutorialState.WAIT_SWIPE_TO_TEA)
			return;
		
		var leftPos = UILib.ScreenToWorldPos(Screen.width*0.25f, Screen.height*0.45f);
		var rightPos = UILib.ScreenToWorldPos(Screen.width*0.75f, Screen.height*0.45f);
		
		var fingerObj = GameScene.Instance.FingerObj;

		if(fingerObj == null)
			return;

		// Detached so the world positions below apply, since _UnpauseScene may have parented the
		// finger under UPPER_LEFT.
		fingerObj.transform.parent = null;

		// A rightward drag means previous page in _DetectSwipes, so this hint leads back toward
		// page 2.
		if(currentPage > 2)
		{
			if(m_rightAnimation != null)
			{
				m_rightAnimation.Delete();
				m_rightAnimation = null;
			}
			
			if(m_selectAnimation != null)
			{
				m_selectAnimation.Delete();
				m_selectAnimation = null;
			}
			
			if(m_leftAnimation != null)
			{
				return;
			}

			fingerObj.transform.position = leftPos;
			m_leftAnimation = AnimationLib.LerpWorldPosGameObject(fingerObj, rightPos, 0.75f, true);
		}
		else if(currentPage < 2)
		{
			if(m_selectAnimation != null)
			{
				m_selectAnimation.Delete();
				m_selectAnimation = null;
			}
			
			if(m_leftAnimation != null)
			{
				m_leftAnimation.Delete();
				m_leftAnimation = null;
			}
			
			if(m_rightAnimation != null)
			{
				return;
			}

			fingerObj.transform.position = rightPos;
			m_rightAnimation = AnimationLib.LerpWorldPosGameObject(fingerObj, leftPos, 0.75f, true);
		}
		else
		{
			if(m_rightAnimation != null)
			{
				m_rightAnimation.Delete();
				m_rightAnimation = null;
			}
			
			if(m_leftAnimation != null)
			{
				m_leftAnimation.Delete();
				m_leftAnimation = null;
			}
			
			if(m_selectAnimation != null)
			{
				return;
			}
			
			// Points at slot 2 of page 2, which is position 10 and maps to ItemList[6]. The finger
			// bobs 15 units down and back each second.
			Vector3 pos = m_imageObjs[2].m_root.position;
			Vector3 pos2 = pos;
			pos2.y -= 15f;
			m_selectAnimation = 
				AnimationLib.PingPongWorldPosGameObject(fingerObj, pos, 
				                                        pos2, 
				                                        1.0f);
		}
	}

	/// <summary>
	/// Uses only the first touch. A drag longer than 10% of screen width turns one page, for
	/// example more than 108 pixels on a 1080-pixel-wide screen. Dragging right goes back and
	/// dragging left goes forward.
	/// </summary>
	private void _DetectSwipes(float dt)
	{
		if(TapHandler.TouchCount < 1)
			return;

		var touch = TapHandler.GetTouch(0);

		if(touch.phase == TouchPhase.Began) 
			m_startSwipePos = touch.position.x;
		else if(touch.phase != TouchPhase.Canceled &&
		        m_startSwipePos != 0)
		{
			float swipeAmt = touch.position.x - m_startSwipePos;
			
			if(Mathf.Abs(swipeAmt) > Screen.width*0.1f)
			{
				if(swipeAmt > 0.0f)
				{
					_OnPrevButtonPress();
				}
				else
				{
					_OnNextButtonPress();
				}
				
				m_startSwipePos = 0.0f;
			}
		}
	}

	/// <summary>
	/// Blocked until the tutorial is done. Otherwise it disables UI input, fades to black, hides
	/// the shop root and pushes the sales scene.
	/// </summary>
	private void _OnSalesButtonPress()
	{
		if(DataManager.Instance!= null && 
		   !(bool) DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial))
				return;

		UIManager.IsActive = false;
		TransitionAnimationManager.StartTransition(TransitionAnimationManager.
		                                           TransitionTypes.BLACK_FADE_IN,
		                                           delegate {
			Root.SetActive(false);

			if(SceneManager.Instance != null)
			{
				SceneManager.Instance.SetCurrentSceneChild<SalesScene>();
			}
		});
	}

	private void _OnNotesButtonPress()
	{
		if(DataManager.Instance!= null && 
		   !(bool) DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial))
			return;

		UIManager.IsActive = false;
		TransitionAnimationManager.StartTransition(TransitionAnimationManager.
		                                           TransitionTypes.BLACK_FADE_IN,
		                                           delegate {
			Root.SetActive(false);
			
			if(SceneManager.Instance != null)
			{
				SceneManager.Instance.SetCurrentSceneChild<NotesScene>();
			}
		});
	}

	/// <summary>
	/// The first tap on a position only selects it and redraws the frames. A second tap on the same
	/// position goes on to the purchase checks.
	/// </summary>
	private void _OnBuyButtonPress(int index)
	{
		int pos = m_currentPageIndex*MAX_ITEMS_PER_PAGE + index;
		if(pos != m_currentSelectedIndex)
		{
			m_currentSelectedIndex = pos;
			_PopulateImages();
			return;
		}

		// Coffees cannot be bought while the tutorial is unfinished.
		if(pos < MAX_ITEMS_PER_PAGE)
		{
			if(DataManager.Instance!= null 
			   && !(bool) DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial))
				return;
		}
		else
		{
			var item = GameManager.Instance.GetCafe.ItemList[
				pos - 5 + 1];
			// Items that are already owned do nothing on the second tap.
			if(item.IsUnlocked)
				return;

			if(DataManager.Instance!= null 
			   && !(bool) DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial))
			{
				// During the tutorial only the item with ItemIndex 6 can be opened, and the
				// guiding finger is hidden once it is.
				if(item.ItemIndex != 6) return;

				if(GameScene.Instance != null)
					GameScene.Instance.FingerObj.SetActive(false);
			}
		}

		if(SceneManager.Instance != null)
		{
			// Passes exactly the three parameters the popup expects: transform, callback and
			// absolute position.
			SceneManager.Instance.SetCurrentSceneChild<ShopConfirmPopupScene>(
				m_popupObj.transform,
				new ShopConfirmPopupScene.OnBuyDeleg(this._OnBuyItem),
				pos);
		}
	}
	
	/// <summary>
	/// Called last in the popup's purchase delegate. The star itself waits until _UnpauseScene.
	/// </summary>
	private void _OnBuyItem()
	{
		m_isItemBought = true;
		_UpdateScreen();
	}
	private void _AnimateBoughtItem()
	{
		if(!m_isItemBought)
			return;

		// Turns the absolute position into a slot number, so position 10 gives slot 2. The star is
		// moved under that slot and grows from zero to full size in 0.5 seconds, then snaps back
		// to zero when done.
		int index = m_currentSelectedIndex % MAX_ITEMS_PER_PAGE;
		m_starRoot.transform.parent = m_imageObjs[index].m_root;
		m_starRoot.transform.localPosition = Vector3.zero;
		m_starRoot.transform.localScale = Vector3.zero;

		// Any star animation still running is deleted first so two never compete for the same
		// transform.
		if(m_starAnim != null)
			m_starAnim.Delete();

		m_starAnim = AnimationLib.LerpLocalScaleGameObject(m_starRoot, Vector3.one, 0.5f);

		m_starAnim.onEnd = delegate {
			m_starRoot.transform.localScale = Vector3.zero;
		};

		m_isItemBought = false;
	}

	public override void OnDeviceBackButtonPress ()
	{
		_OnBackButtonPress();
	}

	/// <summary>
	/// Allowed in the same states as the popup's back button, plus WAIT_GO_TO_INVENTORY, where the
	/// finger points at this button. The scene exits after the fade to black.
	/// </summary>
	private void _OnBackButtonPress()
	{
		if(GameParam.CurrentTutorialState == GameParam.TutorialState.NONE ||
		   GameParam.CurrentTutorialState == GameParam.TutorialState.WAIT_GO_TO_INVENTORY ||
		   GameParam.CurrentTutorialState == GameParam.TutorialState.DONE ||
		   GameParam.CurrentTutorialState == GameParam.TutorialState.SUSPEND_GAME_TEXT)
		{
			UIManager.IsActive = false;
			TransitionAnimationManager.StartTransition(TransitionAnimationManager.
			                                           TransitionTypes.BLACK_FADE_IN,
			                                           delegate {
				if(SceneManager.Instance != null)
				{
					SceneManager.Instance.ExitCurrentScene();
				}
			});
		}
	}
}
