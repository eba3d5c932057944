using Xunit;

/// <summary>
/// The options screen from the menu: the sound switches and the links.
/// </summary>
public class OptionsTests
{
	private static readonly string[] s_toOptions = { "tap menu button", "wait 1", "tap options button", "wait 2" };

	/// <summary>
	/// Sound effects show as the sales screen's sound being made (SoundManager notes that the
	/// placeholder has no clip); the music's state shows in the slider Options reads from it,
	/// whose next press sets the opposite.
	/// </summary>
	[Fact]
	public void SoundAndMusicTurnedOffStayOffAcrossARestartAndAResume()
	{
		string dir = PlayedGame.NewFolder();
		string output = HostRun.Run(dir, PlayedGame.ToCafe.Then("tap sales button", "wait 2", "tap back button", "wait 2").Then(s_toOptions)
			.Then("tap soundBar/sliderFrame", "wait 1", "tap musicBar/sliderFrame", "wait 1", "quit"));
		Assert.Contains("SFX prefab: SaleCheck", output);
		Assert.Equal(0, PlayedGame.Int(dir, PlayedGame.SFX_ON));
		Assert.Equal(0, PlayedGame.Int(dir, PlayedGame.BGM_ON));

		output = HostRun.Run(dir, new[] { "wait 6", "tap sales button", "wait 2", "tap back button", "wait 2", "pause", "resume", "wait 6" }.Then(s_toOptions)
			.Then("tap musicBar/sliderFrame", "wait 1", "quit"));
		Assert.DoesNotContain("SFX prefab: SaleCheck", output);
		Assert.Equal(1, PlayedGame.Int(dir, PlayedGame.BGM_ON));
	}

	[Fact]
	public void EachExternalLinkOpensItsUrl()
	{
		string output = HostRun.Run(PlayedGame.NewFolder(), PlayedGame.ToCafe.Then(s_toOptions)
			.Then("tap eulaButton", "wait 1.5", "tap privacyButton", "wait 1.5", "tap promo_crossswords", "wait 1.5", "tap moreButton", "wait 1.5"));

		Assert.Contains("> tap eulaButton\nOpenURL: http://studio.example/legal/eula.php\n", output);
		Assert.Contains("> tap privacyButton\nOpenURL: http://studio.example/legal/mobile_privacy_policy.php\n", output);
		Assert.Contains("> tap promo_crossswords\nOpenURL: market://details?id=com.example.promo/\n", output);
		Assert.Contains("> tap moreButton\nOpenURL: https://play.google.com/store/apps/developer?id=Example+Studio\n", output);
	}
}
