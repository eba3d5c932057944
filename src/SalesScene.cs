/*
 * Shows the sales waiting in the cafe's sale areas as a scrolling list of panels and lets the
 * player collect them all at once. _InitializeScene turns each area that holds an item and a
 * nonzero coin or gem amount into one SaleData row. It fills the panel already in the prefab for
 * the first row, clones that panel for each later row, and hands all panels to a UIScroller and a
 * UIScrollerButton. _UpdateScene drives the scroller and button only when there are at least six
 * panels. Collecting calls the cafe's CollectSales, hides the list and refreshes the coin and gem
 * counters through _UpdateCounts. The back button and the device back button both fade out and
 * exit.
 */
using UnityEngine;
using System.Collections.Generic;

public class SalesScene : Scene
{
	// Variables

	private GameObject m_rootObj = null;
	private PRIRORA.UI.UIScroller m_scroller = null;
	private PRIRORA.UI.UIScrollerButton m_scrollButton = null;

	private TextMesh m_coinTextMesh = null;
	private TextMesh m_gemTextMesh = null;

	/// <summary>
	/// One list row: the character and item index into the character and item lists, the amount of
	/// money, and whether that amount is coins (true) or gems (false).
	/// </summary>
	private struct SaleData
	{
		public int amount;
		public int itemIndex;
		public int charIndex;
		public bool isCoins;

		public SaleData(int charIndex, int itemIndex, int amount, bool isCoins)
		{
			this.charIndex = charIndex;
			this.itemIndex = itemIndex;

			this.amount = amount;
			this.isCoins = isCoins;
		}
	}
	/// <summary>
	/// Rebuilt on each _InitializeScene, in the order of the cafe's SalesListArea.
	/// </summary>
	private List<SaleData> m_saleList = null;

	/// <summary>
	/// Number of panels built. It stays 0 when there are no sales, and _UpdateScene uses it to
	/// decide whether scrolling runs.
	/// </summary>
	private int m_listCount = 0;

	// Methods
	/////////////////////////////////////////////////////////////////////////////////

