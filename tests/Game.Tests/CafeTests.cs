using System;
using Xunit;

/// <summary>
/// The cafe jobs, played through the host as a player would: the tutorial, names, the shop, the
/// inventory, coffee, customers while away, sales, saving, the clock guard, quitting and the
/// reminder. Scripts are command lines joined with '|'; results are read from `screen`, the
/// printed lines and the save file.
/// </summary>
public class CafeTests
{
	private static readonly string TUTORIAL = string.Join("|", PlayedGame.Tutorial) + "|screen";
	/// <summary>A later start: past the daily reward, which offline offers only its exit (when no
	/// reward is due, the host answers "no button" to both taps).</summary>
	private static readonly string START = string.Join("|", PlayedGame.ToCafe);
	private const string SHOP = "tap menu button|wait 1|tap shop button|wait 3";
	private const string INVENTORY = "tap menu button|wait 1|tap inventory button|wait 3";
	private const string TO_CAFE = "tap back button|wait 2|tap menu popup/UPPER_LEFT/back button|wait 1";
	private const string SALES = "tap sales button|wait 2|screen";

	/// <summary>The size of DataManager.Data's memory image, which ends the save file.</summary>
	private const int DATA_SIZE = 120;
	/// <summary>The int arrays written just before Data, in order, each a count then its ints.</summary>
	private static readonly string[] ARRAYS = { "coffeeCounts", "itemCounts", "areaItems", "areaChars", "visitCounts", "logItems", "logChars", "logPayment" };
	private static readonly int[] SIZES = { 5, 51, 12, 12, 20, 50, 50, 50 };

	private static string _Run(string dir, params string[] scripts)
	{
		string output = HostRun.Run(dir, string.Join("|", scripts).Split('|'));
		Assert.DoesNotContain("Error:", output);
		return output;
	}

	private static string _Tap2(int slot)
	{
		return string.Format("tap photo root/{0}|wait 0.5|tap photo root/{0}|wait 1", slot);
	}

	private static string _Buy(int slot)
	{
		return _Tap2(slot) + "|tap buy button|wait 1";
	}

	private static int[] _Saved(string dir, string name)
	{
		byte[] file = PlayedGame.Save(dir);
		int at = file.Length - DATA_SIZE;
		int i = ARRAYS.Length - 1;
		for (; ARRAYS[i] != name; --i)
			at -= 4 + 4 * SIZES[i];
		int[] values = new int[SIZES[i]];
		Buffer.BlockCopy(file, at - 4 * SIZES[i], values, 0, 4 * SIZES[i]);
		return values;
	}

	/// <summary>How often a senpai sat at an item: the save starts with a block for each senpai
	/// (their photo sizes, these counts, 20 photos, favourites, nickname, state and interval).</summary>
	private static int _UseCount(string dir, int senpai, int item)
	{
		return BitConverter.ToInt32(PlayedGame.Save(dir), senpai * (4 + 4 * 20 + 4 + 4 * 46 + 20 * 16384 + 5 * 4) + 4 + 4 * 20 + 4 + 4 * item);
	}

	private static float _SavedVolume(string dir)
	{
		return BitConverter.Int32BitsToSingle(PlayedGame.Int(dir, PlayedGame.VOLUME));
	}

	[Fact]
	public void TutorialPlacesTheTeaSetAndCoffeeAndACustomerSits()
	{
		string dir = HostRun.NewDataFolder();
		string screen = HostRun.LastScreen(_Run(dir, TUTORIAL));

		Assert.Contains("popup/title = \"Congratulations!\"", screen);
		Assert.Contains("LOWER_LEFT/coin/text = \"1020\"", screen);
		Assert.Equal(6, _Saved(dir, "areaItems")[0]);
		Assert.Equal(0, _Saved(dir, "areaChars")[0]);
		Assert.Equal(0, PlayedGame.SecureInt(dir, PlayedGame.COFFEE));
		Assert.Equal(500f, _SavedVolume(dir));
	}

