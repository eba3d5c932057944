using System;
using System.Linq;
using Xunit;

/// <summary>
/// Progress, senpai profiles, notes, the illustration gallery and the story event, played through
/// the host after the tutorial. Interest comes from visits: a test writes visit counts into the
/// save file and may move its time stamp back, so that the next start's offline simulation brings
/// the visit that crosses a level, as it does for a player who comes back hours later.
/// </summary>
public class ProgressTests
{
	/// <summary>
	/// Where the 20 visit counts begin, counted back from the end of the save: after them come
	/// the three 50-entry sales logs, each led by its length, and the 120-byte memory image of
	/// DataManager.Data.
	/// </summary>
	private const int VISITS = 120 + 3 * 204 + 80;

	private const string BADGE = "GameRoot (Clone)/LOWER_RIGHT/notes button/0";

	/// <summary>Sets visit counts and moves the time stamp back.</summary>
	private static void _EditSave(string dir, int minutesBack, params (int character, int visits)[] visits)
	{
		PlayedGame.MoveTimeStamp(dir, TimeSpan.FromMinutes(-minutesBack));
		foreach ((int character, int count) in visits)
			PlayedGame.SetInt(dir, VISITS - 4 * character, count);
	}

	/// <summary>For each probe tap of the path, in order: whether the object was active.</summary>
	private static bool[] _Probes(string output, string path)
	{
		return output.Split("> tap " + path + "\n").Skip(1).Select(s => !s.StartsWith("no button ")).ToArray();
	}

	[Fact]
	public void ProgressScreenCountsTheVisitsAndRenamesTheCafe()
	{
		string dir = PlayedGame.NewFolder();
		_EditSave(dir, 240, (5, 1200), (15, 2300), (19, 1725));

		// Four hours later the tutorial's customer (character 0) has left, which counts his visit.
		string[] screens = HostRun.Run(dir, PlayedGame.ToCafe.Concat(new[] { "tap menu button", "wait 1", "tap progress button",
			"wait 2", "screen", "tap star root/1", "tap star root/2", "tap change button", "wait 1", "tap input",
			"type Hana", "tap ok button", "wait 1", "tap input", "type Star", "tap ok button", "wait 1",
			"tap ok button", "wait 2", "screen", "tap back button", "wait 2" }).ToArray()).Split("> screen");

		Assert.Contains("senpai/count = \"4/20\"", screens[1]);
		Assert.Contains("cg/count = \"4/25\"", screens[1]);
		Assert.Contains("notes/count = \"3/20\"", screens[1]);
		Assert.Contains("cafe name = \"Moon Cafe\"", screens[1]);
		// (20 + 4 + 4 + 3) / 20 rounds to 2 stars.
		Assert.Equal(new[] { true, false }, _Probes(screens[1], "star root/1").Concat(_Probes(screens[1], "star root/2")));
		Assert.Contains("cafe name = \"Star Cafe\"", screens[2]);

		string menu = HostRun.LastScreen(HostRun.Run(dir, "wait 6", "tap menu button", "wait 1", "screen"));
		Assert.Contains("menu popup/info root/text = \"Star Cafe\"", menu);
	}

	[Fact]
	public void ProfileOpensFromASeatedSenpaiTheMenuAndProgressAndKeepsTheChosenName()
	{
		string dir = PlayedGame.NewFolder();

		string[] screens = HostRun.Run(dir, PlayedGame.ToCafe.Concat(new[] { "tap small1", "wait 2", "screen", "tap right arrow",
			"tap name button", "wait 0.5", "screen", "tap album button", "wait 2", "screen", "tap back button", "wait 2",
			"screen", "tap back button", "wait 2", "screen", "tap menu button", "wait 1", "tap progress button", "wait 2",
			"tap senpai/info button", "wait 2", "tap back button", "wait 2", "screen" }).ToArray()).Split("> screen");

		Assert.Contains("MIDDLE_CENTER/name = \"Izumi-senpai\"", screens[1]);
		Assert.Contains("MIDDLE_CENTER/height = \"5'8 ft\"", screens[1]);
		Assert.Contains("MIDDLE_CENTER/name = \"Yuu-tan\"", screens[2]);
		Assert.Contains("description = \"Despite his appearance, Yuu-senpai", screens[2]);
		Assert.Contains("scene: AlbumScene", screens[3]);
		Assert.Contains("scene: SenpaiScene", screens[4]);
		// Back in the cafe the player tapped from, with the menu closed.
		Assert.Contains("scene: GameScene", screens[5]);
		Assert.DoesNotContain("menu popup/", screens[5]);
		Assert.Contains("scene: CollectionScene", screens[6]);

		string profile = HostRun.LastScreen(HostRun.Run(dir, "wait 6", "tap menu button", "wait 1", "tap senpai button",
			"wait 2", "tap right arrow", "wait 0.5", "screen"));
		Assert.Contains("MIDDLE_CENTER/name = \"Yuu-tan\"", profile);
	}

