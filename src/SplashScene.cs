/*
 * Shows a splash prefab chosen by screen orientation, cycles a six-frame vector animation on it
 * and replaces itself with GameScene after two seconds. LoadResources loads the frames, sprites
 * and prefab, and _InitializeScene builds the screen from them. _UpdateScene advances the
 * animation and timer, and _DisposeScene destroys the instance and drops the references.
 */
using UnityEngine;

public class SplashScene : Scene {
	
	private const string SPLASH_CUBEY_PATH = "Source/Splash/Source/splash_cubey";
	private const float LOAD_TIME = 2f;
	private const float FRAMES_PER_SEC = 10f;
	private const int NUM_FRAMES = 6;

	private SVGImporter.SVGRenderer m_svgRenderer;
	private SVGImporter.SVGAsset[] m_svgSprites = new SVGImporter.SVGAsset[NUM_FRAMES];

	private Sprite[] m_splashSprites = null;

	private GameObject m_splashPrefab = null;
	private GameObject m_splashBg = null;
	private SpriteRenderer m_splashRdr = null;

	private float m_totalTime = 0f;
	private float m_frameTime = 0f;
	private int m_frameIndex = 0;

	private void _SetFirstScene() {
		SceneManager.Instance.ReplaceCurrentScene<GameScene>();
	}

	/// <summary>
	/// Picks the landscape or portrait prefab path from Main's orientation; when Main has no
	/// instance, the portrait path is used.
	/// </summary>
	private string SPLASH_BG_PATH {
		get {
			if (Main.Instance != null && Main.Instance.IsLandscape) {
				return "Source/Splash/Prefabs/SplashScreenLandscape";
			}
			return "Source/Splash/Prefabs/SplashScreenPortrait";
		}
	}

	public override void LoadResources() {
		for (int i = 0; i < NUM_FRAMES; ++i) {
			// Frame i loads "Splash_Cubey" + (i+2), so the six frames are Splash_Cubey2 through
			// Splash_Cubey7.
			m_svgSprites[i] = Resources.Load<SVGImporter.SVGAsset>("Source/Splash/Source/Splash_Cubey" + (i+2));
		}
		m_splashSprites = Resources.LoadAll<Sprite>(SPLASH_CUBEY_PATH);
		m_splashPrefab = Resources.Load(SPLASH_BG_PATH) as GameObject;
	}

	protected override void _InitializeScene(params object[] param) {
		_CreateSplashScreen();
	}

	/// <summary>
	/// Checks the sprites and the prefab, but not the SVG frames.
	/// </summary>
	protected override bool _HasInitializeScene() {
		return m_splashSprites != null && m_splashPrefab != null;
	}

	protected override void _UpdateScene(float dt) {
		_AnimateSplashScreen(dt);
	}

	protected override void _DisposeScene() {
		_DestroySplashScreen();
	}

	private bool _HasFinishedInit() {
		if (m_splashPrefab == null) {
			return false;
		}
		if (m_splashSprites == null) {
			return false;
		}
		return true;
	}

	private void _CreateSplashScreen() {
		if (m_splashPrefab == null) {
			return;
		}

		if (m_splashSprites == null) {
			return;
		}

		m_splashBg = GameObject.Instantiate(m_splashPrefab) as GameObject;
		m_splashBg.transform.parent = Root.transform;
		if (m_splashBg == null) {
			return;
		}

		// The prefab is expected to hold children at Root/Cubey, Root/CubeySVG, BG and Root.
		m_splashRdr = m_splashBg.transform.FindChild("Root/Cubey").GetComponent<SpriteRenderer>();
		if (m_splashRdr == null) {
			return;
		}

		m_svgRenderer = m_splashBg.transform.FindChild("Root/CubeySVG").GetComponent<SVGImporter.SVGRenderer>();
		if (m_svgRenderer == null) {
			return;
		}

		Transform bg = m_splashBg.transform.FindChild("BG");
		// BG is scaled to the screen size in pixels and centred at the origin.
		bg.localScale = new Vector3(Screen.width, Screen.height, 1f);
		bg.position = Vector3.zero;

		Transform root = m_splashBg.transform.FindChild("Root");
		if (Main.Instance != null) {
			// Root takes Main's AspectScale only when Main has an instance; it is centred either
			// way.
			root.localScale = Main.Instance.AspectScale;
		}
		root.position = Vector3.zero;
	}

	private void _AnimateSplashScreen(float dt) {
		m_totalTime += dt;
		// Once 2 seconds have built up, the scene is replaced and no further frames are advanced.
		if (m_totalTime >= LOAD_TIME) {
			_SetFirstScene();
			return;
		}
		m_frameTime += dt;
		// The frame changes once more than 0.1 s (1 / 10 fps) has passed. Resetting to zero
		// discards any overshoot, and the modulo wraps index 5 back to 0.
		if (m_frameTime > (1f / FRAMES_PER_SEC)) {
			m_frameTime = 0f;
			m_frameIndex = (m_frameIndex + 1) % NUM_FRAMES;
			m_svgRenderer.vectorGraphics = m_svgSprites[m_frameIndex];
		}
	}

	/// <summary>
	/// With the sprites and prefab cleared, _HasInitializeScene reads false until LoadResources
	/// runs again.
	/// </summary>
	private void _DestroySplashScreen() {
		UtilityLib.SafeDestroy(m_splashBg);
		m_splashBg = null;
		m_splashRdr = null;
		m_splashPrefab = null;
		m_splashSprites = null;
	}
}
