using System;
using System.Linq;
using PRIRORA.Animation;
using PRIRORA.Resource;
using UnityEngine;
using Xunit;

/// <summary>
/// The scene framework's rules that the jobs rest on, run through the engine stand-in's player
/// loop. The ticker plays Main: it updates the managers, SceneManager among them.
/// </summary>
public class FrameworkTests
{
	private class Ticker : MonoBehaviour
	{
		public Manager Root = new Manager();

		private void Update()
		{
			Root.Update(Time.deltaTime);
		}
	}

	/// <summary>A screen that is ready at once.</summary>
	private class TestScene : Scene
	{
		public int Initializations;

		protected override void _InitializeScene(params object[] param) { Initializations++; }
		protected override bool _HasInitializeScene() { return true; }
	}

	/// <summary>A manager that counts its updates and pauses, and may leave its parent on update.</summary>
	private class Counter : Manager
	{
		public int Updates, Pauses;
		public bool LeavesOnUpdate;

		protected override void _Update(float dt)
		{
			Updates++;
			if (LeavesOnUpdate)
				RemoveParent();
		}

		protected override void _Pause() { Pauses++; }
	}

	private static Ticker _NewWorld()
	{
		Player.Reset(System.IO.Path.GetTempPath());
		Ticker ticker = new GameObject("ticker").AddComponent<Ticker>();
		_CreateManager<TransitionAnimationManager>(ticker.Root);
		Player.Frame(0f);
		return ticker;
	}

	/// <summary>A world whose current scene is a TestScene, as SceneManager pushes it.</summary>
	private static Ticker _NewWorldWithScene()
	{
		Ticker ticker = _NewWorld();
		GameObject uiCamera = new GameObject("UICamera");
		uiCamera.AddComponent<Camera>().orthographicSize = Screen.height * 0.5f;
		uiCamera.AddComponent<PRIRORA.UI.UICamera>();
		_CreateManager<SceneManager>(ticker.Root);
		SceneManager.Instance.SetCurrentSceneChild<TestScene>();
		Player.Frame(0.1f);
		return ticker;
	}

	/// <summary>As UtilityLib.CreateManager does it.</summary>
	private static T _CreateManager<T>(Manager parent) where T : Manager, new()
	{
		T manager = new T();
		manager.Initialize();
		manager.SetParent(parent);
		return manager;
	}

	private static void _Run(float seconds)
	{
		for (float t = 0f; t < seconds; t += 0.1f)
			Player.Frame(0.1f);
	}

	/// <summary>One frame with a finger at this screen point (screen centre is world 0, 0).</summary>
	private static void _Touch(TouchPhase phase, float x, float y)
	{
		Touch touch = new Touch();
		touch.phase = phase;
		touch.position = new Vector2(x, y);
		Player.SetTouches(touch);
		Player.Frame(0.1f);
	}

	/// <summary>As the host taps: down on one frame, up on the next.</summary>
	private static void _Tap(float x, float y)
	{
		_Touch(TouchPhase.Began, x, y);
		_Touch(TouchPhase.Ended, x, y);
		Player.SetTouches();
		Player.Frame(0.1f);
	}

	/// <summary>A new object at the world origin with a square hit box of this side.</summary>
	private static GameObject _Boxed(string name, float side)
	{
		GameObject obj = new GameObject(name);
		obj.AddComponent<BoxCollider2D>().size = new Vector2(side, side);
		return obj;
	}

	private static Transform[] _Rows(int count)
	{
		Transform[] rows = new Transform[count];
		for (int i = 0; i < count; ++i)
			rows[i] = new GameObject("panel").transform;
		return rows;
	}

	[Fact]
	public void FadeToBlackCallsBackOnceWhenDone()
	{
		_NewWorld();
		Assert.Equal(TransitionAnimationManager.TransitionTypes.NONE, TransitionAnimationManager.PreviousAnimation);

		int calls = 0;
		TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, delegate { calls++; });
		Player.Frame(0.1f);
		Assert.Equal(0, calls);
		Assert.False(TransitionAnimationManager.HasFinishedAnimation);

