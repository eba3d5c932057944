/*
 * Builds the collection progress screen: it loads a root prefab, wires its buttons, and fills
 * three progress meters, a five-star rating and the café name from character and saved data.
 * _UpdateData does that counting, and it runs again on unpause because child scenes opened from
 * here can change the data. Each button that opens a child screen first disables UI input and
 * plays a black fade-in. _UnpauseScene turns input back on and fades out. Sharing to Twitter or
 * Facebook captures a screenshot, hides the meter clips and shows a loading screen, then continues
 * through the service callback until a success or error popup appears.
 */
using UnityEngine;
using System.Collections.Generic;
using PRIRORA.UI;

public class CollectionScene : Scene {

    #region Constants
    /// <summary>
    /// Local x range for a meter's clip marker, from 0% at 38 to 100% at 324, a span of 286. For
    /// example, 10 of 20 gives 0.5 × 286 + 38 = 181.
    /// </summary>
    private const float CLIP_MIN_LOCAL_XPOS = 38.0f;
    private const float CLIP_MAX_LOCAL_XPOS = 324.0f;
    #endregion

    #region Private
    /// <summary>
    /// Stays null if the prefab fails to load, which keeps _HasInitializeScene returning false.
    /// </summary>
    private GameObject m_rootObj = null;
    /// <summary>
    /// Only gates the share handlers: while null they capture a screenshot first. The upload itself
    /// reads UICamera.Instance.Screenshot, not this field.
    /// </summary>
    private Texture2D m_screenShot = null;
    /// <summary>
    /// Three slots filled by _UpdateData: 0 for the visit meter, 1 for the CG meter and 2 for the
    /// notes meter. Pause and unpause toggle them as a group.
    /// </summary>
    private GameObject[] m_clipObjs;
    #endregion

    #region Overriden Methods
    protected override void _InitializeScene(params object[] param) {

        GoogleAnalyticsV3.instance.LogScreen("Collections/Progress Screen");

        // If loading fails, the method returns before any button is wired, and m_rootObj stays
        // null.
        m_rootObj = ResourceLoader.GetResource(PrefabID.CollectionRoot, true);
        if(m_rootObj == null) {
            return;
        }
        UILib.AutoPositionOnScreen(m_rootObj.transform);

        Transform bgTrans = m_rootObj.transform.FindChild("bg");
        // Sets the background's world scale to the screen size in pixels, so it covers the whole
        // screen.
        UtilityLib.SetLossyScale(bgTrans, new Vector3(
            Screen.width, Screen.height, 1.0f));

        // Allocated before _UpdateData, which writes into indices 0 to 2.
        m_clipObjs = new GameObject[3];

        Transform backTrans = m_rootObj.transform.FindChild("UPPER_LEFT/back button");
        if(backTrans != null) {
            UIButton button = UILib.AddDefaultButton(backTrans,
                _OnExitScene);
            button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null,
                ResourceLoader.GetResource(SVGAssetID.BackButtonPress));
        }

