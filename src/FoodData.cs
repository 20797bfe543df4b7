/*
 * Holds food records and fills them either from an XML document, where each child of the root
 * becomes one FoodDataEntry, or from a binary stream written earlier by StoreTo. The binary form
 * is an Int32 entry count followed by each entry's fields in one fixed order. LoadFrom and StoreTo
 * must list the fields in exactly the same order, because nothing in the stream marks where a
 * field begins. Each entry's XML element names map to fields through callbacks registered in
 * ReadFromXmlNode.
 */
using UnityEngine;

using System;
using System.IO;
using System.Xml;

public class FoodDataXml : XMLPreLoadDataBase {
	public int EntryNum;
	public FoodDataEntry[] Entries;
	
	public override void CreateThis (XmlDocument doc)
	{
		// The second top-level node is taken as the root, as when an XML declaration comes first.
		// Every child node of it, whatever its kind, becomes one entry.
		XmlNodeList list = doc.ChildNodes[1].ChildNodes;
		int cnt = list.Count;
		
		Entries = new FoodDataEntry[ cnt ];
		for ( int i=0; i<cnt; ++i ) {
			Entries[i] = new FoodDataEntry();
			Entries[i].ReadFromXmlNode( list[i] );
		}
	}
	public override int LayoutVersion {
		get {
			return 1;
		}
	}
	/// <summary>
	/// dataVersion is not consulted, so every stream is read with the current layout. A negative
	/// count makes the array allocation throw.
	/// </summary>
	public override void LoadFrom ( BinaryReader br, int dataVersion )
	{
		EntryNum = br.ReadInt32 ();
		int cnt = EntryNum;

		Entries = new FoodDataEntry[ cnt ];
		for ( int i=0; i<cnt; ++i ) {
			Entries[i] = new FoodDataEntry();
			Entries[i].LoadFrom( br );
		}
	}
	public override void StoreTo ( BinaryWriter bw )
	{
		// The count is taken from Entries.Length rather than EntryNum, so it always matches the
		// number of entries written after it. Entries must already be filled.
		bw.Write(Entries.Length);
		for ( int i=0; i<Entries.Length; ++i ) {
			Entries[i].StoreTo( bw );
		}
	}
}

[System.Serializable]
public class FoodDataEntry : MySerializable
{
	public int No;
	public string Id;
	public string Name;
	public int Haramochi;
	public int Exp;
	public string NmkId1;
	public string NmkId2;
	public string NmkId3;
	public string NmkId4;
	public string NmkId5;
	public int NmkKakuritsu1;
	public int NmkKakuritsu2;
	public int NmkKakuritsu3;
	public int NmkKakuritsu4;
	public int NmkKakuritsu5;
	public int Creamy;
	public int Fresh;
	public int Sweet;
	public int Spicy;
	public int Stamina;
	public int Healthy;
	public int Soboku;
	public int Junk;
	public string ShokuzaiId1;
	public string ShokuzaiId2;
	public string ShokuzaiId3;
	public string ShokuzaiId4;
	public string ShokuzaiId5;
	public string ShokuzaiId6;
	public int ShokuzaiNum1;
	public int ShokuzaiNum2;
	public int ShokuzaiNum3;
	public int ShokuzaiNum4;
	public int ShokuzaiNum5;
	public int ShokuzaiNum6;
	
	/// <summary>
	/// Text starts as an empty string, so it can be written even if no XML element set it. The
	/// other string fields stay null until they are set, and BinaryWriter.Write(string) throws on
	/// null.
	/// </summary>
	public string Text = string.Empty;

