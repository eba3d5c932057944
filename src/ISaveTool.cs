/*
 * Counterpart of ILoadTool: an object writes its own state to a binary stream.
 */
using System.IO;

public interface ISaveTool
{
    void Write(BinaryWriter writer);
}
