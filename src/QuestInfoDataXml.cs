/*
 * Loads a table of QuestInfoDataEntry records plus one string kept in Value[0]. Entries come from
 * the children of an XML document's second top-level node, or from a binary stream laid out as an
 * Int32 count, the Value[0] string, then that many records. StoreTo writes that layout back in the
 * order LoadFrom reads it.
 */
using UnityEngine;
using System.IO;
using System.Xml;

public class QuestInfoDataXml : XMLPreLoadDataBase {
	public int EntryNum;
	
	public QuestInfoDataEntry[] Entries;
	
	public QuestInfoDataXml() {
	}
	
	/// <summary>
	/// Only Entries is assigned here. Value[0] and EntryNum keep their current values.
	/// </summary>
	public override void CreateThis(XmlDocument doc) {
		
		XmlNodeList ents = doc.ChildNodes[1].ChildNodes;
		
		int count = ents.Count;
		Entries = new QuestInfoDataEntry[count];
		for(int i = 0; i < count; ++i) {
			Entries[i] = new QuestInfoDataEntry();
			Entries[i].ReadFromXmlNode(ents[i]);
		}
	}
	
	#region バイナリ変換

	public override int LayoutVersion {
		get { return 1; }
	}
	
	/// <summary>
	/// The count is read before Value[0], and the records follow. For a count of 3, the stream
	/// holds an Int32 3, one string, then three records.
	/// </summary>
	public override void LoadFrom(BinaryReader br, int dataVersion) {
		EntryNum = br.ReadInt32();
		int count = EntryNum;
		Value[0] = br.ReadString();
		
		Entries = new QuestInfoDataEntry[count];
		for (int i = 0; i < count; i++) {
			Entries[i] = new QuestInfoDataEntry();
			Entries[i].LoadFrom(br);
		}
	}

	/// <summary>
	/// Entries.Length is written as the count, so it always matches the number of records written
	/// after it. Value[0] must be non-null here.
	/// </summary>
	public override void StoreTo(BinaryWriter bw) {
		bw.Write(Entries.Length);
		bw.Write(Value[0]);
		for (int i = 0; i < Entries.Length; i++) {
			Entries[i].StoreTo(bw);
		}
	}
	#endregion
}


[System.Serializable]
public class QuestInfoDataEntry : MySerializable {
	public string Id;
	public int Phase;
	public int Type;
	public string Val1;
	public string Val2;
	public int Left;
	public int Top;
	public int W;
	public int H;
	public int StartLine;
	public int LineNum;
	public int QuestNo;

	public QuestInfoDataEntry() {
	}
	
	/// <summary>
	/// Twelve fields: Id, Val1 and Val2 are length-prefixed strings, and the other nine, ending
	/// with QuestNo, are Int32 values (36 bytes).
	/// </summary>
	public void LoadFrom(BinaryReader br) {
		Id = br.ReadString();
		Phase = br.ReadInt32();
		Type = br.ReadInt32();
		Val1 = br.ReadString();
		Val2 = br.ReadString();
		Left = br.ReadInt32();
		Top = br.ReadInt32();
		W = br.ReadInt32();
		H = br.ReadInt32();
		StartLine = br.ReadInt32();
		LineNum = br.ReadInt32();
		QuestNo = br.ReadInt32();
	}
	
	public void StoreTo(BinaryWriter bw) {
		bw.Write(Id);
		bw.Write(Phase);
		bw.Write(Type);
		bw.Write(Val1);
		bw.Write(Val2);
		bw.Write(Left);
		bw.Write(Top);
		bw.Write(W);
		bw.Write(H);
		bw.Write(StartLine);
		bw.Write(LineNum);
		bw.Write(QuestNo);
	}
	
	/// <summary>
	/// Each callback assigns its field only when it is invoked. A field whose tag the reader never
	/// reports stays at 0 or null, and a null string here makes StoreTo throw.
	/// </summary>
	public void ReadFromXmlNode(XmlNode ent) {
		var self = this;
		NodeListReader ent_reader = new NodeListReader(ent);
		ent_reader.AddParseCallbackString("id", (obj) => {
				self.Id = obj;
			});
		ent_reader.AddParseCallbackInt("phase", (obj) => {
				self.Phase = obj;
			});
		ent_reader.AddParseCallbackInt("type", (obj) => {
				self.Type = obj;
			});
		ent_reader.AddParseCallbackString("val1", (obj) => {
				self.Val1 = obj;
			});
		ent_reader.AddParseCallbackString("val2", (obj) => {
				self.Val2 = obj;
			});
		ent_reader.AddParseCallbackInt("left", (obj) => {
				self.Left = obj;
			});
		ent_reader.AddParseCallbackInt("top", (obj) => {
				self.Top = obj;
			});
		ent_reader.AddParseCallbackInt("w", (obj) => {
				self.W = obj;
			});
		ent_reader.AddParseCallbackInt("h", (obj) => {
				self.H = obj;
			});
		ent_reader.AddParseCallbackInt("startLine", (obj) => {
				self.StartLine = obj;
			});
		ent_reader.AddParseCallbackInt("lineNum", (obj) => {
				self.LineNum = obj;
			});
		ent_reader.AddParseCallbackInt("questNo", (obj) => {
				self.QuestNo = obj;
			});
		ent_reader.ReadProcess();
	}
}
