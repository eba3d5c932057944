using System.IO;
using PRIRORA.Security;

/// <summary>
/// Binary readers for the save file, each the mirror of its SaveTool.Write.
/// </summary>
public static class LoadTool
{
	public static void Read(BinaryReader r, out bool value) { value = r.ReadBoolean(); }
	public static void Read(BinaryReader r, out int value) { value = r.ReadInt32(); }
	public static void Read(BinaryReader r, out float value) { value = r.ReadSingle(); }
	public static void Read(BinaryReader r, out string value) { value = r.ReadString(); }

	/// <summary>
	/// Reads the plain int that SaveTool.Write wrote for it.
	/// </summary>
	public static void Read(BinaryReader r, out SecureInt value) { value = r.ReadInt32(); }

	/// <summary>
	/// Reads a length and that many ints, reallocating the array when the length differs.
	/// </summary>
	public static void Read(BinaryReader r, ref int[] values)
	{
		int length = r.ReadInt32();
		if (values == null || values.Length != length)
			values = new int[length];
		for (int i = 0; i < length; ++i)
			values[i] = r.ReadInt32();
	}

	/// <summary>
	/// Reads exactly count raw bytes; a short file throws.
	/// </summary>
	public static void Read(BinaryReader r, out byte[] data, int count)
	{
		data = r.ReadBytes(count);
		if (data.Length != count)
			throw new EndOfStreamException();
	}

	public static void ReadStruct<T>(BinaryReader r, ref T value) where T : ILoadTool
	{
		value.Read(r);
	}
}