	protected override void _InitializeScene(params object[] param)
	{
		m_saleList = new List<SaleData>();

		SoundManager.Instance.PlaySFX(SoundManager.SfxID.SaleCheck);

		if(GameManager.Instance.GetCafe.SalesListArea != null)
		{
			foreach(var area in GameManager.Instance.GetCafe.SalesListArea)
			{
				// Areas without an item are skipped. When both amounts are nonzero, coins win: an
				// area holding 30 coins and 2 gems yields one coin row of 30 and the gems are not
				// listed.
				if((area.CoinsInArea != 0 && area.ItemInArea != null) || 
					(area.GemsInArea != 0 && area.ItemInArea != null))
				{
					if(area.CoinsInArea != 0)
					{
						m_saleList.Add(new SaleData(area.CharacterIndexInArea, area.ItemInArea.ItemIndex, area.CoinsInArea, true));
					}
					else if(area.GemsInArea != 0)
					{
						m_saleList.Add(new SaleData(area.CharacterIndexInArea, area.ItemInArea.ItemIndex, area.GemsInArea, false));
					}
				}
			}
		}

		int count = m_saleList.Count;

		// Initialization
		m_rootObj = ResourceLoader.GetResource(PrefabID.SalesRoot);
        // Scales the background to screen width by height so it fills the screen.
        Transform bg = m_rootObj.transform.FindChild("bg");
        UtilityLib.SetLossyScale(bg, new Vector3(Screen.width, Screen.height, 1));
        UILib.AutoPositionOnScreen(m_rootObj);

		Transform topClip = m_rootObj.transform.FindChild("MIDDLE_CENTER/top clip");
		if(topClip != null)
		{
			MeshRenderer render = topClip.GetComponent<MeshRenderer>();
			render.sortingLayerName = "Default";
			// Both clip strips get the Default sorting layer and the same order, 355, before they
			// are turned on.
			render.sortingOrder = 355;

			topClip.gameObject.SetActive(true);
		}

		Transform bottomClip = m_rootObj.transform.FindChild("MIDDLE_CENTER/bottom clip");
		if(bottomClip != null)
		{
			MeshRenderer render = bottomClip.GetComponent<MeshRenderer>();
			render.sortingLayerName = "Default";
			render.sortingOrder = 355;

			bottomClip.gameObject.SetActive(true);
		}

		Transform scrollRoot = m_rootObj.transform.FindChild("MIDDLE_CENTER/Scroll Root");
		Transform scroller = m_rootObj.transform.FindChild("MIDDLE_CENTER/scroller");

		if(scrollRoot != null)
		{
			// With no sales, the scroll root and scroller are hidden and no panels are built.
			if(count > 0)
			{
				// Slot 0 is the panel already inside the prefab; every other slot is filled with a
				// clone of it in the loop below.
				Transform[] objList = new Transform[count];
				objList[0] = scrollRoot.FindChild("panel");

				// Reading .material gives each renderer its own material instance, so the mask
				// shader is set per panel rather than on a shared asset.
				Shader maskShader = Shader.Find("Custom/MaskedText");
				List<Character> charList = CharacterManager.Instance.CharacterList;
				List<Item> itemList = GameManager.Instance.GetCafe.ItemList;

				for(int i = 0; i < count; ++i)
				{
					// Row 0 is filled in place before any clone exists, so each clone starts as a
					// copy of row 0's filled panel and then has its own values written over it.
					if(i == 0)
					{
						Transform nameTrans = objList[i].FindChild("name");
						if(nameTrans != null)
						{
							MeshRenderer nameMesh = nameTrans.GetComponent<MeshRenderer>();
							nameMesh.material.shader = maskShader;

							// Each "-" in the character name becomes a line break, so a name like
							// "A-B" is shown on two lines.
							UtilityLib.ChangeText(nameTrans, charList[m_saleList[i].charIndex].CharacterName.Replace("-", "\n"));
						}
						Transform costTrans = objList[i].FindChild("cost");
						if(costTrans != null)
						{
							MeshRenderer costMesh = costTrans.GetComponent<MeshRenderer>();
							costMesh.material.shader = maskShader;

							UtilityLib.ChangeText(costTrans, m_saleList[i].amount.ToString());
						}
						Transform iconTrans = objList[i].FindChild("icon");
						if(iconTrans != null)
						{
							SVGImporter.SVGRenderer iconRender = iconTrans.GetComponent<SVGImporter.SVGRenderer>();
							if(m_saleList[i].isCoins)
							{
								iconRender.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.IconCoin);
							}
							else
							{
								iconRender.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.IconGem);
							}
						}
						Transform charFaceTrans = objList[i].FindChild("head");
						if(charFaceTrans != null)
						{
							SVGImporter.SVGRenderer charFaceRender = charFaceTrans.GetComponent<SVGImporter.SVGRenderer>();
							charFaceRender.vectorGraphics = charList[m_saleList[i].charIndex].GetCharacterFaceSVG();
						}
						Transform itemFrame = objList[i].FindChild("item");
						Transform itemSprite = objList[i].FindChild("item2");
						if(itemFrame != null)
						{
							// Item indices 17 to 19 show a sprite on "item2" and hide the SVG
							// "item". All other indices use the SVG, scaled by the shop's scale
							// table at the item index plus 5, halved. For example, item 3 uses
							// m_itemScales[8] * 0.5 on every axis.
							if(!(m_saleList[i].itemIndex >= 17 && m_saleList[i].itemIndex <= 19))
							{
								SVGImporter.SVGRenderer itemSVG = itemFrame.GetComponent<SVGImporter.SVGRenderer>();
								itemSVG.vectorGraphics = itemList[m_saleList[i].itemIndex].GetSVG;
								itemFrame.localScale = ShopScene.m_itemScales[m_saleList[i].itemIndex + 5] * 0.5f * Vector3.one;

								itemSprite.gameObject.SetActive(false);
								itemFrame.gameObject.SetActive(true);
							}
							else
							{
								itemFrame.gameObject.SetActive(false);
								itemSprite.gameObject.SetActive(true);

								SpriteRenderer render = itemSprite.GetComponent<SpriteRenderer>();
								render.sprite = itemList[m_saleList[i].itemIndex].GetSprite;
							}
						}
					}
					else
					{
						// The clone is moved under the template's parent and given the template's
						// local scale. Setting parent keeps the world scale, so the local scale is
						// copied to make it match the template.
						objList[i] = (GameObject.Instantiate(objList[0].gameObject) as GameObject).transform;
						objList[i].parent = objList[0].parent;
						objList[i].localScale = objList[0].localScale;

						Transform nameTrans = objList[i].FindChild("name");
						if(nameTrans != null)
						{
							MeshRenderer nameMesh = nameTrans.GetComponent<MeshRenderer>();
							nameMesh.material.shader = maskShader;

							UtilityLib.ChangeText(nameTrans, charList[m_saleList[i].charIndex].CharacterName.Replace("-", "\n"));
						}
						Transform costTrans = objList[i].FindChild("cost");
						if(costTrans != null)
						{
							MeshRenderer costMesh = costTrans.GetComponent<MeshRenderer>();
							costMesh.material.shader = maskShader;

							UtilityLib.ChangeText(costTrans, m_saleList[i].amount.ToString());
						}
						Transform iconTrans = objList[i].FindChild("icon");
						if(iconTrans != null)
						{
							SVGImporter.SVGRenderer iconRender = iconTrans.GetComponent<SVGImporter.SVGRenderer>();
							if(m_saleList[i].isCoins)
							{
								iconRender.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.IconCoin);
							}
							else
							{
								iconRender.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.IconGem);
							}
						}
						Transform charFaceTrans = objList[i].FindChild("head");
						if(charFaceTrans != null)
						{
							SVGImporter.SVGRenderer charFaceRender = charFaceTrans.GetComponent<SVGImporter.SVGRenderer>();
							charFaceRender.vectorGraphics = charList[m_saleList[i].charIndex].GetCharacterFaceSVG();
						}
						Transform itemFrame = objList[i].FindChild("item");
						Transform itemSprite = objList[i].FindChild("item2");
						if(itemFrame != null)
						{
							if(!(m_saleList[i].itemIndex >= 17 && m_saleList[i].itemIndex <= 19))
							{
								SVGImporter.SVGRenderer itemSVG = itemFrame.GetComponent<SVGImporter.SVGRenderer>();
								itemSVG.vectorGraphics = itemList[m_saleList[i].itemIndex].GetSVG;
								itemFrame.localScale = ShopScene.m_itemScales[m_saleList[i].itemIndex + 5] * 0.5f * Vector3.one;

								itemSprite.gameObject.SetActive(false);
								itemFrame.gameObject.SetActive(true);
							}
							else
							{
								itemFrame.gameObject.SetActive(false);
								itemSprite.gameObject.SetActive(true);

								SpriteRenderer render = itemSprite.GetComponent<SpriteRenderer>();
								render.sprite = itemList[m_saleList[i].itemIndex].GetSprite;
							}
						}

						// Odd rows (1, 3, 5, ...) swap their background to SalesPanelFrame; even
						// rows keep the template's background, so the rows alternate.
						if(i % 2 == 1)
						{
							SVGImporter.SVGRenderer render = objList[i].FindChild("bg").GetComponent<SVGImporter.SVGRenderer>();
							render.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.SalesPanelFrame);
						}
					}
				}

				// The scroller moves the panels top to bottom. The scroll button gets the scroller
				// transform, 0 and -412.2 times the aspect scale's y, and the scroller it drives.
				m_scroller = new PRIRORA.UI.UIScroller(scrollRoot, objList, PRIRORA.UI.UIScroller.ScrollTypes.TOP_TO_BOTTOM);
				m_scrollButton = new PRIRORA.UI.UIScrollerButton(scroller, 0.0f, -412.2f * Main.Instance.AspectScale.y, m_scroller);

				m_listCount = objList.Length;
			}
			else
			{
				scrollRoot.gameObject.SetActive(false);
				scroller.gameObject.SetActive(false);
			}
		}

		Transform backBut = m_rootObj.transform.FindChild("UPPER_LEFT/back button");
		if(backBut != null)
		{
			var butScript = UILib.AddDefaultButton(backBut, _OnBackButtonPress);
			butScript.SetAnimation(PRIRORA.UI.UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BackButtonPress)); 
		}

		Transform buyBut = m_rootObj.transform.FindChild("MIDDLE_CENTER/buy button");
		if(buyBut != null)
		{
			// The long red button collects every listed sale. Its label moves to y -0.48 and hides
			// on hover over, and returns to y 8 and shows on hover off.
			var butScript = UILib.AddDefaultButton(buyBut, _OnCollectButtonPress);
			butScript.SetAnimation(PRIRORA.UI.UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.RedLongButtonPress)); 

			Transform textTrans = buyBut.FindChild("text");
			var textMesh = textTrans.GetComponent<MeshRenderer>();

			butScript.HoverOffDeleg = () =>
			{
				textTrans.localPosition = new Vector3(0f, 8f, 0f);
				textMesh.enabled = true;
			};
			butScript.HoverOverDeleg = () =>
			{
				textTrans.localPosition = new Vector3(0f, -0.48f, 0f);
				textMesh.enabled = false;
			};
		}

		Transform coinText = m_rootObj.transform.FindChild("LOWER_LEFT/coin/text");
		if(coinText != null)
		{
			m_coinTextMesh = coinText.GetComponent<TextMesh>();

			// Sparkles are added to the "sparkle root" sitting next to the counter text under the
			// same coin parent; the gem counter below does the same.
			AnimationLib.AddSparkleAnimations(coinText.parent.FindChild("sparkle root").gameObject, 1f, 3f);
		}

		Transform gemText = m_rootObj.transform.FindChild("LOWER_LEFT/gem/text");
		if(gemText != null)
		{
			m_gemTextMesh = gemText.GetComponent<TextMesh>();

			AnimationLib.AddSparkleAnimations(gemText.parent.FindChild("sparkle root").gameObject, 1f, 3f);
		}

		// First call: writes the stored totals straight into the counters instead of animating.
		_UpdateCounts(true);
	}

	/// <summary>
	/// Reports the scene as not ready while the root prefab is missing; each call that returns true
	/// starts a black fade-out transition.
	/// </summary>
	protected override bool _HasInitializeScene()
	{
		if (UtilityLib.CheckIfOneIsNull(new object[] { m_rootObj }))
		{
			return false;
		}
		else
		{
			TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);
			return true;
		}
	}

	////////////////////////////////////////////////////////////////////////
	
	protected override void _UpdateScene(float dt)
	{
		// With fewer than six panels the scroll button is hidden every frame and neither the
		// scroller nor the button is updated, so a list of five sales stays still.
		if(m_listCount < 6)
		{
			if(m_scrollButton != null)
			{
				m_scrollButton.transform.gameObject.SetActive(false);
			}			
			return;
		}

		if(m_scroller != null)
		{
			m_scroller.Update(dt);
		}
		
		if(m_scrollButton != null)
		{
			m_scrollButton.Update(dt);
		}
	}

	////////////////////////////////////////////////////////////////////////

	public override void OnDeviceBackButtonPress()
	{
		// The device back button behaves the same as the on-screen back button.
		_OnBackButtonPress();
	}
	private void _OnBackButtonPress()
	{
		// Input is turned off first, and the scene exits only in the callback after the fade-in
		// finishes.
		UIManager.IsActive = false;
		TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN,
			delegate() {
				if (SceneManager.Instance != null) { SceneManager.Instance.ExitCurrentScene(); }
			}
		);
	}

	////////////////////////////////////////////////////////////////////////

	private void _UpdateCounts(bool isFirst = false)
	{
		if(m_coinTextMesh != null)
		{
			// The stored total is cast through SecureInt to int and clamped to 0..MAX_COINS. If
			// the counter text parses and this is not the first call, the counter animates from
			// the shown number to that total: text "120" with 170 stored animates from 120 to 170.
			// Otherwise the total is written directly. Gems below follow the same steps with
			// MAX_GEMS.
			int d = -1;
			if(int.TryParse(m_coinTextMesh.text, out d) && !isFirst)
			{
                AnimationLib.CountAnimation(m_coinTextMesh, d, Mathf.Clamp((int)(PRIRORA.Security.SecureInt)DataManager.Instance.Get(DataManager.DataID.Coins), 0, GameParam.MAX_COINS));
			}
			else
			{
                m_coinTextMesh.text = Mathf.Clamp((int)(PRIRORA.Security.SecureInt)DataManager.Instance.Get(DataManager.DataID.Coins), 0, GameParam.MAX_COINS).ToString();
			}
		}

        if(m_gemTextMesh != null) 
        {
            int d = -1;
            if(int.TryParse(m_gemTextMesh.text, out d) && !isFirst) 
            {
                AnimationLib.CountAnimation(m_gemTextMesh, d, Mathf.Clamp((int)(PRIRORA.Security.SecureInt)DataManager.Instance.Get(DataManager.DataID.Gems), 0, GameParam.MAX_GEMS));
            }
            else 
            {
                m_gemTextMesh.text = Mathf.Clamp((int)(PRIRORA.Security.SecureInt)DataManager.Instance.Get(DataManager.DataID.Gems), 0, GameParam.MAX_GEMS).ToString();
            }
        }
	}

	private void _OnCollectButtonPress()
	{
		// Sales are collected before _UpdateCounts runs, so the counters read the stored totals
		// after CollectSales has finished.
		if (GameManager.Instance != null) { GameManager.Instance.GetCafe.CollectSales(); }

		if(m_scroller != null)
		{
			// Hides the scrolling list once its sales have been collected.
			m_scroller.transform.gameObject.SetActive(false);
		}

		if(m_scrollButton != null)
		{
			m_scrollButton.transform.gameObject.SetActive(false);
		}

		SoundManager.Instance.PlaySFX(SoundManager.SfxID.Buy);

		_UpdateCounts();
	}
}