	/// <summary>
	/// Reads 36 fields in the order StoreTo writes them: 22 Int32 values (88 bytes) and 14
	/// length-prefixed strings. Reading one field out of place shifts every later field and every
	/// later entry.
	/// </summary>
	public void LoadFrom( BinaryReader br )
	{
		No = br.ReadInt32();
		Id = br.ReadString();
		Name = br.ReadString();
		Haramochi = br.ReadInt32();
		Exp = br.ReadInt32();
		NmkId1 = br.ReadString();
		NmkId2 = br.ReadString();
		NmkId3 = br.ReadString();
		NmkId4 = br.ReadString();
		NmkId5 = br.ReadString();
		NmkKakuritsu1 = br.ReadInt32();
		NmkKakuritsu2 = br.ReadInt32();
		NmkKakuritsu3 = br.ReadInt32();
		NmkKakuritsu4 = br.ReadInt32();
		NmkKakuritsu5 = br.ReadInt32();
		Creamy = br.ReadInt32();
		Fresh = br.ReadInt32();
		Sweet = br.ReadInt32();
		Spicy = br.ReadInt32();
		Stamina = br.ReadInt32();
		Healthy = br.ReadInt32();
		Soboku = br.ReadInt32();
		Junk = br.ReadInt32();
		ShokuzaiId1 = br.ReadString();
		ShokuzaiId2 = br.ReadString();
		ShokuzaiId3 = br.ReadString();
		ShokuzaiId4 = br.ReadString();
		ShokuzaiId5 = br.ReadString();
		ShokuzaiId6 = br.ReadString();
		ShokuzaiNum1 = br.ReadInt32();
		ShokuzaiNum2 = br.ReadInt32();
		ShokuzaiNum3 = br.ReadInt32();
		ShokuzaiNum4 = br.ReadInt32();
		ShokuzaiNum5 = br.ReadInt32();
		ShokuzaiNum6 = br.ReadInt32();
		Text = br.ReadString();
		
	}
	/// <summary>
	/// A new field has to go at the same position here and in LoadFrom. Streams written before the
	/// change would then be misread, because LoadFrom ignores dataVersion.
	/// </summary>
	public void StoreTo ( BinaryWriter bw )
	{
		bw.Write(No);
		bw.Write(Id);
		bw.Write(Name);
		bw.Write(Haramochi);
		bw.Write(Exp);
		bw.Write(NmkId1);
		bw.Write(NmkId2);
		bw.Write(NmkId3);
		bw.Write(NmkId4);
		bw.Write(NmkId5);
		bw.Write(NmkKakuritsu1);
		bw.Write(NmkKakuritsu2);
		bw.Write(NmkKakuritsu3);
		bw.Write(NmkKakuritsu4);
		bw.Write(NmkKakuritsu5);
		bw.Write(Creamy);
		bw.Write(Fresh);
		bw.Write(Sweet);
		bw.Write(Spicy);
		bw.Write(Stamina);
		bw.Write(Healthy);
		bw.Write(Soboku);
		bw.Write(Junk);
		bw.Write(ShokuzaiId1);
		bw.Write(ShokuzaiId2);
		bw.Write(ShokuzaiId3);
		bw.Write(ShokuzaiId4);
		bw.Write(ShokuzaiId5);
		bw.Write(ShokuzaiId6);
		bw.Write(ShokuzaiNum1);
		bw.Write(ShokuzaiNum2);
		bw.Write(ShokuzaiNum3);
		bw.Write(ShokuzaiNum4);
		bw.Write(ShokuzaiNum5);
		bw.Write(ShokuzaiNum6);
		bw.Write(Text);
	}
	public void ReadFromXmlNode (XmlNode ent)
	{
		// The lambdas capture tmp, which is this entry, so each callback writes straight into this
		// object's fields.
		FoodDataEntry tmp = this;
		NodeListReader reader = new NodeListReader( ent );
		
		// Element names do not always match the field names: for example "nmk1_kakuritsu" fills
		// NmkKakuritsu1 and "shokuzai1_num" fills ShokuzaiNum1.
		reader.AddParseCallbackInt( "no", (obj) => {tmp.No = obj;});
		reader.AddParseCallbackString( "id", (obj) => {tmp.Id = obj;});
		reader.AddParseCallbackString( "name", (obj) => {tmp.Name = obj;});
		reader.AddParseCallbackInt( "haramochi", (obj) => {tmp.Haramochi = obj;});
		reader.AddParseCallbackInt ( "exp", (obj) => { tmp.Exp = obj; } );
		reader.AddParseCallbackString( "nmk1", (obj) => {tmp.NmkId1 = obj;});
		reader.AddParseCallbackString( "nmk2", (obj) => {tmp.NmkId2 = obj;});
		reader.AddParseCallbackString( "nmk3", (obj) => {tmp.NmkId3 = obj;});
		reader.AddParseCallbackString( "nmk4", (obj) => {tmp.NmkId4 = obj;});
		reader.AddParseCallbackString( "nmk5", (obj) => {tmp.NmkId5 = obj;});
		reader.AddParseCallbackInt( "nmk1_kakuritsu", (obj) => {tmp.NmkKakuritsu1 = obj;});
		reader.AddParseCallbackInt( "nmk2_kakuritsu", (obj) => {tmp.NmkKakuritsu2 = obj;});
		reader.AddParseCallbackInt( "nmk3_kakuritsu", (obj) => {tmp.NmkKakuritsu3 = obj;});
		reader.AddParseCallbackInt( "nmk4_kakuritsu", (obj) => {tmp.NmkKakuritsu4 = obj;});
		reader.AddParseCallbackInt( "nmk5_kakuritsu", (obj) => {tmp.NmkKakuritsu5 = obj;});
		reader.AddParseCallbackInt( "creamy", (obj) => {tmp.Creamy = obj;});
		reader.AddParseCallbackInt( "fresh", (obj) => {tmp.Fresh = obj;});
		reader.AddParseCallbackInt( "sweet", (obj) => {tmp.Sweet = obj;});
		reader.AddParseCallbackInt( "spicy", (obj) => {tmp.Spicy = obj;});
		reader.AddParseCallbackInt( "stamina", (obj) => {tmp.Stamina = obj;});
		reader.AddParseCallbackInt( "healthy", (obj) => {tmp.Healthy = obj;});
		reader.AddParseCallbackInt( "soboku", (obj) => {tmp.Soboku = obj;});
		reader.AddParseCallbackInt( "junk", (obj) => {tmp.Junk = obj;});
		reader.AddParseCallbackString( "shokuzai1", (obj) => {tmp.ShokuzaiId1 = obj;});
		reader.AddParseCallbackString( "shokuzai2", (obj) => {tmp.ShokuzaiId2 = obj;});
		reader.AddParseCallbackString( "shokuzai3", (obj) => {tmp.ShokuzaiId3 = obj;});
		reader.AddParseCallbackString( "shokuzai4", (obj) => {tmp.ShokuzaiId4 = obj;});
		reader.AddParseCallbackString( "shokuzai5", (obj) => {tmp.ShokuzaiId5 = obj;});
		reader.AddParseCallbackString( "shokuzai6", (obj) => {tmp.ShokuzaiId6 = obj;});
		reader.AddParseCallbackInt( "shokuzai1_num", (obj) => {tmp.ShokuzaiNum1 = obj;});
		reader.AddParseCallbackInt( "shokuzai2_num", (obj) => {tmp.ShokuzaiNum2 = obj;});
		reader.AddParseCallbackInt( "shokuzai3_num", (obj) => {tmp.ShokuzaiNum3 = obj;});
		reader.AddParseCallbackInt( "shokuzai4_num", (obj) => {tmp.ShokuzaiNum4 = obj;});
		reader.AddParseCallbackInt( "shokuzai5_num", (obj) => {tmp.ShokuzaiNum5 = obj;});
		reader.AddParseCallbackInt( "shokuzai6_num", (obj) => {tmp.ShokuzaiNum6 = obj;});
		reader.AddParseCallbackString( "text", (obj) => {tmp.Text = obj;});
	
		// All callbacks are registered before this call, which walks the entry's child elements.
		reader.ReadProcess();
	}
}
