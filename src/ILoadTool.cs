/*
 * Contract for an object that restores its own state from a binary stream.
 */
using System.IO;

public interface ILoadTool
{
    void Read(BinaryReader reader);
}
