/*
 * Loads a table of NamekoDataEntry records, each holding two numbers, an Id, a Name, eight integer
 * values and a Text string. Entries come either from each child of an XML document's second
 * top-level node or from a binary stream that starts with an Int32 count. StoreTo writes that
 * count from Entries.Length and then every record, in the order LoadFrom reads them back.
 */
using UnityEngine;
using System.IO;
using System.Xml;

public class NamekoDataXml : XMLPreLoadDataBase {
	public int EntryNum;
	
	public NamekoDataEntry[] Entries;
	
	public NamekoDataXml() {
	}
	
	/// <summary>
	/// Entries[i] is built from the i-th child node, so array order follows document order.
	/// </summary>
	public override void CreateThis(XmlDocument doc) {
		
		XmlNodeList ents = doc.ChildNodes[1].ChildNodes;
		
		int count = ents.Count;
		Entries = new NamekoDataEntry[count];
		for(int i = 0; i < count; ++i) {
			Entries[i] = new NamekoDataEntry();
			Entries[i].ReadFromXmlNode(ents[i]);
		}
	}
	
	#region バイナリ変換

	public override int LayoutVersion {
		get { return 1; }
	}
	
	/// <summary>
	/// dataVersion is not used. Each record is read straight after the previous one, so one misread
	/// field shifts every later record.
	/// </summary>
	public override void LoadFrom(BinaryReader br, int dataVersion) {
		EntryNum = br.ReadInt32();
		int count = EntryNum;
		
		Entries = new NamekoDataEntry[count];
		for (int i = 0; i < count; i++) {
			Entries[i] = new NamekoDataEntry();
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
public class NamekoDataEntry : MySerializable {
	public int		No;
	public int		LocalNo;
	public string	Id;
	public string	Name;
	public int		Creamy;
	public int		Fresh;
	public int		Sweet;
	public int		Spicy;
	public int		Stamina;
	public int		Healthy;
	public int		Soboku;
	public int		Junk;
	public string	Text;
	
	public NamekoDataEntry() {
	}

	/// <summary>
	/// Layout: No and LocalNo (8 bytes), then Id and Name as length-prefixed strings, then eight
	/// Int32 values from Creamy to Junk (32 bytes), then Text.
	/// </summary>
	public void LoadFrom(BinaryReader br) {
		No			= br.ReadInt32();
		LocalNo		= br.ReadInt32();
		Id			= br.ReadString();
		Name		= br.ReadString();
		Creamy		= br.ReadInt32();
		Fresh		= br.ReadInt32();
		Sweet		= br.ReadInt32();
		Spicy		= br.ReadInt32();
		Stamina		= br.ReadInt32();
		Healthy		= br.ReadInt32();
		Soboku		= br.ReadInt32();
		Junk		= br.ReadInt32();
		Text		= br.ReadString();
	}

	public void StoreTo(BinaryWriter bw) {
		bw.Write(No);
		bw.Write(LocalNo);
		bw.Write(Id);
		bw.Write(Name);
		bw.Write(Creamy);
		bw.Write(Fresh);
		bw.Write(Sweet);
		bw.Write(Spicy);
		bw.Write(Stamina);
		bw.Write(Healthy);
		bw.Write(Soboku);
		bw.Write(Junk);
		bw.Write(Text);
	}
	
	/// <summary>
	/// Each tag name is the lowercase form of its field name. No is filled from no, and LocalNo
	/// from localno.
	/// </summary>
	public void ReadFromXmlNode(XmlNode ent) {
		var self = this;
		NodeListReader ent_reader = new NodeListReader(ent);
		ent_reader.AddParseCallbackInt("no", (obj) => {
				self.No = obj;
			});
		ent_reader.AddParseCallbackInt("localno", (obj) => {
				self.LocalNo = obj;
			});
		ent_reader.AddParseCallbackString("id", (obj) => {
				self.Id = obj;
			});
		ent_reader.AddParseCallbackString("name", (obj) => {
				self.Name = obj;
			});
		ent_reader.AddParseCallbackInt("creamy", (obj) => {
				self.Creamy = obj;
			});
		ent_reader.AddParseCallbackInt("fresh", (obj) => {
				self.Fresh = obj;
			});
		ent_reader.AddParseCallbackInt("sweet", (obj) => {
				self.Sweet = obj;
			});
		ent_reader.AddParseCallbackInt("spicy", (obj) => {
				self.Spicy = obj;
			});
		ent_reader.AddParseCallbackInt("stamina", (obj) => {
				self.Stamina = obj;
			});
		ent_reader.AddParseCallbackInt("healthy", (obj) => {
				self.Healthy = obj;
			});
		ent_reader.AddParseCallbackInt("soboku", (obj) => {
				self.Soboku = obj;
			});
		ent_reader.AddParseCallbackInt("junk", (obj) => {
				self.Junk = obj;
			});
		ent_reader.AddParseCallbackString("text", (obj) => {
				self.Text = obj;
			});
		ent_reader.ReadProcess();
	}
}
