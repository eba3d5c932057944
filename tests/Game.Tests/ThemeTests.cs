using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Themes and the expanded cafe: unlocking it, buying and equipping a theme, and dragging the cafe,
/// from the menu's theme button.
/// </summary>
public class ThemeTests
{
	private static readonly string[] s_unlock = PlayedGame.ToCafe.Then("tap menu button", "wait 1", "tap theme button", "wait 3", "tap buy button", "wait 2");

	private static readonly string[] s_buyTheme2 = s_unlock.Then("tap photo root/1", "wait 0.5", "tap photo root/1", "wait 2", "tap buy button", "wait 2");

	/// <summary>The x of coffee1's centre as `screen` prints it.</summary>
	private static float _Coffee1X(string screen)
	{
		return float.Parse(Regex.Match(screen, @"/coffee1 at \(([^,]+),").Groups[1].Value, CultureInfo.InvariantCulture);
	}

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
	/// A drag moves the cafe and its spots left (by twice the drag, down to its end); a
	/// drag back brings them back to the start.
	/// </summary>
	[Fact]
	public void DraggingTheExpandedCafeScrollsItsSpots()
	{
		string output = HostRun.Run(PlayedGame.NewFolder(200), s_unlock.Then("tap back button", "wait 3", "tap menu popup/UPPER_LEFT/back button", "wait 1",
			"screen", "swipe 900 400 300 400", "wait 1", "screen", "swipe 300 400 900 400", "wait 1", "screen"));
		float[] x = output.Split("> screen").Skip(1).Select(_Coffee1X).ToArray();

		Assert.True(x[1] < x[0]);
		Assert.Equal(x[0], x[2]);
	}
}
