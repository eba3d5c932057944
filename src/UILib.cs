using UnityEngine;
using PRIRORA.UI;

///<summary>
/// Library class for most used function in the UI library
/// - UIElement/UIButton/UIScroller: adding to the current scene (see Scene->UIManager class for more detailed information about the added UIElement)
/// - screenshots of the screen or of a UI element
/// - Screen position to world space position utility
///</summary>
public static class UILib{

	public enum ScreenPosition{UPPER_LEFT = 1,UPPER_CENTER = 2,UPPER_RIGHT= 3,
							   MIDDLE_LEFT = 4,MIDDLE_CENTER = 5,MIDDLE_RIGHT= 6,
							   LOWER_LEFT = 7,LOWER_CENTER = 8,LOWER_RIGHT= 9};
	
	
	//can be used by other scripts to get the true screen height
	public static int ScreenHeight{get{return (int)(UICamera.Instance.camera.ViewportToWorldPoint(Vector3.up).y*2);}}
	public static int ScreenWidth{get{return (int)(UICamera.Instance.camera.ViewportToWorldPoint(Vector3.right).x*2);}}
	
	/// <summary>
	/// Creates the screenshot of the whole screen, force screenshot to a delegate
	/// </summary>
	public static void CreateScreenshot(UICamera.OnScreenShotDone onScreenShotSuccess)
	{
		// Passes the center in screen coordinates. The next overload converts it back to a rect
		// measured from the screen center.
		CreateScreenshot(new Vector2(ScreenWidth*0.5f, ScreenHeight*0.5f), new Vector2(ScreenWidth, ScreenHeight),onScreenShotSuccess);
	}
	/// <summary>
	/// Creates the screenshot for the bounds of an element, force screenshot to a delegate
	/// </summary>
	public static void CreateScreenshot(UIElement captureRect, UICamera.OnScreenShotDone onScreenShotSuccess)
	{
		if(captureRect == null)
		{	CreateScreenshot(onScreenShotSuccess); return;}
		Vector3 screenCenter = WorldToScreenPos(captureRect.Center);
		// The half-screen offsets cancel out, so this is simply Top minus Bottom.
		float height = Mathf.Abs(captureRect.Top + 0.5f*ScreenHeight - (captureRect.Bottom + 0.5f*ScreenHeight));
		float width = Mathf.Abs(captureRect.Right + 0.5f*ScreenWidth - (captureRect.Left + 0.5f*ScreenWidth));
		CreateScreenshot(screenCenter, new Vector2(width, height), onScreenShotSuccess);
	}
	/// <summary>
	/// Creates the screenshot for the position of the screen with a specified pixel width and height, force screenshot to a delegate
	/// </summary>
	public static void CreateScreenshot(Vector2 screenPosCenter, Vector2 size, UICamera.OnScreenShotDone onScreenShotSuccess)
	{
		if( UICamera.Instance == null || onScreenShotSuccess == null)
			return;
		// The origin here is relative to the screen center. UICamera's OnPostRender adds the
		// half-screen offset again before reading.
		Rect capture = new Rect(screenPosCenter.x-ScreenWidth*0.5f, screenPosCenter.y - ScreenHeight*0.5f, size.x, size.y);
		//check in bounds of screen size
		float currWidth = ScreenWidth - capture.min.x;
		if(capture.width > currWidth){
			capture.width = currWidth;
		}
		float currHeight = ScreenHeight - capture.min.y;
		if(capture.height > currHeight){
			capture.height = currHeight;
		}
		UICamera.Instance.StartScreenShot(capture,onScreenShotSuccess);
	}
	
