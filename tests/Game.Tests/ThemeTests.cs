using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// A finished game to start from: the tutorial is played once through the host, and each test
/// gets a copy of its save, where it may set a value the way the save's own format holds it.
/// </summary>
internal static class PlayedGame
{
	private const string FILE_NAME = "com.solrario.noticemesenpai.SaveData.bin";

	/// <summary>
	/// Places in the save, counted back from its end, which holds the raw memory image of
	/// DataManager.Data (jobs.md C): 5 bools of 4 bytes, then coins, gems, ..., the time stamp.
	/// </summary>
	public const int BGM_ON = 120, SFX_ON = 116, COINS = 100, GEMS = 92, THEME = 60, DAYS_PLAYING = 52, TIME_STAMP = 48;

	/// <summary>Offline, a new day opens the daily reward first; its "no internet" cancel leads on.</summary>
	public static readonly string[] ToCafe = { "wait 6", "tap ok button", "wait 2", "tap cancel button", "wait 2" };

	private const string TUTORIAL = "wait 6|tap ok button|wait 1|tap menu button|wait 1|tap shop button|wait 3|tap ok button|wait 1|" +
		"swipe 900 400 300 400|wait 1|swipe 900 400 300 400|wait 1|tap photo root/2|wait 0.5|tap photo root/2|wait 1|" +
		"tap buy button|wait 2|tap ok button|wait 1|tap back button|wait 3|tap inventory button|wait 3|tap ok button|wait 1|" +
		"swipe 900 400 300 400|wait 1|tap photo root/1|wait 0.5|tap photo root/1|wait 3|tap ok button|wait 1|tap small1|wait 3|" +
		"tap ok button|wait 1|swipe 300 400 900 400|wait 1|tap photo root/0|wait 0.5|tap photo root/0|wait 3|tap coffee1|wait 3|" +
		"pause|resume|wait 6|tap ok button|wait 2|tap input|type Mika|tap ok button|wait 1|tap input|type Moon|tap ok button|" +
		"wait 1|tap ok button|wait 2";

	private static readonly Lazy<byte[]> s_save = new Lazy<byte[]>(() =>
	{
		string dir = HostRun.NewDataFolder();
		HostRun.Run(dir, TUTORIAL.Split('|'));
		return File.ReadAllBytes(Path.Combine(dir, FILE_NAME));
	});

	public static string NewFolder(int gems = 0)
	{
		string dir = HostRun.NewDataFolder();
		File.WriteAllBytes(Path.Combine(dir, FILE_NAME), s_save.Value);
		SetSecureInt(dir, GEMS, gems);
		return dir;
	}

	/// <summary>A SecureInt: its key, then the value masked with it.</summary>
	public static int SecureInt(string dir, int fromEnd)
	{
		return Int(dir, fromEnd) ^ Int(dir, fromEnd - 4);
	}

	public static int Int(string dir, int fromEnd)
	{
		byte[] save = File.ReadAllBytes(Path.Combine(dir, FILE_NAME));
		return BitConverter.ToInt32(save, save.Length - fromEnd);
	}

	/// <summary>Written with the key 0, so the masked half is the value itself.</summary>
	public static void SetSecureInt(string dir, int fromEnd, int value)
	{
		using (FileStream file = File.OpenWrite(Path.Combine(dir, FILE_NAME)))
		{
			file.Seek(-fromEnd, SeekOrigin.End);
			file.Write(BitConverter.GetBytes(0L | (long)value << 32), 0, 8);
		}
	}

	public static string[] Then(this string[] first, params string[] more)
	{
		return first.Concat(more).ToArray();
	}
}

/// <summary>
/// Themes and the expanded cafe (jobs 13 to 16), from the menu's theme button.
/// </summary>
public class ThemeTests
{
	private static readonly string[] s_unlock = PlayedGame.ToCafe.Then("tap menu button", "wait 1", "tap theme button", "wait 3", "tap buy button", "wait 2");

	private static readonly string[] s_buyTheme2 = s_unlock.Then("tap photo root/1", "wait 0.5", "tap photo root/1", "wait 2", "tap buy button", "wait 2");