	[Fact]
	public void NamesAreCutTo12AndTheMenuShowsTheCafeName()
	{
		string output = _Run(HostRun.NewDataFolder(), TUTORIAL, string.Join("|", PlayedGame.Names("Alexandrianna", "Moonlight Garden")),
			"screen|tap ok button|wait 2|tap menu button|wait 1|screen");

		Assert.Contains("\"Profile Summary\"", output);
		Assert.Contains("\"\\n\\nCharacter Name:\\nAlexandriann\\n\\nCafe Name:\\nMoonlight Ga Cafe\"", output);
		Assert.Contains("info root/text = \"Moonlight Ga Cafe\"", HostRun.LastScreen(output));
	}

	/// <summary>Izumi stays 6 steps of 5 minutes, then leaves paying; the coffee lasts 10 steps.</summary>
	[Fact]
	public void CustomersVisitWhileAwayPayIntoTheSalesListAndDrinkTheCoffee()
	{
		string dir = PlayedGame.NewFolder();
		PlayedGame.MoveTimeStamp(dir, TimeSpan.FromHours(-5));
		string screen = HostRun.LastScreen(_Run(dir, START, SALES));

		Assert.Contains("scene: SalesScene", screen);
		Assert.Contains("Scroll Root/panel/name = \"Izumi\\nsenpai\"", screen);
		Assert.Equal(0, _Saved(dir, "logChars")[0]);
		Assert.Equal(1, _Saved(dir, "visitCounts")[0]);
		Assert.Equal(0f, _SavedVolume(dir));
	}

	/// <summary>
	/// In the expanded cafe Hideki, online, always comes to the PC Station in small6 while the
	/// Magic Beans in coffee spot 2 last (4 steps): he sits once, for one step, then leaves paying.
	/// </summary>
	[Fact]
	public void CustomersOnTheSecondSideLeavePayingAndEachSeatingCountsOnce()
	{
		string dir = PlayedGame.NewFolder(256);
		_Run(dir, START, "tap menu button|wait 1|tap theme button|wait 3|tap buy button|wait 2", TO_CAFE, SHOP, _Buy(3),
			"tap use now button|wait 3|tap coffee2|wait 3|tap back button|wait 2|tap shop button|wait 3|tap right arrow|tap right arrow|wait 1",
			_Buy(0), "tap use now button|wait 3|tap small6|wait 3|pause");
		PlayedGame.MoveTimeStamp(dir, TimeSpan.FromHours(-5));
		using (var internet = RewardTests._Internet())
			HostRun.Run(dir, RewardTests._Proxy(internet), "wait 6", "tap ok button", "wait 6", "tap 2/ok button", "wait 2", "quit");

		Assert.Equal(1, _Saved(dir, "visitCounts")[15]);
		Assert.Equal(-1, _Saved(dir, "areaChars")[5]);
		Assert.Equal(1, _UseCount(dir, 15, 4));
	}

	[Fact]
	public void CollectingSalesRaisesTheCountersAndEmptiesTheList()
	{
		string dir = PlayedGame.NewFolder();
		PlayedGame.MoveTimeStamp(dir, TimeSpan.FromHours(-5));
		string output = _Run(dir, START, SALES, "tap MIDDLE_CENTER/buy button|wait 2|tap back button|wait 2|screen", SALES);

		Assert.Contains("Scroll Root/panel/name", output);
		Assert.DoesNotContain("Scroll Root/panel/name", HostRun.LastScreen(output));
		Assert.True(PlayedGame.SecureInt(dir, PlayedGame.COINS) > 1020 || PlayedGame.SecureInt(dir, PlayedGame.GEMS) > 0);
		Assert.Equal(-1, _Saved(dir, "logChars")[0]);
	}

	/// <summary>Page 4 holds the White Tea Set (420) and the Small Bookshelf (700), page 7 the
	/// Buttermilk Cookies (160).</summary>
	[Fact]
	public void ShopBuysFurnitureRefusesWhatIsTooDearAndUseNowPlacesIt()
	{
		string dir = PlayedGame.NewFolder();
		string output = _Run(dir, START, SHOP, "tap right arrow|tap right arrow|tap right arrow|wait 1", _Buy(0),
			"tap cancel button|wait 1", _Tap2(2), "screen|tap cancel button|wait 1|tap right arrow|tap right arrow|tap right arrow|wait 1",
			_Buy(1), "tap use now button|wait 3|tap small2|wait 3");

		string refused = HostRun.LastScreen(output);
		Assert.Contains("\"You don't have enough to buy Small Bookshelf\"", refused);
		Assert.Contains("Popup/buy button (disabled)", refused);
		Assert.Equal(1020 - 420 - 160, PlayedGame.SecureInt(dir, PlayedGame.COINS));
		int[] items = _Saved(dir, "itemCounts");
		Assert.Equal(new[] { 1, 0, 1 }, new[] { items[8], items[10], items[21] });
		Assert.Equal(21, _Saved(dir, "areaItems")[1]);
	}

