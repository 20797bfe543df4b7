/*
 * Loads a table of OshiraseDataEntry records together with one extra string kept in Value[0].
 * CreateThis builds only the entries from the children of the XML document's second top-level
 * node. The binary form is an Int32 count, then the Value[0] string, then the records, and
 * LoadFrom and StoreTo walk that layout in the same order.
 */
using UnityEngine;
using System.IO;
using System.Xml;

public class OshiraseDataXml : XMLPreLoadDataBase {
	public int EntryNum;
	
	public OshiraseDataEntry[] Entries;
	
	public OshiraseDataXml() {
	}
	
	/// <summary>
	/// Only Entries is assigned here. Value[0] and EntryNum are left as they were.
	/// </summary>
	public override void CreateThis(XmlDocument doc) {
		
		XmlNodeList ents = doc.ChildNodes[1].ChildNodes;
		
		int count = ents.Count;
		Entries = new OshiraseDataEntry[count];
		for(int i = 0; i < count; ++i) {
			Entries[i] = new OshiraseDataEntry();
			Entries[i].ReadFromXmlNode(ents[i]);
		}
	}
	
	#region バイナリ変換

	public override int LayoutVersion {
		get { return 1; }
	}
	
	/// <summary>
	/// The Value[0] string sits between the count and the first record. For a count of 2, the
	/// stream holds an Int32 2, one string, then two records, and the count must be read before
	/// that string.
	/// </summary>
	public override void LoadFrom(BinaryReader br, int dataVersion) {
		EntryNum = br.ReadInt32();
		int count = EntryNum;
		Value[0] = br.ReadString();
		
		Entries = new OshiraseDataEntry[count];
		for (int i = 0; i < count; i++) {
			Entries[i] = new OshiraseDataEntry();
			Entries[i].LoadFrom(br);
		}
	}

	/// <summary>
	/// Mirrors LoadFrom. Value[0] must be non-null, since BinaryWriter.Write(string) throws on
	/// null.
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
public class OshiraseDataEntry : MySerializable {
	public string Id;
	public int Phase;
	public int Type;
	public string Val1;
	public int Left;
	public int Top;
	public int W;
	public int H;
	public int StartLine;
	public int LineNum;
	public string OshiraseId;

	public OshiraseDataEntry() {
	}
	
	/// <summary>
	/// Eleven fields: Id, Val1 and OshiraseId are length-prefixed strings, and the other eight are
	/// Int32 values.
	/// </summary>
	public void LoadFrom(BinaryReader br) {
		Id = br.ReadString();
		Phase = br.ReadInt32();
		Type = br.ReadInt32();
		Val1 = br.ReadString();
		Left = br.ReadInt32();
		Top = br.ReadInt32();
		W = br.ReadInt32();
		H = br.ReadInt32();
		StartLine = br.ReadInt32();
		LineNum = br.ReadInt32();
		OshiraseId = br.ReadString();
	}

	public void StoreTo(BinaryWriter bw) {
		bw.Write(Id);
		bw.Write(Phase);
		bw.Write(Type);
		bw.Write(Val1);
		bw.Write(Left);
		bw.Write(Top);
		bw.Write(W);
		bw.Write(H);
		bw.Write(StartLine);
		bw.Write(LineNum);
		bw.Write(OshiraseId);
	}
	
	/// <summary>
	/// oshiraseId is registered first, but OshiraseId is the last field in the binary record. The
	/// binary order is fixed by LoadFrom and StoreTo, not by the order of registration.
	/// </summary>
	public void ReadFromXmlNode(XmlNode ent) {
		var self = this;
		NodeListReader ent_reader = new NodeListReader(ent);
		ent_reader.AddParseCallbackString("oshiraseId", (obj) => {
				self.OshiraseId = obj;
			});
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

		ent_reader.ReadProcess();
	}
}
