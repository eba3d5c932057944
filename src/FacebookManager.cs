using UnityEngine;
using PRIRORA.MivatixFB;
using PRIRORA.MivatixFB.Init;
using PRIRORA.MivatixFB.Publish;

/// <summary>
/// The game's door to Facebook: SDK init, login, logout and screenshot posts through the MivatixFB
/// wrappers, each result reported with its FBCallbackType to the single delegate of the scene that
/// registered last. It also owns the loader of friend pictures.
/// </summary>
public class FacebookManager : Manager
{
	public delegate void FBDelegate(FBCallbackType type, FBCallbackState state, string message);

	private FBDelegate m_callback;

	private FBInitializer m_initializer;
	private FBPublisher m_publisher;

	private bool m_hasInitialized = false;

	// singleton
	private static FacebookManager s_instance = null;
	public static FacebookManager Instance { get { return s_instance; } }

	// Initialize
	protected override void _Initialize(params object[] param)
	{
		s_instance = this;

		m_initializer = new FBInitializer();
		m_initializer.SetLoginDelegate(_OnLogin);
		m_initializer.SetLogoutDelegate(_OnLogout);

		m_publisher = new FBPublisher();
		m_publisher.SetPublishPostDelegate(_OnPublishPost);

		UtilityLib.CreateManager<FBResourceLoader>(this);

		// The SDK init is not waited for, so the game starts offline too; the scenes check
		// FB.IsInitialized themselves.
		m_initializer.CallFBInit();
		m_hasInitialized = true;
	}

	protected override bool _HasInitialized()
	{
		return m_hasInitialized;
	}

	protected override void _Dispose()
	{
		s_instance = null;
		m_initializer = null;
		m_publisher = null;
	}

	public void SetFBDelegate(FBDelegate callback)
	{
		m_callback = callback;
	}

	public void CallFBLogin(string permissions, bool forceLogin)
	{
		if(m_initializer == null)
		{
			_Report(FBCallbackType.LOGIN, FBCallbackState.FAIL, FBData.CALLBACK_UNINITIALIZED_MANAGER);
			return;
		}

		m_initializer.CallFBLogin(permissions, forceLogin);
	}

	public void CallFBLogout()
	{
		if(m_initializer == null)
		{
			_Report(FBCallbackType.LOGOUT, FBCallbackState.FAIL, FBData.CALLBACK_UNINITIALIZED_MANAGER);
			return;
		}

		m_initializer.CallFBLogout();
	}

	/// <summary>
	/// Posts the PNG bytes to the player's photos.
	/// </summary>
	public void CallFBPublishWithScreenshot(byte[] png)
	{
		if(m_publisher == null)
		{
			_Report(FBCallbackType.PUBLISH_POST, FBCallbackState.FAIL, FBData.CALLBACK_UNINITIALIZED_MANAGER);
			return;
		}

		m_publisher.CallFBPublishWithScreenshot(png);
	}

	public void CallFBPublishWithScreenshot(Texture2D screenshot)
	{
		if(m_publisher == null) _Report(FBCallbackType.PUBLISH_POST, FBCallbackState.FAIL, FBData.CALLBACK_UNINITIALIZED_MANAGER);
		else m_publisher.CallFBPublishWithScreenshot(screenshot);
	}

	private void _OnLogin(FBCallbackState state, string message)
	{
		_Report(FBCallbackType.LOGIN, state, message);
	}

	private void _OnLogout(FBCallbackState state, string message)
	{
		_Report(FBCallbackType.LOGOUT, state, message);
	}

	private void _OnPublishPost(FBCallbackState state, string message)
	{
		_Report(FBCallbackType.PUBLISH_POST, state, message);
	}

	private void _Report(FBCallbackType type, FBCallbackState state, string message)
	{
		if(m_callback != null) m_callback(type, state, message);
	}
}