	//BUTTONS ---------->
	/// <summary>
	/// Adds a default UI button to a transform that can handle click.
	/// </summary>
	/// <param name="buttonRoot">Button root.</param>
	/// <param name="onSuccess">On callback.</param>
	public static UIButton AddDefaultButton(this Transform buttonRoot, UIButton.ButtonDelegate onSuccess)//onSuccness, SetAnimType, AddButton
	{
		if( buttonRoot == null || SceneManager.Instance == null )
			return null;
		Scene currentScene = SceneManager.Instance.CurrentScene;
		if( currentScene == null || currentScene.UIManager == null)
			return null;
		
		UIButton button = new UIButton(buttonRoot, onSuccess);
		button.SetAnimation(UIButton.HoverAnimTypes.COLOR_CHANGE);
		currentScene.UIManager.AddButton(button);
		
		return button;
	}
	
	//SCROLLER ----------------->
	/// <summary>
	/// Adds a scroller ui element to a tranform.
	/// </summary>
	/// <param name="scrollRoot">Scroll root.</param>
	/// <param name="localMinPos">Local minimum position.</param>
	/// <param name="localMaxPos">Local max position.</param>
	/// <param name="sType">S type.</param>
	/// <param name="onStopDeleg">On stop deleg.</param>
	public static UIScroller AddScroller (Transform scrollRoot, float localMinPos, float localMaxPos, UIScroller.ScrollTypes sType, UIScroller.OnVelocityZero onStopDeleg = null) {
		if( scrollRoot == null || SceneManager.Instance == null )
			return null;
		Scene currentScene = SceneManager.Instance.CurrentScene;
		if( currentScene == null || currentScene.UIManager == null)
			return null;
		
		// A BoxCollider2D is added when missing, so that the UIElement base finds a hit region.
		if( scrollRoot.GetComponent<BoxCollider2D>() == null)
			scrollRoot.gameObject.AddComponent<BoxCollider2D>();
		
		UIScroller scroller = new UIScroller(scrollRoot, localMinPos, localMaxPos, sType, onStopDeleg);
		currentScene.UIManager.AddUIElement(scroller);
		
		return scroller;
	}
	/// <summary>
	/// Adds a scroller by contents, requires atleast 2 elements in content
	/// </summary>
	/// <returns>The scroller.</returns>
	/// <param name="scrollRoot">Scroll root.</param>
	/// <param name="contents">Contents.</param>
	/// <param name="sType">S type.</param>
	/// <param name="onStopDeleg">On stop deleg.</param>
	public static UIScroller AddScroller (Transform scrollRoot, Transform[] contents, UIScroller.ScrollTypes sType, UIScroller.OnVelocityZero onStopDeleg = null) {
		if( scrollRoot == null || SceneManager.Instance == null )
			return null;
		Scene currentScene = SceneManager.Instance.CurrentScene;
		if( currentScene == null || currentScene.UIManager == null)
			return null;
		
		if(scrollRoot.GetComponent<BoxCollider2D>() == null)
			scrollRoot.gameObject.AddComponent<BoxCollider2D>();
		
		UIScroller scroller = new UIScroller(scrollRoot, contents, sType, onStopDeleg);
		currentScene.UIManager.AddUIElement(scroller);
		
		return scroller;
	}
	
	
	/// <summary>
	/// Adds a link button, this button calls a deligate when successful press.
	/// </summary>
	/// <param name="buttonRoot">Button root.</param>
	/// <param name="onSuccess">On success.</param>
	public static UIButton AddExternalLinkButton(Transform buttonRoot, UIButton.ButtonDelegate onSuccess)
	{
		if( buttonRoot == null || SceneManager.Instance == null )
			return null;
		Scene currentScene = SceneManager.Instance.CurrentScene;
		if( currentScene == null || currentScene.UIManager == null)
			return null;
		
		UIButton button = new UIButton(buttonRoot, UIButton.ButtonTypes.TRANSITION_OUT_APP,onSuccess);
		button.SetAnimation(UIButton.HoverAnimTypes.COLOR_CHANGE);
		currentScene.UIManager.AddButton(button);
		
		return button;
	}
	
