/*
 * Loads a table of map records in one of two ways. Each child of an XML document's second
 * top-level node can become a MapDataEntry, or the table can be read from a binary stream that
 * starts with an Int32 count followed by that many records. StoreTo writes the same binary layout
 * back, so a table built from XML can be saved and later reloaded through LoadFrom. Each record
 * reads and writes its fields in one fixed order shared by its LoadFrom and StoreTo.
 */
using UnityEngine;
using System.Xml;
using System.IO;

public class MapMokutekichiData : XMLPreLoadDataBase {
	public int EntryNum;
	
	public MapDataEntry[] Entries;
	
	public MapMokutekichiData() {
	}
	
	/// <summary>
	/// Skips ChildNodes[0], which is the declaration when the file opens with an XML declaration.
	/// Every child of ChildNodes[1], whatever its node kind, becomes one entry, in document order.
	/// EntryNum is not set here.
	/// </summary>
	public override void CreateThis(XmlDocument doc) {
		XmlNodeList ents = doc.ChildNodes[1].ChildNodes;
		
		int count = ents.Count;
		Entries = new MapDataEntry[count];
		for(int i = 0; i < count; ++i) {
			Entries[i] = new MapDataEntry();
			Entries[i].ReadFromXmlNode(ents[i]);
		}
	}
	
	#region バイナリ変換

	public override int LayoutVersion {
		get { return 1; }
	}
	
	/// <summary>
	/// dataVersion is not consulted. The count read first sizes the array, so a stream whose count
	/// is 3 fills Entries[0] to Entries[2], read back-to-back with no separators. A count of 0
	/// gives an empty array and nothing more is read.
	/// </summary>
	public override void LoadFrom(BinaryReader br, int dataVersion) {
		EntryNum = br.ReadInt32();
		int count = EntryNum;

		Entries = new MapDataEntry[count];
		for (int i = 0; i < count; i++) {
			Entries[i] = new MapDataEntry();
			Entries[i].LoadFrom(br);
		}
	}

	/// <summary>
	/// The count written is Entries.Length, not EntryNum, so it matches the array even when the
	/// table came from CreateThis.
	/// </summary>
	public override void StoreTo(BinaryWriter bw) {
		bw.Write(Entries.Length);
		for (int i = 0; i < Entries.Length; i++) {
			Entries[i].StoreTo(bw);
		}
	}
	#endregion
}

[System.Serializable]
public class MapDataEntry : MySerializable {
	public int		MapId;
	public string	NameJa;
	public int		RequiredLevel;
	public int		RequiredMinutes;
	public int		RequiredManpuku;
	public string	Food1;
	public string	Food2;
	public string	Food3;
	public string	Food4;
	public int		PosX;
	public int		PosY;
	public int		ImageW;
	public int		ImageH;
	public int		RibbonX;
	public int		RibbonY;
	public int		IsRibbonYama;
	public int		IsActive;

	public MapDataEntry() {
	}

	/// <summary>
	/// Reads 17 fields: five length-prefixed strings (NameJa and Food1 to Food4) interleaved with
	/// twelve Int32 values, which take 48 bytes in total.
	/// </summary>
	public void LoadFrom(BinaryReader br) {
		MapId				= br.ReadInt32();
		NameJa				= br.ReadString();
		RequiredLevel		= br.ReadInt32();
		RequiredMinutes		= br.ReadInt32();
		RequiredManpuku		= br.ReadInt32();
		Food1				= br.ReadString();
		Food2				= br.ReadString();
		Food3				= br.ReadString();
		Food4				= br.ReadString();
		PosX				= br.ReadInt32();
		PosY				= br.ReadInt32();
		ImageW				= br.ReadInt32();
		ImageH				= br.ReadInt32();
		RibbonX				= br.ReadInt32();
		RibbonY				= br.ReadInt32();
		IsRibbonYama		= br.ReadInt32();
		IsActive			= br.ReadInt32();
	}

	public void StoreTo(BinaryWriter bw) {
		bw.Write(MapId);
		bw.Write(NameJa);
		bw.Write(RequiredLevel);
		bw.Write(RequiredMinutes);
		bw.Write(RequiredManpuku);
		bw.Write(Food1);
		bw.Write(Food2);
		bw.Write(Food3);
		bw.Write(Food4);
		bw.Write(PosX);
		bw.Write(PosY);
		bw.Write(ImageW);
		bw.Write(ImageH);
		bw.Write(RibbonX);
		bw.Write(RibbonY);
		bw.Write(IsRibbonYama);
		bw.Write(IsActive);
	}

	/// <summary>
	/// Here the XML tag names differ from the field names: get1 to get4 fill Food1 to Food4, reqman
	/// fills RequiredManpuku, ribbonflg fills IsRibbonYama and activeflg fills IsActive.
	/// </summary>
	public void ReadFromXmlNode(XmlNode ent) {
		var self = this;
		NodeListReader ent_reader = new NodeListReader(ent);
		ent_reader.AddParseCallbackInt("mapid", (obj) => {
				self.MapId = obj;
			});
		ent_reader.AddParseCallbackString("mapnameja", (obj) => {
				self.NameJa = obj;
			});
		ent_reader.AddParseCallbackInt("reqlv", (obj) => {
				self.RequiredLevel = obj;
			});
		ent_reader.AddParseCallbackInt("reqmin", (obj) => {
				self.RequiredMinutes = obj;
			});
		ent_reader.AddParseCallbackInt("reqman", (obj) => {
				self.RequiredManpuku = obj;
			});
		ent_reader.AddParseCallbackString("get1", (obj) => {
				self.Food1 = obj;
			});
		ent_reader.AddParseCallbackString("get2", (obj) => {
				self.Food2 = obj;
			});
		ent_reader.AddParseCallbackString("get3", (obj) => {
				self.Food3 = obj;
			});
		ent_reader.AddParseCallbackString("get4", (obj) => {
				self.Food4 = obj;
			});
		ent_reader.AddParseCallbackInt("posx", (obj) => {
				self.PosX = obj;
			});
		ent_reader.AddParseCallbackInt("posy", (obj) => {
				self.PosY = obj;
			});
		ent_reader.AddParseCallbackInt("imgw", (obj) => {
				self.ImageW = obj;
			});
		ent_reader.AddParseCallbackInt("imgh", (obj) => {
				self.ImageH = obj;
			});
		ent_reader.AddParseCallbackInt("ribbonx", (obj) => {
				self.RibbonX = obj;
			});
		ent_reader.AddParseCallbackInt("ribbony", (obj) => {
				self.RibbonY = obj;
			});
		ent_reader.AddParseCallbackInt("ribbonflg", (obj) => {
				self.IsRibbonYama = obj;
			});
		ent_reader.AddParseCallbackInt("activeflg", (obj) => {
				self.IsActive = obj;
			});
		ent_reader.ReadProcess();
	}
}
