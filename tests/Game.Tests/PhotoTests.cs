/*
 * Tests photo capture, the album and sharing by running the host on newline-joined scripts and
 * checking its printed output and the bytes of the save file. Each test starts from a copied
 * finished save, builds its script from TO_MENU, PORTRAIT and SAVE, and hands it to _Run, which
 * fails on any printed exception. The save helpers read ints at offsets from the start of the
 * file, counted in per-character blocks of CHARACTER_BYTES. Tests that run the host twice on one
 * folder check that album, favourites and sign-ins last across a new start.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Photos, the album and sharing, driven through the host from a cafe past the first-run
/// tutorial, which seats character 0 (Izumi-senpai) in spot 0.
/// </summary>
public class PhotoTests
{
	/// <summary>
	/// Per character in the save file: photo sizes and item use counts (each with its length),
	/// 20 photos of 16 384 bytes, 2 favourites, name index, state and interval.
	/// </summary>
	private const int CHARACTER_BYTES = 84 + 188 + 20 * 16384 + 20;

	/// <summary>From a start past the tutorial (daily reward offline, then cancel) to the open menu.</summary>
	private static readonly string TO_MENU = string.Join("\n", PlayedGame.ToCafe) + "\ntap menu button\nwait 1\n";

	/// <summary>In PictureSaveScene: frame the senpai in spot 0, capture, and keep the popup open.</summary>
	private const string PORTRAIT = "tap profile button\nwait 1\ntap area root/0\nwait 1\ntap capRect\nwait 2\n";

	/// <summary>The popup's Save button is named "cancel button".</summary>
	private const string SAVE = "tap cancel button\nwait 2\n";

	private static string _Run(string dir, string script)
	{
		string output = HostRun.Run(dir, script.Split('\n'));
		// Any "Exception" text fails the test, even when the host goes on running after it.
		Assert.DoesNotContain("Exception", output);
		return output;
	}

	/// <summary>
	/// Offsets here count from the start of the save, unlike PlayedGame's offsets counted back from
	/// its end; the ints are read 4 bytes apart.
	/// </summary>
	private static int[] _SaveInts(string dir, int offset, int count)
	{
		byte[] save = PlayedGame.Save(dir);
		return Enumerable.Range(0, count).Select(i => BitConverter.ToInt32(save, offset + 4 * i)).ToArray();
	}

	private static int[] _PhotoSizes(string dir, int character)
	{
		// The 4 skipped bytes are the length that leads the sizes; for character 1 the first size
		// is at 327972 + 4 = 327976.
		return _SaveInts(dir, character * CHARACTER_BYTES + 4, 20);
	}

	private static int[] _Favourites(string dir, int character)
	{
		// The favourites follow the 84 bytes of sizes, the 188 of use counts and the 20 photo
		// slots.
		return _SaveInts(dir, character * CHARACTER_BYTES + 84 + 188 + 20 * 16384, 2);
	}

	private static int _Count(string output, string text)
	{
		// Escaped so quotes, dots and '!' in the text match literally.
		return Regex.Matches(output, Regex.Escape(text)).Count;
	}

	[Fact]
	public void PortraitIsStoredInTheSeatedSenpaisAlbumUntilItHoldsTwenty()
	{
		string dir = PlayedGame.NewFolder();

		// 21 portraits are saved, one more than the album's 20 slots.
		string output = _Run(dir, TO_MENU + "tap photo button\nwait 2\n" + string.Concat(Enumerable.Repeat(PORTRAIT + SAVE, 21))
			+ "screen\ntap back button\nwait 2\n");

		Assert.Contains("scene: PictureSaveScene", HostRun.LastScreen(output));
		// Every slot holds a photo that fits its 16 384 bytes.
		Assert.All(_PhotoSizes(dir, 0), size => Assert.InRange(size, 1, 16383));
		// Character 1's album stays empty, so portraits go to the seated senpai only.
		Assert.All(_PhotoSizes(dir, 1), size => Assert.Equal(0, size));
		byte[] save = PlayedGame.Save(dir);
		// Character 0's first photo begins right after the sizes and use counts; FF D8 is the JPEG
		// start-of-image marker.
		Assert.Equal(new byte[] { 0xFF, 0xD8 }, save.Skip(84 + 188).Take(2));
	}

	[Fact]
	public void CafePhotoIsSavedAsAPngOfTheScreenSize()
	{
		// Reads the private nested type's DEVICE_PATH constant, the folder where cafe photos are
		// written.
		string folder = (string)typeof(PictureSaveScene).GetNestedType("PicturePopupScene", BindingFlags.NonPublic).GetField("DEVICE_PATH", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
		string[] dirs = { Path.GetDirectoryName(Path.GetDirectoryName(folder)), Path.GetDirectoryName(folder), folder };
		// The first missing folder of the chain, outermost first; null when all three exist.
		string made = dirs.FirstOrDefault(d => !Directory.Exists(d));
		// When the folder already exists, its files beforehand are kept so the new photo is found
		// by difference.
		string[] before = made == null ? Directory.GetFiles(dirs[2]) : new string[0];
		string file = null;
		try
		{
			_Run(PlayedGame.NewFolder(), TO_MENU + "tap photo button\nwait 2\ntap cafe button\nwait 2\n" + SAVE);

			// Single fails unless exactly one new file appeared.
			file = Directory.GetFiles(dirs[2]).Except(before).Single();
			byte[] png = File.ReadAllBytes(file);
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
			// IHDR's width and height are big-endian: 0x0500 is 1280, 0x0320 is 800.
			Assert.Equal(new byte[] { 0, 0, 5, 0, 0, 0, 3, 32 }, png.Skip(16).Take(8)); // 1280 x 800
		}
		finally
		{
			// Removes only what the run created: the folders it made, or else the one new file.
			if (made != null && Directory.Exists(made))
				Directory.Delete(made, true);
			else if (file != null)
				File.Delete(file);
		}
	}

	[Fact]
	public void AlbumPagesFavouritesAndDeletesAndKeepsThemAfterANewStart()
	{
		string dir = PlayedGame.NewFolder();
		string output = _Run(dir, TO_MENU + "tap photo button\nwait 2\n" + PORTRAIT + SAVE + PORTRAIT + SAVE + PORTRAIT + SAVE
			+ "tap back button\nwait 2\ntap senpai button\nwait 2\ntap album button\nwait 2\ntap right arrow\nwait 0.5\nscreen\ntap left arrow\nwait 0.5\n"
			// favourite 0 and 1; a third is refused; then 0 is un-favourited
			+ "tap photo root/0\ntap photo root/0\ntap photo root/1\ntap photo root/1\ntap photo root/2\ntap photo root/2\ntap photo root/0\ntap photo root/0\n"
			+ "tap trash button\ntap photo root/2/checkbox\ntap LOWER_RIGHT/delete button\nwait 1\nscreen\ntap 0/delete button\ntap 1/button\nwait 1\n"
			+ "tap back button\nwait 2\ntap back button\nwait 2\n");

		Assert.Contains("MIDDLE_CENTER/page number = \"2/4\"", output);
		Assert.Contains("scene: AlbumConfirmPopupScene", output);
		// A second start on the same folder checks that the album edits were saved.
		output = _Run(dir, TO_MENU + "tap senpai button\nwait 2\nscreen\n");

		Assert.Contains("MIDDLE_CENTER/photo count = \"2\"", HostRun.LastScreen(output));
		// Photo 1 stays a favourite after 0 is un-favourited; -1 fills the unused slot.
		Assert.Equal(new[] { 1, -1 }, _Favourites(dir, 0));
		// The deleted photo 2 leaves a size of 0.
		Assert.Equal(0, _PhotoSizes(dir, 0)[2]);
	}

	[Fact]
	public void TwitterSharesFromPhotoAlbumAndProgressAfterOnePinSignIn()
	{
		string dir = PlayedGame.NewFolder();
		// The first PIN is empty and refused; the second, 1234567, signs in.
		string output = _Run(dir, TO_MENU + "tap photo button\nwait 2\n" + PORTRAIT
			+ "tap twitter button\nwait 1\ntap input\ntype\ntap ok button\nwait 2\nscreen\ntap ok button\nwait 1\n"
			+ "tap twitter button\nwait 1\ntap input\ntype 1234567\ntap ok button\nwait 2\nscreen\ntap ok button\nwait 1\n" + SAVE
			+ "tap back button\nwait 2\ntap senpai button\nwait 2\ntap album button\nwait 2\ntap photo root/0\ntap twitter button\nwait 2\nscreen\n");

		Assert.Contains("Twitter: PIN \"\" refused", output);
		Assert.Contains("popup/text = \"Please check your internet connection and try again.\"", output);
		Assert.Equal(1, _Count(output, "Twitter: signed in as user1234567"));
		Assert.Contains("\"text\":\"Izumi-senpai, #", output);
		Assert.Equal(2, _Count(output, "popup/text = \"Tweet success!\""));

		// The new start posts without a second sign-in.
		output = _Run(dir, TO_MENU + "tap progress button\nwait 2\ntap twitter button\nwait 2\nscreen\n");

		Assert.DoesNotContain("Twitter: signed in", output);
		Assert.Contains("\"text\":\"Look at my progress!", output);
		Assert.Contains("popup/text = \"Tweet success!\"", HostRun.LastScreen(output));
	}

	[Fact]
	public void FacebookSharesFromPhotoAlbumAndProgressAfterSignIn()
	{
		string output = _Run(PlayedGame.NewFolder(), TO_MENU + "tap photo button\nwait 2\n" + PORTRAIT
			+ "tap fb button\nwait 1\ntap MIDDLE_CENTER/fb button\nwait 2\nscreen\ntap ok button\nwait 1\n" + SAVE
			+ "tap back button\nwait 2\ntap senpai button\nwait 2\ntap album button\nwait 2\ntap photo root/0\ntap fb button\nwait 2\nscreen\ntap ok button\nwait 1\n"
			+ "tap back button\nwait 2\ntap back button\nwait 2\ntap progress button\nwait 2\ntap fb button\nwait 2\nscreen\n");

		// One login serves all three posts.
		Assert.Equal(1, _Count(output, "Facebook: login"));
		// The size must be a positive number without a leading zero.
		Assert.Equal(3, Regex.Matches(output, "Facebook: POST me/photos -> \\{\"image\":\\{\"file\":\"screenshot.png\",\"size\":[1-9][0-9]*\\}").Count);
		Assert.Equal(3, _Count(output, "popup/text = \"Photo posted!\""));
	}

	[Fact]
	public void OptionsFacebookButtonLogsInAndOutAndItsTextFollows()
	{
		string output = _Run(PlayedGame.NewFolder(), TO_MENU + "tap options button\nwait 2\ntap fb button\nwait 2\nscreen\ntap ok button\nwait 1\ntap fb button\nwait 2\nscreen\n");
		// The output up to the last screen command, taken before the logout, so these checks see
		// the logged-in state.
		string loggedIn = output.Substring(0, output.LastIndexOf("> screen", StringComparison.Ordinal));

		Assert.Contains("popup/text = \"Login success!\"", loggedIn);
		Assert.Contains("fb button/text = \"Logout\"", loggedIn);
		Assert.Contains("Facebook: logged out", output);
		Assert.Contains("popup/text = \"Logout success!\"", HostRun.LastScreen(output));
		Assert.Contains("fb button/text = \"Login\"", HostRun.LastScreen(output));
	}
}