	[Fact]
	public void BoughtBeansAreCountedInTheInventory()
	{
		string screen = HostRun.LastScreen(_Run(PlayedGame.NewFolder(), START, SHOP, _Buy(0), "tap cancel button|wait 1|tap back button|wait 2|tap inventory button|wait 3|screen"));

		Assert.Contains("photo root/1/name = \"Premium Beans\"", screen);
		Assert.Contains("photo root/1/count = \"x 1\"", screen);
		Assert.Contains("LOWER_LEFT/coin/text = \"870\"", screen);
	}

	/// <summary>The tea set is the inventory's page 2, slot 1.</summary>
	[Fact]
	public void RemovingAnItemSendsTheSeatedCustomerAwayPayingAndItCanBePlacedAgain()
	{
		string dir = PlayedGame.NewFolder();
		string output = _Run(dir, START, INVENTORY, "tap right arrow|wait 1", _Tap2(1), "screen|tap unequip button|wait 2",
			"tap photo root/1|wait 1|tap small3|wait 3", TO_CAFE, SALES);

		Assert.Contains("Popup/popup/label = \"Unequip Cute Tea Set?\"", output);
		Assert.Contains("Scroll Root/panel/name = \"Izumi\\nsenpai\"", HostRun.LastScreen(output));
		Assert.InRange(_Saved(dir, "logPayment")[0], -10, -1);
		int[] spots = _Saved(dir, "areaItems");
		Assert.Equal(new[] { -1, 6 }, new[] { spots[0], spots[2] });
	}

	/// <summary>20 minutes away drink 4 steps of 50 from the Basic Beans.</summary>
	[Fact]
	public void CoffeeIsRefilledAndNewBeansAreSetInTheCoffeeSpot()
	{
		string dir = PlayedGame.NewFolder();
		PlayedGame.MoveTimeStamp(dir, TimeSpan.FromMinutes(-20));
		string refill = HostRun.LastScreen(_Run(dir, START, "tap coffee1|wait 2|screen|tap equip button|wait 2|pause"));
		Assert.Contains("popup/label = \"Refill Basic Beans?\"", refill);
		Assert.Equal(500f, _SavedVolume(dir));

		string screen = HostRun.LastScreen(_Run(dir, START, SHOP, _Buy(0), "tap cancel button|wait 1|tap back button|wait 2|tap inventory button|wait 3",
			_Tap2(1), "tap coffee1|wait 3", TO_CAFE, "tap coffee1|wait 2|screen"));
		Assert.Contains("popup/label = \"Refill Premium Beans?\"", screen);
		Assert.Equal(1, PlayedGame.SecureInt(dir, PlayedGame.COFFEE));
		Assert.Equal(0, _Saved(dir, "coffeeCounts")[1]);
	}

	/// <summary>Each star is an object: `tap` finds an active one, and says "no button" otherwise.
	/// 20 senpai at interest 0 make one star.</summary>
	[Fact]
	public void MenuShowsTheStarsTheCafeNameAndTheCounters()
	{
		string output = _Run(PlayedGame.NewFolder(), START, "tap menu button|wait 1|tap info root/0|tap info root/1|screen");

		Assert.DoesNotContain("no button info root/0", output);
		Assert.Contains("no button info root/1", output);
		string screen = HostRun.LastScreen(output);
		Assert.Contains("menu popup/info root/text = \"Moon Cafe\"", screen);
		Assert.Contains("LOWER_LEFT/coin/text = \"1020\"", screen);
		Assert.Contains("LOWER_LEFT/gem/text = \"0\"", screen);
	}

