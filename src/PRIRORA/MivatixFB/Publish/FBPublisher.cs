/*
 * Publishes to the user's Facebook account in two ways: a feed post built from an FBPost, or a PNG
 * screenshot uploaded to me/photos. Both paths check that the SDK is initialized and the user is
 * logged in, and both report through the same delegate, so the callback alone does not tell which
 * kind of publish finished.
 */
using UnityEngine;
using Facebook;

namespace PRIRORA.MivatixFB.Publish
{
	public class FBPublisher 
	{
		//============================Facebook Publish Post Variables====================================
		//============================Facebook Publish Post Callback=====================================
		public delegate void FBPublishDelegate(FBCallbackState state, string res);
		private FBPublishDelegate m_publishPostCallback;
		
		//============================Set Publish Post Callback============================================	
		public void SetPublishPostDelegate(FBPublishDelegate fbDelegate)
		{
			m_publishPostCallback = fbDelegate;
		}
		
		//============================Call Publish Post=====================================================
		public void CallFBPublishPost(FBPost post)
		{
			if(FB.IsInitialized)
			{
				// Every FBPost field is passed in order as the FB.Feed arguments; empty strings
				// from FBData's factories go through unchanged.
				if(FB.IsLoggedIn) FB.Feed(post.RecipientID, post.LinkURL, post.LinkName, post.LinkCaption, post.LinkDescription,
				          				  post.ImageURL, post.MediaSource, post.ActionName, post.ActionLink, post.Reference, null, _PublishPostCallback);
				else _OnPublishPostFail("User not Logged In");
			}
			else _OnPublishPostFail("Facebook is Uninitialized");
		}
		private void _PublishPostCallback(FBResult result)
		{			
			// A reply with neither error nor text is reported as FAIL with an empty message.
			if(!string.IsNullOrEmpty(result.Error)) _OnPublishPostError(result.Error);
			else if(!string.IsNullOrEmpty(result.Text)) _OnPublishPostSuccess(result.Text);
			else _OnPublishPostFail(string.Empty);
		}
		
		private void _OnPublishPostError(string message)
		{
			if(m_publishPostCallback != null) m_publishPostCallback(FBCallbackState.ERROR, message);
		}
		private void _OnPublishPostSuccess(string message)
		{
			if(m_publishPostCallback != null) m_publishPostCallback(FBCallbackState.SUCCESS, message);
		}
		private void _OnPublishPostFail(string message)
		{
			if(m_publishPostCallback != null) m_publishPostCallback(FBCallbackState.FAIL, message);
		}
		
		public void CallFBPublishWithScreenshot(byte[] image)
		{
			if(!FB.IsInitialized)
			{
				_OnPublishPostFail("Facebook is Uninitialized");
				return;
			}
			if(!FB.IsLoggedIn)
			{
				_OnPublishPostFail("User not Logged In");
				return;
			}
			if(image == null)
			{
				_OnPublishPostFail("byte[] given is null");
				return;
			}
			
			WWWForm wwwForm = new WWWForm();
			// The bytes are sent as a multipart form field named image with the file name
			// screenshot.png; the Texture2D overload supplies PNG-encoded bytes.
			wwwForm.AddBinaryData("image", image, "screenshot.png");
 
			FB.API("me/photos", HttpMethod.POST, _PublishPostCallback, wwwForm);
		}
		
		public void CallFBPublishWithScreenshot(Texture2D texture)
		{
			// Encodes the texture to PNG and then takes the same checks and callback path as the
			// byte overload.
			CallFBPublishWithScreenshot(texture.EncodeToPNG());
		}
	}
}
