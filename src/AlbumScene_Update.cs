/*
 * Redraws the current page on unpause and checks for swipes every frame.
 */
using UnityEngine;

public partial class AlbumScene : Scene
{
	protected override void _UnpauseScene()
	{
		_UpdateScreen();
	}

	protected override void _UpdateScene(float dt)
	{
		_DetectSwipes(dt);
	}
}
