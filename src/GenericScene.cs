/*
 * Shows a modal popup scene built from a prefab and configures it by the SetupType passed as the
 * first init parameter. _InitializeScene reads the parameters in the order type, title, body text
 * and an optional ResultDeleg, finds the child buttons by path, and wires each mode's controls and
 * hover effects. While the scene runs, _UpdateScene copies the on-screen keyboard's text into the
 * input TextMesh each frame. Pressing OK either quits the application, hands the input to the
 * delegate, or advances a three-step name and cafe wizard that m_nameStateIndex tracks and that
 * saves through DataManager at the end. Leaving goes through _OnExitScene, which sets
 * GameParam.WillReset and fades out first when the parent scene is a GameScene.
 */
using UnityEngine;
using PRIRORA.UI;
using SVGImporter;
using System;

public class GenericScene : Scene
{
    /// <summary>
    /// Selects which controls stay visible in _InitializeScene and what _OnOkButtonPress,
    /// _OnPrevButtonPress, _ShowKeyboard and OnDeviceBackButtonPress do.
    /// </summary>
    public enum SetupType
    {
        TWITTER_LOGIN,
        FACEBOOK_LOGIN,
        NAME_CHANGE,
        GENERIC_ONE,
        QUIT_APPLICATION
    }

    /// <summary>
    /// Result callback: TWITTER_LOGIN passes the input text and FACEBOOK_LOGIN passes string.Empty;
    /// the other modes never invoke it.
    /// </summary>
    public delegate void ResultDeleg(string result);

    // constants
    // ---------------------------------------------------------------

    private const string BACKGROUND_PATH = "bg";
    /// <summary>
    /// Paths are relative to the root prefab and are resolved with FindChild in _InitializeScene
    /// and the wizard handlers.
    /// </summary>
    private const string CANCEL_BUTTON_PATH = "MIDDLE_CENTER/cancel button";
    private const string OK_CLONE_BUTTON_PATH = "MIDDLE_CENTER/ok button";
    private const string INPUT_PATH = "MIDDLE_CENTER/input root";
    private const string FB_BUTTON_PATH = "MIDDLE_CENTER/fb button";
    private const string NAME_ICON_ONE = "MIDDLE_CENTER/popup/icon1";
    private const string NAME_ICON_TWO = "MIDDLE_CENTER/popup/icon2";
    private const string MAIN_TEXT_PATH = "MIDDLE_CENTER/popup/text";
    private const string TITLE_PATH = "MIDDLE_CENTER/popup/title";
    /// <summary>
    /// Relative to a button transform: the label child whose renderer is hidden while the button
    /// shows its pressed sprite.
    /// </summary>
    private const string TEXT_PATH = "text";

    private const string BACK_BUTTON_TEXT = "Back";
    private const string OK_BUTTON_NAME_TEXT = "Ok";
    private const string OK_PIN_BUTTON_TEXT = "Ok";
    private const string OK_CONTINUE_BUTTON_TEXT = "Done";
    /// <summary>
    /// Fallback input text used when DataManager.Instance is null; otherwise the saved player name
    /// replaces it.
    /// </summary>
    private const string DEFAULT_NAME = "Barista";
    private const string DEFAULT_PASSCODE = "Enter PIN";
    private const string DEFAULT_CAFE_NAME = "Coffee";
    /// <summary>
    /// Only NAME_CHANGE enforces this: a 15-character keyboard entry is cut to its first 12
    /// characters in _UpdateScene.
    /// </summary>
    private const int MAX_NAME_CHARACTERS = 12;

    // public constructor
    // ---------------------------------------------------------------

    public GenericScene() : base() { }

    // protected methods
    // ---------------------------------------------------------------

