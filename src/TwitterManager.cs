using UnityEngine;
using Twitter;

/// <summary>
/// Shares to Twitter through the PIN sign-in: a request token and the authorise page, the PIN for
/// an access token, then a media upload and a tweet naming it. Each step reports to the single
/// delegate of the scene that registered last; any failure reports FAILED.
/// </summary>
public class TwitterManager : Manager
{
	public delegate void TwitterDelegate(TwitterCallbackType type, TwitterCallbackState state, string message);

	private TwitterDelegate m_callback;

	// The request token waits here between the authorise page and the PIN.
	private RequestTokenResponse m_requestToken;
	private AccessTokenResponse m_userInfo;

	private bool m_hasInitialized = false;

	// singleton
	private static TwitterManager s_instance = null;
	public static TwitterManager Instance { get { return s_instance; } }

	public string UserID { get { return m_userInfo.UserId; } }
	public string ScreenName { get { return m_userInfo.ScreenName; } }
	public string Token { get { return m_userInfo.Token; } }
	public string TokenSecret { get { return m_userInfo.TokenSecret; } }

	// Initialize
	protected override void _Initialize(params object[] param)
	{
		s_instance = this;
		m_userInfo = new AccessTokenResponse();

		// Nothing is asked of the service until a share, so this is ready offline too.
		m_hasInitialized = true;
	}

	protected override bool _HasInitialized()
	{
		return m_hasInitialized;
	}

	protected override void _Dispose()
	{
		s_instance = null;
	}

	public void SetTwitterCallback(TwitterDelegate callback)
	{
		m_callback = callback;
	}

	/// <summary>
	/// Takes the credentials saved by an earlier sign-in; unset ones are empty strings.
	/// </summary>
	public void LoadTwitterUserInfo(string userId, string screenName, string token, string tokenSecret)
	{
		m_userInfo.UserId = userId;
		m_userInfo.ScreenName = screenName;
		m_userInfo.Token = token;
		m_userInfo.TokenSecret = tokenSecret;
	}

	public bool HasTwitterUserInfo()
	{
		return !string.IsNullOrEmpty(UserID) && !string.IsNullOrEmpty(ScreenName) &&
			!string.IsNullOrEmpty(Token) && !string.IsNullOrEmpty(TokenSecret);
	}

	/// <summary>
	/// Gets a request token and opens the authorise page, where the player reads the PIN; then
	/// reports SHOW_AUTH_POPUP so the game asks for it.
	/// </summary>
	public void CallTwitterAuthentication()
	{
		API.GetRequestToken(_OnRequestToken);
	}

	private void _OnRequestToken(bool success, RequestTokenResponse response)
	{
		if(!success)
		{
			_Report(TwitterCallbackType.SHOW_AUTH_POPUP, TwitterCallbackState.FAILED, "Request token refused");
			return;
		}

		m_requestToken = response;
		API.OpenAuthorizationPage(response.Token);
		_Report(TwitterCallbackType.SHOW_AUTH_POPUP, TwitterCallbackState.SUCCESS, string.Empty);
	}

	/// <summary>
	/// Trades the PIN for an access token, whose credentials then replace the loaded ones.
	/// </summary>
	public void CallTwitterLogin(string pin)
	{
		if(m_requestToken == null)
		{
			_Report(TwitterCallbackType.LOGIN_USING_PIN, TwitterCallbackState.FAILED, "No authentication started");
			return;
		}

		API.GetAccessToken(m_requestToken.Token, pin, _OnAccessToken);
	}

	private void _OnAccessToken(bool success, AccessTokenResponse response)
	{
		if(!success)
		{
			_Report(TwitterCallbackType.LOGIN_USING_PIN, TwitterCallbackState.FAILED, "PIN refused");
			return;
		}

		// A request token is good for one sign-in.
		m_requestToken = null;
		m_userInfo = response;
		_Report(TwitterCallbackType.LOGIN_USING_PIN, TwitterCallbackState.SUCCESS, response.ScreenName);
	}

	/// <summary>
	/// Reports UPLOAD_MEDIA with the service's JSON, whose media_id_string the tweet needs.
	/// </summary>
	public void CallUploadMedia(byte[] media)
	{
		API.UploadMedia(media, m_userInfo, _OnUploadMedia);
	}

	private void _OnUploadMedia(bool success, string message)
	{
		_Report(TwitterCallbackType.UPLOAD_MEDIA, success ? TwitterCallbackState.SUCCESS : TwitterCallbackState.FAILED, message);
	}

	public void CallPostTweet(string status, string mediaId)
	{
		API.PostTweet(status, mediaId, m_userInfo, _OnPostTweet);
	}

	private void _OnPostTweet(bool success, string message)
	{
		_Report(TwitterCallbackType.TWEET, success ? TwitterCallbackState.SUCCESS : TwitterCallbackState.FAILED, message);
	}

	private void _Report(TwitterCallbackType type, TwitterCallbackState state, string message)
	{
		if(m_callback != null) m_callback(type, state, message);
	}
}
