/*
 * Runs the daily login reward screen. Initialization builds every panel from one prefab: an intro
 * panel with an OK button, a grid of day tiles, a reward panel, a completion panel and a
 * no-internet error panel. It then hides all of them except the intro panel and the frame. The
 * stored day count chooses which tile gets a paused unlock animation and which reward delegate is
 * kept. Pressing OK first checks GameParam.IsInternetAvailable; if the check passes, the grid is
 * shown and the animation resumes. The animation chain ends in _OnFinishAnim, which grants the
 * stored reward or, on the last day, shows the completion panel. Exiting fades to black, leaves
 * the scene and may open a CG scene for characters whose CG is new.
 */
using System.Collections.Generic;

using UnityEngine;

using PRIRORA.Animation;
using SVGImporter;
using PRIRORA.UI;

public class DailyScene : Scene
{
    /// <summary>
    /// Instance of PrefabID.DailyRoot; all panels are looked up under its "MIDDLE_CENTER" child.
    /// </summary>
    GameObject m_rootObj = null;
    /// <summary>
    /// Intro panel "0", which holds m_okButton; hidden when OK succeeds.
    /// </summary>
    GameObject m_firstObj = null;
    /// <summary>
    /// Day grid panel "1"; hidden after it is built and shown by _OnOkButtonPress.
    /// </summary>
    GameObject m_secondObj = null;
    /// <summary>
    /// Reward panel "2", shown by _OnFinishAnim on every day except the last.
    /// </summary>
    GameObject m_thirdObj = null;
    /// <summary>
    /// Frame around the panels; hidden together with the grid in _OnFinishAnim.
    /// </summary>
    GameObject m_frameObj = null;
    /// <summary>
    /// Completion panel "3", shown by _OnFinishAnim only when m_isLast is set.
    /// </summary>
    GameObject m_fourthObj = null;
    /// <summary>
    /// "no internet" panel, shown by _OnOkButtonPress when offline and hidden again by _UpdateScene
    /// once the connection is back.
    /// </summary>
    GameObject m_errorObj = null;

    /// <summary>
    /// Set only when daysPlaying is 15; makes _OnFinishAnim show m_fourthObj instead of granting
    /// m_deleg.
    /// </summary>
    bool m_isLast = false;
    /// <summary>
    /// Chosen by the reward switch for daysPlaying 0 to 14 and left null for any other value, so
    /// day 15 grants nothing through it.
    /// </summary>
    AddReward m_deleg = null;
    /// <summary>
    /// Kept in a field so it can be disabled while the error panel is up and re-enabled by
    /// _UpdateScene; _UpdateScene does nothing while it is null.
    /// </summary>
    UIButton m_okButton = null;
    delegate void AddReward();

    /// <summary>
    /// Created paused on the current day's tile and resumed by _OnOkButtonPress; stays null if no
    /// tile index equals daysPlaying.
    /// </summary>
    AnimationBehavior m_unlockAnim = null;

    /// <summary>
    /// Returns early if the prefab or DataManager is missing; the panel fields then stay null, and
    /// _HasInitializeScene reports false.
    /// </summary>
    protected override void _InitializeScene(params object[] param)
    {
        m_rootObj = ResourceLoader.GetResource(PrefabID.DailyRoot, true);
        if (m_rootObj == null || DataManager.Instance == null)
        {
            return;
        }
        // The background "bg" is stretched to the screen size in world scale so it covers the
        // whole screen.
        UILib.AutoPositionOnScreen(m_rootObj);
        UtilityLib.SetLossyScale(m_rootObj.transform.FindChild("bg"), new Vector3(Screen.width, Screen.height, 1.0f));

        Transform frameObj = m_rootObj.transform.FindChild("MIDDLE_CENTER/frame");
        if (frameObj != null)
        {
            m_frameObj = frameObj.gameObject;
        }

        Transform firstTransform = m_rootObj.transform.FindChild("MIDDLE_CENTER/0");
        if (firstTransform != null)
        {
            Transform okTransform = firstTransform.FindChild("ok button");
            if (okTransform != null)
            {
                m_okButton = UILib.AddDefaultButton(okTransform, _OnOkButtonPress);
                // SPRITE_SWAP shows BlueButtonPress while the button is pressed. The hover
                // delegates move the label to y -3.48 and hide it when over, then restore it to y
                // 5 and show it when off; the other buttons below repeat this pattern.
                m_okButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BlueButtonPress));
                Transform textTrans = okTransform.FindChild("text");
                MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();
                m_okButton.HoverOffDeleg = delegate
                {
                    textTrans.localPosition = new Vector3(0.0f, 5.0f, 0.0f);
                    textMesh.enabled = true;
                };

                m_okButton.HoverOverDeleg = delegate
                {
                    textTrans.localPosition = new Vector3(0.0f, -3.48f, 0.0f);
                    textMesh.enabled = false;
                };
            }