	/// <summary>
	/// Adds a custom UI element to a current scene.
	/// </summary>
	/// <param name="elementRoot">Element root.</param>
	public static void AddUIElement(Transform elementRoot)
	{
		if( elementRoot == null || SceneManager.Instance == null )
			return ;
		Scene currentScene = SceneManager.Instance.CurrentScene;
		if( currentScene == null || currentScene.UIManager == null)
			return;
		UIElement element = new UIElement(elementRoot);
		currentScene.UIManager.AddUIElement(element);
	}
	
	/// <summary>
	/// Adds a toggle button, a toggle button has 2 states: on and off;Each state is represented by a sprite
	/// </summary>
	/// <param name="buttonRoot">Button root.</param>
	/// <param name="onSprite">On sprite.</param>
	/// <param name="offSprite">Off sprite.</param>
	/// <param name="isTurnedOn">If set to <c>true</c> is turned on.</param>
	/// <param name="onValueChange">On value change.</param>
	public static UIToggleButton AddToggleButton(Transform buttonRoot, Sprite onSprite, Sprite offSprite, bool isTurnedOn, UIButton.ButtonDelegate onValueChange)
	{
		if( buttonRoot == null || SceneManager.Instance == null )
			return null;
		Scene currentScene = SceneManager.Instance.CurrentScene;
		if( currentScene == null || currentScene.UIManager == null)
			return null;
		
		UIToggleButton toggleButton = new UIToggleButton(buttonRoot,onSprite,offSprite,isTurnedOn,onValueChange);
		toggleButton.SetAnimation(UIButton.HoverAnimTypes.COLOR_CHANGE);
		currentScene.UIManager.AddButton(toggleButton);
		
		return toggleButton;
	}
	
	////////////////////////// TEXT CREATION //////////////////////////
	public static GameObject CreateDefaultTextObject(string text)
	{
		GameObject textObj = new GameObject("Text Root");
		if(textObj != null)
		{
			TextMesh txtMesh = textObj.AddComponent<TextMesh>();
			if(txtMesh != null){
				txtMesh.text = text;
				txtMesh.characterSize = 34;
				txtMesh.anchor = TextAnchor.MiddleCenter;
				txtMesh.alignment = TextAlignment.Center;
				// The same built-in font asset is requested both as a Font and as a Material.
				txtMesh.font = (Font)Resources.GetBuiltinResource(typeof(Font),"Arial.ttf");
			}
			MeshRenderer mRend = textObj.GetComponent<MeshRenderer>();
			if(mRend != null){
				mRend.castShadows = false;
				mRend.receiveShadows = false;
				mRend.material = (Material)Resources.GetBuiltinResource(typeof(Material),"Arial.ttf");
			}
		}
		return textObj;
	}
	////////////////////////// TEXT CREATION END //////////////////////////
	
	/// <summary>
	/// positions a transform to one of the 9 screen positions
	/// </summary>
	/// <param name="toPosition">To position.</param>
	/// <param name="sPos">S position.</param>
	public static void PositionOnScreen(GameObject toPosition, ScreenPosition sPos)//this functions positions an object
	{
		if(toPosition != null){
			PositionOnScreen(toPosition.transform, sPos);
		}
	}
	
	public static void PositionForAdTop(Transform adBanner)
	{
		if(adBanner!=null){
			Vector2 cPos = Vector2.zero;
			cPos.x = ScreenWidth*0.5f;
			cPos.y = ScreenHeight;
			Vector3 ssPos = ScreenToWorldPos(cPos);
			// Sets z to -5 explicitly because ScreenToWorldPos always returns z = 0.
			ssPos.z = -5;
			adBanner.position = ssPos;
		}
	}
	
