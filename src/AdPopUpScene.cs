/*
 * Builds a pop-up that offers a rewarded video ad for bonus currency: gems until
 * GameParam.HasWatchedVideo is set, coins after that. _InitializeScene loads the root prefab and
 * fills the prize icon, titles and prompt for the chosen currency. It also wires the cancel, watch
 * and OK buttons and hides the win panel. Watch starts the rewarded video, and the public
 * OnFocusScene swaps the ask panel for the win panel. OK pays the same prize that was shown,
 * updates the shared GameParam flags and fades out of the scene, while cancel resets the ad status
 * and exits with no prize.
 */
using UnityEngine;

public class AdPopUpScene : Scene
{
	// Enums
	public enum CurrencyType
	{
		Coin = 0,
		Gem,

		Size
	}

	// Variables

	private GameObject m_rootObj = null;

	private Transform m_askPart = null;
	private Transform m_winPart = null;

	/// <summary>
	/// Chosen once in _InitializeScene and read again by _OnOKButtonPress, so the icon, text and
	/// ribbon always match the currency that is granted.
	/// </summary>
	private CurrencyType m_prizeType;

	private TouchScreenKeyboard m_keyBoard = null;

	// Variables - Instance

	private static AdPopUpScene m_instance = null;
	/// <summary>
	/// Set in _InitializeScene, so it stays null until a pop-up has been initialized and then
	/// points at the most recently initialized one.
	/// </summary>
	public static AdPopUpScene Instance
	{
		get { return m_instance; }
	}

	// Methods
	/////////////////////////////////////////////////////////////////////////////////