            m_firstObj = firstTransform.gameObject;
        }

        // Zero-based index of the tile to unlock in this session; tiles below it count as already
        // claimed. -1 means no reward has been taken yet, so it is recorded and treated as day 0.
        int daysPlaying = DataManager.Instance.GetDaysPlaying();

        if (daysPlaying == -1)
        {
            DataManager.Instance.SetHasGotFirstReward();
            daysPlaying = 0;
        }

        Transform secondTransform = m_rootObj.transform.FindChild("MIDDLE_CENTER/1");
        if (secondTransform != null)
        {
            m_secondObj = secondTransform.gameObject;

            Transform root1 = secondTransform.FindChild("root1");
            Transform root2 = secondTransform.FindChild("root2");

            Transform starRoot = secondTransform.FindChild("star root");

            
            // Tile "15" in the second grid; it is hidden once the full cycle has been completed
            // before.
            Transform specialTransform = root2.FindChild("15");

            
            // Both branches reset only the stored counter; the local daysPlaying keeps its value
            // for the rest of this setup. Before the first completion the cycle ends on day 15,
            // which also sets m_isLast. After completion, tile 15 is hidden and the reset already
            // happens on day 14.
            if (daysPlaying == 15)
            {
                m_isLast = true;
                DataManager.Instance.ResetDaysPlaying();
            }
            else if (daysPlaying == 14 && DataManager.Instance.HasCompletedDailyRewards)
            {
                DataManager.Instance.ResetDaysPlaying();
            }

            if (DataManager.Instance.HasCompletedDailyRewards)
            {
                specialTransform.gameObject.SetActive(false);
            }

            // Days 0 to 8 use root1's nine tiles "0".."8", and later days use root2's tiles
            // "9".."15"; the other root is hidden.
            if (daysPlaying < 9)
            {
                root2.gameObject.SetActive(false);

                for (int i = 0; i < 9; i++)
                {
                    Transform tempTrans = root1.FindChild(i.ToString());

                    Transform closeTrans = tempTrans.FindChild("closed");
                    // The cover's third child; the final alpha changes in the unlock chain act on
                    // it.
                    SVGRenderer block = closeTrans.GetChild(2).GetComponent<SVGRenderer>();
                    // Example with daysPlaying 3: the covers of tiles 0 to 2 are hidden, tiles 3
                    // to 8 keep their covers labeled "4" to "9", and tile 3 also gets the star and
                    // the animation.
                    if (i < daysPlaying)
                    {
                        closeTrans.gameObject.SetActive(false);
                    }

                    else
                    {
                        // Remaining covers are raised 10 sorting steps, and their labels show the
                        // one-based day, so tile "0" reads "1".
                        SVGRenderer[] renderList = closeTrans.GetComponentsInChildren<SVGRenderer>();
                        if (renderList != null)
                        {
                            foreach (SVGRenderer curRender in renderList)
                            {
                                curRender.sortingOrder += 10;
                            }
                        }

                        TextMesh text = closeTrans.GetComponentInChildren<TextMesh>();
                        if (text != null)
                        {
                            text.renderer.sortingOrder += 10;
                            text.text = (i + 1).ToString();
                        }

                        if (i == daysPlaying)
                        {
                            // The star is moved onto the current tile at scale zero so it stays
                            // invisible until the unlock chain grows it.
                            starRoot.parent = tempTrans;
                            starRoot.localScale = Vector3.zero;
                            starRoot.localPosition = Vector3.zero;

                            // Rocks the cover between +2.5 and -2.5 around z. When it ends, the
                            // first two cover children are hidden, the star grows to scale 1, and
                            // block gets a LerpAlphaColorChange of (1.0, 0.0, 0.3). When the star
                            // has grown it collapses again, and block gets a second change of
                            // (0.0, 0.001, 0.3) whose end calls _OnFinishAnim.
                            m_unlockAnim = AnimationLib.PingPongRotationGameObject(closeTrans.gameObject, Vector3.forward * 2.5f, Vector3.forward * -2.5f, 20.0f);
                            m_unlockAnim.onEnd = delegate
                            {
                                closeTrans.GetChild(0).SafeSetActive(false);
                                closeTrans.GetChild(1).SafeSetActive(false);

                                AnimationBehavior anim2 = AnimationLib.LerpLocalScaleGameObject(starRoot.gameObject, Vector3.one, 1.0f);
                                anim2.onEnd = delegate
                                {
                                    starRoot.localScale = Vector3.zero;

                                    AnimationBehavior anim3 = AnimationLib.LerpAlphaColorChange(block, 0.0f, 0.001f, 0.3f);
                                    anim3.onEnd = _OnFinishAnim;
                                };

                                AnimationLib.LerpAlphaColorChange(block, 1.0f, 0.0f, 0.3f);
                            };

                            // Paused so nothing plays while the grid is hidden; _OnOkButtonPress
                            // resumes it.
                            m_unlockAnim.Pause();
                        }
                    }
                }
            }

            else
            {
                root1.gameObject.SetActive(false);

                for (int i = 9; i < 16; i++)
                {
                    Transform tempTrans = root2.FindChild(i.ToString());

                    Transform closeTrans = tempTrans.FindChild("closed");
                    SVGRenderer block = null;
                    // A tile without a "closed" child uses its first child as the cover and that
                    // child's own renderer as block.
                    if(closeTrans == null)
                    {
                        closeTrans = tempTrans.GetChild(0);
                        block = closeTrans.GetComponent<SVGRenderer>();
                    }
                    else
                    {
                        block = closeTrans.GetChild(2).GetComponent<SVGRenderer>();
                    }

                    if (i < daysPlaying)
                    {
                        closeTrans.gameObject.SetActive(false);
                    }

                    else
                    {

                        // Tile 15 gets no sorting change and no number label.
                        if(i != 15)
                        {
                            SVGRenderer[] renderList = closeTrans.GetComponentsInChildren<SVGRenderer>();
                            if (renderList != null)
                            {
                                foreach (SVGRenderer curRender in renderList)
                                {
                                    curRender.sortingOrder += 10;
                                }
                            }

                            TextMesh text = closeTrans.GetComponentInChildren<TextMesh>();
                            if (text != null)
                            {
                                text.renderer.sortingOrder += 10;
                                text.text = (i + 1).ToString();
                            }
                        }                        

                        if (i == daysPlaying)
                        {
                            starRoot.parent = tempTrans;
                            starRoot.localScale = Vector3.zero;
                            starRoot.localPosition = Vector3.zero;

                            // A C# for loop shares one variable across all closures, and by the
                            // time onEnd runs i would be 16. The copy keeps the tile's own index
                            // for the check inside.
                            int index = i;
                            m_unlockAnim = AnimationLib.PingPongRotationGameObject(closeTrans.gameObject, Vector3.forward * 2.5f, Vector3.forward * -2.5f, 20.0f);
                            m_unlockAnim.onEnd = delegate
                            {
                                // The cover child hiding is skipped for tile 15.
                                if (index != 15)
                                {
                                    closeTrans.GetChild(0).SafeSetActive(false);
                                    closeTrans.GetChild(1).SafeSetActive(false);
                                }
                                    

                                AnimationBehavior anim2 = AnimationLib.LerpLocalScaleGameObject(starRoot.gameObject, Vector3.one, 1.0f);
                                anim2.onEnd = delegate
                                {
                                    starRoot.localScale = Vector3.zero;

                                    AnimationBehavior anim3 = AnimationLib.LerpAlphaColorChange(block, 0.0f, 0.001f, 0.3f);
                                    anim3.onEnd = _OnFinishAnim;
                                };

                                AnimationLib.LerpAlphaColorChange(block, 1.0f, 0.0f, 0.3f);
                            };

                            m_unlockAnim.Pause();
                        }
                    }
                }
            }

            // The grid is built in full while hidden and only appears after OK passes the internet
            // check.
            m_secondObj.SetActive(false);
        }


        Transform thirdTransform = m_rootObj.transform.FindChild("MIDDLE_CENTER/2");
        if (thirdTransform != null)
        {
            m_thirdObj = thirdTransform.gameObject;
            Transform okTransform = thirdTransform.FindChild("ok button");
            if(okTransform != null)
            {
                // The reward panel's OK leaves the scene; the reward itself is granted earlier, in
                // _OnFinishAnim.
                UIButton okButton = UILib.AddDefaultButton(okTransform, _OnExitScene);
                okButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BlueButtonPress));
                Transform textTrans = okTransform.FindChild("text");
                MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();
                okButton.HoverOffDeleg = delegate
                {
                    textTrans.localPosition = new Vector3(0.0f, 5.0f, 0.0f);
                    textMesh.enabled = true;
                };

                okButton.HoverOverDeleg = delegate
                {
                    textTrans.localPosition = new Vector3(0.0f, -3.48f, 0.0f);
                    textMesh.enabled = false;
                };
            }

            // Currency rewards use icon and count and hide item; bean rewards hide icon and set
            // the "text" label and the item image. Gem days swap the icon to IconGem, while coin
            // days keep the prefab's icon.
            Transform iconTrans = thirdTransform.FindChild("icon");
            Transform textObj = thirdTransform.FindChild("count");
            Transform earnedString = thirdTransform.FindChild("text");
            Transform itemTrans = thirdTransform.FindChild("item");

            SVGRenderer icon = iconTrans.GetComponent<SVGRenderer>();
            SVGRenderer item = itemTrans.GetComponent<SVGRenderer>();

            // Each case sets the display and stores the matching reward in m_deleg without
            // granting it. Example: daysPlaying 11 shows "500" and later calls IncreaseCoins(500).
            // The bean cases add three units to CoffeeList index 1, 2, 3 or 4 through three
            // AddCount calls. The delegates check the managers for null when they run, not now.
            switch (daysPlaying)
            {
                // Case 0 changes no item graphic, so the prefab's image is used with the "Premium
                // Beans x3" text.
                case 0:
                    iconTrans.gameObject.SetActive(false);
                    UtilityLib.ChangeText(earnedString, "Premium Beans x3");
                    m_deleg = delegate
                    {
                        if (GameManager.Instance != null)
                        {
                            GameManager.Instance.GetCafe.CoffeeList[1].AddCount();
                            GameManager.Instance.GetCafe.CoffeeList[1].AddCount();
                            GameManager.Instance.GetCafe.CoffeeList[1].AddCount();
                        }
                    }; break;
                case 1:
                    itemTrans.gameObject.SetActive(false);
                    UtilityLib.ChangeText(textObj, "150");
                    m_deleg = delegate
                    {
                        if (DataManager.Instance != null)
                        {
                            DataManager.Instance.IncreaseCoins(150);
                        }

                    }; break;
                case 2:
                    itemTrans.gameObject.SetActive(false);
                    icon.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.IconGem);
                    UtilityLib.ChangeText(textObj, "30");
                    m_deleg = delegate
                    {
                        if (DataManager.Instance != null)
                        {
                            DataManager.Instance.IncreaseGems(30);
                        }

                    }; break;
                case 3:
                    itemTrans.gameObject.SetActive(false);
                    UtilityLib.ChangeText(textObj, "200");
                    m_deleg = delegate
                    {
                        if (DataManager.Instance != null)
                        {
                            DataManager.Instance.IncreaseCoins(200);
                        }

                    }; break;
                case 4:
                    itemTrans.gameObject.SetActive(false);
                    UtilityLib.ChangeText(textObj, "250");
                    m_deleg = delegate
                    {
                        if (DataManager.Instance != null)
                        {
                            DataManager.Instance.IncreaseCoins(250);
                        }
                    }; break;
                case 5:
                    iconTrans.gameObject.SetActive(false);
                    UtilityLib.ChangeText(earnedString, "Gourmet Beans x3");
                    item.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.Gourmet_Beans);
                    m_deleg = delegate
                    {
                        if (GameManager.Instance != null)
                        {
                            GameManager.Instance.GetCafe.CoffeeList[2].AddCount();
                            GameManager.Instance.GetCafe.CoffeeList[2].AddCount();
                            GameManager.Instance.GetCafe.CoffeeList[2].AddCount();
                        }
                    }; break;
                case 6:
                    itemTrans.gameObject.SetActive(false);
                    icon.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.IconGem);
                    UtilityLib.ChangeText(textObj, "30");
                    m_deleg = delegate
                    {
                        if (DataManager.Instance != null)
                        {
                            DataManager.Instance.IncreaseGems(30);
                        }

                    }; break;
                case 7:
                    itemTrans.gameObject.SetActive(false);
                    UtilityLib.ChangeText(textObj, "200");
                    m_deleg = delegate
                    {
                        if (DataManager.Instance != null)
                        {
                            DataManager.Instance.IncreaseCoins(200);
                        }

                    }; break;
                case 8:
                    iconTrans.gameObject.SetActive(false);
                    UtilityLib.ChangeText(earnedString, "Golden Beans x3");
                    item.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.Golden_Beans);
                    m_deleg = delegate
                    {
                        if (GameManager.Instance != null)
                        {
                            GameManager.Instance.GetCafe.CoffeeList[3].AddCount();
                            GameManager.Instance.GetCafe.CoffeeList[3].AddCount();
                            GameManager.Instance.GetCafe.CoffeeList[3].AddCount();
                        }
                    }; break;
                case 9:
                    iconTrans.gameObject.SetActive(false);
                    UtilityLib.ChangeText(earnedString, "Magic Beans x3");
                    item.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.Magic_Beans);
                    m_deleg = delegate
                    {
                        if (GameManager.Instance != null)
                        {
                            GameManager.Instance.GetCafe.CoffeeList[4].AddCount();
                            GameManager.Instance.GetCafe.CoffeeList[4].AddCount();
                            GameManager.Instance.GetCafe.CoffeeList[4].AddCount();
                        }
                    }; break;
                case 10:
                    itemTrans.gameObject.SetActive(false);
                    UtilityLib.ChangeText(textObj, "300");
                    m_deleg = delegate
                    {
                        if (DataManager.Instance != null)
                        {
                            DataManager.Instance.IncreaseCoins(300);
                        }

                    }; break;
                case 11:
                    itemTrans.gameObject.SetActive(false);
                    UtilityLib.ChangeText(textObj, "500");
                    m_deleg = delegate
                    {
                        if (DataManager.Instance != null)
                        {
                            DataManager.Instance.IncreaseCoins(500);
                        }

                    }; break;
                case 12:
                    itemTrans.gameObject.SetActive(false);
                    icon.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.IconGem);
                    UtilityLib.ChangeText(textObj, "50");
                    m_deleg = delegate
                    {
                        if (DataManager.Instance != null)
                        {
                            DataManager.Instance.IncreaseGems(50);
                        }

                    }; break;
                case 13:
                    itemTrans.gameObject.SetActive(false);
                    icon.vectorGraphics = ResourceLoader.GetResource(SVGAssetID.IconGem);
                    UtilityLib.ChangeText(textObj, "50");
                    m_deleg = delegate
                    {
                        if (DataManager.Instance != null)
                        {
                            DataManager.Instance.IncreaseGems(50);
                        }
                    }; break;
                case 14:
                    itemTrans.gameObject.SetActive(false);
                    UtilityLib.ChangeText(textObj, "1000");
                    m_deleg = delegate
                    {
                        if (DataManager.Instance != null)
                        {
                            DataManager.Instance.IncreaseCoins(1000);
                        }

                    }; break;

                // Any other value, including 15, leaves m_deleg null; on 15 m_isLast routes
                // _OnFinishAnim to the completion panel instead.
                default: break;
            }

            m_thirdObj.SetActive(false);
        }

        // Completion panel for the last day; its OK button also leaves the scene.
        Transform fourthTransform = m_rootObj.transform.FindChild("MIDDLE_CENTER/3");
        if(fourthTransform != null)
        {
            m_fourthObj = fourthTransform.gameObject;

            Transform okTransform = fourthTransform.FindChild("ok button");
            if(okTransform != null)
            {
                UIButton okButton = UILib.AddDefaultButton(okTransform, _OnExitScene);
                okButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BlueButtonPress));
                Transform textTrans = okTransform.FindChild("text");
                MeshRenderer textMesh = textTrans.GetComponent<MeshRenderer>();
                okButton.HoverOffDeleg = delegate
                {
                    textTrans.localPosition = new Vector3(0.0f, 5.0f, 0.0f);
                    textMesh.enabled = true;
                };

                okButton.HoverOverDeleg = delegate
                {
                    textTrans.localPosition = new Vector3(0.0f, -3.48f, 0.0f);
                    textMesh.enabled = false;
                };
            }                

            m_fourthObj.SetActive(false);
        }

        // Unlike the other panels, this one looks up its buttons and "bg2" without null checks.
        Transform errorTransform = m_rootObj.transform.FindChild("MIDDLE_CENTER/no internet");
        if(errorTransform != null)
        {
            m_errorObj = errorTransform.gameObject;

            UtilityLib.SetLossyScale(errorTransform.FindChild("bg"), new Vector3(Screen.width, Screen.height, 1.0f));

            // bg2 is stretched to the screen, then its original y scale is put back, so only its
            // width and depth change.
            Transform bg2Trans = errorTransform.FindChild("bg2");
            Vector3 origScale = bg2Trans.localScale;
            UtilityLib.SetLossyScale(bg2Trans, new Vector3(Screen.width, Screen.height, 1.0f));
            Vector3 curScale = bg2Trans.localScale;
            curScale.y = origScale.y;
            bg2Trans.localScale = curScale;

            // "Try again" restarts the internet check; "cancel" leaves the scene.
            UIButton tryAgainButton = UILib.AddDefaultButton(errorTransform.FindChild("ok button"), _OnTryAgainButtonPress);
            tryAgainButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.BlueButtonPress));
            Transform tryAgainTextTrans = errorTransform.FindChild("ok button").FindChild("text");
            MeshRenderer tryAgainTextMesh = tryAgainTextTrans.GetComponent<MeshRenderer>();
            tryAgainButton.HoverOffDeleg = delegate
            {
                tryAgainTextTrans.localPosition = new Vector3(0.0f, 5.0f, 0.0f);
                tryAgainTextMesh.enabled = true;
            };

            tryAgainButton.HoverOverDeleg = delegate
            {
                tryAgainTextTrans.localPosition = new Vector3(0.0f, -3.48f, 0.0f);
                tryAgainTextMesh.enabled = false;
            };

            UIButton cancelButton = UILib.AddDefaultButton(errorTransform.FindChild("cancel button"), _OnExitScene);
            cancelButton.SetAnimation(UIButton.HoverAnimTypes.SPRITE_SWAP, null, ResourceLoader.GetResource(SVGAssetID.RedButtonPress));
            Transform cancelTextTrans = errorTransform.FindChild("cancel button").FindChild("text");
            MeshRenderer cancelTextMesh = cancelTextTrans.GetComponent<MeshRenderer>();
            cancelButton.HoverOffDeleg = delegate
            {
                cancelTextTrans.localPosition = new Vector3(0.0f, 5.0f, 0.0f);
                cancelTextMesh.enabled = true;
            };

            cancelButton.HoverOverDeleg = delegate
            {
                cancelTextTrans.localPosition = new Vector3(0.0f, -3.48f, 0.0f);
                cancelTextMesh.enabled = false;
            };

            m_errorObj.SetActive(false);
        }
        


        // If a connectivity check is already running when the scene opens, a loading screen covers
        // it until _UpdateScene sees the check finish.
        if (GameParam.IsCheckingInternet)
        {
            TransitionAnimationManager.CreateLoadingScreen();
        }

        // The scene fades in from black only when no earlier transition is recorded as the
        // previous animation.
        if (TransitionAnimationManager.PreviousAnimation == TransitionAnimationManager.TransitionTypes.NONE)
        {
            TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);
        }
    }

    /// <summary>
    /// Only the root, intro and grid objects are required; a missing reward, completion, frame or
    /// error panel still counts as initialized.
    /// </summary>
    protected override bool _HasInitializeScene()
    {
        if (UtilityLib.CheckIfOneIsNull(new object[] { m_rootObj, m_firstObj, m_secondObj }))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs only after the check is over and both the error panel and m_okButton exist. It asks for
    /// the loading screen to close every frame in that state. If the result was offline, the error
    /// panel and the disabled OK button stay until "try again" succeeds.
    /// </summary>
    protected override void _UpdateScene(float dt)
    {
        if(!GameParam.IsCheckingInternet && m_errorObj != null && m_okButton != null)
        {
            TransitionAnimationManager.CloseLoadingScreen();

            if (GameParam.IsInternetAvailable)
            {
                m_errorObj.SetActive(false);
                m_okButton.IsEnabled = true;
            }
            

        }
    }

    /// <summary>
    /// Offline: OK is disabled and the error panel shown, and the grid stays hidden. Online: the
    /// intro is swapped for the grid and the paused unlock animation, if one was made, resumes and
    /// later leads to _OnFinishAnim.
    /// </summary>
    void _OnOkButtonPress()
    {
        
        if (!GameParam.IsInternetAvailable)
        {
            m_okButton.IsEnabled = false;
            m_errorObj.SetActive(true);
            return;
        }

        m_firstObj.SetActive(false);
        m_secondObj.SetActive(true);

        if (m_unlockAnim != null)
        {
            m_unlockAnim.Resume();
        }
    }

    /// <summary>
    /// Restarts the connectivity coroutine on Main and shows a loading screen; _UpdateScene reacts
    /// once GameParam.IsCheckingInternet is false again.
    /// </summary>
    void _OnTryAgainButtonPress()
    {
        Main.Instance.StartCoroutine(Main.Instance.CheckIfInternetAvailable());
        TransitionAnimationManager.CreateLoadingScreen();
    }

    /// <summary>
    /// Sets UIManager.IsActive to false before the fade and does nothing if SceneManager is
    /// missing.
    /// </summary>
    void _OnExitScene()
    {
        if(SceneManager.Instance == null)
        {
            return;
        }
        
        UIManager.IsActive = false;
        
        // After the fade to black the scene is exited. Every non-null character whose CG is new is
        // collected into GameParam.s_newCGList, and if there is at least one, a second fade opens
        // CGEventScene for the first of them with WillCloseMenu set.
        TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, delegate
        {
            SceneManager.Instance.ExitCurrentScene();

            List<Character> toShowCG = new List<Character>();

            foreach(Character curChar in CharacterManager.Instance.CharacterList)
            {
                if(curChar != null && curChar.IsCGNew)
                {
                    toShowCG.Add(curChar);
                }
            }

            GameParam.s_newCGList = toShowCG;

            if(toShowCG.Count > 0 && SceneManager.Instance != null)
            {
                TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, delegate
                {
                    GameParam.WillCloseMenu = true;
                    SceneManager.Instance.SetCurrentSceneChild<CGEventScene>(toShowCG[0].CharacterIndex, -1);
                });
            }
        });
    }
    
    /// <summary>
    /// Reached through the end of the unlock chain. Both the grid and the frame are hidden. A
    /// normal day shows the reward panel and runs m_deleg, which is where the reward is actually
    /// granted. The last day shows the completion panel and sets HasCompletedDailyRewards, which
    /// changes how the next cycle resets and hides tile 15.
    /// </summary>
    void _OnFinishAnim()
    {
        m_secondObj.SetActive(false);
        m_frameObj.SetActive(false);

        if (!m_isLast)
        {
            m_thirdObj.SetActive(true);
            if(m_deleg != null)
            {
                m_deleg();
            }           
        }

        else
        {
            m_fourthObj.SetActive(true);

            DataManager.Instance.HasCompletedDailyRewards = true;
        }

        // Cleared on both paths once the day's animation has played through.
        GameParam.IsNewDay = false;
    }
}
