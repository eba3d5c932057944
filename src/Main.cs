/*
 * Drives app startup and lifecycle from one scene object. Awake registers the singleton and sets
 * the startup state. Update then sets frame rate, orientation and cameras, builds a tree of
 * managers, waits until every manager reports ready, starts analytics, and from then on ticks the
 * managers each frame. The pause and focus callbacks save data when the app leaves the foreground.
 * On return they may reload data and rebuild the scene stack down to a new game scene. The
 * hasSaved and hasLoaded flags are shared by both callbacks, so one absence saves once and one
 * return reloads once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using PRIRORA.UI;
using PRIRORA.Resource;
using PRIRORA.Ads;

public class Main : MonoBehaviour
{
	// Constants
	private const int TARGET_FRAME_RATE = 30;
	private const ScreenOrientation ORIENTATION = ScreenOrientation.AutoRotation;
	/// <summary>
	/// Reference resolution in pixels. AspectScale divides the screen's longer side by the long
	/// value, whichever way the device is held.
	/// </summary>
	private const float IDEAL_SHORT_SIDE = 800f, IDEAL_LONG_SIDE = 1280f;
		
	// Enumerations
	private enum State // DO NOT CHANGE ORDER OF SEQUENCE
	{
		INITIALIZE,
		WAIT_INITIALIZE,
		RUNNING,


		NONE
	}

	// Singleton
	private static Main s_main = null;
	private void Awake()
	{
		s_main = this;
		// Awake runs before the first Update, so the NONE default from the field initializer never
		// reaches the switch. With NONE the switch would match no case and do nothing.
		m_state = State.INITIALIZE;

	}

	// Variables
	private State m_state = State.NONE;
	
	/// <summary>
	/// Set when data is written on leaving the foreground and cleared only after a reload on
	/// return. While it stays true, later pause, focus-loss or quit callbacks do not save again.
	/// </summary>
	private bool hasSaved;
	/// <summary>
	/// Set after a reload on return so that the pause and focus callbacks, which both run the
	/// reload path, do not reload twice. The next save clears it.
	/// </summary>
	public bool hasLoaded;

	// Properties
	public static Main Instance { get { return s_main; } }
	
	private void OnApplicationQuit()
	{
		// Quit saves without checking m_state, so a save can happen before startup finishes, as
		// long as the data manager exists.
		if (DataManager.Instance != null && !hasSaved) {
			hasSaved = true;
			hasLoaded = false;
			DataManager.Instance.SetTimeStamp();
			DataManager.Instance.SaveToDevice();
		}
	}
	

	/// <summary>
	/// pauseStatus is true when the app goes into the background. In that case it
	/// saves, schedules a reminder and stops the music.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		// Nothing is saved or reloaded until startup has reached RUNNING.
		if (DataManager.Instance != null && m_state == State.RUNNING) {
			if (pauseStatus) {
				if (!hasSaved) {
					hasSaved = true;
					hasLoaded = false;
					DataManager.Instance.SetTimeStamp();
					DataManager.Instance.SaveToDevice();
				}
				
				if (NotificationManager.Instance != null) {
					NotificationManager.Instance.ScheduleNotification();
				}
				
				if (SoundManager.Instance != null) {
					SoundManager.Instance.PauseBGM();
				}
			}
			else {
				// If resources are still loading on return, everything below is skipped, including
				// restarting the music.
				if(!ResourceLoader.HasFinishedLoading)
					return;
				
				if (SoundManager.Instance != null && (bool)DataManager.Instance.Get(DataManager.DataID.BGM_On)) {
					SoundManager.Instance.PlayBGM(SoundManager.BgmID.Main);
				}
				
				// A player who has not finished the tutorial blocks the reload unless the tutorial
				// is at SUSPEND_GAME_TEXT or DONE. In those two cases it is marked DONE and the
				// reload continues.
				if (!(bool)DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial)) {
					if (GameParam.CurrentTutorialState != GameParam.TutorialState.SUSPEND_GAME_TEXT
						&& GameParam.CurrentTutorialState != GameParam.TutorialState.DONE) {
						return;
					} else {
						GameParam.CurrentTutorialState = GameParam.TutorialState.DONE;
					}
				}
				
				// The reload goes ahead only when WillReset is set.
				if (GameParam.WillReset == false) {
					return;
				}
				
				if (NotificationManager.Instance != null) {
					NotificationManager.Instance.CancelScheduledNotification();
				}
				
				if (SceneManager.Instance != null) {
					// No reload when there is no current scene, on the splash scene, or when a
					// reload has already happened since the last save.
					if (SceneManager.Instance.CurrentScene == null || 
						SceneManager.Instance.CurrentScene is SplashScene ||
						hasLoaded == true) {
						return;
					}
					
					// The reload goes ahead if saved data loads, or if the tutorial is unfinished;
					// in the second case the game scene is rebuilt even when loading fails.
					if (DataManager.Instance.LoadData() || 
						!(bool)DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial)) {
						
						hasLoaded = true;
						hasSaved = false;
						
						// Scene changes
						for (int i = 0; i < 100; i++) {
							// Scenes are exited from the top until a GameScene is current, at most
							// 100 times so the loop always ends. ReplaceCurrentScene<GameScene> is
							// then called between a black fade and a loading screen.
							if (SceneManager.Instance.CurrentScene is GameScene) {
								break;
							}
							SceneManager.Instance.ExitCurrentScene();
						}
						TransitionAnimationManager
							.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN);
						SceneManager.Instance.ReplaceCurrentScene<GameScene>();
						TransitionAnimationManager.CreateLoadingScreen();
						
						
					}
				}
			}
		}
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		// Repeats the pause logic without notifications or music, so the save and reload happen
		// whichever callback runs. The shared flags keep them from happening twice.
		if (DataManager.Instance != null && m_state == State.RUNNING) {
			if (!focusStatus) {
				if (!hasSaved) {
					hasSaved = true;
					hasLoaded = false;
					DataManager.Instance.SetTimeStamp();
					DataManager.Instance.SaveToDevice();
				}
			}
			else {
				if(!ResourceLoader.HasFinishedLoading)
					return;
				
				if (!(bool)DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial)) {
					if (GameParam.CurrentTutorialState != GameParam.TutorialState.SUSPEND_GAME_TEXT
						&& GameParam.CurrentTutorialState != GameParam.TutorialState.DONE) {
						return;
					} else {
						GameParam.CurrentTutorialState = GameParam.TutorialState.DONE;
					}
				}
				
				if (GameParam.WillReset == false) {
					return;
				}
				
				if (SceneManager.Instance != null) {
					if (SceneManager.Instance.CurrentScene == null || 
						SceneManager.Instance.CurrentScene is SplashScene ||
						hasLoaded == true) {
						return;
					}
					
					if (DataManager.Instance.LoadData() || 
						!(bool)DataManager.Instance.Get(DataManager.DataID.HasDoneTutorial)) {
						
						hasLoaded = true;
						hasSaved = false;
						
						// Scene changes
						for (int i = 0; i < 100; i++) {
							if (SceneManager.Instance.CurrentScene is GameScene) {
								break;
							}
							SceneManager.Instance.ExitCurrentScene();
						}
						TransitionAnimationManager
							.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN);
						SceneManager.Instance.ReplaceCurrentScene<GameScene>();
						TransitionAnimationManager.CreateLoadingScreen();
						
						
					}
				}
			}
		}
	}

	// Update
	private void Update()
	{
		switch(m_state)
		{
		case State.INITIALIZE :
			_Initialize();
			// Initialization runs once; the frames after it poll the managers.
			m_state = State.WAIT_INITIALIZE;
			break;

		case State.WAIT_INITIALIZE :
			// Stays in this state, checking again each frame, until every manager and its children
			// report ready.
			if(!_WaitInitialize()) break;

			// The analytics prefab comes through the resource loader and is configured before its
			// session starts. If the prefab is missing, startup still moves on to RUNNING.
			GameObject obj = ResourceLoader.GetResource(PrefabID.GAnalytics);
			// Instantiate
			if( obj != null ) {
			
				obj.name = "GAv3";
				GoogleAnalyticsV3 analytics = obj.GetComponent<GoogleAnalyticsV3>();
				if( analytics != null ) {
					analytics.androidTrackingCode = "YOUR_ANDROID_TRACKING_CODE";
					analytics.IOSTrackingCode = "YOUR_IOS_TRACKING_CODE";
					analytics.productName = "Notice Me Senpai";
					analytics.bundleIdentifier = "com.solrario.NoticeMeSenpai";
					analytics.bundleVersion = "1.0";
					analytics.UncaughtExceptionReporting = true;
					
					analytics.StartSession();
					
					analytics.LogEvent("Analytics", "Start Session", "Record Log", 1);
				}
				
			}
			
			m_state = State.RUNNING;
			break;

		case State.RUNNING :
			_Update();
			break;
		}
	}
	
	/// <summary>
	/// These follow the current orientation, so the larger screen side is always compared with 1280
	/// and the smaller with 800.
	/// </summary>
	private static float IDEAL_WIDTH { get { return Screen.width > Screen.height ? IDEAL_LONG_SIDE : IDEAL_SHORT_SIDE; } }
	private static float IDEAL_HEIGHT { get { return Screen.width > Screen.height ? IDEAL_SHORT_SIDE : IDEAL_LONG_SIDE; } }
	
	/// <summary>
	/// Scale is the screen's long side over 1280 in either orientation. For example, a 1920 by 1080
	/// landscape screen gives 1920 / 1280 = 1.5, and 1080 by 1920 in portrait gives the same 1.5.
	/// </summary>
	public Vector3 AspectScale { get { return Vector3.one * ( IsLandscape ? ( (float)Screen.width / IDEAL_WIDTH ) : ( (float)Screen.height / IDEAL_HEIGHT ) ); } }
	
	public float AspectRatio {
		get{
			return 
				( ( (float) Screen.width / (float) Screen.height ) * 1000f ) * 0.001f;
		}
	} 
	
	public bool IsLandscape {
		get{
			return ( Screen.width > Screen.height );
		}
	}
	// Internal Methods
	private bool _Initialize()
	{
		// Set Target FrameRate
		Application.targetFrameRate = TARGET_FRAME_RATE;
		
		// Main Orientation
		Screen.orientation = ORIENTATION;
		// Auto-rotation is limited to the orientation family the screen has at startup, so a
		// landscape start allows only the two landscape rotations.
		Screen.autorotateToPortrait = !IsLandscape;
		Screen.autorotateToPortraitUpsideDown = !IsLandscape;
		Screen.autorotateToLandscapeLeft = IsLandscape;
		Screen.autorotateToLandscapeRight = IsLandscape;
		
		// Main Camera
		if( Camera.main != null && Camera.main.isOrthoGraphic ) {
			// An orthographic size of half the screen height makes one world unit equal one pixel
			// vertically.
			Camera.main.orthographicSize = ( (float) Screen.height ) * 0.5f;
		}
		if (UICamera.Instance != null) {
			Camera uiCam = UICamera.Instance.camera;
			if (uiCam != null) {
				uiCam.isOrthoGraphic = true;
				uiCam.orthographicSize = ((float) Screen.height) * 0.5f;
			}
		}
		
		// The connectivity check runs alongside startup and does not hold up WAIT_INITIALIZE.
		StartCoroutine(this.CheckIfInternetAvailable());
		// Managers
		_InitializeManagers();

		return true;
	}

	private bool _WaitInitialize()
	{
		// Children is null before any manager is added, and also after its list has been emptied.
		if(m_mainManager.Children == null)
			return false;

		for(int i = 0; i < m_mainManager.Children.Count; ++i)
		{
			if(!m_mainManager.Children[i].HasInitialized())
			{
				Debug.Log(m_mainManager.Children[i] + " is initializing...");
				return false;
			}
		}

		return true;
	}

	private void _Update()
	{
        float dt = Time.deltaTime;
		
		if( m_mainManager == null || m_mainManager.Children == null )
			return;

		for(int i = 0; i < m_mainManager.Children.Count; ++i)
		{
			// Only the top-level managers are ticked here; each one's Update ticks its own
			// children.
			if( m_mainManager.Children[i] != null ) { m_mainManager.Children[i].Update(dt); }
		}
	}
	
	// Internet checking
	public IEnumerator CheckIfInternetAvailable() {
		// IsInternetAvailable is only ever set to true here; after an error it keeps its previous
		// value.
		GameParam.IsCheckingInternet = true;
		WWW www = new WWW("http://www.google.com");
		
		yield return www;
		
		if (www.error == null) {
			GameParam.IsInternetAvailable = true;
		}
		www.Dispose();
		
		GameParam.IsCheckingInternet = false;
	}
	
	
	private Manager m_mainManager;
	private void _InitializeManagers()
	{
		// Each manager is created against this root, whose children _WaitInitialize and _Update
		// walk.
		m_mainManager = new Manager();
                
		UtilityLib.CreateManager<DataManager>(m_mainManager);
		UtilityLib.CreateManager<TwitterManager>(m_mainManager);
		UtilityLib.CreateManager<FacebookManager>(m_mainManager);
		
		UtilityLib.CreateManager<ResourceLoader>(m_mainManager);
		UtilityLib.CreateManager<SceneManager>(m_mainManager);
		UtilityLib.CreateManager<SoundManager>(m_mainManager);
		UtilityLib.CreateManager<TransitionAnimationManager>(m_mainManager);
		
		// Ads
		UtilityLib.CreateManager<AdManager>(m_mainManager);
		
		UtilityLib.CreateManager<NotificationManager>(m_mainManager);
	}
}
