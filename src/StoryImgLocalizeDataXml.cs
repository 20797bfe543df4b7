/*
 * Holds a table of path entries, each with a number, a path and the integers IsExt and IsCommon.
 * The entries are loaded from an XML document or a binary stream and written back to binary. Each
 * child of the document's second top-level node becomes one entry through ReadFromXmlNode. The
 * binary form is an Int32 count and then the entries, and LoadFrom reads it in the order StoreTo
 * writes it.
 */
using System.Xml;
using System.IO;
using System;

/// <summary>
/// StoryImgLocalizeDataXml
/// </summary>
public class StoryImgLocalizeDataXml : XMLPreLoadDataBase
{
	/// <summary>
	/// エントリー数
	/// </summary>
	public int EntryNum;
	
	
	
	/// <summary>
	/// 全てのエントリーを取得
	/// </summary>
	public StoryImgLocalizeDataEntry[] Entries;
	
	
	
	public StoryImgLocalizeDataXml()
	{
	}
	
	public override void CreateThis (XmlDocument doc)
	{
		var ents = doc.ChildNodes[1].ChildNodes;
		
		var num = ents.Count;
		Entries = new StoryImgLocalizeDataEntry[num];
		
		for (int i=0; i<num; i++) {
			Entries[i] = new StoryImgLocalizeDataEntry();
			Entries[i].ReadFromXmlNode(ents[i]);
		}
	}
	
	public override int LayoutVersion { get { return 1; }}
	/// <summary>
	/// dataVersion is ignored, since LayoutVersion 1 is the only layout read. A negative count from
	/// the stream makes the array allocation throw.
	/// </summary>
	public override void LoadFrom (BinaryReader br, int dataVersion)
	{
		EntryNum = br.ReadInt32();
		
		var num = EntryNum;
		
		Entries = new StoryImgLocalizeDataEntry[num];
		
		for (int i=0; i<num; i++) {
			Entries[i] = new StoryImgLocalizeDataEntry();
			Entries[i].LoadFrom(br);
		}
	}
	
	public override void StoreTo (BinaryWriter bw)
	{
		bw.Write(Entries.Length);
		
		for (int i=0; i<Entries.Length; i++) {
			Entries[i].StoreTo(bw);
		}
	}
}


[System.Serializable]
public class StoryImgLocalizeDataEntry : MySerializable
{
	public int No;
	/// <summary>
	/// パス
	/// </summary>
	public string Path;
	public int IsExt;
	public int IsCommon;
	
	
	public StoryImgLocalizeDataEntry()
	{
	}
	
	public void LoadFrom(BinaryReader br)
	{
		No = br.ReadInt32();
		Path = br.ReadString();
		IsExt = br.ReadInt32();
		IsCommon = br.ReadInt32();
	}
	
	/// <summary>
	/// Path must be non-null, because BinaryWriter.Write throws on a null string.
	/// </summary>
	public void StoreTo(BinaryWriter bw)
	{
		bw.Write(No);
		bw.Write(Path);
		bw.Write(IsExt);
		bw.Write(IsCommon);
	}
	
	/// <summary>
	/// The keys are all lower case, so the data must spell them isext and iscommon. Both values are
	/// parsed as Int32, not as booleans.
	/// </summary>
	public void ReadFromXmlNode(XmlNode ent)
	{
		var tmp = this;
		var reader = new NodeListReader(ent);
		reader.AddParseCallbackInt("no", (obj) => tmp.No = obj);
		reader.AddParseCallbackString("path", (obj) => tmp.Path = obj);
		reader.AddParseCallbackInt("isext", (obj) => tmp.IsExt = obj);
		reader.AddParseCallbackInt("iscommon", (obj) => tmp.IsCommon = obj);
		reader.ReadProcess();
	}
}