    protected override void _InitializeScene(params object[] param)
    {
        // validation
        if (param == null || param.Length < 1)
        {
            // Returning here leaves m_rootObj null, so _HasInitializeScene keeps reporting false.
            return;
        }

        // load root
        m_rootObj = ResourceLoader.GetResource(PrefabID.GenericRoot, true);
        if (m_rootObj == null)
        {
            return;
        }

        // setup background
        Transform bgTrans = m_rootObj.transform.FindChild(BACKGROUND_PATH);
        // The background is stretched to the screen size in pixels, for example 1920 by 1080 by 1.
        UtilityLib.SetLossyScale(bgTrans, new Vector3(Screen.width, Screen.height, 1));

        // send instructions to manager
        UILib.AutoPositionOnScreen(m_rootObj);

        // find child objects
        Transform backButtonTrans = m_rootObj.transform.FindChild(CANCEL_BUTTON_PATH);
        // Each mode below either wires or deactivates these controls.
        Transform okClonButtonTrans = m_rootObj.transform.FindChild(OK_CLONE_BUTTON_PATH);
        Transform inputTrans = m_rootObj.transform.FindChild(INPUT_PATH);
        Transform fbButtonTrans = m_rootObj.transform.FindChild(FB_BUTTON_PATH);

        // The icons are dereferenced directly, so the prefab must contain both paths.
        m_nameIconOneObj = m_rootObj.transform.FindChild(NAME_ICON_ONE).gameObject;
        m_nameIconTwoObj = m_rootObj.transform.FindChild(NAME_ICON_TWO).gameObject;

        // Both icons start hidden; only the NAME_CHANGE steps turn them on.
        m_nameIconOneObj.SetActive(false);
        m_nameIconTwoObj.SetActive(false);

        // Expected layout: [0] SetupType, [1] title, [2] body text, and an optional [3]
        // ResultDeleg.
        m_currType = (SetupType) param[0];
        string title = (string)param[1];
        string txt = (string)param[2];

        // The delegate is optional; without it the login modes exit without reporting a result.
        if (param.Length > 3)
        {
            m_rDeleg = (ResultDeleg)param[3];
        }

        Transform textTrans = m_rootObj.transform.FindChild(MAIN_TEXT_PATH);
        // The label is stored in m_labelText because the name wizard rewrites it at each step.
        m_labelText = new UIText(textTrans, UIText.AnimType.NONE);
        m_labelText.SetText(txt);

        UtilityLib.ChangeText(m_rootObj.transform.FindChild(TITLE_PATH), title);

        switch (m_currType)
        {
            case SetupType.NAME_CHANGE:
                // NAME_CHANGE starts as step 0 of the wizard, where the player name is entered and
                // only a centred OK button is shown.
                GameParam.WillShowName = false;
                GameParam.WillCloseMenu = true;
                fbButtonTrans.gameObject.SetActive(false);
                GameParam.WillReset = false;
                
                // The cancel button is created but hidden at step 0; _OnOkButtonPress shows it
                // from step 1 onward, and _OnPrevButtonPress hides it again on returning to step
                // 0.
                if (backButtonTrans != null)
                {
                    m_cancelButton = UILib.AddDefaultButton(
                        backButtonTrans,
                        _OnPrevButtonPress);

                    m_cancelButton.SetAnimation(
                        UIButton.HoverAnimTypes.SPRITE_SWAP,
                        null,
                        ResourceLoader.GetResource(SVGAssetID.RedButtonPress));

                    Transform texTrans = backButtonTrans.FindChild(TEXT_PATH);
                    MeshRenderer texMesh = texTrans.GetComponent<MeshRenderer>();

                    // Hover off restores the label at y 5 and shows it; hover over drops it to y
                    // -3.48 and hides it while the pressed sprite is shown.
                    m_cancelButton.HoverOffDeleg = delegate()
                    {
                        texTrans.localPosition = new Vector3(0, 5f, 0);
                        texMesh.enabled = true;
                    };

                    m_cancelButton.HoverOverDeleg = delegate()
                    {
                        texTrans.localPosition = new Vector3(0, -3.48f, 0);
                        texMesh.enabled = false;
                    };

                    UtilityLib.ChangeText(backButtonTrans.GetChild(0), BACK_BUTTON_TEXT);
                    UtilityLib.ChangeText(backButtonTrans.GetChild(0).GetChild(0), BACK_BUTTON_TEXT);

                    // Kept hidden until the wizard moves to step 1.
                    backButtonTrans.gameObject.SetActive(false);
                }
                {
                    // setup input
                    m_inputMesh = inputTrans.FindChild("text").GetComponent<TextMesh>();
                    m_inputMesh.text = DEFAULT_NAME;
                    if (DataManager.Instance != null)
                    {
                        // Prefills the input with the saved name, turning newlines into spaces so
                        // it shows on one line.
                        m_inputMesh.text = DataManager.Instance.Get(DataManager.DataID.PlayerName).ToString().Replace('\n', ' ');
                    }
                }

                {
                    // setup buttons
                    UtilityLib.ChangeText(okClonButtonTrans.GetChild(0), "Next");
                    UtilityLib.ChangeText(okClonButtonTrans.GetChild(0).GetChild(0), "Next");

                    Vector3 pos = okClonButtonTrans.localPosition;
                    // With the cancel button hidden, OK is centred at x 0; step 1 moves it to x
                    // 187.7 beside cancel.
                    pos.x = 0;
                    okClonButtonTrans.localPosition = pos;
                    m_okButton = UILib.AddDefaultButton(
                       okClonButtonTrans,
                       _OnOkButtonPress);

                    m_okButton.SetAnimation(
                        UIButton.HoverAnimTypes.SPRITE_SWAP,
                        null,
                        ResourceLoader.GetResource(SVGAssetID.BlueButtonPress));

                    Transform texTrans = okClonButtonTrans.FindChild(TEXT_PATH);                    
                    MeshRenderer texMesh = texTrans.GetComponent<MeshRenderer>();

                    m_okButton.HoverOffDeleg = delegate()
                    {
                        texTrans.localPosition = new Vector3(0, 5f, 0);
                        texMesh.enabled = true;
                    };

                    m_okButton.HoverOverDeleg = delegate()
                    {
                        texTrans.localPosition = new Vector3(0, -3.48f, 0);
                        texMesh.enabled = false;
                    };
                }

                // The body label is moved to 13 units above its parent's origin.
                textTrans.localPosition = Vector3.up * 13f;
                {
                    // Tapping the input area opens the keyboard with empty text, so the first
                    // keystrokes replace the prefilled value through _UpdateScene.
                    Transform justInputTrans = inputTrans.FindChild("input");
                    if (justInputTrans != null)
                    {
                        UILib.AddDefaultButton(
                            justInputTrans,
                            delegate()
                            {
                                _ShowKeyboard(string.Empty);
                            });
                    }
                }
                break;

            // PIN entry: back leaves without calling the delegate, and OK reports the typed text.
            case SetupType.TWITTER_LOGIN:
                fbButtonTrans.gameObject.SetActive(false);
                GameParam.WillReset = false;
                
                if (backButtonTrans != null)
                {
                    UIButton uButton = UILib.AddDefaultButton(
                        backButtonTrans,
                        _OnExitScene);

                    uButton.SetAnimation(
                        UIButton.HoverAnimTypes.SPRITE_SWAP,
                        null,
                        ResourceLoader.GetResource(SVGAssetID.RedButtonPress));

                    Transform texTrans = backButtonTrans.FindChild(TEXT_PATH);
                    MeshRenderer texMesh = texTrans.GetComponent<MeshRenderer>();

                    uButton.HoverOffDeleg = delegate()
                    {
                        texTrans.localPosition = new Vector3(0, 5f, 0);
                        texMesh.enabled = true;
                    };

                    uButton.HoverOverDeleg = delegate()
                    {
                        texTrans.localPosition = new Vector3(0, -3.48f, 0);
                        texMesh.enabled = false;
                    };
                }

                // setup input
                m_inputMesh = inputTrans.FindChild("text").GetComponent<TextMesh>();
                // Placeholder shown until typing; if OK is pressed without opening the keyboard,
                // the delegate receives this placeholder.
                m_inputMesh.text = DEFAULT_PASSCODE;

                // setup buttons
                UtilityLib.ChangeText(okClonButtonTrans.GetChild(0), OK_PIN_BUTTON_TEXT);
                UtilityLib.ChangeText(okClonButtonTrans.GetChild(0).GetChild(0), OK_PIN_BUTTON_TEXT);

                m_okButton = UILib.AddDefaultButton(
                   okClonButtonTrans,
                   _OnOkButtonPress);

                m_okButton.SetAnimation(
                    UIButton.HoverAnimTypes.SPRITE_SWAP,
                    null,
                    ResourceLoader.GetResource(SVGAssetID.BlueButtonPress));

                {
                    Transform texTrans = okClonButtonTrans.FindChild(TEXT_PATH);
                    MeshRenderer texMesh = texTrans.GetComponent<MeshRenderer>();

                    m_okButton.HoverOffDeleg = delegate()
                    {
                        texTrans.localPosition = new Vector3(0, 5f, 0);
                        texMesh.enabled = true;
                    };

                    m_okButton.HoverOverDeleg = delegate()
                    {
                        texTrans.localPosition = new Vector3(0, -3.48f, 0);
                        texMesh.enabled = false;
                    };
                }

                textTrans.localPosition = Vector3.up * 13f;
                {
                    Transform justInputTrans = inputTrans.FindChild("input");
                    if (justInputTrans != null)
                    {
                        UILib.AddDefaultButton(
                            justInputTrans,
                            delegate()
                            {
                                _ShowKeyboard(string.Empty);
                            });
                    }
                }
                break;

            // Confirmation popup: OK quits the application and back closes the popup.
            case SetupType.QUIT_APPLICATION:
                GameParam.WillCloseMenu = true;

                if (backButtonTrans != null)
                {
                    UIButton uButton = UILib.AddDefaultButton(
                       backButtonTrans,
                       _OnExitScene);

                    uButton.SetAnimation(
                        UIButton.HoverAnimTypes.SPRITE_SWAP,
                        null,
                        ResourceLoader.GetResource(SVGAssetID.RedButtonPress));

                    Transform texTrans = backButtonTrans.FindChild(TEXT_PATH);
                    MeshRenderer texMesh = texTrans.GetComponent<MeshRenderer>();

                    uButton.HoverOffDeleg = delegate()
                    {
                        texTrans.localPosition = new Vector3(0, 5f, 0);
                        texMesh.enabled = true;
                    };

                    uButton.HoverOverDeleg = delegate()
                    {
                        texTrans.localPosition = new Vector3(0, -3.48f, 0);
                        texMesh.enabled = false;
                    };
                }

                // No text entry in this mode, so the input and Facebook controls are hidden.
                inputTrans.gameObject.SetActive(false);
                fbButtonTrans.gameObject.SetActive(false);
                
                // setup buttons
                UtilityLib.ChangeText(okClonButtonTrans.GetChild(0), OK_BUTTON_NAME_TEXT);
                UtilityLib.ChangeText(okClonButtonTrans.GetChild(0).GetChild(0), OK_BUTTON_NAME_TEXT);

                m_okButton = UILib.AddDefaultButton(
                   okClonButtonTrans,
                   _OnOkButtonPress);

                m_okButton.SetAnimation(
                    UIButton.HoverAnimTypes.SPRITE_SWAP,
                    null,
                    ResourceLoader.GetResource(SVGAssetID.BlueButtonPress));

                // During the SUSPEND_GAME_TEXT tutorial state OK is hidden, leaving back as the
                // only button.
                if (GameParam.CurrentTutorialState == GameParam.TutorialState.SUSPEND_GAME_TEXT)
                {
                    okClonButtonTrans.gameObject.SetActive(false);
                }

                break;

            // Single-button message: back is wired but then hidden, so OK, which exits, is the
            // only control.
            case SetupType.GENERIC_ONE:
                if (backButtonTrans != null)
                {
                    UIButton uButton = UILib.AddDefaultButton(
                       backButtonTrans,
                       _OnExitScene);

                    uButton.SetAnimation(
                        UIButton.HoverAnimTypes.SPRITE_SWAP,
                        null,
                        ResourceLoader.GetResource(SVGAssetID.RedButtonPress));

                    Transform texTrans = backButtonTrans.FindChild(TEXT_PATH);
                    MeshRenderer texMesh = texTrans.GetComponent<MeshRenderer>();

                    uButton.HoverOffDeleg = delegate()
                    {
                        texTrans.localPosition = new Vector3(0, 5f, 0);
                        texMesh.enabled = true;
                    };

                    uButton.HoverOverDeleg = delegate()
                    {
                        texTrans.localPosition = new Vector3(0, -3.48f, 0);
                        texMesh.enabled = false;
                    };
                }

                backButtonTrans.gameObject.SetActive(false);
                inputTrans.gameObject.SetActive(false);
                fbButtonTrans.gameObject.SetActive(false);
                // Places OK at y -337.8, the same height the name wizard uses for its OK button.
                okClonButtonTrans.localPosition = Vector3.down * 337.8f;

                // setup buttons
                UtilityLib.ChangeText(okClonButtonTrans.GetChild(0), OK_BUTTON_NAME_TEXT);
                UtilityLib.ChangeText(okClonButtonTrans.GetChild(0).GetChild(0), OK_BUTTON_NAME_TEXT);

                m_okButton = UILib.AddDefaultButton(
                   okClonButtonTrans,
                   _OnOkButtonPress);

                m_okButton.SetAnimation(
                    UIButton.HoverAnimTypes.SPRITE_SWAP,
                    null,
                    ResourceLoader.GetResource(SVGAssetID.BlueButtonPress));

                if (GameParam.CurrentTutorialState == GameParam.TutorialState.SUSPEND_GAME_TEXT)
                {
                    okClonButtonTrans.gameObject.SetActive(false);
                }

                break;
            // Facebook button takes the OK role and calls _OnOkButtonPress; the normal OK and
            // input are hidden.
            case SetupType.FACEBOOK_LOGIN:
                inputTrans.gameObject.SetActive(false);
                okClonButtonTrans.gameObject.SetActive(false);
                GameParam.WillReset = false;
                
                if (backButtonTrans != null)
                {
                    SVGRenderer svg = backButtonTrans.GetComponent<SVGRenderer>();
                    // Back uses the long red sprite, with its matching long pressed sprite set
                    // below.
                    svg.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.RedLongButton);

                    UIButton uButton = UILib.AddDefaultButton(
                        backButtonTrans,
                        _OnExitScene);

                    uButton.SetAnimation(
                        UIButton.HoverAnimTypes.SPRITE_SWAP,
                        null,
                        ResourceLoader.GetResource(SVGAssetID.RedLongButtonPress));

                    Transform texTrans = backButtonTrans.FindChild(TEXT_PATH);
                    MeshRenderer texMesh = texTrans.GetComponent<MeshRenderer>();

                    uButton.HoverOffDeleg = delegate()
                    {
                        texTrans.localPosition = new Vector3(0, 5f, 0);
                        texMesh.enabled = true;
                    };

                    uButton.HoverOverDeleg = delegate()
                    {
                        texTrans.localPosition = new Vector3(0, -3.48f, 0);
                        texMesh.enabled = false;
                    };
                }

                if (fbButtonTrans != null)
                {
                    UIButton uButton = UILib.AddDefaultButton(
                        fbButtonTrans,
                        _OnOkButtonPress);

                    uButton.SetAnimation(
                        UIButton.HoverAnimTypes.SPRITE_SWAP,
                        null,
                        ResourceLoader.GetResource(SVGAssetID.FBLongButtonPress));

                    Transform texTrans = fbButtonTrans.FindChild(TEXT_PATH);
                    MeshRenderer texMesh = texTrans.GetComponent<MeshRenderer>();

                    // The Facebook label keeps x 27.3 and moves from y 7.6 down to y -0.88 while
                    // pressed.
                    uButton.HoverOffDeleg = delegate()
                    {
                        texTrans.localPosition = new Vector3(27.3f, 7.6f, 0);
                        texMesh.enabled = true;
                    };

                    uButton.HoverOverDeleg = delegate()
                    {
                        texTrans.localPosition = new Vector3(27.3f, -0.88f, 0);
                        texMesh.enabled = false;
                    };
                }

                break;

            default:
                break;
        }

