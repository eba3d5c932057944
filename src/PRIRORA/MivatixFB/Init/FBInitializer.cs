/*
 * Wraps the Facebook SDK's init, login and logout calls and turns their outcomes into a single
 * delegate call with an FBCallbackState and a message. Callers register separate login and logout
 * delegates beforehand; with no delegate set, results are dropped. Login and logout both need
 * FB.Init to have completed, which CallFBInit starts but does not report back on.
 */
using UnityEngine;

namespace PRIRORA.MivatixFB.Init 
{
	public class FBInitializer 
	{
		//===========================Facebook Init Variables========================================
		//============================Facebook Init Callback========================================
		public delegate void FBInitDelegate(FBCallbackState state, string message);
		private FBInitDelegate m_loginCallback;
		
		//================================CALL FACEBOOK INIT========================================
		public void CallFBInit()
		{
			if(!FB.IsInitialized)
			{
				// Init is started only when the SDK is not yet initialized; its completion and
				// hide callbacks are empty, so callers learn about readiness only by checking
				// FB.IsInitialized.
				FB.Init(_OnInitComplete, _OnHideUnity, null);
			}
		}
		private void _OnInitComplete()
		{
		}
		private void _OnHideUnity(bool isGameShown)
		{
		}
		
		//==================================SET FACEBOOK LOG IN CALLBACK============================
		public void SetLoginDelegate(FBInitDelegate fbDelegate)
		{
			m_loginCallback = fbDelegate;
		}
		
		//=================================CALL FACEBOOK LOG IN=====================================
		public void CallFBLogin(string permissions, bool forceLogin)
		{
			if(FB.IsInitialized)
			{
				if(FB.IsLoggedIn)
				{
					// With forceLogin the current session is logged out and a new login is
					// started; without it the call fails with a message and the existing session
					// is kept.
					if(forceLogin)
					{
						FB.Logout();
						FB.Login(permissions, _LoginCallback);
					}
					else
					{
						_OnLoginFail("User already Logged In");
					}
				}
				else FB.Login(permissions, _LoginCallback);
			}
			else
			{
				_OnLoginFail("Facebook is Uninitialized");
			}
		}
		
		private void _LoginCallback(FBResult result)
		{
			// An SDK error maps to ERROR; a reply without an error while still not logged in maps
			// to FAIL; only a logged-in state counts as SUCCESS, with the reply text as message.
			if (!string.IsNullOrEmpty(result.Error))
			{
				_OnLoginError(result.Error);
			}
			else if (!FB.IsLoggedIn)
			{
				_OnLoginFail(result.Text);
			}
			else
			{
				_OnLoginSuccess(result.Text);
			}
		}
		
		private void _OnLoginError(string message)
		{
			if(m_loginCallback != null) m_loginCallback(FBCallbackState.ERROR, message);
		}
		private void _OnLoginFail(string message)
		{
			if(m_loginCallback != null) m_loginCallback(FBCallbackState.FAIL, message);
		}
		private void _OnLoginSuccess(string message)
		{
			if(m_loginCallback != null) m_loginCallback(FBCallbackState.SUCCESS, message);
		}
		
		//================================SET FACEBOOK LOG OUT CALLBACK=============================
		private FBInitDelegate m_logoutCallback;
		
		//===========================SET FACEBOOK LOG OUT CALLBACK==================================
		public void SetLogoutDelegate(FBInitDelegate fbDelegate)
		{
			m_logoutCallback = fbDelegate;
		}
		
		//=================================CALL FACEBOOK LOG OUT====================================
		public void CallFBLogout()
		{
			if(FB.IsInitialized)
			{
				if(FB.IsLoggedIn) FB.Logout();
				// Success is reported even when no user was logged in, so logout only fails when
				// the SDK is uninitialized.
				_OnLogoutSuccess("Logout Success");
			}
			else
			{
				_OnLogoutFail("Facebook is Uninitialized");
			}
		}
		
		private void _OnLogoutSuccess(string message)
		{
			if(m_logoutCallback != null) m_logoutCallback(FBCallbackState.SUCCESS, message);
		}
		private void _OnLogoutFail(string message)
		{
			if(m_logoutCallback != null) m_logoutCallback(FBCallbackState.FAIL, message);
		}
	}
}
