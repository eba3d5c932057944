using System.Collections.Generic;
using Facebook.MiniJSON;
using Twitter;
using UnityEngine;
using Xunit;

// The engine stand-in's world (UnityEngine.Player) is one per process, so tests that drive it must
// not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The Twitter sharing rules that run without the scenes, through the Twitter stand-in, whose
/// answers come on the next frame of the engine stand-in's player loop.
/// </summary>
public class SocialTests
{
	private readonly List<string> m_reports = new List<string>();
	private string m_lastMessage;

	/// <summary>As Main creates it, through UtilityLib.CreateManager.</summary>
	private TwitterManager _NewTwitterManager()
	{
		Player.Reset(System.IO.Path.GetTempPath());
		TwitterManager twitter = new TwitterManager();
		twitter.Initialize();
		twitter.SetParent(new Manager());
		twitter.SetTwitterCallback(delegate(TwitterCallbackType type, TwitterCallbackState state, string message) {
			m_reports.Add(type + " " + state);
			m_lastMessage = message;
		});
		return twitter;
	}

	[Fact]
	public void PinSignInHandsBackCredentialsAndTheUploadIsTweeted()
	{
		TwitterManager twitter = _NewTwitterManager();

		twitter.CallTwitterAuthentication();
		Assert.Empty(m_reports);
		Player.Frame(0.1f);
		twitter.CallTwitterLogin("1234567");
		Player.Frame(0.1f);
		Assert.True(twitter.HasTwitterUserInfo());

		twitter.CallUploadMedia(new byte[] { 1, 2, 3 });
		Player.Frame(0.1f);
		Dictionary<string, object> upload = (Dictionary<string, object>)Json.Deserialize(m_lastMessage);
		twitter.CallPostTweet("#NoticeMeSenpai!", (string)upload["media_id_string"]);
		Player.Frame(0.1f);

		Assert.Equal(new[] { "SHOW_AUTH_POPUP SUCCESS", "LOGIN_USING_PIN SUCCESS", "UPLOAD_MEDIA SUCCESS", "TWEET SUCCESS" }, m_reports);
	}

	[Fact]
	public void RefusedPinReportsFailedAndLeavesNoCredentials()
	{
		TwitterManager twitter = _NewTwitterManager();

		twitter.CallTwitterAuthentication();
		Player.Frame(0.1f);
		twitter.CallTwitterLogin(string.Empty);
		Player.Frame(0.1f);

		Assert.Equal(new[] { "SHOW_AUTH_POPUP SUCCESS", "LOGIN_USING_PIN FAILED" }, m_reports);
		Assert.False(twitter.HasTwitterUserInfo());
	}
}