        Transform twitterTrans = m_rootObj.transform.FindChild("LOWER_CENTER/twitter button");
        if(twitterTrans != null) {
            UIButton twitterButton = UILib.AddDefaultButton(twitterTrans,
                _OnTwitterButtonPress);
            twitterButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null,
                ResourceLoader.GetResource(SVGAssetID.TwitterButtonPress));
        }

        Transform fbTrans = m_rootObj.transform.FindChild("LOWER_CENTER/fb button");
        if(fbTrans != null) {
            UIButton button = UILib.AddDefaultButton(fbTrans, 
                _OnFBButtonPress);
            button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null,
                ResourceLoader.GetResource(SVGAssetID.FBButtonPress));
        }

        Transform changeTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/change button");
        if(changeTrans != null) {
            UIButton button = UILib.AddDefaultButton(changeTrans,
                _OnShowChangeNameButtonPress);
            button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null,
                ResourceLoader.GetResource(SVGAssetID.ChangeButtonPress));
        }
        
        Transform charTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/senpai");
        if(charTrans != null) {
            Transform infoButtonTrans = charTrans.FindChild("info button");
            if(infoButtonTrans != null) {
                UIButton button = UILib.AddDefaultButton(infoButtonTrans,
                    _OnShowSenpaiInfoButtonPress);
                button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null,
                    ResourceLoader.GetResource(SVGAssetID.CollectionViewButtonPress));
            }
        }

        // Runs before the share delegates are registered, so the meters, stars and name are filled
        // on the first frame shown.
        _UpdateData();

        if(FacebookManager.Instance != null) {
            FacebookManager.Instance.SetFBDelegate(_FBCallback);
        }

        if(TwitterManager.Instance != null) {
            TwitterManager.Instance.SetTwitterCallback(_TwitterCallback);
        }
    }

    protected override bool _HasInitializeScene() {

        // Returns false until the root prefab exists. The black fade-out starts only once, when
        // this first succeeds.
        if(UtilityLib.CheckIfOneIsNull(m_rootObj)) {
            return false;
        }

        TransitionAnimationManager.StartTransition(
            TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);
        return true;
    }

    protected override void _UpdateScene(float dt) {
    }

    protected override void _PauseScene() {

        // Hides the meter clips while a share or child screen is active and shows them again on
        // unpause.
        if(m_clipObjs != null) {
            foreach(GameObject clipObj in m_clipObjs) {
                clipObj.SetActive(false);
            }
        }
    }

    protected override void _UnpauseScene() {

        if(m_clipObjs != null) {
            foreach(GameObject clipObj in m_clipObjs) {
                clipObj.SetActive(true);
            }
        }

        // This recomputes everything, since a child scene may have changed visit counts, interest
        // levels or the café name; the next share takes a new screenshot of it.
        _UpdateData();
        m_screenShot = null;
        // Undoes the IsActive = false set by the button handlers before they leave this scene.
        UIManager.IsActive = true;

        // Fades back out only when the scene was left with a black fade-in. Popups opened directly
        // as child scenes skip this.
        if(TransitionAnimationManager.PreviousAnimation == 
            TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN) {

            TransitionAnimationManager.StartTransition(
                TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);
        }
    }
    #endregion

    /// <summary>
    /// Counts progress from CharacterManager and writes each meter's "n/total" label, positions its
    /// clip along the 38–324 range, and sets the star row and café name. Each section is skipped
    /// when its transform is missing.
    /// </summary>
    private void _UpdateData() {

        Transform charTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/senpai");
        if(charTrans != null) {
            // Get amt of visited characters
            float visitCount = 0.0f;

            // Counts characters visited at least once, shown out of a fixed 20.
            foreach(Character ch in CharacterManager.Instance.CharacterList) {
                if(ch != null && ch.VisitCount > 0) {
                    ++visitCount;
                }
            }

            float percentage = visitCount / 20.0f;

            UtilityLib.ChangeText(charTrans.FindChild("count"), 
                ((int)visitCount).ToString() + "/20");

            float clipPos = ((CLIP_MAX_LOCAL_XPOS - CLIP_MIN_LOCAL_XPOS) * 
                percentage) + CLIP_MIN_LOCAL_XPOS;

            Transform clipTrans = charTrans.FindChild("clip");
            if(clipTrans != null) {
                // Every clip uses sorting order 150 in the Default layer at z = -1 so it draws
                // above the meter art, at the same y of -23.9.
                clipTrans.gameObject.SetActive(true);

                var msr = clipTrans.GetComponent<MeshRenderer>();
                msr.sortingLayerName = "Default";
                msr.sortingOrder = 150;
                clipTrans.localPosition = new Vector3(clipPos, -23.9f, -1.0f);
                m_clipObjs[0] = clipTrans.gameObject;
            }
        }

        Transform cgTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/cg");
        if(cgTrans != null) {
            Transform infoButtonTrans = cgTrans.FindChild("info button");
            if(infoButtonTrans != null) {
                // These CG and notes info buttons are wired here, so the wiring runs on every
                // _UpdateData call. The senpai info button is wired only once, in
                // _InitializeScene.
                UIButton button = UILib.AddDefaultButton(infoButtonTrans,
                    _OnShowCGButtonPress);
                button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null,
                    ResourceLoader.GetResource(SVGAssetID.CollectionViewButtonPress));
            }

            float cgPoints = 0.0f;

            // Walks the first DataManager.MAN_NUMBER list entries by index. Characters with index
            // below 15 score 1 at interest level 4. Later ones score 2 at level 4 and 1 at level
            // 3. For example, one early character at 4 plus one later character at 3 gives 2
            // points, so the label shows "2/25".
            for(int i = 0; i < DataManager.MAN_NUMBER; ++i) {
                Character ch = CharacterManager.Instance.CharacterList[i];
                if(ch != null) {
                    if(ch.CharacterIndex < 15) {
                        if(ch.InterestLevel == 4) {
                            ++cgPoints;
                        }
                    } else {
                        if(ch.InterestLevel == 4) {
                            cgPoints += 2;
                        } else if(ch.InterestLevel == 3) {
                            ++cgPoints;
                        }
                    }
                }
            }

            float percentage = cgPoints / 25.0f;

            UtilityLib.ChangeText(cgTrans.FindChild("count"), 
                ((int)cgPoints).ToString() + "/25");

            float clipPos = ((CLIP_MAX_LOCAL_XPOS - CLIP_MIN_LOCAL_XPOS) * 
                percentage) + CLIP_MIN_LOCAL_XPOS;

            Transform clipTrans = cgTrans.FindChild("clip");
            if(clipTrans != null) {
                clipTrans.gameObject.SetActive(true);

                var msr = clipTrans.GetComponent<MeshRenderer>();
                msr.sortingLayerName = "Default";
                msr.sortingOrder = 150;
                clipTrans.localPosition = new Vector3(clipPos, -23.9f, -1.0f);
                m_clipObjs[1] = clipTrans.gameObject;
            }
        }

        Transform notesTrans = m_rootObj.transform.FindChild("MIDDLE_CENTER/notes");
        if(notesTrans != null) {
            Transform infoButtonTrans = notesTrans.FindChild("info button");
            if(infoButtonTrans != null) {
                UIButton button = UILib.AddDefaultButton(infoButtonTrans,
                    _OnShowNotesButtonPress);
                button.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null,
                    ResourceLoader.GetResource(SVGAssetID.CollectionViewButtonPress));
            }

            float noteCount = 0.0f;

            foreach(Character ch in CharacterManager.Instance.CharacterList) {

                // A character counts toward notes once its interest level is above 1, shown out of
                // a fixed 20.
                if(ch != null && ch.InterestLevel > 1) {
                    ++noteCount;
                }
            }

            float percentage = noteCount / 20.0f;

            UtilityLib.ChangeText(notesTrans.FindChild("count"), 
                ((int)noteCount).ToString() + "/20");

            float clipPos = ((CLIP_MAX_LOCAL_XPOS - CLIP_MIN_LOCAL_XPOS) * 
                percentage) + CLIP_MIN_LOCAL_XPOS;

            Transform clipTrans = notesTrans.FindChild("clip");
            if(clipTrans != null) {
                clipTrans.gameObject.SetActive(true);

                var msr = clipTrans.GetComponent<MeshRenderer>();
                msr.sortingLayerName = "Default";
                msr.sortingOrder = 150;
                clipTrans.localPosition = new Vector3(clipPos, -23.9f, -1.0f);
                m_clipObjs[2] = clipTrans.gameObject;
            }
        }

        Transform starRoot = m_rootObj.transform.FindChild("MIDDLE_CENTER/star root");
        if(starRoot != null) {
            float starPoints = 0.0f;

            foreach(Character ch in CharacterManager.Instance.CharacterList) {

                if(ch != null) {
                    // Each character adds its interest level plus one. For example, 20 characters
                    // at level 1 give 40 points and 40 / 20 = 2 stars. At exactly .5,
                    // Mathf.RoundToInt rounds to the even number, so 50 points give 2 stars, not
                    // 3.
                    starPoints += (ch.InterestLevel + 1);
                }
            }

            int numStars = Mathf.RoundToInt(starPoints / 20.0f);

            // Star children are named "0" to "4". Child i is shown only when i < numStars, so at
            // most five show.
            for(int i = 0; i < 5; ++i) {
                Transform childTrans = starRoot.FindChild(i.ToString());
                UtilityLib.SafeSetActive(childTrans, i < numStars);
            }
        }

        // The saved name is shown with " Cafe" appended.
        UtilityLib.ChangeText(m_rootObj.transform.FindChild("MIDDLE_CENTER/cafe name"),
            DataManager.Instance.Get(DataManager.DataID.CafeName).ToString() + " Cafe");
    }

    #region Callbacks
    private void _OnShowChangeNameButtonPress() {

        if(SceneManager.Instance != null) {
            // Opens the name entry popup as a child scene. No result delegate is passed, so
            // nothing here reacts to the new name until _UnpauseScene reruns _UpdateData.
            SceneManager.Instance.SetCurrentSceneChild<GenericScene>(
                GenericScene.SetupType.NAME_CHANGE,
                "Character Name", "Please enter your name:", null);
        }

    }

    /// <summary>
    /// Disables input, fades to black, and only after the fade finishes leaves this scene and opens
    /// SenpaiScene. The GameParam flags tell that scene it was reached from here.
    /// </summary>
    private void _OnShowSenpaiInfoButtonPress() {

        UIManager.IsActive = false;
        TransitionAnimationManager.StartTransition(
            TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, () => {

            if(SceneManager.Instance != null) {

                GameParam.IsFromCollections = true;
                GameParam.WillCloseMenu = true;
                SceneManager.Instance.ExitCurrentScene();
                SceneManager.Instance.SetCurrentSceneChild<SenpaiScene>();
            }

        });
    }

    /// <summary>
    /// Same fade-then-switch order as the senpai button, but it opens CGScene as a child without
    /// exiting this scene.
    /// </summary>
    private void _OnShowCGButtonPress() {

        UIManager.IsActive = false;
        TransitionAnimationManager.StartTransition(
            TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, () => {

            if(SceneManager.Instance != null) {
                SceneManager.Instance.SetCurrentSceneChild<CGScene>();
            }

        });
    }

    private void _OnShowNotesButtonPress() {

        UIManager.IsActive = false;
        TransitionAnimationManager.StartTransition(
            TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, () => {

            if(SceneManager.Instance != null) {
                SceneManager.Instance.SetCurrentSceneChild<NotesScene>();
            }

        });
    }

    /// <summary>
    /// The device back button behaves the same as the on-screen back button.
    /// </summary>
    public override void OnDeviceBackButtonPress() {
        _OnExitScene();
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Input stays disabled through the fade so no other button can fire before the scene exits.
    /// </summary>
    private void _OnExitScene() {
        UIManager.IsActive = false;
        TransitionAnimationManager.StartTransition(
            TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, () => {

            if(SceneManager.Instance != null) {
                SceneManager.Instance.ExitCurrentScene();
            }

        });
    }

    /// <summary>
    /// Receives the PIN typed into the Twitter login popup and starts the PIN login. The outcome
    /// comes back to _TwitterCallback as LOGIN_USING_PIN.
    /// </summary>
    private void _PopupResult(string result) {
        if(TwitterManager.Instance != null) {
            TwitterManager.Instance.CallTwitterLogin(result);
            TransitionAnimationManager.CreateLoadingScreen();
        }
    }

    /// <summary>
    /// Runs twice on a fresh share. The first pass captures a screenshot with input disabled, and
    /// its callback calls this method again with m_screenShot set. _UnpauseScene clears the field,
    /// so the next share captures again.
    /// </summary>
    private void _OnTwitterButtonPress() {

        if(m_screenShot == null) {
            UIManager.IsActive = false;
            UILib.CreateScreenshot((texture) => {
                m_screenShot = texture;
                _OnTwitterButtonPress();
                UIManager.IsActive = true;
            });
            return;
        }

        if(TwitterManager.Instance == null) {
            return;
        }

        // Stored credentials are loaded on every press, so a login saved by LOGIN_USING_PIN is
        // used without asking again.
        if(DataManager.Instance != null) {
            TwitterManager.Instance.LoadTwitterUserInfo(
                DataManager.Instance.Get(DataManager.DataID.TwitUserID).ToString(),
                DataManager.Instance.Get(DataManager.DataID.TwitScreenName).ToString(),
                DataManager.Instance.Get(DataManager.DataID.TwitToken).ToString(),
                DataManager.Instance.Get(DataManager.DataID.TwitTokenSecret).ToString());
        }

        // With credentials the upload starts at once. Without them, authentication is requested,
        // which comes back as SHOW_AUTH_POPUP.
        if(TwitterManager.Instance.HasTwitterUserInfo()) {

            TwitterManager.Instance.CallUploadMedia(
                UICamera.Instance.Screenshot.EncodeToPNG());
        } else {
            TwitterManager.Instance.CallTwitterAuthentication();
        }

        _PauseScene();

        TransitionAnimationManager.CreateLoadingScreen();
    }

    /// <summary>
    /// Drives the Twitter share chain: SHOW_AUTH_POPUP asks for a PIN, LOGIN_USING_PIN saves the
    /// tokens and uploads, UPLOAD_MEDIA posts the tweet, and TWEET shows success. Any FAILED state
    /// replaces the service message with a generic connection error popup.
    /// </summary>
    private void _TwitterCallback(Twitter.TwitterCallbackType type, 
        Twitter.TwitterCallbackState state, string message) {

        if(state == Twitter.TwitterCallbackState.FAILED) {

            message = "Please check your internet connection and try again.";
            if(SceneManager.Instance != null) {

                SceneManager.Instance.SetCurrentSceneChild<GenericScene>(
                    GenericScene.SetupType.GENERIC_ONE, 
                    "Error", 
                    message);
            }
            Debug.LogError(message);
            return;
        }

        switch(type) {
        case Twitter.TwitterCallbackType.LOGIN_USING_PIN:
            if(DataManager.Instance != null) {
                // Saves the four credential values under the same keys that _OnTwitterButtonPress
                // reads.
                DataManager.Instance.Save(
                    DataManager.DataID.TwitUserID, TwitterManager.Instance.UserID);

                DataManager.Instance.Save(
                    DataManager.DataID.TwitScreenName, TwitterManager.Instance.ScreenName);

                DataManager.Instance.Save(
                    DataManager.DataID.TwitToken, TwitterManager.Instance.Token);

                DataManager.Instance.Save(
                    DataManager.DataID.TwitTokenSecret, TwitterManager.Instance.TokenSecret);
            }

            TwitterManager.Instance.CallUploadMedia(
                UICamera.Instance.Screenshot.EncodeToPNG());

            TransitionAnimationManager.CreateLoadingScreen();
            break;
        case Twitter.TwitterCallbackType.SHOW_AUTH_POPUP:
            if(SceneManager.Instance != null) {

                SceneManager.Instance.SetCurrentSceneChild<GenericScene>(
                    GenericScene.SetupType.TWITTER_LOGIN,
                    "Login to Twitter", 
                    "Enter the PIN provided\nby Twitter below:",
                    (GenericScene.ResultDeleg)_PopupResult);
            }
            break;
        case Twitter.TwitterCallbackType.TWEET:
            if(SceneManager.Instance != null) {

                SceneManager.Instance.SetCurrentSceneChild<GenericScene>(
                    GenericScene.SetupType.GENERIC_ONE, 
                    "Success", 
                    "Tweet success!");
            }
            break;
        case Twitter.TwitterCallbackType.UPLOAD_MEDIA:
            // The upload response is parsed as JSON. The tweet is posted only when a
            // "media_id_string" key exists, and its value is attached as the media ID. If that key
            // is missing, nothing is posted.
            var dict = Facebook.MiniJSON.Json.Deserialize(message) as Dictionary<string, object>;
            if(dict != null) {
                foreach(string key in dict.Keys) {
                    if(key != null && key == "media_id_string") {

                        TwitterManager.Instance.CallPostTweet(
                            "Look at my progress! #NoticeMeSenpai! https://apps.example/store/noticemesenpai",
                            (string)(dict[key]));
                        break;
                    }
                }
            }
            break;
        }
    }
        
    /// <summary>
    /// Any state other than SUCCESS counts as a failure and shows the generic connection error. A
    /// successful LOGIN continues to publishing, and a successful PUBLISH_POST shows the success
    /// popup.
    /// </summary>
    private void _FBCallback(FBCallbackType type, FBCallbackState state, 
        string message) {

        if(state != FBCallbackState.SUCCESS) {

            message = "Please check your internet connection and try again.";
            if(SceneManager.Instance != null) {

                SceneManager.Instance.SetCurrentSceneChild<GenericScene>(
                    GenericScene.SetupType.GENERIC_ONE, 
                    "Error", 
                    message);
            }
            Debug.Log(message);
            return;
        }

        switch(type) {
        case FBCallbackType.LOGIN:
            // Login was started by the popup in _OnFBButtonPress, so the pending screenshot
            // publish continues here.
            FacebookManager.Instance.CallFBPublishWithScreenshot(
                UICamera.Instance.Screenshot);
            break;
        case FBCallbackType.PUBLISH_POST:

            if(SceneManager.Instance != null) {

                SceneManager.Instance.SetCurrentSceneChild<GenericScene>(
                    GenericScene.SetupType.GENERIC_ONE, 
                    "Success", 
                    "Photo posted!");
            }
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Uses the same two-pass screenshot capture as the Twitter handler before checking the
    /// Facebook login state.
    /// </summary>
    private void _OnFBButtonPress() {

        if(m_screenShot == null) {
            UIManager.IsActive = false;
            UILib.CreateScreenshot((texture) => {
                m_screenShot = texture;
                _OnFBButtonPress();
                UIManager.IsActive = true;
            });
            return;
        }

        if(FacebookManager.Instance == null) {
            return;
        }

        // Publishes directly only when the SDK is both initialized and logged in. Otherwise the
        // user is asked to log in first.
        if(FB.IsInitialized && FB.IsLoggedIn) {
            FacebookManager.Instance.CallFBPublishWithScreenshot(
                UICamera.Instance.Screenshot);
            _PauseScene();
            TransitionAnimationManager.CreateLoadingScreen();
        } else {

            if(SceneManager.Instance != null) {

                SceneManager.Instance.SetCurrentSceneChild<GenericScene>(
                    GenericScene.SetupType.FACEBOOK_LOGIN, 
                    "Error", 
                    "You are not logged in to Facebook",
                    new GenericScene.ResultDeleg((result) => {
                        FacebookManager.Instance.CallFBLogin(
                            "publish_actions, user_friends, email, public_profile", false);
                        TransitionAnimationManager.CreateLoadingScreen();
                    }));
            }
        }
    }
    #endregion
}
