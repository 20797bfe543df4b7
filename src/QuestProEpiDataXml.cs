/*
 * Holds a table of entries carrying ids, phases, a rendering rectangle and text-window line
 * values. They are built from an XML document or read from a binary stream, and written back to
 * binary. CreateThis makes one entry from each child of the document's second top-level node.
 * LoadFrom and StoreTo share one layout: an Int32 count, the string Value[0], then each entry's
 * fields. The reading side and the writing side must change together.
 */
using System.Xml;
using System.IO;
using System;

/// <summary>
/// QuestProEpiDataXml
/// </summary>
public class QuestProEpiDataXml : XMLPreLoadDataBase
{
	/// <summary>
	/// エントリー数
	/// </summary>
	public int EntryNum;
	
	
	
	/// <summary>
	/// 全てのエントリーを取得
	/// </summary>
	public QuestProEpiDataEntry[] Entries;
	
	
	
	public QuestProEpiDataXml()
	{
	}
	
	public override void CreateThis (XmlDocument doc)
	{
		// ChildNodes[1] skips the document's first child, so entries come from the children of the
		// second top-level node, one entry per child node.
		var ents = doc.ChildNodes[1].ChildNodes;
		
		var num = ents.Count;
		Entries = new QuestProEpiDataEntry[num];
		
		for (int i=0; i<num; i++) {
			Entries[i] = new QuestProEpiDataEntry();
			Entries[i].ReadFromXmlNode(ents[i]);
		}
	}
	
	public override int LayoutVersion { get { return 1; }}
	public override void LoadFrom (BinaryReader br, int dataVersion)
	{
		EntryNum = br.ReadInt32();
		
		var num = EntryNum;
		// Value[0] sits between the count and the entries, matching StoreTo; reading it anywhere
		// else would shift every entry that follows.
		Value[0] = br.ReadString();
		
		Entries = new QuestProEpiDataEntry[num];
		
		for (int i=0; i<num; i++) {
			Entries[i] = new QuestProEpiDataEntry();
			Entries[i].LoadFrom(br);
		}
	}
	
	public override void StoreTo (BinaryWriter bw)
	{
		bw.Write(Entries.Length);
		bw.Write(Value[0]);
		
		for (int i=0; i<Entries.Length; i++) {
			Entries[i].StoreTo(bw);
		}
	}
}


[System.Serializable]
public class QuestProEpiDataEntry : MySerializable
{
	/// <summary>
	/// Id
	/// </summary>
	public string Id;
	/// <summary>
	/// データ取得用フェイズ
	/// </summary>
	public int Phase;
	public string Category;
	public int Type;
	public string Val1;
	/// <summary>
	/// レンダリング座標Left
	/// </summary>
	public int Left;
	/// <summary>
	/// レンダリング座標Top
	/// </summary>
	public int Top;
	/// <summary>
	/// レンダリング範囲W
	/// </summary>
	public int W;
	/// <summary>
	/// レンダリング範囲H
	/// </summary>
	public int H;
	/// <summary>
	/// 文章ウィンドウの開始行
	/// </summary>
	public int StartLine;
	/// <summary>
	/// 文章ウィンドウの行数
	/// </summary>
	public int LineNum;
	public int QuestNo;
	
	
	public QuestProEpiDataEntry()
	{
	}
	
	public void LoadFrom(BinaryReader br)
	{
		Id = br.ReadString();
		Phase = br.ReadInt32();
		Category = br.ReadString();
		Type = br.ReadInt32();
		Val1 = br.ReadString();
		Left = br.ReadInt32();
		Top = br.ReadInt32();
		W = br.ReadInt32();
		H = br.ReadInt32();
		StartLine = br.ReadInt32();
		LineNum = br.ReadInt32();
		QuestNo = br.ReadInt32();
	}
	
	/// <summary>
	/// The field order is exactly LoadFrom's. BinaryWriter.Write throws on a null string, so Id,
	/// Category and Val1 must be set first. With one-character strings an entry takes 9 × 4 + 3 × 2
	/// = 42 bytes.
	/// </summary>
	public void StoreTo(BinaryWriter bw)
	{
		bw.Write(Id);
		bw.Write(Phase);
		bw.Write(Category);
		bw.Write(Type);
		bw.Write(Val1);
		bw.Write(Left);
		bw.Write(Top);
		bw.Write(W);
		bw.Write(H);
		bw.Write(StartLine);
		bw.Write(LineNum);
		bw.Write(QuestNo);
	}
	
	/// <summary>
	/// Registers one callback per XML key, each assigning a field through tmp, and then ReadProcess
	/// applies them to the node. Keys are matched as spelled, including the mixed-case startLine,
	/// lineNum and questNo.
	/// </summary>
	public void ReadFromXmlNode(XmlNode ent)
	{
		var tmp = this;
		var reader = new NodeListReader(ent);
		reader.AddParseCallbackString("id", (obj) => tmp.Id = obj);
		reader.AddParseCallbackString("category", (obj) => tmp.Category = obj);
		reader.AddParseCallbackInt("phase", (obj) => tmp.Phase = obj);
		reader.AddParseCallbackInt("type", (obj) => tmp.Type = obj);
		reader.AddParseCallbackString("val1", (obj) => tmp.Val1 = obj);
		reader.AddParseCallbackInt("left", (obj) => tmp.Left = obj);
		reader.AddParseCallbackInt("top", (obj) => tmp.Top = obj);
		reader.AddParseCallbackInt("w", (obj) => tmp.W = obj);
		reader.AddParseCallbackInt("h", (obj) => tmp.H = obj);
		reader.AddParseCallbackInt("startLine", (obj) => tmp.StartLine = obj);
		reader.AddParseCallbackInt("lineNum", (obj) => tmp.LineNum = obj);
		reader.AddParseCallbackInt("questNo", (obj) => tmp.QuestNo = obj);
		reader.ReadProcess();
	}
}
