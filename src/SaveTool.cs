using System.IO;

/// <summary>
/// Binary writers for the save file. Every Write has a LoadTool.Read that takes back exactly what
/// it wrote. Arrays of ints carry their length; raw bytes do not, so their reader must know the
/// count.
/// </summary>
public static class SaveTool
{
	public static void Write(BinaryWriter w, bool value) { w.Write(value); }
	public static void Write(BinaryWriter w, int value) { w.Write(value); }
	public static void Write(BinaryWriter w, float value) { w.Write(value); }
	public static void Write(BinaryWriter w, string value) { w.Write(value); }

	public static void Write(BinaryWriter w, int[] values)
	{
		w.Write(values.Length);
		for (int i = 0; i < values.Length; ++i)
			w.Write(values[i]);
	}

	/// <summary>
	/// Raw bytes with no length in front, so a PNG written through here is a plain PNG file.
	/// </summary>
	public static void Write(BinaryWriter w, byte[] data) { w.Write(data); }

	public static void Write(BinaryWriter w, byte[] data, int index, int count) { w.Write(data, index, count); }

	public static void WriteStruct<T>(BinaryWriter w, ref T value) where T : ISaveTool
	{
		value.Write(w);
	}
}
