/*
 * Loads a table of MoguUpdateDataEntry records, each made of No, Version, ReqEvent and Mogu. The
 * records come either from the children of an XML document's second top-level node or from a
 * binary stream holding an Int32 count and then that many records. StoreTo writes the binary form
 * back in the same order.
 */
using UnityEngine;
using System.IO;
using System.Xml;

public class MoguUpdateDataXml : XMLPreLoadDataBase {
	public int EntryNum;
	
	public MoguUpdateDataEntry[] Entries;
	
	public MoguUpdateDataXml() {
	}
	
	public override void CreateThis(XmlDocument doc) {
		
		XmlNodeList ents = doc.ChildNodes[1].ChildNodes;
		
		int count = ents.Count;
		Entries = new MoguUpdateDataEntry[count];
		for(int i = 0; i < count; ++i) {
			Entries[i] = new MoguUpdateDataEntry();
			Entries[i].ReadFromXmlNode(ents[i]);
		}
	}
	
	#region バイナリ変換

	public override int LayoutVersion {
		get { return 1; }
	}
	
	/// <summary>
	/// dataVersion is ignored, and the count alone decides how many records follow.
	/// </summary>
	public override void LoadFrom(BinaryReader br, int dataVersion) {
		EntryNum = br.ReadInt32();
		int count = EntryNum;
		
		Entries = new MoguUpdateDataEntry[count];
		for (int i = 0; i < count; i++) {
			Entries[i] = new MoguUpdateDataEntry();
			Entries[i].LoadFrom(br);
		}
	}

	public override void StoreTo(BinaryWriter bw) {
		bw.Write(Entries.Length);
		for (int i = 0; i < Entries.Length; i++) {
			Entries[i].StoreTo(bw);
		}
	}
	#endregion
}



[System.Serializable]
public class MoguUpdateDataEntry : MySerializable {
	public int		No;
	public int		Version;
	public string	ReqEvent;
	public string	Mogu;
	
	public MoguUpdateDataEntry() {
	}

	/// <summary>
	/// Each record is two Int32 values, 8 bytes, followed by two length-prefixed strings. StoreTo
	/// must keep this order.
	/// </summary>
	public void LoadFrom(BinaryReader br) {
		No				= br.ReadInt32();
		Version			= br.ReadInt32();
		ReqEvent		= br.ReadString();
		Mogu			= br.ReadString();
	}

	public void StoreTo(BinaryWriter bw) {
		bw.Write(No);
		bw.Write(Version);
		bw.Write(ReqEvent);
		bw.Write(Mogu);
	}
	
	/// <summary>
	/// Version is a per-record field read from the version tag. It is separate from the table's
	/// LayoutVersion.
	/// </summary>
	public void ReadFromXmlNode(XmlNode ent) {
		var self = this;
		NodeListReader ent_reader = new NodeListReader(ent);
		ent_reader.AddParseCallbackInt("no", (obj) => {
				self.No = obj;
			});
		ent_reader.AddParseCallbackInt("version", (obj) => {
				self.Version = obj;
			});
		ent_reader.AddParseCallbackString("reqevent", (obj) => {
				self.ReqEvent = obj;
			});
		ent_reader.AddParseCallbackString("mogu", (obj) => {
				self.Mogu = obj;
			});
		
		ent_reader.ReadProcess();
	}
}
