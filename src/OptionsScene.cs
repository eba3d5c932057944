/*
 * Builds and runs the options screen: it loads the OptionsRoot prefab under the scene root, wires
 * buttons found by child path, and keeps two toggle knobs in step with SoundManager.
 * _InitializeScene calls _InitializeObjects, which reads the current music and effects flags into
 * m_toggleMUS and m_toggleSFX and places each knob to match. The press handlers then flip those
 * flags, animate the knob and push the new value to SoundManager. The Facebook button starts a
 * login or logout through FacebookManager, and _FBCallback, registered during setup, updates the
 * button label and shows a result dialog. Leaving the screen fades to black before asking
 * SceneManager to exit.
 */
using UnityEngine;
using PRIRORA.Resource;

public class OptionsScene : Scene
{
    private GameObject m_rootObj;
    private Transform m_sfxCircle;
    private Transform m_musCircle;
    /// <summary>
    /// Music starts on and effects off, but both are overwritten from SoundManager during setup
    /// when an instance exists.
    /// </summary>
    private bool m_toggleMUS = true;
    private bool m_toggleSFX;
    /// <summary>
    /// Index 0 holds the effects knob renderer and index 1 the music knob renderer; setup and both
    /// toggle handlers depend on this order.
    /// </summary>
    private SVGImporter.SVGRenderer[] m_circleRenderers;
    /// <summary>
    /// Setup takes the "on" graphic from whatever the effects knob shows in the prefab, and the
    /// "off" graphic from whatever the music knob shows, before either renderer is overwritten.
    /// </summary>
    private SVGImporter.SVGAsset m_circleOn;
    private SVGImporter.SVGAsset m_circleOff;
    /// <summary>
    /// Kept as a field because _FBCallback rewrites this label after a login or logout, long after
    /// setup has returned.
    /// </summary>
    private Transform m_fbButtonText;

    protected override void _InitializeScene(params object[] param)
    {
        _InitializeObjects();
    }

    protected override bool _HasInitializeScene()
    {
        // The scene counts as ready once the root prefab exists; until then false is returned and
        // no transition is started.
        if (UtilityLib.CheckIfOneIsNull(new object[] { m_rootObj }))
            return false;

        // The fade-out starts on the same call that first reports the scene as ready.
        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);

