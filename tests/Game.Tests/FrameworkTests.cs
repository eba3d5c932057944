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
		uiCamera.AddComponent<Camera>();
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
