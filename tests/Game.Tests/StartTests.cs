using Xunit;

/// <summary>
/// The start through the host: splash, managers, the cafe.
/// </summary>
public class StartTests
{
	[Fact]
	public void FreshStartReachesTheCafeWithItsCountersAndTheWelcomePopup()
	{
		string screen = HostRun.LastScreen(HostRun.Run(HostRun.NewDataFolder(), "wait 5", "screen"));

		Assert.Contains("scene: GenericScene", screen);
		Assert.Contains("GameScene/GameRoot (Clone)/LOWER_LEFT/coin/text = \"1500\"", screen);
		Assert.Contains("GameScene/GameRoot (Clone)/LOWER_LEFT/gem/text = \"0\"", screen);
		Assert.Contains("popup/title = \"Welcome!\"", screen);
	}
}