        return true;
    }

    protected override void _UnpauseScene()
    {
        
    }

    protected override void _PauseScene()
    {
        
    }

    private bool _HasUIInitialized()
    {
        if (m_rootObj == null)
            return false;

        return true;
    }

    private void _InitializeObjects()
    {
        GoogleAnalyticsV3.instance.LogScreen("Options Screen");

        // If the prefab can't be loaded, setup stops here and every other field stays null.
        m_rootObj = ResourceLoader.GetResource(PrefabID.OptionsRoot, true);
        if (m_rootObj == null)
            return;
        // Parenting under Root puts the options UI inside this scene's hierarchy before it is
        // positioned.
        m_rootObj.transform.parent = Root.transform;
        UILib.AutoPositionOnScreen(m_rootObj.transform);

        Transform bgTrans = m_rootObj.transform.FindChild("bg");
        // The background's world size is set to the screen's pixel size, so on a 1080 by 1920
        // screen it becomes 1080 by 1920 units.
        UtilityLib.SetLossyScale(bgTrans, new Vector3(Screen.width, Screen.height, 1));

        Transform backButtonTrans = m_rootObj.transform.FindChild("UPPER_LEFT/back button");
        if (backButtonTrans != null)
        {
            PRIRORA.UI.UIButton backButton = UILib.AddDefaultButton(backButtonTrans, _OnExitScene);
            // Only the pressed state gets a sprite; the null argument leaves the other sprite slot
            // unset.
            backButton.SetAnimation(PRIRORA.UI.UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BackButtonPress));
        }

        Transform settingsTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER");
        if (settingsTrans != null)
        {
            // Both knob renderers are looked up before any graphic is assigned, so each one's
            // prefab graphic can be captured as the on or off asset first.
            m_circleRenderers = new SVGImporter.SVGRenderer[2];
            //SFX THINGS
            m_sfxCircle = settingsTrans.FindChild("soundBar/sliderCircle");
            if (m_sfxCircle != null)
            {
                m_circleRenderers[0] = m_sfxCircle.GetComponent<SVGImporter.SVGRenderer>();
                if (m_circleRenderers[0] != null)
                    m_circleOn = m_circleRenderers[0].vectorGraphics;
            }

            Transform sfxButtonTrans = settingsTrans.FindChild("soundBar/sliderFrame");
            if (sfxButtonTrans != null)
            {
                PRIRORA.UI.UIButton sfxButton = UILib.AddDefaultButton(sfxButtonTrans, _OnSoundButtonPress);
                // The slider frame, not the knob, receives presses, and it shows no hover
                // animation.
                sfxButton.SetAnimation(PRIRORA.UI.UIButton.HoverAnimTypes.NONE);
            }

            m_musCircle = settingsTrans.FindChild("musicBar/sliderCircle");
            if (m_musCircle != null)
            {
                m_circleRenderers[1] = m_musCircle.GetComponent<SVGImporter.SVGRenderer>();
                if (m_circleRenderers[1] != null)
                    m_circleOff = m_circleRenderers[1].vectorGraphics;
            }

            Transform musButtonTrans = settingsTrans.FindChild("musicBar/sliderFrame");
            if (musButtonTrans != null)
            {
                PRIRORA.UI.UIButton musButton = UILib.AddDefaultButton(musButtonTrans, _OnMusicButtonPress);
                musButton.SetAnimation(PRIRORA.UI.UIButton.HoverAnimTypes.NONE);
            }
            // Each knob is placed instantly here to match the stored setting, while the press
            // handlers animate the same move.
            Vector3 localPos = m_musCircle.localPosition;
            if (SoundManager.Instance != null)
            {
                m_toggleMUS = SoundManager.Instance.IsBGMOn;
                m_toggleSFX = SoundManager.Instance.IsSFXOn;
            }
            // On puts the knob at local x 46 and off at x 75; the press handlers use the same two
            // numbers, so a knob ends in the same spot whichever way it got there.
            if (m_toggleMUS)
            {
                m_circleRenderers[1].vectorGraphics = m_circleOn;
                localPos.x = 46f;
            }
            else
            {
                m_circleRenderers[1].vectorGraphics = m_circleOff;
                localPos.x = 75f;
            }
            m_musCircle.localPosition = localPos;

            localPos = m_sfxCircle.localPosition;
            if (m_toggleSFX)
            {
                m_circleRenderers[0].vectorGraphics = m_circleOn;
                localPos.x = 46f;
            }
            else
            {
                m_circleRenderers[0].vectorGraphics = m_circleOff;
                localPos.x = 75f;
            }
            m_sfxCircle.localPosition = localPos;

            Transform eulaButton = settingsTrans.FindChild("eulaButton");
            if (eulaButton != null)
            {
                PRIRORA.UI.UIButton defaultButton = UILib.AddExternalLinkButton(eulaButton, _OnEULAButtonPress);
                defaultButton.SetAnimation(PRIRORA.UI.UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.RedLongButtonPress));

                Transform text = eulaButton.FindChild("text");
                MeshRenderer textMesh = text.GetComponent<MeshRenderer>();

                // While pressed, the label drops from y 5 to y -3.48, a move of 8.48 units, and
                // its mesh is hidden; releasing restores both. The credits and privacy buttons
                // repeat this pattern.
                defaultButton.HoverOffDeleg = () =>
                {
                    text.localPosition = new Vector3(0, 5f, 0);
                    textMesh.enabled = true;
                };
                defaultButton.HoverOverDeleg = () =>
                {
                    text.localPosition = new Vector3(0, -3.48f, 0);
                    textMesh.enabled = false;
                };
            }

            Transform creditsButton = settingsTrans.FindChild("creditsButton");
            if (creditsButton != null)
            {
                PRIRORA.UI.UIButton defaultButton = UILib.AddDefaultButton(creditsButton, _OnCreditsButtonPress);
                defaultButton.SetAnimation(PRIRORA.UI.UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.RedLongButtonPress));

                Transform text = creditsButton.FindChild("text");
                MeshRenderer textMesh = text.GetComponent<MeshRenderer>();

                defaultButton.HoverOffDeleg = () =>
                {
                    text.localPosition = new Vector3(0, 5, 0);
                    textMesh.enabled = true;
                };
                defaultButton.HoverOverDeleg = () =>
                {
                    text.localPosition = new Vector3(0, -3.48f, 0);
                    textMesh.enabled = false;
                };
            }

            Transform privacyButton = settingsTrans.FindChild("privacyButton");
            if (privacyButton != null)
            {
                PRIRORA.UI.UIButton defaultButton = UILib.AddExternalLinkButton(privacyButton, _OnPrivacyButtonPress);
                defaultButton.SetAnimation(PRIRORA.UI.UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.RedLongButtonPress));

                Transform text = privacyButton.FindChild("text");
                MeshRenderer textMesh = text.GetComponent<MeshRenderer>();

                defaultButton.HoverOffDeleg = () =>
                {
                    text.localPosition = new Vector3(0, 5, 0);
                    textMesh.enabled = true;
                };
                defaultButton.HoverOverDeleg = () =>
                {
                    text.localPosition = new Vector3(0, -3.48f, 0);
                    textMesh.enabled = false;
                };
            }

            Transform csPromoButton = settingsTrans.FindChild("promo_crossswords");
            if(csPromoButton != null)
            {
                // This button keeps the animation that AddExternalLinkButton sets up, with no
                // hover delegates of its own.
                PRIRORA.UI.UIButton defaultButton = UILib.AddExternalLinkButton(csPromoButton, _OnCSButtonPress);
            }

            Transform moreButton = settingsTrans.FindChild("moreButton");
            if (moreButton != null)
            {
                PRIRORA.UI.UIButton defaultButton = UILib.AddExternalLinkButton(moreButton, _OnMoreButtonPress);
                defaultButton.SetAnimation(PRIRORA.UI.UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BlueLongButtonPress));

                Transform text = moreButton.FindChild("text");
                Transform icon = moreButton.FindChild("icon");
                MeshRenderer textMesh = text.GetComponent<MeshRenderer>();

                // Besides the label, the icon also drops, from y 11.96 to y 3.48, and returns on
                // release.
                defaultButton.HoverOffDeleg = () =>
                {
                    text.localPosition = new Vector3(21.83f, 5, 0);
                    textMesh.enabled = true;
                    icon.localPosition = new Vector3(-106.9f, 11.96f, 0);
                };
                defaultButton.HoverOverDeleg = () =>
                {
                    text.localPosition = new Vector3(21.83f, -3.48f, 0);
                    textMesh.enabled = false;
                    icon.localPosition = new Vector3(-106.9f, 3.48f, 0);
                };
            }

            Transform fbButtonTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/fb button");
            if(fbButtonTrans != null)
            {
                PRIRORA.UI.UIButton facebookButton = UILib.AddDefaultButton(fbButtonTrans, _OnFBbuttonPress);
                facebookButton.SetAnimation(PRIRORA.UI.UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.FBLongButtonPress));

                m_fbButtonText = fbButtonTrans.FindChild("text");

                Debug.Log(m_fbButtonText == null);

                if(FacebookManager.Instance != null)
                {
                    // The label changes to Logout only when the user is both logged in and the SDK
                    // is initialized; otherwise the prefab's own label is kept.
                    if(FB.IsLoggedIn && FB.IsInitialized)
                    {
                        UtilityLib.ChangeText(m_fbButtonText, "Logout");
                        // The text transform and its first child always receive the same string,
                        // here and in _FBCallback.
                        UtilityLib.ChangeText(m_fbButtonText.GetChild(0), "Logout");
                    }

                    // Registering here is what routes login and logout results to _FBCallback.
                    FacebookManager.Instance.SetFBDelegate(_FBCallback);
                }

                MeshRenderer textMesh = m_fbButtonText.GetComponent<MeshRenderer>();

                // The Facebook label uses its own offsets, dropping from y 7.6 to y -0.88 while
                // pressed.
                facebookButton.HoverOffDeleg = () =>
                {
                    m_fbButtonText.localPosition = new Vector3(27.3f, 7.6f, 0);
                    textMesh.enabled = true;
                };
                facebookButton.HoverOverDeleg = () =>
                {
                    m_fbButtonText.localPosition = new Vector3(27.3f, -0.88f, 0);
                    textMesh.enabled = false;
                };
            }
        }

    }

    /// <summary>
    /// The EULA, privacy, promo and more buttons each open a fixed external address through
    /// Application.OpenURL.
    /// </summary>
    private void _OnEULAButtonPress()
    {
        Application.OpenURL("http://studio.example/legal/eula.php");
    }

    private void _OnPrivacyButtonPress()
    {
        Application.OpenURL("http://studio.example/legal/mobile_privacy_policy.php");
    }

    private void _OnCSButtonPress()
    {
        Application.OpenURL("market://details?id=com.example.promo/");
    }

    private void _OnCreditsButtonPress()
    { }

    private void _OnMoreButtonPress()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    /// <summary>
    /// Flips the effects flag, then animates the knob toward its new spot over 0.1; for example,
    /// pressing while off sets the flag true, swaps in the on graphic and slides the knob to x 46.
    /// If the knob is missing, only the audio setting changes.
    /// </summary>
    private void _OnSoundButtonPress()
    {
        m_toggleSFX = !m_toggleSFX;
        if (m_sfxCircle != null)
        {
            Vector3 localPos = m_sfxCircle.localPosition;
            if (m_toggleSFX)
            {
                localPos.x = 46f;
                m_circleRenderers[0].vectorGraphics = m_circleOn;
            }
            else
            {
                localPos.x = 75f;
                m_circleRenderers[0].vectorGraphics = m_circleOff;
            }

            AnimationLib.LerpLocalPosGameObject(m_sfxCircle.gameObject, localPos, 0.1f);
        }

        // SoundManager receives the new state, so the knob and the audio setting change together.
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.ToggleSFX(m_toggleSFX);
        }
    }

    /// <summary>
    /// Mirrors the effects handler for music, using renderer index 1 and ToggleBGM.
    /// </summary>
    private void _OnMusicButtonPress()
    {
        m_toggleMUS = !m_toggleMUS;
        if (m_musCircle != null)
        {
            Vector3 localPos = m_musCircle.localPosition;
            if (m_toggleMUS)
            {
                localPos.x = 46f;
                m_circleRenderers[1].vectorGraphics = m_circleOn;
            }
            else
            {
                localPos.x = 75f;
                m_circleRenderers[1].vectorGraphics = m_circleOff;
            }

            AnimationLib.LerpLocalPosGameObject(m_musCircle.gameObject, localPos, 0.1f);
        }

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.ToggleBGM(m_toggleMUS);
        }
    }

    /// <summary>
    /// The device back button takes the same exit path as the on-screen back button.
    /// </summary>
    public override void OnDeviceBackButtonPress()
    {
        _OnExitScene();
    }

    void _OnExitScene()
    {
        // Input is switched off during the fade, and the scene only exits once the BLACK_FADE_IN
        // transition calls back.
        UIManager.IsActive = false;

        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, () =>
        {
            if (SceneManager.Instance != null)
            {
                SceneManager.Instance.ExitCurrentScene();
            }
        });
    }

	/// <summary>
	/// Logs in only when the user is logged out and the SDK is initialized; every other case,
	/// including an uninitialized SDK, calls logout. A loading screen is created either way, and
	/// _FBCallback sets UIManager.IsActive back to true when a result arrives.
	/// </summary>
	private void _OnFBbuttonPress()
	{
		if(FacebookManager.Instance != null)
		{
			if(!FB.IsLoggedIn && FB.IsInitialized)
			{
				// The requested permissions are passed as one comma-separated string.
				FacebookManager.Instance.CallFBLogin("publish_actions, user_friends, email, public_profile", false);
			}
			else
			{
				FacebookManager.Instance.CallFBLogout ();
			}
			
			TransitionAnimationManager.CreateLoadingScreen();
		}
	}

	/// <summary>
	/// Runs for every Facebook result, turning UI input back on first, whatever the outcome.
	/// </summary>
	void _FBCallback(FBCallbackType type, FBCallbackState state, string message)
    {
		UIManager.IsActive = true;

        if (state != FBCallbackState.SUCCESS)
        {
			// Any failure text from the SDK is discarded and a generic connection message is shown
			// instead.
			message = "Please check your internet connection and try again.";

            if(SceneManager.Instance != null)
            {
                SceneManager.Instance.SetCurrentSceneChild<GenericScene>(new object[] { GenericScene.SetupType.GENERIC_ONE, "Error", message});
            }

            Debug.Log(message);

            return;
        }
		
		
		// On success, login sets the label to Logout and logout sets it to Login, each followed by
		// a dialog; other result types are ignored.
		switch(type)
		{
			case FBCallbackType.LOGIN: 
				UtilityLib.ChangeText(m_fbButtonText, "Logout"); 
				UtilityLib.ChangeText(m_fbButtonText.GetChild(0), "Logout"); 
                if(SceneManager.Instance != null)
                {
			        SceneManager.Instance.SetCurrentSceneChild<GenericScene>(new object[] { GenericScene.SetupType.GENERIC_ONE, "Success", "Login success!"});
                }
				break;
			case FBCallbackType.LOGOUT: 
				UtilityLib.ChangeText(m_fbButtonText, "Login"); 
				UtilityLib.ChangeText(m_fbButtonText.GetChild(0), "Login"); 
                if(SceneManager.Instance != null)
                {
			        SceneManager.Instance.SetCurrentSceneChild<GenericScene>(new object[] { GenericScene.SetupType.GENERIC_ONE, "Success", "Logout success!"});
                }
				break;
            default: break;
		}
    }
}
