/*
 * Contract for objects that read themselves from a BinaryReader and write themselves to a
 * BinaryWriter.
 */
using System.IO;

public interface MySerializable
{
	void LoadFrom(BinaryReader br);
	
	void StoreTo(BinaryWriter bw);
}