        {
            // Runs after every mode and replaces the OK hover delegates set above with the same
            // offsets; in FACEBOOK_LOGIN m_okButton stays null, so the Facebook button's own
            // delegates are left alone.
            Transform texTrans = okClonButtonTrans.FindChild(TEXT_PATH);
            MeshRenderer texMesh = texTrans.GetComponent<MeshRenderer>();

            if (m_okButton != null)
            {
                m_okButton.HoverOffDeleg = delegate()
                {
                    texTrans.localPosition = new Vector3(0, 5f, 0);
                    texMesh.enabled = true;
                };

                m_okButton.HoverOverDeleg = delegate()
                {
                    texTrans.localPosition = new Vector3(0, -3.48f, 0);
                    texMesh.enabled = false;
                };
            }
        }
    }

    /// <summary>
    /// Reports ready only once the root prefab has loaded, and starts a black fade-out only when no
    /// previous transition was recorded.
    /// </summary>
    protected override bool _HasInitializeScene()
    {
        if (UtilityLib.CheckIfOneIsNull(m_rootObj))
        {
            return false;
        }

        if (TransitionAnimationManager.PreviousAnimation == TransitionAnimationManager.TransitionTypes.NONE)
        {
            TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);
        }

        return true;
    }

    /// <summary>
    /// Closes the loading screen every frame, then mirrors the open keyboard's text into the input
    /// mesh.
    /// </summary>
    protected override void _UpdateScene(float dt)
    {
        TransitionAnimationManager.CloseLoadingScreen();
        if (m_keyBoard != null)
        {
            if (m_inputMesh != null)
            {
                if (m_currType == SetupType.NAME_CHANGE &&
                    m_keyBoard.text.Length > MAX_NAME_CHARACTERS)
                {
                    // Truncation happens first and the newline replacement keeps the length, so
                    // the result is at most 12 characters.
                    m_keyBoard.text =
                        m_keyBoard.text.Substring(0, MAX_NAME_CHARACTERS).Replace('\n', ' ');
                }
                m_inputMesh.text = m_keyBoard.text;
            }

            // if exit then
            if (m_keyBoard.active == false)
            {
                // Once the keyboard is dismissed the close hook runs and the reference is cleared,
                // so the next tap opens a new keyboard.
                _OnKeyboardClose();
                m_keyBoard = null;
            }
        }
    }

    // override methods
    // ---------------------------------------------------------------

    public override void OnDeviceBackButtonPress()
    {
        // Only NAME_CHANGE, which steps the wizard back, and QUIT_APPLICATION, which closes the
        // popup, react to the device back button; other modes ignore it.
        if (m_currType == SetupType.NAME_CHANGE)
        {
            _OnPrevButtonPress();
        }
        else if (m_currType == SetupType.QUIT_APPLICATION)
        {
            _OnExitScene();
        }
    }

    // private methods
    // ---------------------------------------------------------------

    private void _OnPrevButtonPress()
    {
        // Moves the NAME_CHANGE wizard back one step; at step 0 nothing happens, and other modes
        // are ignored.
        switch (m_currType)
        {
            case SetupType.NAME_CHANGE:
                {
                    switch (m_nameStateIndex)
                    {
                        // From the cafe step back to the name step: restores the captured player
                        // name, hides cancel and recentres OK at (0, -337.8).
                        case 1:
                            // back to 0
                            m_nameIconOneObj.SetActive(false);
                            m_inputMesh.text = m_playerName;
                            UtilityLib.ChangeText(
                                m_rootObj.transform.FindChild(TITLE_PATH),
                                "Character Name");
                            m_labelText.SetText("Please enter your name:");
                            m_nameStateIndex = 0;
                            m_cancelButton.transform.gameObject.SetActive(false);
                            m_okButton.transform.localPosition = new Vector3(0, -337.8f, 0);
                            break;
                        // From the summary back to the cafe step: restores the captured cafe name,
                        // shows the input again and relabels OK as Next.
                        case 2:
                            // back to 1
                            m_nameIconOneObj.SetActive(true);
                            m_nameIconTwoObj.SetActive(false);

                            m_inputMesh.text = m_cafeName;
                            UtilityLib.ChangeText(
                                m_rootObj.transform.FindChild(TITLE_PATH),
                                "Cafe Name");
                            m_labelText.SetText("Please enter your\nCafe Name.");
                            m_nameStateIndex = 1;
                            m_inputMesh.transform.parent.gameObject.SetActive(true);
                            UtilityLib.ChangeText(
                                m_okButton.transform.GetChild(0),
                                "Next");
                            UtilityLib.ChangeText(
                                m_okButton.transform.GetChild(0).GetChild(0),
                                "Next");
                            break;
                        default:
                            break;
                    }
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Decides what OK does for the current mode; every branch except QUIT_APPLICATION and the
    /// first two wizard steps leaves through _OnExitScene.
    /// </summary>
    private void _OnOkButtonPress()
    {
        // based on curr type, exit child scene
        switch (m_currType)
        {
            case SetupType.QUIT_APPLICATION:
                Application.Quit();
                break;
            case SetupType.TWITTER_LOGIN:
                {
                    // The exit is requested before the delegate runs; under the fade path the
                    // actual scene exit is deferred until the transition finishes.
                    _OnExitScene();

                    // invoke result delegate
                    if (m_rDeleg != null && m_inputMesh != null)
                    {
                        m_rDeleg(m_inputMesh.text);
                    }
                }
                break;
            case SetupType.FACEBOOK_LOGIN:
                {
                    _OnExitScene();

                    // invoke result delegate
                    if (m_rDeleg != null)
                    {
                        m_rDeleg(string.Empty);
                    }
                }
                break;

            case SetupType.NAME_CHANGE:
                {
                    // Wizard order is 0 player name, 1 cafe name, 2 summary, then save and exit.
                    switch (m_nameStateIndex)
                    {
                        case 0:
                            // state one
                            m_nameIconOneObj.SetActive(true);
                            // Captures the name before the input is reused for the cafe name.
                            m_playerName = m_inputMesh.text;
                            m_inputMesh.text = DEFAULT_CAFE_NAME;
                            if (DataManager.Instance != null)
                            {
                                // Prefills with the saved cafe name, replacing the default.
                                m_inputMesh.text = DataManager.Instance.Get(DataManager.DataID.CafeName).ToString();
                            }

                            UtilityLib.ChangeText(
                                m_rootObj.transform.FindChild(TITLE_PATH),
                                "Cafe Name");
                            m_labelText.SetText("Please enter your\nCafe Name.");
                            m_nameStateIndex = 1;
                            m_cancelButton.transform.gameObject.SetActive(true);
                            // OK shifts right to x 187.7 so it sits beside the now visible cancel
                            // button.
                            m_okButton.transform.localPosition = new Vector3(187.7f, -337.8f, 0);
                            break;
                        case 1:
                            // state two
                            m_nameIconOneObj.SetActive(false);
                            m_nameIconTwoObj.SetActive(true);
                            m_cafeName = m_inputMesh.text;
                            UtilityLib.ChangeText(
                                m_rootObj.transform.FindChild(TITLE_PATH),
                                "Profile Summary");
                            // With name Barista and cafe Coffee the summary ends in "Cafe Name:"
                            // followed by "Coffee Cafe" on the next line.
                            m_labelText.SetText("\n\nCharacter Name:\n" + m_playerName + "\n\nCafe Name:\n" + m_cafeName + " Cafe");
                            m_nameStateIndex = 2;
                            // Hides the input root on the summary step; stepping back shows it
                            // again.
                            m_inputMesh.transform.parent.gameObject.SetActive(false);
                            UtilityLib.ChangeText(
                                m_okButton.transform.GetChild(0),
                                OK_CONTINUE_BUTTON_TEXT);
                            UtilityLib.ChangeText(
                                m_okButton.transform.GetChild(0).GetChild(0),
                                OK_CONTINUE_BUTTON_TEXT);
                            break;
                        case 2:
                            // state three
                            if (DataManager.Instance != null)
                            {
                                // Names are saved only at this final step, and only when a
                                // DataManager exists; the scene exits either way.
                                DataManager.Instance.Save(
                                    DataManager.DataID.PlayerName,
                                    m_playerName);
                                DataManager.Instance.Save(
                                    DataManager.DataID.CafeName,
                                    m_cafeName);
                            }
                            _OnExitScene();
                            break;
                        default:
                            break;
                    }
                }
                break;

            // GENERIC_ONE and any other type simply close the popup.
            default:
                {
                    _OnExitScene();
                }
                break;
        }
    }

    /// <summary>
    /// Called from _UpdateScene when the keyboard closes; currently does nothing.
    /// </summary>
    private void _OnKeyboardClose()
    {

    }

    /// <summary>
    /// Opens a number pad for the PIN and a name pad for names, with autocorrection, multiline and
    /// secure input off and alert on; other modes open nothing, so m_keyBoard stays null.
    /// </summary>
    private void _ShowKeyboard(string text)
    {
        switch (m_currType)
        {
            case SetupType.TWITTER_LOGIN:
                m_keyBoard = TouchScreenKeyboard.Open(text,
                                                    TouchScreenKeyboardType.NumberPad,
                                                    false, false, false, true);
                break;
            case SetupType.NAME_CHANGE:
                m_keyBoard = TouchScreenKeyboard.Open(text,
                                                    TouchScreenKeyboardType.NamePhonePad,
                                                    false, false, false, true);
                break;
            default:
                break;
        }
    }

    private void _OnExitScene()
    {
        // The reset flag is set before any exit path, even when no SceneManager exists.
        GameParam.WillReset = true;
        if (SceneManager.Instance != null)
        {
            // UI input is turned off so no further button presses arrive during the exit.
            UIManager.IsActive = false;

            // Inside a GameScene the exit waits for a black fade-in; QUIT_APPLICATION and other
            // parents exit immediately.
            if (SceneManager.Instance.CurrentScene.Parent is GameScene &&
                m_currType != SetupType.QUIT_APPLICATION)
            {
                TransitionAnimationManager.StartTransition(
                    TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN,
                    delegate()
                    {
                        SceneManager.Instance.ExitCurrentScene();
                    });
            }
            else
            {
                SceneManager.Instance.ExitCurrentScene();
            }
        }
    }

    // private variables
    // --------------------------------------------------------

    private GameObject m_rootObj;
    /// <summary>
    /// Optional result callback taken from the fourth init parameter.
    /// </summary>
    private ResultDeleg m_rDeleg;
    /// <summary>
    /// Defaults to GENERIC_ONE until _InitializeScene reads the first parameter.
    /// </summary>
    private SetupType m_currType = SetupType.GENERIC_ONE;
    private TextMesh m_inputMesh;

    /// <summary>
    /// Wizard step from 0 to 2, read only in NAME_CHANGE.
    /// </summary>
    private int m_nameStateIndex;
    /// <summary>
    /// Values captured at each wizard step so stepping back can restore them and the final step can
    /// save them.
    /// </summary>
    private string m_playerName = string.Empty;
    private string m_cafeName = string.Empty;
    private UIText m_labelText;

    private GameObject m_nameIconOneObj;
    private GameObject m_nameIconTwoObj;

    private UIButton m_okButton;
    private UIButton m_cancelButton;

    /// <summary>
    /// Non-null only while a keyboard opened by _ShowKeyboard is still active.
    /// </summary>
    TouchScreenKeyboard m_keyBoard;
}
