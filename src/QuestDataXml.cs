/*
 * Loads a table of EventDataEntry records plus four strings kept in Value[0] to Value[3]. XML
 * input fills only the entries, one per child of the document's second top-level node. The binary
 * form is an Int32 count, the four strings, then the records, read and written in that same
 * sequence.
 */
using UnityEngine;
using System.IO;
using System.Xml;

public class QuestDataXml : XMLPreLoadDataBase {
	public int EntryNum;

	public EventDataEntry[] Entries;

	public QuestDataXml() {
	}

	/// <summary>
	/// Entries are filled here, but Value and EntryNum are not touched.
	/// </summary>
	public override void CreateThis(XmlDocument doc) {

		XmlNodeList ents = doc.ChildNodes[1].ChildNodes;
		
		int count = ents.Count;
		Entries = new EventDataEntry[count];
		for(int i = 0; i < count; ++i) {
			Entries[i] = new EventDataEntry();
			Entries[i].ReadFromXmlNode(ents[i]);
		}
	}
	
	#region バイナリ変換
	
	public override int LayoutVersion {
		get { return 1; }
	}
	
	/// <summary>
	/// The four Value strings come before any record. For a count of 2, the stream holds an Int32
	/// 2, four strings, then two records.
	/// </summary>
	public override void LoadFrom(BinaryReader br, int dataVersion) {
		EntryNum = br.ReadInt32();
		int count = EntryNum;
		for(int i = 0; i < 4; ++i) {
			Value[i] = br.ReadString();
		}
		
		Entries = new EventDataEntry[count];
		for (int i = 0; i < count; i++) {
			Entries[i] = new EventDataEntry();
			Entries[i].LoadFrom(br);
		}
	}
	
	/// <summary>
	/// Writes the same sequence LoadFrom expects. Each of the four Value slots must be non-null for
	/// BinaryWriter.Write(string).
	/// </summary>
	public override void StoreTo(BinaryWriter bw) {
		bw.Write(Entries.Length);
		for(int i = 0; i < 4; ++i) {
			bw.Write(Value[i]);
		}
		for (int i = 0; i < Entries.Length; i++) {
			Entries[i].StoreTo(bw);
		}
	}
	#endregion
}

[System.Serializable]
public class EventDataEntry : MySerializable {
	public int No;
	public string Name;
	public string OpenConditions;
	public string ClearConditions;
	public string Addition;
	public string Story;
	public int IsKey;
	public int DispOshirase;
	public int IsChallenge;

	public EventDataEntry() {
	}
	
	/// <summary>
	/// Layout: No as Int32, five length-prefixed strings from Name to Story, then IsKey,
	/// DispOshirase and IsChallenge as Int32 values.
	/// </summary>
	public void LoadFrom(BinaryReader br) {
		No = br.ReadInt32();
		Name = br.ReadString();
		OpenConditions = br.ReadString();
		ClearConditions = br.ReadString();
		Addition = br.ReadString();
		Story = br.ReadString();
		IsKey = br.ReadInt32();
		DispOshirase = br.ReadInt32();
		IsChallenge = br.ReadInt32();
	}
	
	public void StoreTo(BinaryWriter bw) {
		bw.Write(No);
		bw.Write(Name);
		bw.Write(OpenConditions);
		bw.Write(ClearConditions);
		bw.Write(Addition);
		bw.Write(Story);
		bw.Write(IsKey);
		bw.Write(DispOshirase);
		bw.Write(IsChallenge);
	}
	
	/// <summary>
	/// Tag names use underscores where the field names join words: open_conditions fills
	/// OpenConditions, and disp_oshirase fills DispOshirase.
	/// </summary>
	public void ReadFromXmlNode(XmlNode ent) {
		var self = this;
		NodeListReader ent_reader = new NodeListReader(ent);
		ent_reader.AddParseCallbackInt("no", (obj) => {
				self.No = obj;
			});
		ent_reader.AddParseCallbackString("name", (obj) => {
				self.Name = obj;
			});
		ent_reader.AddParseCallbackString("open_conditions", (obj) => {
				self.OpenConditions = obj;
			});
		ent_reader.AddParseCallbackString("clear_conditions", (obj) => {
				self.ClearConditions = obj;
			});
		ent_reader.AddParseCallbackString("addition", (obj) => {
				self.Addition = obj;
			});
		ent_reader.AddParseCallbackString("story", (obj) => {
				self.Story = obj;
			});
		ent_reader.AddParseCallbackInt("iskey", (obj) => {
				self.IsKey = obj;
			});
		ent_reader.AddParseCallbackInt("disp_oshirase", (obj) => {
				self.DispOshirase = obj;
			});
		ent_reader.AddParseCallbackInt("ischallenge", (obj) => {
				self.IsChallenge = obj;
			});

		ent_reader.ReadProcess();
	}
}