	/// <summary>Premium Beans and the White Tea Set are bought and used at once, then the app is
	/// suspended; the next start is a new process on the same folder.</summary>
	[Fact]
	public void ProgressSavedOnPauseComesBackOnTheNextStart()
	{
		string dir = PlayedGame.NewFolder();
		_Run(dir, START, SHOP, _Buy(0), "tap use now button|wait 3|tap coffee1|wait 3|tap back button|wait 2|tap shop button|wait 3",
			"tap right arrow|tap right arrow|tap right arrow|wait 1", _Buy(0), "tap use now button|wait 3|tap small2|wait 3|pause");

		string output = _Run(dir, START, "screen|tap coffee1|wait 2|screen|tap cancel button|wait 1", INVENTORY, "tap right arrow|wait 1", _Tap2(2), "screen");

		Assert.Contains("LOWER_LEFT/coin/text = \"450\"", output);
		Assert.Contains("popup/label = \"Refill Premium Beans?\"", output);
		string inventory = HostRun.LastScreen(output);
		Assert.Contains("photo root/2/name = \"White Tea Set\"", inventory);
		Assert.Contains("Popup/popup/label = \"Unequip White Tea Set?\"", inventory);
	}

	[Fact]
	public void ClockTurnedBackShowsItsErrorAndNoCustomerMoves()
	{
		string dir = PlayedGame.NewFolder();
		PlayedGame.MoveTimeStamp(dir, TimeSpan.FromHours(5));
		DateTime stamp = PlayedGame.TimeStamp(dir);
		string screen = HostRun.LastScreen(_Run(dir, "wait 6|screen"));

		Assert.Contains("\"Your clock has reversed since your last play session.", screen);
		Assert.Equal(0, _Saved(dir, "areaChars")[0]);
		Assert.Equal(500f, _SavedVolume(dir));
		Assert.Equal(stamp, PlayedGame.TimeStamp(dir));
	}

	/// <summary>A minute back is less than one step, so no customer moves.</summary>
	[Fact]
	public void BackKeyAsksToQuitCancelStaysAndOkEndsTheGameAfterSaving()
	{
		string dir = PlayedGame.NewFolder();
		PlayedGame.MoveTimeStamp(dir, TimeSpan.FromMinutes(-1));
		DateTime before = PlayedGame.TimeStamp(dir);
		string output = _Run(dir, START, "back|wait 1|screen|tap cancel button|wait 1|screen|back|wait 1|tap ok button|wait 1|screen");

		Assert.Contains("popup/title = \"Exit game?\"", output);
		Assert.Contains("scene: GameScene", HostRun.LastScreen(output));
		Assert.DoesNotContain("\n> ", output.Substring(output.LastIndexOf("> tap ok button")));
		Assert.True(PlayedGame.TimeStamp(dir) > before);
	}

	[Fact]
	public void PauseSchedulesTheReminderAndResumeCancelsIt()
	{
		string output = _Run(PlayedGame.NewFolder(), START, "pause|resume|wait 2");

		int pause = output.IndexOf("> pause"), resume = output.IndexOf("> resume");
		int send = output.IndexOf("Notifications.sendNotification("), cancel = output.IndexOf("Notifications.cancelNotification()");
		Assert.InRange(send, pause, resume);
		Assert.Contains("\"icon\", 10800, ", output);
		Assert.True(cancel > resume);
	}

	/// <summary>After Magic Beans (20 gems) are set from the inventory, it reopens with no item
	/// chosen, so one tap on the Stuffed Bear (25 gems, page 2 slot 1) only selects it.</summary>
	[Fact]
	public void AfterMagicBeansOneTapOnAnItemDoesNotPlaceIt()
	{
		string dir = PlayedGame.NewFolder(45);
		string output = _Run(dir, START, SHOP, _Buy(3), "tap cancel button|wait 1|tap right arrow|wait 1", _Buy(0),
			"tap cancel button|wait 1|tap back button|wait 2|tap inventory button|wait 3|tap right arrow|wait 1", _Tap2(0),
			"tap coffee1|wait 3|tap right arrow|wait 1|tap photo root/1|wait 2|screen");

		Assert.Contains("scene: InventoryScene", HostRun.LastScreen(output));
		Assert.Equal(4, PlayedGame.SecureInt(dir, PlayedGame.COFFEE));
	}
}
