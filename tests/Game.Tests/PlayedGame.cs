using System;
using System.IO;
using System.Linq;

/// <summary>
/// A finished game to start from: the tutorial is played once through the host, and each test
/// gets a copy of its save, where it may set a value the way the save's own format holds it.
/// After it, Izumi sits at the Cute Tea Set in spot small1, Basic Beans are in coffee spot 1, the
/// player "Mika" has 1020 coins in "Moon Cafe".
/// </summary>
internal static class PlayedGame
{
	/// <summary>
	/// Places in the save, counted back from its end, which holds the raw memory image of
	/// DataManager.Data: 5 bools of 4 bytes, then coins, gems, ..., the time stamp
	/// (year, month, day, hour, minute, second).
	/// </summary>
	public const int BGM_ON = 120, SFX_ON = 116, COINS = 100, GEMS = 92, COFFEE = 84, VOLUME = 68, THEME = 60, DAYS_PLAYING = 52, TIME_STAMP = 48;

	/// <summary>The first run from a fresh folder, up to the tutorial's "Congratulations!" popup.</summary>
	public static readonly string[] Tutorial = ("wait 6|tap ok button|wait 1|tap menu button|wait 1|tap shop button|wait 3|tap ok button|wait 1|" +
		"swipe 900 400 300 400|wait 1|swipe 900 400 300 400|wait 1|tap photo root/2|wait 0.5|tap photo root/2|wait 1|" +
		"tap buy button|wait 2|tap ok button|wait 1|tap back button|wait 3|tap inventory button|wait 3|tap ok button|wait 1|" +
		"swipe 900 400 300 400|wait 1|tap photo root/1|wait 0.5|tap photo root/1|wait 3|tap ok button|wait 1|tap small1|wait 3|" +
		"tap ok button|wait 1|swipe 300 400 900 400|wait 1|tap photo root/0|wait 0.5|tap photo root/0|wait 3|tap coffee1|wait 3|" +
		"pause|resume|wait 6").Split('|');

	/// <summary>The whole first run: the tutorial, then the names, up to the cafe.</summary>
	public static readonly string[] FirstRun = Tutorial.Then(Names("Mika", "Moon")).Then("tap ok button", "wait 2");

	/// <summary>Offline, a new day opens the daily reward first; its "no internet" cancel leads on.</summary>
	public static readonly string[] ToCafe = { "wait 6", "tap ok button", "wait 2", "tap cancel button", "wait 2" };

	/// <summary>The save file of that first run.</summary>
	private static readonly Lazy<string> s_save = new Lazy<string>(() =>
	{
		string dir = HostRun.NewDataFolder();
		HostRun.Run(dir, FirstRun);
		return SaveFile(dir);
	});

	/// <summary>After the tutorial's popup: the player's and the cafe's names, up to the profile summary.</summary>
	public static string[] Names(string player, string cafe)
	{
		return new[] { "tap ok button", "wait 2", "tap input", "type " + player, "tap ok button", "wait 1", "tap input", "type " + cafe, "tap ok button", "wait 1" };
	}

	public static string NewFolder(int gems = 0)
	{
		string dir = HostRun.NewDataFolder();
		File.Copy(s_save.Value, Path.Combine(dir, Path.GetFileName(s_save.Value)));
		SetSecureInt(dir, GEMS, gems);
		return dir;
	}

	/// <summary>The one file that the game keeps in its data folder.</summary>
	public static string SaveFile(string dir)
	{
		return Directory.GetFiles(dir).Single();
	}

	public static byte[] Save(string dir)
	{
		return File.ReadAllBytes(SaveFile(dir));
	}

	/// <summary>A SecureInt: its key, then the value masked with it.</summary>
	public static int SecureInt(string dir, int fromEnd)
	{
		return Int(dir, fromEnd) ^ Int(dir, fromEnd - 4);
	}

	public static int Int(string dir, int fromEnd)
	{
		byte[] save = Save(dir);
		return BitConverter.ToInt32(save, save.Length - fromEnd);
	}

	public static void SetInt(string dir, int fromEnd, int value)
	{
		using (FileStream file = File.OpenWrite(SaveFile(dir)))
		{
			file.Seek(-fromEnd, SeekOrigin.End);
			file.Write(BitConverter.GetBytes(value), 0, 4);
		}
	}

	/// <summary>Written with the key 0, so the masked half is the value itself.</summary>
	public static void SetSecureInt(string dir, int fromEnd, int value)
	{
		SetInt(dir, fromEnd, 0);
		SetInt(dir, fromEnd - 4, value);
	}

	/// <summary>The time of the last pause or quit.</summary>
	public static DateTime TimeStamp(string dir)
	{
		int[] v = Enumerable.Range(0, 6).Select(i => SecureInt(dir, TIME_STAMP - 8 * i)).ToArray();
		return new DateTime(v[0], v[1], v[2], v[3], v[4], v[5]);
	}

	/// <summary>Moves the time stamp, as time passing would (back) or a clock turned back (on).</summary>
	public static void MoveTimeStamp(string dir, TimeSpan by)
	{
		DateTime t = TimeStamp(dir) + by;
		int[] v = { t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second };
		for (int i = 0; i < 6; ++i)
			SetSecureInt(dir, TIME_STAMP - 8 * i, v[i]);
	}

	public static string[] Then(this string[] first, params string[] more)
	{
		return first.Concat(more).ToArray();
	}
}