	[Fact]
	public void NoteUnlockedByAVisitShowsAndItsBadgeGoesOffOnceRead()
	{
		string dir = PlayedGame.NewFolder();
		_EditSave(dir, 240, (0, 599));

		string output = HostRun.Run(dir, PlayedGame.ToCafe.Concat(new[] { "tap " + BADGE, "tap notes button", "wait 2", "screen",
			"tap right arrow", "wait 0.5", "screen", "tap back button", "wait 2", "tap " + BADGE }).ToArray());
		string[] screens = output.Split("> screen");

		Assert.Equal(new[] { true, false }, _Probes(output, BADGE));
		Assert.Contains("MIDDLE_CENTER/name = \"Izumi-senpai\"", screens[1]);
		Assert.Contains("page number = \"2/20\"", screens[2]);
		Assert.DoesNotContain("MIDDLE_CENTER/name", screens[2]);
	}

	[Fact]
	public void GalleryShowsTheUnlockedIllustrationsOnly()
	{
		string dir = PlayedGame.NewFolder();
		_EditSave(dir, 0, (0, 1200), (15, 1725));

		string output = HostRun.Run(dir, PlayedGame.ToCafe.Concat(new[] { "tap menu button", "wait 1", "tap progress button",
			"wait 2", "tap cg/info button", "wait 2", "tap MIDDLE_CENTER/lock", "tap right arrow", "tap MIDDLE_CENTER/lock" })
			.Concat(Enumerable.Repeat("tap right arrow", 14))
			.Concat(new[] { "tap MIDDLE_CENTER/lock", "tap right arrow", "tap MIDDLE_CENTER/lock", "screen" }).ToArray());

		// Pages 1 and 2 are character 0's (interest 4) and 1's; 16 and 17 are character 15's two,
		// of which interest 3 unlocks the first.
		Assert.Equal(new[] { false, true, false, true }, _Probes(output, "MIDDLE_CENTER/lock"));
		Assert.Contains("page number = \"17/25\"", HostRun.LastScreen(output));
	}

	[Fact]
	public void StoryEventPlaysOnceForEachSenpaiReachingTheLevelWithTheNamesFilledIn()
	{
		// A second seat, the white tea set in small2, so that two senpai can visit while away.
		string dir = HostRun.NewDataFolder();
		HostRun.Run(dir, PlayedGame.FirstRun.Then("tap menu button", "wait 1", "tap shop button", "wait 3", "swipe 900 400 300 400",
			"wait 1", "swipe 900 400 300 400", "wait 1", "swipe 900 400 300 400", "wait 1", "tap photo root/0",
			"wait 0.5", "tap photo root/0", "wait 1", "tap buy button", "wait 2", "tap use now button", "wait 2",
			"tap small2", "wait 3"));
		_EditSave(dir, 240, (0, 1199), (5, 1199), (8, 1199));

		string[] screens = HostRun.Run(dir, PlayedGame.ToCafe.Concat(Enumerable.Repeat("tap next button", 5))
			.Concat(new[] { "wait 0.5", "screen" }).Concat(Enumerable.Repeat("tap next button", 9))
			.Concat(new[] { "wait 2", "tap next button", "wait 0.5", "screen", "back", "wait 2", "screen" }).ToArray())
			.Split("> screen");

		Assert.Contains("text box/text = \"Izumi-senpai: \"Mika. I've been waiting for you.\"\"", screens[1]);
		// Then the story of the guest of small2, one of the two who like the white tea set.
		Assert.Contains("scene: CGEventScene", screens[2]);
		Assert.Matches("text box/text = \".*(Reiji-senpai|Wakatoshi-kun)", screens[2]);
		Assert.Contains("scene: GameScene", screens[3]);
		Assert.DoesNotContain("menu popup/", screens[3]);

		Assert.Contains("scene: GameScene", HostRun.LastScreen(HostRun.Run(dir, "wait 6", "screen")));
	}
}