	[Fact]
	public void UnlockingCosts200GemsAndExpandsTheCafe()
	{
		string screen = HostRun.LastScreen(HostRun.Run(PlayedGame.NewFolder(150), s_unlock.Then("screen")));
		Assert.Contains("popup/title = \"Error\"", screen);
		Assert.Contains("ThemeRoot (Clone)/LOWER_LEFT/gem/text = \"150\"", screen);

		string dir = PlayedGame.NewFolder(200);
		string output = HostRun.Run(dir, s_unlock.Then("screen", "tap back button", "wait 3", "tap menu popup/UPPER_LEFT/back button", "wait 1", "tap coffee2", "wait 2", "screen", "quit"));
		string[] screens = output.Split("> screen");
		Assert.Contains("ThemeRoot (Clone)/LOWER_LEFT/gem/text = \"0\"", screens[1]);
		Assert.DoesNotContain("lock popup/buy button", screens[1]);
		// The second coffee spot answers only in the expanded cafe.
		Assert.Contains("scene: EquipCoffeeScene", screens[2]);
		Assert.Equal(0, PlayedGame.SecureInt(dir, PlayedGame.GEMS));
	}

	[Fact]
	public void BuyingAThemeSpends80GemsAndKeepsIt()
	{
		string dir = PlayedGame.NewFolder(280);
		string output = HostRun.Run(dir, s_unlock.Then("tap photo root/1", "wait 0.5", "tap photo root/1", "wait 2", "screen", "tap buy button", "wait 2", "tap photo root/0", "wait 0.5", "tap photo root/1", "wait 0.5", "tap photo root/1", "wait 2", "screen", "quit"));
		string[] screens = output.Split("> screen");

		Assert.Contains("Popup/popup/label = \"Buy this\\ntheme for\"", screens[1]);
		// Owned now: choosing it again opens no purchase.
		Assert.Contains("scene: ThemeScene", screens[2]);
		Assert.Contains("ThemeRoot (Clone)/LOWER_LEFT/gem/text = \"0\"", screens[2]);
		Assert.Equal(0, PlayedGame.SecureInt(dir, PlayedGame.GEMS));
	}

	[Fact]
	public void EquippedThemeSwapsTheBackgroundAndItsSpotsStillAnswer()
	{
		string dir = PlayedGame.NewFolder(280);
		string output = HostRun.Run(dir, s_buyTheme2.Then("tap photo root/1", "wait 2", "tap back button", "wait 3", "tap menu popup/UPPER_LEFT/back button", "wait 1", "screen", "tap coffee1", "wait 2", "screen", "quit"));
		string[] screens = output.Split("> screen");

		Assert.Contains("button: GameScene/GameRoot (Clone)/UPPER_LEFT/BGRoot/BG2 (Clone)/coffee1 at (", screens[1]);
		Assert.DoesNotContain("BG1 (Clone)", screens[1]);
		Assert.Contains("scene: EquipCoffeeScene", screens[2]);
		Assert.Equal(1, PlayedGame.SecureInt(dir, PlayedGame.THEME));
	}

	/// <summary>
	/// A touch at the first coffee spot's place (where the engine stand-in puts that placeholder
	/// on a 1280x800 screen) misses once a drag has scrolled the cafe, and hits again after the
	/// drag back.
	/// </summary>
	[Fact]
	public void DraggingTheExpandedCafeScrollsItsSpots()
	{
		const string touchCoffee1 = "swipe -119.937 739.596 -119.937 739.596";
		string output = HostRun.Run(PlayedGame.NewFolder(200), s_unlock.Then("tap back button", "wait 3", "tap menu popup/UPPER_LEFT/back button", "wait 1",
			"swipe 900 400 300 400", "wait 1", touchCoffee1, "wait 2", "screen", "swipe 300 400 900 400", "wait 1", touchCoffee1, "wait 2", "screen"));
		string[] screens = output.Split("> screen");

		Assert.Contains("scene: GameScene", screens[1]);
		Assert.Contains("scene: EquipCoffeeScene", screens[2]);
	}
}
