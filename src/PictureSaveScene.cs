/*
 * Runs a photo mode in which the player captures either a framed region around one character or
 * the whole screen, then previews the picture in a child popup scene. The popup can save it or
 * share a screenshot to Twitter or Facebook. The outer scene loads the photo prefab, places one
 * button over each occupied character spot and moves between states with the profile, area and
 * cafe buttons. Area captures run through a ScreenshotManager that is advanced each frame.
 * Full-screen captures go through UILib.CreateScreenshot. Both end in _OnCaptureDone, which opens
 * PicturePopupScene with the texture, a small/big flag and the character index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Facebook;
using Facebook.MiniJSON;
using PRIRORA.UI;

public class PictureSaveScene : Scene {

	#region private fields and classes

	/// <summary>
	/// Bounds the area loop, m_areaPosList, the child names "0" to "4" under "area root", and the
	/// indexes into AreaCharacterSpots and CurrentAreaArray.
	/// </summary>
	private const int MAX_SENPAI_AREAS = 5;

	private GameObject m_rootObj;
	/// <summary>
	/// Character index of the last pressed area, passed to the popup as the portrait owner; it
	/// stays at its last value for full-screen captures.
	/// </summary>
	private int m_saveIndex;

	private GameObject m_capRectObj;
	private GameObject m_areaRootObj;
	private Vector3[] m_areaPosList;
	private GameObject m_popupObj;
	/// <summary>
	/// Holds the LOWER_CENTER, UPPER_CENTER and UPPER_LEFT anchors, in that order, which are hidden
	/// while a capture is taken; index 2 is assumed to hold the back button.
	/// </summary>
	private GameObject[] m_disableObjs;

	private ScreenshotManager m_sManager;
	private PhotoState m_currState = PhotoState.NONE;

	/// <summary>
	/// NONE means idle or full-screen capture, CHOOSING_AREA shows the area buttons, and
	/// CHOOSING_SIZE_LOCATION runs the ScreenshotManager; only the last makes the popup treat the
	/// picture as small.
	/// </summary>
	private enum PhotoState {
		CHOOSING_AREA,
		CHOOSING_SIZE_LOCATION,
		NONE
	}

	/// <summary>
	/// Child scene that shows the captured texture and offers save, Twitter and Facebook. It also
	/// registers itself as the callback target of both social managers, so their results come back
	/// here while it is open.
	/// </summary>
	private class PicturePopupScene : Scene {
		private const string DEVICE_PATH = "/sdcard/screen shot/Notice Me Senpai";

		private GameObject m_rootObj;
		private Texture2D m_photoTexture;

		private int m_charIndex = -1;
		private bool m_isSmall = true;

		/// <summary>
		/// Expects exactly four params: root object, small flag, texture and character index. On
		/// any other count it returns before m_rootObj is set, so _HasInitializeScene keeps
		/// reporting false.
		/// </summary>
		protected override void _InitializeScene (params object[] param) {
			// error checking
			if(param == null || param.Length != 4)
				return;

			// get params and populate variables
			m_rootObj = (GameObject) param[0];
			m_isSmall = (bool) param[1];
			m_photoTexture = (Texture2D) param[2];
			m_charIndex = (int) param[3];

			// setup positioning for the scene
			UILib.AutoPositionOnScreen(m_rootObj);

			Transform bgTrans = m_rootObj.transform.FindChild("bg");
			UtilityLib.SetLossyScale(bgTrans, new Vector3(Screen.width, Screen.height, 1.0f));

			// setup photo buttons
			Transform sPhotoTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/small photo");
			Transform bPhotoTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/big photo");
			Transform socialTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/social buttons");

			if(m_isSmall == true) {
				// enable and disable respective objects
				sPhotoTrans.gameObject.SetActive(true);
				bPhotoTrans.gameObject.SetActive(false);

				// setup small screenshot
				SpriteRenderer rend = sPhotoTrans.FindChild("spriteObj").GetComponent<SpriteRenderer>();
				// Scales the sprite so it is drawn at ScreenshotManager.TextureSize whatever the
				// capture resolution is; with 1 pixel per unit, a 512-wide texture and a 256
				// TextureSize.x give a scale of 0.5.
				rend.transform.localScale = new Vector3(ScreenshotManager.TextureSize.x/m_photoTexture.width, ScreenshotManager.TextureSize.y/m_photoTexture.height, 1.0f);
				rend.sprite = Sprite.Create(m_photoTexture, new Rect(0, 0, m_photoTexture.width, m_photoTexture.height), Vector2.one * 0.5f, 1.0f);

				// pin social buttons in position
				socialTrans.localPosition = Vector3.zero;
			} else {
				// enable and disable respective objects
				sPhotoTrans.gameObject.SetActive(false);
				bPhotoTrans.gameObject.SetActive(true);

				// setup big screenshot
				SpriteRenderer rend = bPhotoTrans.FindChild("spriteObj").GetComponent<SpriteRenderer>();
				// The full-screen capture is sized from the screen-to-texture ratio and then
				// halved, so it fills about half the screen.
				UtilityLib.SetLossyScale(rend.transform, new Vector3(Screen.width/m_photoTexture.width, Screen.height/m_photoTexture.height, 1.0f) * 0.5f);
				rend.sprite = Sprite.Create(m_photoTexture, new Rect(0, 0, m_photoTexture.width, m_photoTexture.height), Vector2.one * 0.5f, 1.0f);

				// pin social buttons in position
				socialTrans.localPosition = Vector3.down * 80.0f;
			}

			// setup buttons
			Transform twitterTrans = socialTrans.FindChild("twitter button");

			if(twitterTrans != null) {
				UIButton twitterButton = UILib.AddDefaultButton(twitterTrans, new UIButton.ButtonDelegate(_OnTwitterButtonPress));
				twitterButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.TwitterButtonPress));
			}

			Transform fbTrans = socialTrans.FindChild("fb button");

			if(fbTrans != null) {
				UIButton fbButton = UILib.AddDefaultButton(fbTrans, new UIButton.ButtonDelegate(_OnFBButtonPress));
				fbButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.FBButtonPress));
			}

			Transform deleteTrans = m_rootObj.transform.FindChild("LOWER_LEFT/delete button");

			if(deleteTrans != null) {
				UIButton deleteButton = UILib.AddDefaultButton(deleteTrans, new UIButton.ButtonDelegate(_OnExitScene));
				deleteButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.RedButtonPress));

				Transform textTrans = deleteTrans.FindChild("text");
				Transform iconTrans = deleteTrans.FindChild("icon");
				MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();

				// Hover-off restores the resting label and icon positions and shows the text;
				// hover-over lowers both and hides the text mesh.
				deleteButton.HoverOffDeleg = delegate() 
				{
					textTrans.localPosition = new Vector3(23.66f, 5.00f, 0.0f); 
					iconTrans.localPosition = new Vector3(-67.50f, 9.50f, 0.0f); 
					textMesh.enabled = true;
				};

				deleteButton.HoverOverDeleg = delegate()
				{ 
					textTrans.localPosition = new Vector3(23.66f, -3.48f, 0.0f); 
					iconTrans.localPosition = new Vector3(-67.50f, -2.50f, 0.0f); 
					textMesh.enabled = false;
				};
			}

			// The child named "cancel button" is wired to _OnSaveButtonPress, so this button
			// saves.
			Transform saveTrans = m_rootObj.transform.FindChild("LOWER_RIGHT/cancel button");

			if(saveTrans != null) {
				UIButton saveButton = UILib.AddDefaultButton(saveTrans, new UIButton.ButtonDelegate(_OnSaveButtonPress));
				saveButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BlueButtonPress));

				Transform textTrans = saveTrans.FindChild("text");
				MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();

				saveButton.HoverOffDeleg = delegate() 
				{
					textTrans.localPosition = new Vector3(0.00f, 5.00f, 0.0f); 
					textMesh.enabled = true;
				};
				
				saveButton.HoverOverDeleg = delegate()
				{ 
					textTrans.localPosition = new Vector3(0.00f, -3.48f, 0.0f); 
					textMesh.enabled = false;
				};
			}

			// initialize scene transition stuff
			Transform fadeTrans = m_rootObj.transform.parent.FindChild("whiteSFX");

			if(fadeTrans != null) {
				SpriteRenderer sRend = fadeTrans.GetComponent<SpriteRenderer>();

				// The white flash rises from 0 to 1 alpha in 0.2 seconds, then a near-constant 1
				// to 0.99 step holds it for another 0.2 seconds. Only then is the popup root
				// activated and the flash faded out, so the popup appears behind a fully white
				// screen.
				PRIRORA.Animation.AnimationBehavior aBehav = AnimationLib.LerpAlphaColorChange(sRend, 0.0f, 1.0f, 0.2f);
				aBehav.onEnd = delegate() {
					PRIRORA.Animation.AnimationBehavior aBehav2 = AnimationLib.LerpAlphaColorChange(sRend, 1.0f, 0.99f, 0.2f);
					aBehav2.onEnd = delegate() {
						m_rootObj.SetActive(true);
						AnimationLib.LerpAlphaColorChange(sRend, 1.0f, 0.0f, 0.2f);
					};
				};
			}

			// Each registration replaces whatever delegate the manager held, so the social results
			// are routed to this popup from now on.
			if(FacebookManager.Instance != null)
				FacebookManager.Instance.SetFBDelegate(new FacebookManager.FBDelegate(_FBCallback));

			if(TwitterManager.Instance != null)
				TwitterManager.Instance.SetTwitterCallback(new TwitterManager.TwitterDelegate(_TwitterCallback));
		}

		protected override bool _HasInitializeScene () {
			if(UtilityLib.CheckIfOneIsNull(m_rootObj))
				return false;
			
			return true;
		}

		#region callbacks

		public override void OnDeviceBackButtonPress () 
		{
			_OnExitScene();
		}

		/// <summary>
		/// Deactivates the popup root before the exit call, so it disappears whether or not a
		/// SceneManager exists.
		/// </summary>
		private void _OnExitScene() 
		{
			m_rootObj.SetActive(false);

			if(SceneManager.Instance != null)
				SceneManager.Instance.ExitCurrentScene();
		}

		/// <summary>
		/// A small picture goes into the character's next free portrait slot. A big one is written
		/// as a PNG under DEVICE_PATH. In both cases the scene closes afterwards, even without a
		/// DataManager.
		/// </summary>
		private void _OnSaveButtonPress() 
		{
			// save picture
			if(DataManager.Instance != null) {
				if(m_isSmall) {
					// for small, save it in our save portraits
					DataManager.Instance.SavePhoto(m_charIndex, DataManager.Instance.GetNextAvailableSlotIndex(m_charIndex), m_photoTexture);
				} else {
					if(!Directory.Exists(DEVICE_PATH))
						Directory.CreateDirectory(DEVICE_PATH);

					// The file name is the culture-dependent UTC timestamp text, with slashes and
					// colons turned into dashes and every "A", "M" and "P" character removed, so
					// an AM/PM suffix drops out.
					DataManager.Instance.SaveDataToSDcard(DEVICE_PATH + "/" + System.DateTime.UtcNow.ToString().Replace("/", "-").Replace(":", "-").Replace("A", string.Empty).Replace("M", string.Empty).Replace("P", string.Empty) + ".png", m_photoTexture.EncodeToPNG());
				}
			}

			_OnExitScene();
		}

		/// <summary>
		/// Loads any stored credentials first. With user info present it uploads at once; otherwise
		/// it starts authentication, whose SHOW_AUTH_POPUP callback asks for a PIN. The uploaded
		/// image is UICamera's Screenshot, not m_photoTexture.
		/// </summary>
		private void _OnTwitterButtonPress() 
		{
			// error checking
			if(TwitterManager.Instance == null)
				return;

			// log in using credentials
			if(DataManager.Instance != null) {
				TwitterManager.Instance.LoadTwitterUserInfo(DataManager.Instance.Get(DataManager.DataID.TwitUserID).ToString(), DataManager.Instance.Get(DataManager.DataID.TwitScreenName).ToString(), DataManager.Instance.Get(DataManager.DataID.TwitToken).ToString(), DataManager.Instance.Get(DataManager.DataID.TwitTokenSecret).ToString());
			}
			
			// isLoggedIn, upload photo
			if(TwitterManager.Instance.HasTwitterUserInfo()) {
				TwitterManager.Instance.CallUploadMedia(PRIRORA.UI.UICamera.Instance.Screenshot.EncodeToPNG());
			} else {
				TwitterManager.Instance.CallTwitterAuthentication();
			}

			// load screen
			TransitionAnimationManager.CreateLoadingScreen(null);
		}

		/// <summary>
		/// Receives the PIN typed into the Twitter login popup; the login result comes back as
		/// LOGIN_USING_PIN in _TwitterCallback.
		/// </summary>
		private void _PopupResult(string result) 
		{
			if(TwitterManager.Instance != null) {
				TwitterManager.Instance.CallTwitterLogin(result);
				TransitionAnimationManager.CreateLoadingScreen(null);
			}
		}

		/// <summary>
		/// Only FAILED is treated as an error, and it replaces the message with a generic
		/// connection hint. The other states continue a chain: PIN login saves the credentials and
		/// uploads, and the upload reply leads to the tweet, which leads to a success popup.
		/// </summary>
		private void _TwitterCallback(Twitter.TwitterCallbackType type, Twitter.TwitterCallbackState state, string message) 
		{
			if(state == Twitter.TwitterCallbackState.FAILED) {
				message = "Please check your internet connection and try again.";

				if(SceneManager.Instance != null)
					SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Error", message);

				Debug.LogError(message);
				return;
			}

			switch(type) {
				case Twitter.TwitterCallbackType.LOGIN_USING_PIN: {
					// save credentials
					if(DataManager.Instance != null) {
						// Persisting the four values lets later presses call LoadTwitterUserInfo
						// and skip the PIN flow.
						DataManager.Instance.Save(DataManager.DataID.TwitUserID, TwitterManager.Instance.UserID);
						DataManager.Instance.Save(DataManager.DataID.TwitScreenName, TwitterManager.Instance.ScreenName);
						DataManager.Instance.Save(DataManager.DataID.TwitToken, TwitterManager.Instance.Token);
						DataManager.Instance.Save(DataManager.DataID.TwitTokenSecret, TwitterManager.Instance.TokenSecret);
					}

					// upload the screenshot
					TwitterManager.Instance.CallUploadMedia(PRIRORA.UI.UICamera.Instance.Screenshot.EncodeToPNG());
					TransitionAnimationManager.CreateLoadingScreen(null);
				} break;

				case Twitter.TwitterCallbackType.SHOW_AUTH_POPUP: {
					// create popup
					if(SceneManager.Instance != null)
						SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.TWITTER_LOGIN, "Login to Twitter", "Enter the PIN provided\nby Twitter below:", new GenericScene.ResultDeleg(_PopupResult));
				} break;

				case Twitter.TwitterCallbackType.TWEET: {
					if(SceneManager.Instance != null)
						SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Success", "Tweet success!");
				} break;

				// Uploading only returns a media id. The tweet is posted in a second call that
				// attaches the "media_id_string" value from the JSON reply, and nothing is posted
				// if that key is missing.
				case Twitter.TwitterCallbackType.UPLOAD_MEDIA: {
					// parse through json to post the tweet
					// we must do 2 step verification because of twitter changes
					var dict = Json.Deserialize(message) as Dictionary<string, object>;

					if(dict != null) {
						foreach(string key in dict.Keys) {
							if(key != null && key == "media_id_string") {
								TwitterManager.Instance.CallPostTweet("#NoticeMeSenpai! https://play.google.com/store/apps/details?id=com.example.NoticeMeSenpai", (string) dict[key]);
								break;
							}
						}
					}
				} break;
			}
		}

		/// <summary>
		/// Any state other than SUCCESS shows the error popup. A successful LOGIN goes straight on
		/// to publish, so a login started from _OnFBButtonPress finishes the share without a second
		/// press.
		/// </summary>
		private void _FBCallback(FBCallbackType type, FBCallbackState state, string message) 
		{
			if(state != FBCallbackState.SUCCESS) {
				message = "Please check your internet connection and try again.";

				if(SceneManager.Instance != null)
					SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Error", message);

				Debug.Log(message);
				return;
			}

			switch(type) {
				case FBCallbackType.LOGIN: {
					// publish
					FacebookManager.Instance.CallFBPublishWithScreenshot(PRIRORA.UI.UICamera.Instance.Screenshot);
				} break;

				case FBCallbackType.PUBLISH_POST: {
					if(SceneManager.Instance != null)
						SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.GENERIC_ONE, "Success", "Photo posted!");
				} break;
			}
		}

		private void _OnFBButtonPress() {
			if(FacebookManager.Instance == null)
				return;

			// When Facebook is not ready or not logged in, it shows a popup whose result handler
			// requests login with the listed permissions; the publish then happens in the LOGIN
			// callback.
			if(FB.IsInitialized && FB.IsLoggedIn) {
				FacebookManager.Instance.CallFBPublishWithScreenshot(PRIRORA.UI.UICamera.Instance.Screenshot);
				TransitionAnimationManager.CreateLoadingScreen(null);
			} else {
				if(SceneManager.Instance != null)
					SceneManager.Instance.SetCurrentSceneChild<GenericScene>(GenericScene.SetupType.FACEBOOK_LOGIN, "Error", "You are not logged in to Facebook", new GenericScene.ResultDeleg((string a) => {
						FacebookManager.Instance.CallFBLogin("publish_actions, user_friends, email, public_profile", false);
						TransitionAnimationManager.CreateLoadingScreen(null);
					}));
			}
		}
		#endregion
	}
	#endregion
	
	#region scene implementation
	/// <summary>
	/// Loads the photo prefab and caches the objects that _HasInitializeScene requires. If the
	/// prefab fails to load, nothing is set up and the scene never reports itself as initialized.
	/// </summary>
	protected override void _InitializeScene (params object[] param) {
		m_rootObj = ResourceLoader.GetResource (PrefabID.PhotoRoot, true);

		if (m_rootObj == null)
			return;

		// do setup stuff for objs
		m_disableObjs = new GameObject[] { m_rootObj.transform.FindChild("LOWER_CENTER").gameObject, 
			m_rootObj.transform.FindChild("UPPER_CENTER").gameObject,
			m_rootObj.transform.FindChild("UPPER_LEFT").gameObject };

		// set proper screen location
		UILib.AutoPositionOnScreen(m_rootObj.transform);

		// flash effect set
		Transform flashFXObj = m_rootObj.transform.FindChild("whiteSFX");
		UtilityLib.SetLossyScale(flashFXObj, new Vector3(Screen.width, Screen.height, 1.0f));

		// initialize ui capture rect
		Transform capRect = m_rootObj.transform.FindChild("capRect");

		if(capRect != null) {
			m_capRectObj = capRect.gameObject;

			// set up screenshot manager
			m_sManager = new ScreenshotManager();
			// The ScreenshotManager gets _OnCaptureDone and the capture rect, so area captures end
			// in the same handler as full-screen ones.
			m_sManager.Initialize(new object[] {new UICamera.OnScreenShotDone(_OnCaptureDone), capRect});

			// setup screenshot start function 
			m_sManager.StartDelegate = delegate() {
				if(m_disableObjs != null)
					foreach(GameObject obj in m_disableObjs)
						obj.SetActive(false);
			};

			// start scene with it disabled
			m_capRectObj.SetActive(false);
		}

		// initialize points for the area
		Transform areaRootTrans = m_rootObj.transform.FindChild("area root");

		if(areaRootTrans != null) {
			m_areaPosList = new Vector3[MAX_SENPAI_AREAS]; // there are 5 characters

			for (int i = 0; i < MAX_SENPAI_AREAS; i++) {
				// Copies the loop variable so each button's closure keeps its own area index
				// instead of the final loop value.
				int index = i; // copying for buttons

				// get area trans
				Transform areaTrans = areaRootTrans.FindChild(i.ToString());

				// move area trans to proper location in game view space
				areaTrans.transform.position = GameScene.Instance.AreaCharacterSpots[i].position;
				Vector3 aTransLocPos = areaTrans.transform.localPosition;
				aTransLocPos.y += 111.23f;
				areaTrans.transform.localPosition = aTransLocPos;

				// if there is no actual senpai in this area, disable the buttons
				if(GameManager.Instance.GetCafe.CurrentAreaArray[i].CharacterIndexInArea == -1)
					areaTrans.gameObject.SetActive(false);

				// if this area exists, create a capture position for this point
				if(areaTrans != null) {
					m_areaPosList[i] = areaTrans.position;

					// add event callback for the button on this area too
					UIButton buttonComp = UILib.AddDefaultButton(areaTrans, delegate() {
						_OnAreaButtonPress(index);
						m_saveIndex = GameManager.Instance.GetCafe.CurrentAreaArray[index].CharacterIndexInArea;
					});

					// strip off animation
					buttonComp.SetAnimation(PRIRORA.UI.UIButton.HoverAnimTypes.NONE, null, null);
				}
			}

			// Area buttons stay hidden until the profile button is pressed.
			m_areaRootObj = areaRootTrans.gameObject;
			m_areaRootObj.SetActive(false);
		}

		// set up buttons
		Transform profileTrans = m_rootObj.transform.FindChild("LOWER_CENTER/profile button");

		if(profileTrans != null) {
			UIButton profileButton = UILib.AddDefaultButton(profileTrans, new UIButton.ButtonDelegate(_OnProfileButtonPress));
			profileButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.OblongButtonPress));

			Transform textTrans = profileButton.transform.FindChild("text");
			GameObject disTextRendObj = textTrans.GetChild(0).gameObject;
			TextMesh textMesh = textTrans.GetComponent<TextMesh>();
			
			profileButton.HoverOffDeleg = delegate() 
			{
				textTrans.localPosition = new Vector3(20.1f, 8.9f, 0.0f); 
				textMesh.color = GameParam.TEXT_COLOR;
				disTextRendObj.SetActive(true);
			};
			
			profileButton.HoverOverDeleg = delegate()
			{ 
				textTrans.localPosition = new Vector3(20.1f, 2.42f, 0.0f); 
				textMesh.color = Color.white;
				disTextRendObj.SetActive(false);
			};
		}

		Transform cafeTrans = m_rootObj.transform.FindChild("LOWER_CENTER/cafe button");

		if(cafeTrans != null) {
			UIButton cafeButton = UILib.AddDefaultButton(cafeTrans, new UIButton.ButtonDelegate(_OnCafeButtonPress));
			cafeButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.OblongButtonPress));
			
			Transform textTrans = cafeButton.transform.FindChild("text");
			GameObject disTextRendObj = textTrans.GetChild(0).gameObject;
			TextMesh textMesh = textTrans.GetComponent<TextMesh>();
			
			cafeButton.HoverOffDeleg = delegate() 
			{
				textTrans.localPosition = new Vector3(20.1f, 8.9f, 0.0f); 
				textMesh.color = GameParam.TEXT_COLOR;
				disTextRendObj.SetActive(true);
			};
			
			cafeButton.HoverOverDeleg = delegate()
			{ 
				textTrans.localPosition = new Vector3(20.1f, 2.42f, 0.0f); 
				textMesh.color = Color.white;
				disTextRendObj.SetActive(false);
			};
		}

		Transform cancelTrans = m_rootObj.transform.FindChild("UPPER_LEFT/back button");
		
		if(cancelTrans != null) {
			UIButton cancelButton = UILib.AddDefaultButton(cancelTrans, new UIButton.ButtonDelegate(_OnExitScene));
			cancelButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BackButtonPress));
		}

		// setup popup
		Transform popUpTrans = m_rootObj.transform.FindChild("Popup");

		if(popUpTrans != null) {
			UtilityLib.SetLossyScale(popUpTrans.FindChild("bg"), new Vector3(Screen.width, Screen.height, 1.0f));

			m_popupObj = popUpTrans.gameObject;
			m_popupObj.SetActive(false);
		}
	}

	/// <summary>
	/// m_sManager is only created in the branch that sets m_capRectObj. The fade-out is started
	/// only once every required object and the screenshot module report ready.
	/// </summary>
	protected override bool _HasInitializeScene () {
		// return false if one object is null
		if(UtilityLib.CheckIfOneIsNull(m_rootObj, m_capRectObj, m_areaRootObj, m_areaPosList, m_popupObj, m_disableObjs))
			return false;

		// sceenshot module isn't ready
		if(!m_sManager.HasInitialized())
			return false;

		// start transition
		TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);

		return true;
	}
	
	/// <summary>
	/// The ScreenshotManager is advanced only while the player is choosing the capture's size and
	/// location; in the other states it receives no updates.
	/// </summary>
	protected override void _UpdateScene (float dt) {
		switch(m_currState) {
			case PhotoState.CHOOSING_SIZE_LOCATION:
				m_sManager.Update(dt);
				break;
		}

		return;
	}
	
	#endregion
	#region callbacks
	// called when on exiting scene
	public override void OnDeviceBackButtonPress () 
	{
		_OnExitScene();
	}

	// called when exiting scene
	private void _OnExitScene() 
	{
		UIManager.IsActive = false;
		
		// when the fade is over, proceed to exit the scene
		TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, delegate() 
		                                           {
			if(SceneManager.Instance != null)
				SceneManager.Instance.ExitCurrentScene();
		});
	}

	// when you press one of the areas
	private void _OnAreaButtonPress(int index) 
	{
		m_currState = PhotoState.CHOOSING_SIZE_LOCATION;

		// move screenshot area to target area
		m_capRectObj.transform.position = m_areaPosList[index];
		// Each area capture starts from the same fixed frame size of 260 units, centred on the
		// stored area position.
		m_capRectObj.transform.localScale = Vector3.one * 260.0f;

		// start screenshot process
		m_capRectObj.SetActive(true);
		m_areaRootObj.SetActive(false);
	}

	/// <summary>
	/// Counts areas holding a character index in the range 0 to MAN_NUMBER - 1 and does nothing if
	/// none qualify. When CurrentAreaArray is null, the count is skipped and area selection opens
	/// anyway.
	/// </summary>
	private void _OnProfileButtonPress() 
	{
		int senpaiCount = 0;

		if(GameManager.Instance.GetCafe.CurrentAreaArray != null) {
			foreach(Area a in GameManager.Instance.GetCafe.CurrentAreaArray) {
				if(a != null && a.CharacterIndexInArea > -1 && a.CharacterIndexInArea < DataManager.MAN_NUMBER)
					++senpaiCount;
			}

			// if there are no senpais in the cafe, don't bring up the
			// picture saving prompt screen.
			if(senpaiCount == 0)
				return;
		}

		// preferences
		m_currState = PhotoState.CHOOSING_AREA;
		m_capRectObj.SetActive(false);
		m_areaRootObj.SetActive(true);

		// Hides only UPPER_LEFT, which holds the back button, while an area is being chosen.
		if(m_disableObjs != null && m_disableObjs[2] != null)
			m_disableObjs[2].SetActive(false); // disable cancel button
	}

	/// <summary>
	/// Takes a full-screen capture. State NONE makes the popup treat the result as a big photo, and
	/// the UI anchors are hidden so they do not appear in the picture.
	/// </summary>
	private void _OnCafeButtonPress() 
	{
		m_currState = PhotoState.NONE;
		m_capRectObj.SetActive(false);
		m_areaRootObj.SetActive(false);
		UIManager.IsActive = false;

		// disable objects
		if(m_disableObjs != null)
			foreach(GameObject obj in m_disableObjs)
				obj.SetActive(false);

		// take screenshot
		UILib.CreateScreenshot(new UICamera.OnScreenShotDone(_OnCaptureDone));
	}

	/// <summary>
	/// Shared completion handler for both capture paths: it shows the hidden anchors again, turns
	/// input back on, hides the capture rect and opens the popup. The small flag is true only for
	/// an area capture.
	/// </summary>
	private void _OnCaptureDone(Texture2D t) 
	{
		// restore positions
		if(m_disableObjs != null)
			foreach(GameObject obj in m_disableObjs)
				obj.SetActive(true);

		// if no scene manager, leave
		if(SceneManager.Instance == null)
			return;

		// set UI back to active
		UIManager.IsActive = true;
		m_capRectObj.SetActive(false);

		// spawn popup and show image data
		SceneManager.Instance.SetCurrentSceneChild<PicturePopupScene>(m_popupObj, (m_currState == PhotoState.CHOOSING_SIZE_LOCATION), t, m_saveIndex);
	}
	#endregion
}
