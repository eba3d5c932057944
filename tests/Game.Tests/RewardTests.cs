using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// The daily reward, the rewarded video and the banner.
/// </summary>
public class RewardTests
{
	/// <summary>
	/// The internet for the host's requests, as its http_proxy: a local server answering each
	/// request with the next status of the list, then with 200.
	/// </summary>
	internal static TcpListener _Internet(params int[] statuses)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Task.Run(() =>
		{
			for (int i = 0; ; ++i)
			{
				using (TcpClient client = listener.AcceptTcpClient())
				using (StreamReader request = new StreamReader(client.GetStream()))
				{
					while (!string.IsNullOrEmpty(request.ReadLine())) { }
					byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 " + (i < statuses.Length ? statuses[i] : 200) + " X\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
					client.GetStream().Write(answer, 0, answer.Length);
				}
			}
		});
		return listener;
	}

	internal static Dictionary<string, string> _Proxy(TcpListener internet)
	{
		return new Dictionary<string, string> { { "http_proxy", "http://" + internet.LocalEndpoint } };
	}

	[Fact]
	public void DailyRewardAfterARetryThenTheNextDaysCoinsAndStreak()
	{
		string dir = PlayedGame.NewFolder();
		string output;
		using (TcpListener internet = _Internet(503))
			output = HostRun.Run(dir, _Proxy(internet), "wait 6", "tap ok button", "wait 1", "screen", "tap no internet/ok button", "wait 2", "tap 0/ok button", "wait 1", "screen", "wait 5", "screen", "tap 2/ok button", "wait 2", "quit");
		string[] screens = output.Split("> screen");
		Assert.Contains("button: DailyScene/DailyRoot (Clone)/MIDDLE_CENTER/no internet/ok button", screens[1]);
		Assert.Contains("MIDDLE_CENTER/1/root1/0/closed = \"1\"", screens[2]);
		Assert.Contains("MIDDLE_CENTER/2/text = \"Premium Beans x3\"", screens[3]);

		// Late the evening before, less than 24 hours ago: the next calendar day goes on with the streak.
		int coins = PlayedGame.SecureInt(dir, PlayedGame.COINS);
		PlayedGame.MoveTimeStamp(dir, DateTime.Today.AddMinutes(-1) - PlayedGame.TimeStamp(dir));
		using (TcpListener internet = _Internet())
			output = HostRun.Run(dir, _Proxy(internet), "wait 6", "tap ok button", "wait 6", "screen", "tap 2/ok button", "wait 2", "quit");
		Assert.Contains("MIDDLE_CENTER/2/count = \"150\"", HostRun.LastScreen(output));
		Assert.Equal(coins + 150, PlayedGame.SecureInt(dir, PlayedGame.COINS));
		Assert.Equal(1, PlayedGame.Int(dir, PlayedGame.DAYS_PLAYING));
	}

	/// <summary>
	/// The menu shows the ad button on a random roll once a video is cached, so the menu is
	/// opened until it does; once the popup is up, the remaining taps find nothing to press.
	/// </summary>
	private static IEnumerable<string> _OpenAdPopUp()
	{
		return Enumerable.Repeat(new[] { "tap menu button", "wait 1", "tap ad button", "wait 1", "tap ad button", "wait 2", "tap menu popup/UPPER_LEFT/back button", "wait 1" }, 20).SelectMany(c => c);
	}

	[Fact]
	public void RewardedVideoGivesTheGemsItShowsOnlyWhenWatchedAndNothingWhenRefused()
	{
		string output = HostRun.Run(PlayedGame.NewFolder(), PlayedGame.ToCafe.Concat(_OpenAdPopUp()).Concat(new[] { "tap okButton", "wait 2", "screen", "tap cancel button", "wait 2", "screen" })
			.Concat(_OpenAdPopUp()).Concat(new[] { "tap watchButton", "wait 1", "screen", "tap okButton", "wait 2", "screen" }).ToArray());
		string[] screens = output.Split("> screen");

		Assert.Contains("askPart/prompt = \" Watch video ad for gems?\"", screens[1]);
		Assert.DoesNotContain("winPart", screens[1]);
		Assert.Contains("GameRoot (Clone)/LOWER_LEFT/gem/text = \"0\"", screens[1]);
		Assert.Contains("scene: GameScene", screens[2]);
		Assert.Contains("GameRoot (Clone)/LOWER_LEFT/gem/text = \"0\"", screens[2]);
		Assert.Contains("Chartboost: rewarded video completed", screens[2]);
		Assert.DoesNotContain("askPart", screens[3]);
		Assert.Contains("winPart/ribbon/number = \"5!\"", screens[3]);
		Assert.Contains("GameRoot (Clone)/LOWER_LEFT/gem/text = \"5\"", screens[4]);
	}

	[Fact]
	public void BannerShowsOverTheCafe()
	{
		string output = HostRun.Run(HostRun.NewDataFolder(), "tap BANNER", "wait 5", "tap BANNER", "screen");

		Assert.Contains("Chartboost: banner showing at Default", output);
		// Not there before the cafe starts, then there.
		Assert.Contains("> tap BANNER\nno button BANNER\n", output);
		Assert.Contains("> tap BANNER\n> screen", output);
	}
}
