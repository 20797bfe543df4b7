/*
 * Holds a table of entries with a number, id, name and type, filled from an XML document or a
 * binary stream and written back to binary. CreateThis makes one entry per child of the document's
 * second top-level node. The binary form is an Int32 count followed by the entries, with no extra
 * header value, and LoadFrom reads it in StoreTo's order.
 */
using System.Xml;
using System.IO;
using System;

/// <summary>
/// ShokuzaiDataXml
/// </summary>
public class ShokuzaiDataXml : XMLPreLoadDataBase
{
	/// <summary>
	/// エントリー数
	/// </summary>
	public int EntryNum;
	
	
	
	/// <summary>
	/// 全てのエントリーを取得
	/// </summary>
	public ShokuzaiDataEntry[] Entries;
	
	
	
	public ShokuzaiDataXml()
	{
	}
	
	public override void CreateThis (XmlDocument doc)
	{
		var ents = doc.ChildNodes[1].ChildNodes;
		
		var num = ents.Count;
		Entries = new ShokuzaiDataEntry[num];
		
		for (int i=0; i<num; i++) {
			Entries[i] = new ShokuzaiDataEntry();
			Entries[i].ReadFromXmlNode(ents[i]);
		}
	}
	
	public override int LayoutVersion { get { return 1; }}
	/// <summary>
	/// dataVersion is not consulted, and a negative count read from the stream makes the array
	/// allocation throw.
	/// </summary>
	public override void LoadFrom (BinaryReader br, int dataVersion)
	{
		EntryNum = br.ReadInt32();
		
		var num = EntryNum;
		
		Entries = new ShokuzaiDataEntry[num];
		
		for (int i=0; i<num; i++) {
			Entries[i] = new ShokuzaiDataEntry();
			Entries[i].LoadFrom(br);
		}
	}
	
	public override void StoreTo (BinaryWriter bw)
	{
		// Entries.Length is written, not EntryNum, so the count is correct even after CreateThis,
		// which leaves EntryNum unset.
		bw.Write(Entries.Length);
		
		for (int i=0; i<Entries.Length; i++) {
			Entries[i].StoreTo(bw);
		}
	}
}


[System.Serializable]
public class ShokuzaiDataEntry : MySerializable
{
	/// <summary>
	/// No
	/// </summary>
	public int No;
	/// <summary>
	/// Id
	/// </summary>
	public string Id;
	/// <summary>
	/// Name
	/// </summary>
	public string Name;
	/// <summary>
	/// type
	/// </summary>
	public int Type;
	
	
	public ShokuzaiDataEntry()
	{
	}
	
	public void LoadFrom(BinaryReader br)
	{
		No = br.ReadInt32();
		Id = br.ReadString();
		Name = br.ReadString();
		Type = br.ReadInt32();
	}
	
	/// <summary>
	/// The order matches LoadFrom: Int32 No, string Id, string Name, Int32 Type. With one-character
	/// Id and Name, an entry takes 4 + 2 + 2 + 4 = 12 bytes.
	/// </summary>
	public void StoreTo(BinaryWriter bw)
	{
		bw.Write(No);
		bw.Write(Id);
		bw.Write(Name);
		bw.Write(Type);
	}
	
	public void ReadFromXmlNode(XmlNode ent)
	{
		var tmp = this;
		var reader = new NodeListReader(ent);
		reader.AddParseCallbackInt("no", (obj) => tmp.No = obj);
		reader.AddParseCallbackString("id", (obj) => tmp.Id = obj);
		reader.AddParseCallbackString("name", (obj) => tmp.Name = obj);
		reader.AddParseCallbackInt("type", (obj) => tmp.Type = obj);
		reader.ReadProcess();
	}
}