	protected override void _InitializeScene(params object[] param)
	{
		m_instance = this;

		m_rootObj = ResourceLoader.GetResource(PrefabID.AdPopUpRoot);
		// The prize type is picked before the prefab null check, so it is set even when the prefab
		// is missing. Example: on a first run HasWatchedVideo is false, so the offer is Gem; after
		// an OK press sets the flag, the next pop-up offers Coin.
		if(GameParam.HasWatchedVideo) m_prizeType = CurrencyType.Coin;
		else m_prizeType = CurrencyType.Gem;

		// Null Check
		if (m_rootObj == null) { return; }

		UILib.AutoPositionOnScreen(m_rootObj.transform);

		// Slot 0 is the "text" title mesh and slot 1 its nested "text" child; the title string is
		// written only when both were found.
		TextMesh[] textList = new TextMesh[2];

		Transform popupRoot = m_rootObj.transform.FindChild("MIDDLE_CENTER/Popup");
		if(popupRoot != null)
		{
			UILib.AutoPositionOnScreen(popupRoot);

			Transform bg = popupRoot.FindChild("bg");
			// Stretches the background to screen width by height so it covers the whole screen
			// behind the pop-up.
			if(bg != null) UtilityLib.SetLossyScale(bg, new Vector3(Screen.width, Screen.height, 1f));

			Transform frame = popupRoot.FindChild("frame");
			if(frame != null)
			{
				Transform prize = frame.FindChild("prize");
				if(prize != null)
				{
					var prizeRender = prize.GetComponent<SVGImporter.SVGRenderer>();
					if(prizeRender != null)
					{
						if(m_prizeType == CurrencyType.Coin) prizeRender.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.IconCoin);
						else prizeRender.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.IconGem);
					}
				}

				Transform text = frame.FindChild("text");
				if(text != null)
				{
					textList[0] = text.GetComponent<TextMesh>();

					Transform innerText = text.FindChild("text");
					if(innerText != null)
					{
						textList[1] = innerText.GetComponent<TextMesh>();
					}

					if(textList[0] != null && textList[1] != null)
					{
						if(m_prizeType == CurrencyType.Gem)
						{
							textList[0].text = "Bonus Gem Chance!";
							textList[1].text = "Bonus Gem Chance!";
						}
						else
						{
							textList[0].text = "Bonus Coin Chance!";
							textList[1].text = "Bonus Coin Chance!";
						}
					}
				}

				m_askPart = frame.FindChild("askPart");
				if(m_askPart != null)
				{
					Transform promptTextTrans = m_askPart.FindChild("prompt");
					if(promptTextTrans != null)
					{
						TextMesh promptText = promptTextTrans.GetComponent<TextMesh>();
						if(promptText != null)
						{
							if(m_prizeType == CurrencyType.Gem)
							{
								promptText.text = " Watch video ad for gems?";
							} 
							else
							{
								promptText.text = " Watch video ad for coins?";
							}
						}
					}

					Transform cancelBut = m_askPart.FindChild("cancel button");
					if(cancelBut != null)
					{
						var butScript = UILib.AddDefaultButton(cancelBut, _OnRefuseButtonPress);
						butScript.SetAnimation(PRIRORA.UI.UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.RedButtonPress)); 

						Transform textTrans = cancelBut.FindChild("text");
						var textMesh = textTrans.GetComponent<MeshRenderer>();
						
						// Hovering over the button drops its label to y -3.48 and hides it;
						// hovering off restores it to y 5 and shows it. The watch and OK buttons
						// below use the same offsets.
						butScript.HoverOffDeleg = () =>
						{
							textTrans.localPosition = new Vector3(0f, 5f, 0f);
							textMesh.enabled = true;
						};
						butScript.HoverOverDeleg = () =>
						{
							textTrans.localPosition = new Vector3(0f, -3.48f, 0f);
							textMesh.enabled = false;
						};
					}

					Transform watchBut = m_askPart.FindChild("watchButton");
					if(watchBut != null)
					{
						var butScript = UILib.AddDefaultButton(watchBut, _OnWatchButtonPress);
						butScript.SetAnimation(PRIRORA.UI.UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BlueButtonPress)); 

						Transform textTrans = watchBut.FindChild("text");
						var textMesh = textTrans.GetComponent<MeshRenderer>();
						
						butScript.HoverOffDeleg = () =>
						{
							textTrans.localPosition = new Vector3(0f, 5f, 0f);
							textMesh.enabled = true;
						};
						butScript.HoverOverDeleg = () =>
						{
							textTrans.localPosition = new Vector3(0f, -3.48f, 0f);
							textMesh.enabled = false;
						};
					}
				}

				m_winPart = frame.FindChild("winPart");
				if(m_winPart != null)
				{
					// The win panel stays hidden until _OnFocusScene shows it.
					m_winPart.gameObject.SetActive(false);
					Transform okBut = m_winPart.FindChild("okButton");
					if(okBut != null)
					{
						var butScript = UILib.AddDefaultButton(okBut, _OnOKButtonPress);
						butScript.SetAnimation(PRIRORA.UI.UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BlueButtonPress)); 
						
						Transform textTrans = okBut.FindChild("text");
						var textMesh = textTrans.GetComponent<MeshRenderer>();
						
						butScript.HoverOffDeleg = () =>
						{
							textTrans.localPosition = new Vector3(0f, 5f, 0f);
							textMesh.enabled = true;
						};
						butScript.HoverOverDeleg = () =>
						{
							textTrans.localPosition = new Vector3(0f, -3.48f, 0f);
							textMesh.enabled = false;
						};
					}

					Transform numberTrans = m_winPart.FindChild("ribbon/number");
					if(numberTrans != null)
					{
						TextMesh numberText = numberTrans.GetComponent<TextMesh>();
						if(numberText != null)
						{
							// Coin shows "100!" and Gem shows "5!", matching the AddCoins(100) and
							// AddGems(5) calls in _OnOKButtonPress.
							if(m_prizeType == CurrencyType.Coin)
							{
								// These ribbon values show the prize that _OnOKButtonPress grants.
								numberText.text = "100!";
							}
							else
							{
								numberText.text = "5!";
							}
						}
					}

					Transform prizeIconTrans = m_winPart.FindChild("ribbon/prizeIcon");
					if(prizeIconTrans != null)
					{
						SVGImporter.SVGRenderer iconRender = prizeIconTrans.GetComponent<SVGImporter.SVGRenderer>();
						if(iconRender != null)
						{
							if(m_prizeType == CurrencyType.Coin)
							{
								iconRender.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.IconCoin);
							}
							else
							{
								iconRender.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.IconGem);
							}
						}
					}
				}
			}
		}
	}

	protected override bool _HasInitializeScene()
	{
		// Reports the scene as not ready while the root prefab is missing; each call that returns
		// true starts a black fade-out transition.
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

	}

	////////////////////////////////////////////////////////////////////////

	private void _OnFocusScene()
	{
		// Hides the ask panel and shows the win panel, so only the OK button is reachable after
		// this.
		m_askPart.gameObject.SetActive(false);
		m_winPart.gameObject.SetActive(true);
	}

	////////////////////////////////////////////////////////////////////////

	private void _OnExitScene()
	{
		// Input is turned off before the fade-in starts, and the scene exits only in the
		// transition callback, once the fade has finished.
		UIManager.IsActive = false;
		TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN,
			delegate() {
				if (SceneManager.Instance != null) { SceneManager.Instance.ExitCurrentScene(); }
			}
		);
	}

	////////////////////////////////////////////////////////////////////////

	public void OnFocusScene()
	{
		// Public entry point that lets outside code switch the pop-up to its win state.
		_OnFocusScene();
	}

	////////////////////////////////////////////////////////////////////////

	private void _OnRefuseButtonPress()
	{
		// Refusing grants nothing and leaves HasWatchedVideo untouched, so the next pop-up makes
		// the same offer.
		PRIRORA.Ads.AdManager.Instance.ResetVideoAdStatus();
		_OnExitScene();
	}

	////////////////////////////////////////////////////////////////////////

	private void _OnWatchButtonPress()
	{
		// Cleared before the video plays; _OnOKButtonPress sets it back to true after paying the
		// prize.
		GameParam.WillReset = false;

		PRIRORA.Ads.AdManager.Instance.PlayRewardedVideo();
	}

	////////////////////////////////////////////////////////////////////////

	private void _OnOKButtonPress()
	{
		PRIRORA.Ads.AdManager.Instance.ResetVideoAdStatus();

		if(m_prizeType == CurrencyType.Coin)
		{
			GameManager.Instance.GetCafe.AddCoins(100);
		}
		else
		{
			// The same amount as the ribbon shows.
			GameManager.Instance.GetCafe.AddGems(5);
		}

		// Makes every later pop-up offer coins instead of gems.
		GameParam.HasWatchedVideo = true;
		GameParam.WillReset = true;

		_OnExitScene();
	}
}
