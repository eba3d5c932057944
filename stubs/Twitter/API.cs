// Stand-in for the Twitter client plug-in whose model types are in src/Twitter/: a local PIN
// sign-in and a local timeline in place of Twitter's servers, and no network. The authorise page
// is opened with Application.OpenURL. Every other call answers on the next frame, made from the
// call: a new request token each time, an access token and account made from the request token
// and the PIN (a PIN that is not all digits, such as an empty one, is refused), a new media or
// tweet id each time; a call without an access token is refused.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Twitter
{
	public static class API
	{
		/// <summary>
		/// The last id handed out by the local service.
		/// </summary>
		private static long s_lastId = 0;

		private const string AUTHORIZE_URL = "https://api.twitter.com/oauth/authorize?oauth_token=";

		public static void GetRequestToken(RequestTokenCallback callback)
		{
			RequestTokenResponse response = new RequestTokenResponse();
			response.Token = "request-" + (++s_lastId);
			response.TokenSecret = "request-secret-" + s_lastId;
			_Answer("request token " + response.Token, delegate() { callback(true, response); });
		}

		public static void OpenAuthorizationPage(string requestToken)
		{
			Application.OpenURL(AUTHORIZE_URL + requestToken);
		}

		public static void GetAccessToken(string requestToken, string pin, AccessTokenCallback callback)
		{
			if(string.IsNullOrEmpty(requestToken) || !_IsDigits(pin))
			{
				_Answer("PIN \"" + pin + "\" refused", delegate() { callback(false, null); });
				return;
			}

			AccessTokenResponse response = new AccessTokenResponse();
			response.Token = pin + "-" + requestToken;
			response.TokenSecret = "secret-" + response.Token;
			response.UserId = pin;
			response.ScreenName = "user" + pin;
			_Answer("signed in as " + response.ScreenName, delegate() { callback(true, response); });
		}

		/// <summary>
		/// Answers the uploaded media's JSON, whose media_id_string the tweet names.
		/// </summary>
		public static void UploadMedia(byte[] media, AccessTokenResponse account, PostTweetCallback callback)
		{
			if(!_IsSignedIn(account))
			{
				_Refuse("upload", callback);
				return;
			}
			if(media == null || media.Length == 0)
			{
				_Answer("upload refused: no media", delegate() { callback(false, "media parameter is missing."); });
				return;
			}

			long id = ++s_lastId;
			string json = JsonSerializer.Serialize(new Dictionary<string, object> { { "media_id", id }, { "media_id_string", id.ToString() }, { "size", media.Length } });
			_Answer("uploaded " + json, delegate() { callback(true, json); });
		}

		public static void PostTweet(string status, string mediaId, AccessTokenResponse account, PostTweetCallback callback)
		{
			if(!_IsSignedIn(account))
			{
				_Refuse("tweet", callback);
				return;
			}
			if(string.IsNullOrEmpty(status))
			{
				_Answer("tweet refused: no status", delegate() { callback(false, "Missing required parameter: status."); });
				return;
			}

			string json = JsonSerializer.Serialize(new Dictionary<string, object> { { "id_str", (++s_lastId).ToString() }, { "text", status }, { "media_ids", new string[] { mediaId } } });
			_Answer("tweeted " + json, delegate() { callback(true, json); });
		}

		private static bool _IsDigits(string pin)
		{
			if(string.IsNullOrEmpty(pin)) return false;

			for(int i = 0; i < pin.Length; ++i)
				if(pin[i] < '0' || pin[i] > '9') return false;

			return true;
		}

		private static bool _IsSignedIn(AccessTokenResponse account)
		{
			return account != null && !string.IsNullOrEmpty(account.Token) && !string.IsNullOrEmpty(account.TokenSecret);
		}

		private static void _Refuse(string call, PostTweetCallback callback)
		{
			_Answer(call + " refused: not signed in", delegate() { callback(false, "Could not authenticate you."); });
		}

		private static void _Answer(string what, System.Action answer)
		{
			Answer holder = new GameObject("TwitterAnswer").AddComponent<Answer>();
			holder.m_what = what;
			holder.m_answer = answer;
		}

		/// <summary>
		/// Hands one answer to its callback on the frame after the call, then goes away.
		/// </summary>
		private class Answer : MonoBehaviour
		{
			public string m_what;
			public System.Action m_answer;

			private void Update()
			{
				Destroy(gameObject);
				Debug.Log("Twitter: " + m_what);
				m_answer();
			}
		}
	}
}