		_Run(2f);
		Assert.Equal(1, calls);
		Assert.True(TransitionAnimationManager.HasFinishedAnimation);
		Assert.Equal(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN, TransitionAnimationManager.PreviousAnimation);
	}

	/// <summary>
	/// Shop, Inventory and Theme start the fade-out each frame while SceneManager waits for it.
	/// </summary>
	[Fact]
	public void FadeOutStartedEveryFrameStillFinishes()
	{
		_NewWorld();
		TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_IN);
		_Run(2f);

		bool finished = false;
		for (int frame = 0; frame < 30 && !finished; ++frame)
		{
			TransitionAnimationManager.StartTransition(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);
			finished = TransitionAnimationManager.HasFinishedAnimation;
			Player.Frame(0.1f);
		}
		Assert.True(finished);
	}

	/// <summary>
	/// The daily reward: the wobble is paused until OK, then must end for the reward to follow.
	/// </summary>
	[Fact]
	public void RotationPingPongEndsOnceAfterResume()
	{
		_NewWorldWithScene();
		GameObject tile = new GameObject("closed");

		int ends = 0;
		AnimationBehavior wobble = AnimationLib.PingPongRotationGameObject(tile, Vector3.forward * 2.5f, Vector3.forward * -2.5f, 20.0f);
		wobble.onEnd = delegate { ends++; };
		wobble.Pause();
		_Run(3f);
		Assert.Equal(0, ends);

		wobble.Resume();
		_Run(3f);
		Assert.Equal(1, ends);
		Assert.Equal(Vector3.zero, tile.transform.localEulerAngles);
	}

	[Fact]
	public void CountAnimationEndsOnItsTarget()
	{
		_NewWorldWithScene();
		TextMesh coins = new GameObject("text").AddComponent<TextMesh>();

		AnimationLib.CountAnimation(coins, 1500, 1350);
		_Run(0.5f);
		int shown = int.Parse(coins.text);
		Assert.InRange(shown, 1351, 1499);

		_Run(1f);
		Assert.Equal("1350", coins.text);
	}

	/// <summary>
	/// GameScene's equip delay starts after Inventory exits; its onEnd reopens Inventory.
	/// </summary>
	[Fact]
	public void AnimationStartedAfterAChildSceneExitsRunsOnTheParent()
	{
		_NewWorldWithScene();
		SceneManager.Instance.SetCurrentSceneChild<TestScene>();
		Player.Frame(0.1f);
		SceneManager.Instance.ExitCurrentScene();

		int ends = 0;
		TextMesh coins = new GameObject("text").AddComponent<TextMesh>();
		AnimationLib.LerpAlphaColorChange(coins, 0.99f, 1f, 0.5f).onEnd = () => ends++;
		_Run(1f);
		Assert.Equal(1, ends);
	}

	[Fact]
	public void ButtonAddedAsAnElementAnswersATap()
	{
		_NewWorldWithScene();
		int presses = 0;
		SceneManager.Instance.CurrentScene.UIManager.AddUIElement(new PRIRORA.UI.UIButton(_Boxed("button", 100f).transform, delegate { presses++; }));
		_Tap(640f, 400f);
		Assert.Equal(1, presses);
	}

	[Fact]
	public void ToggleCallbackSeesTheNewState()
	{
		_NewWorldWithScene();
		GameObject obj = _Boxed("sound", 100f);
		obj.AddComponent<SpriteRenderer>();
		bool? seen = null;
		PRIRORA.UI.UIToggleButton toggle = null;
		toggle = UILib.AddToggleButton(obj.transform, null, null, false, delegate { seen = toggle.IsTurnedOn; });
		_Tap(640f, 400f);
		Assert.True(seen);
	}

	/// <summary>A frame that only shows a sprite is hit over the sprite's drawn size.</summary>
	[Fact]
	public void ScaledSpriteElementIsHitOverItsDrawnSize()
	{
		_NewWorldWithScene();
		GameObject frame = new GameObject("frame");
		frame.transform.localScale = new Vector3(2f, 2f, 1f);
		frame.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(100, 100, TextureFormat.ARGB32, false), new Rect(0f, 0f, 100f, 100f), Vector2.one * 0.5f, 1f);
		UILib.AddUIElement(frame.transform);
		Assert.True(UILib.WillHitUIElement(new Vector2(730f, 400f)));
		Assert.False(UILib.WillHitUIElement(new Vector2(790f, 400f)));
	}

	[Fact]
	public void MirroredElementStaysHitAfterItsColliderIsUpdated()
	{
		_NewWorldWithScene();
		GameObject obj = _Boxed("mirrored", 100f);
		obj.transform.localScale = new Vector3(-1f, 1f, 1f);
		PRIRORA.UI.UIElement element = new PRIRORA.UI.UIElement(obj.transform);
		element.UpdateCollider();
		Assert.True(element.IsHit(Vector2.zero));
		element.UpdateCollider(Vector2.zero, new Vector2(50f, 50f));
		Assert.True(element.IsHit(Vector2.zero));
	}

	[Fact]
	public void ScrollHandleWithoutAListTakesATouch()
	{
		_NewWorldWithScene();
		PRIRORA.UI.UIScrollerButton handle = new PRIRORA.UI.UIScrollerButton(_Boxed("scroller", 100f).transform, 0f, -412.2f, null);
		_Touch(TouchPhase.Began, 640f, 400f);
		Assert.Null(Record.Exception(() => handle.Update(0.1f)));
	}

	/// <summary>The sales list's root sits under MIDDLE_CENTER, away from the world origin.</summary>
	[Fact]
	public void ListUnderAMovedParentFollowsADrag()
	{
		_NewWorldWithScene();
		Transform root = _Boxed("Scroll Root", 200f).transform;
		root.parent = new GameObject("MIDDLE_CENTER").transform;
		root.parent.position = new Vector3(0f, 200f, 0f);
		UILib.AddScroller(root, _Rows(7), PRIRORA.UI.UIScroller.ScrollTypes.TOP_TO_BOTTOM);
		_Touch(TouchPhase.Began, 640f, 600f);
		_Touch(TouchPhase.Moved, 640f, 500f);
		Assert.Equal(100f, root.position.y);
	}

	[Fact]
	public void ItemSpacingKeepsTheListsStartBound()
	{
		_NewWorldWithScene();
		Transform root = _Boxed("Scroll Root", 200f).transform;
		root.localPosition = new Vector3(0f, 100f, 0f);
		PRIRORA.UI.UIScroller list = UILib.AddScroller(root, _Rows(7), PRIRORA.UI.UIScroller.ScrollTypes.TOP_TO_BOTTOM);
		list.ItemSpacing = 116f;
		list.PositionPercentage = 0f;
		Assert.Equal(100f, root.localPosition.y);
	}

	/// <summary>
	/// Every screen looks up its root prefab and pressed-button art by ID; an ID without a path throws.
	/// </summary>
	[Fact]
	public void MainAndTitlePacksHaveAPathForEveryId()
	{
		_NewWorld();
		MainResourceManager main = new MainResourceManager();
		for (PrefabID id = PrefabID.MAIN_START + 1; id < PrefabID.MAIN_END; ++id)
			Assert.NotNull(main.GetResource(id));
		for (SVGAssetID id = SVGAssetID.MAIN_START + 1; id < SVGAssetID.MAIN_END; ++id)
			Assert.NotNull(main.GetResource(id));
		Assert.NotNull(new TitleResourceManager().GetResource(PrefabID.TitleRoot));
	}

	/// <summary>A child leaves its parent during the parent's pass over its children, as a scene's exit does.</summary>
	[Fact]
	public void AChildLeavingDuringTheUpdatePassSkipsNoSibling()
	{
		Manager parent = new Manager();
		Counter leaving = new Counter { LeavesOnUpdate = true };
		Counter next = new Counter();
		leaving.SetParent(parent);
		next.SetParent(parent);

		parent.Update(0.1f);
		Assert.Equal(1, next.Updates);
	}

	[Fact]
	public void AManagerGivenANewParentLeavesItsOldOne()
	{
		Manager oldParent = new Manager();
		Manager newParent = new Manager();
		Counter child = new Counter();
		child.SetParent(oldParent);
		child.SetParent(newParent);

		oldParent.Pause();
		newParent.Pause();
		Assert.Equal(1, child.Pauses);
	}

	/// <summary>
	/// A screen left while its resources still load hands back a parent that is already set up.
	/// </summary>
	[Fact]
	public void LeavingAScreenWhileItLoadsDoesNotSetUpItsParentAgain()
	{
		Ticker ticker = _NewWorldWithScene();
		_CreateManager<ResourceLoader>(ticker.Root);
		TestScene parent = (TestScene)SceneManager.Instance.CurrentScene;

		ResourceLoader.LoadResourcePack(ResourcePack.Title);
		SceneManager.Instance.SetCurrentSceneChild<TestScene>(1);
		SceneManager.Instance.ExitCurrentScene();
		_Run(2f);
		Assert.True(ResourceLoader.HasFinishedLoading);
		Assert.Equal(1, parent.Initializations);
		Assert.False(Player.Roots.First(obj => obj.name == "LoadingScreen").activeSelf);
	}

	[Fact]
	public void SceneChangeHelpersPlayTheTransitionAskedFor()
	{
		_NewWorldWithScene();
		UtilityLib.SetCurrentSceneChildWithTransition<TestScene>(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);
		Assert.Equal(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT, TransitionAnimationManager.PreviousAnimation);

		UtilityLib.ReplaceCurrentSceneTransition<TestScene>(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT);
		Assert.Equal(TransitionAnimationManager.TransitionTypes.BLACK_FADE_OUT, TransitionAnimationManager.PreviousAnimation);
	}

	/// <summary>A pack preloads every asset kind it names, not only its prefabs.</summary>
	[Fact]
	public void APackPreloadsItsSpritesAndSVGsToo()
	{
		_NewWorld();
		ItemResourceManager items = new ItemResourceManager();
		items.Initialize();
		for (int frame = 0; frame < 100 && !items.IsInitialized; ++frame)
		{
			items.Update(0.1f);
			Player.Frame(0.1f);
		}
		Assert.True(items.IsInitialized);
		Assert.Equal(1f, items.LoadingPercentage);
	}

	[Fact]
	public void APackAskedForTwiceWhileLoadingLoadsOnce()
	{
		Ticker ticker = _NewWorld();
		_CreateManager<ResourceLoader>(ticker.Root);
		ResourceLoader.LoadResourcePack(ResourcePack.Game);
		ResourceLoader.LoadResourcePack(ResourcePack.Game);
		_Run(3f);
		Assert.True(ResourceLoader.HasFinishedLoading);
		Assert.True(ResourceLoader.IsResourcePackInDictionary(ResourcePack.Game));
	}

	/// <summary>A prefab asked for without the aspect scale keeps its own scale.</summary>
	[Fact]
	public void APrefabWithoutTheAspectScaleKeepsItsScale()
	{
		Ticker ticker = _NewWorldWithScene();
		_CreateManager<ResourceLoader>(ticker.Root);
		// Main gives the aspect scale; disabled, it does not start the game.
		new GameObject("Main").AddComponent<Main>().enabled = false;

		Assert.Equal(Vector3.one, ResourceLoader.GetResource(PrefabID.GameRoot, false).transform.localScale);
	}
}