	public static void PositionOnScreen(Transform toPosition, ScreenPosition sPos)//this functions positions an object
	{
		if(toPosition != null){
			Vector2 newPosition = Vector2.zero;
			// Enum values 1 to 6 are the upper and middle rows. The lower row keeps y = 0, which
			// is the bottom edge.
			if((int)sPos <= (int)ScreenPosition.MIDDLE_RIGHT)
			{
				// The upper y is inset from the top by 125 times the aspect scale. The middle row
				// halves that value.
				newPosition.y = ScreenHeight - 125 * Main.Instance.AspectScale.x;
				if((int)sPos >= (int)ScreenPosition.MIDDLE_LEFT)//middle
					newPosition.y *= 0.5f;
			}
			// Values 3, 6 and 9 are the right column and 2, 5 and 8 the center column. The left
			// column keeps x = 0.
			if(((int)sPos)%3 == 0)
				newPosition.x = ScreenWidth;
			else if((((int)sPos)+1)%3 == 0)
				newPosition.x = ScreenWidth*0.5f;
			toPosition.position = ScreenToWorldPos(newPosition);
		}
	}
	
	///<summary>
	///Function: given a root gameObject containing objects to position on the screen
	///this function will position them acordingly
	///the children to position must be named after a ScreenPosition value (example: UPPER_RIGHT)
	///</summary>
	public static void AutoPositionOnScreen(GameObject root)
	{
		if(root == null)
			return;
		AutoPositionOnScreen(root.transform);
	}
	public static void AutoPositionOnScreen(Transform root)
	{
		if(root == null)
			return;
		// Each child is looked up by the exact enum name, such as "UPPER_RIGHT". Values with no
		// matching child are skipped.
		ScreenPosition[] asValues = (ScreenPosition[])System.Enum.GetValues(typeof(ScreenPosition));
		int length = asValues.Length;
		for(int i = 0; i< length; i++)
		{
			Transform obj = root.FindChild(asValues[i].ToString());
			if(obj != null)
				PositionOnScreen(obj, asValues[i]);
		}
	}
	public static Vector2 WorldToScreenPos(Vector3 worldPosition)
	{
		Vector2 screenPos = Vector2.zero;
		// Screen space here is in world units with its origin at the bottom-left, not in pixels.
		// It converts back through ScreenToWorldPos.
		screenPos.x = worldPosition.x + 0.5f*ScreenWidth;
		screenPos.y = worldPosition.y + 0.5f*ScreenHeight;
		return screenPos;
		
	}
	public static Vector3 ScreenToWorldPos(Vector2 screenPosition)
	{
		Vector3 worldPos = Vector3.zero;
		worldPos.x = screenPosition.x - 0.5f*ScreenWidth;
		worldPos.y = screenPosition.y - 0.5f*ScreenHeight;
		return worldPos;
	}
	
	public static Vector2 WorldToScreenPos(float x, float y)
	{
		Vector2 screenPos = Vector2.zero;
		screenPos.x = x + 0.5f*ScreenWidth;
		screenPos.y = y + 0.5f*ScreenHeight;
		return screenPos;
		
	}
	public static Vector3 ScreenToWorldPos(float x, float y)
	{
		Vector3 worldPos = Vector3.zero;
		worldPos.x = x - 0.5f*ScreenWidth;
		worldPos.y = y - 0.5f*ScreenHeight;
		return worldPos;
	}
	
	///<summary>
	///Determines whether if the are an UI elements were to be touched(used for additional CONSTRAINTS, like when mouse will go up, if it hits an UI Element or not)
	///</summary>
	public static bool WillHitUIElement()
	{
		if( SceneManager.Instance == null )
			return false;
		Scene currentScene = SceneManager.Instance.CurrentScene;
		if( currentScene == null || currentScene.UIManager == null)
			return false;
		return currentScene.UIManager.WillHitUIElement();
	}
	public static bool WillHitUIElement(Vector2 screenPos)
	{
		if( SceneManager.Instance == null )
			return false;
		Scene currentScene = SceneManager.Instance.CurrentScene;
		if( currentScene == null || currentScene.UIManager == null)
			return false;
		return currentScene.UIManager.WillHitUIElement(screenPos);
	}
	public static void SetButtonPressSuccessDelegate(UIManager.OnButtonPressSuccess deleg)
	{
		UIManager.SetButtonSuccessDelegate(deleg);
	}
}
