/*
 * Holds one record of eleven fields (strings Id, Val1 and KamishibaiId, plus eight integers) and
 * moves it between three forms: a binary stream, read by LoadFrom and written by StoreTo, and an
 * XML element parsed by ReadFromXmlNode. The two binary methods share one fixed field order, which
 * is the whole binary layout.
 */
using System;
using System.IO;
using System.Xml;

[Serializable]
public class KamishibaiDataEntry : MySerializable
{
    public string Id;
    public int Page;
    public int Type;
    public string Val1;
    public int Left;
    public int Top;
    public int W;
    public int H;
    public int StartLine;
    public int LineNum;
    public string KamishibaiId;

    public KamishibaiDataEntry()
    {
    }

    /// <summary>
    /// Reads the fields in exactly the order StoreTo writes them, with no tags or count; reordering
    /// either method alone breaks every stored stream.
    /// </summary>
    public void LoadFrom(BinaryReader br)
    {
        Id = br.ReadString();
        Page = br.ReadInt32();
        Type = br.ReadInt32();
        Val1 = br.ReadString();
        Left = br.ReadInt32();
        Top = br.ReadInt32();
        W = br.ReadInt32();
        H = br.ReadInt32();
        StartLine = br.ReadInt32();
        LineNum = br.ReadInt32();
        KamishibaiId = br.ReadString();
    }

    /// <summary>
    /// BinaryWriter.Write(string) throws ArgumentNullException on null, so Id, Val1 and
    /// KamishibaiId must be set before storing.
    /// </summary>
    public void StoreTo(BinaryWriter bw)
    {
        bw.Write(Id);
        bw.Write(Page);
        bw.Write(Type);
        bw.Write(Val1);
        bw.Write(Left);
        bw.Write(Top);
        bw.Write(W);
        bw.Write(H);
        bw.Write(StartLine);
        bw.Write(LineNum);
        bw.Write(KamishibaiId);
    }

    /// <summary>
    /// Registers one setter per XML element name, then ReadProcess applies them; element names are
    /// matched by name, so their order is independent of the binary layout.
    /// </summary>
    public void ReadFromXmlNode(XmlNode ent)
    {
        NodeListReader nodeListReader = new NodeListReader(ent);
        nodeListReader.AddParseCallbackString("kamishibaiId", obj => KamishibaiId = obj);
        nodeListReader.AddParseCallbackString("id", obj => Id = obj);
        nodeListReader.AddParseCallbackInt("page", obj => Page = obj);
        nodeListReader.AddParseCallbackInt("type", obj => Type = obj);
        nodeListReader.AddParseCallbackString("val1", obj => Val1 = obj);
        nodeListReader.AddParseCallbackInt("left", obj => Left = obj);
        nodeListReader.AddParseCallbackInt("top", obj => Top = obj);
        nodeListReader.AddParseCallbackInt("w", obj => W = obj);
        nodeListReader.AddParseCallbackInt("h", obj => H = obj);
        nodeListReader.AddParseCallbackInt("startLine", obj => StartLine = obj);
        nodeListReader.AddParseCallbackInt("lineNum", obj => LineNum = obj);
        nodeListReader.ReadProcess();
    }
}
