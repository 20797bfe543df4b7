/*
 * Holds Hakensaki records with display fields (position, image size, ribbon position and flags),
 * loaded from XML children of the root or from a binary stream. Both paths build a new Entries
 * array sized by the child count or by the stored count. The binary form is an Int32 count
 * followed by each entry's 13 fields, in the order shared by LoadFrom and StoreTo.
 */
using UnityEngine;

using System;
using System.IO;
using System.Xml;

public class HakensakiDataXml : XMLPreLoadDataBase {
	public int EntryNum;
	public HakensakiDataEntry[] Entries;
	
	public override void CreateThis (XmlDocument doc)
	{
		XmlNodeList list = doc.ChildNodes[1].ChildNodes;
		int cnt = list.Count;
		
		Entries = new HakensakiDataEntry[ cnt ];
		for ( int i=0; i<cnt; ++i ) {
			Entries[i] = new HakensakiDataEntry();
			Entries[i].ReadFromXmlNode( list[i] );
		}
	}
	public override int LayoutVersion {
		get {
			return 1;
		}
	}
	public override void LoadFrom ( BinaryReader br, int dataVersion )
	{
		EntryNum = br.ReadInt32 ();
		int cnt = EntryNum;

		Entries = new HakensakiDataEntry[ cnt ];
		for ( int i=0; i<cnt; ++i ) {
			Entries[i] = new HakensakiDataEntry();
			Entries[i].LoadFrom( br );
		}
	}
	public override void StoreTo ( BinaryWriter bw )
	{
		bw.Write(Entries.Length);
		for ( int i=0; i<Entries.Length; ++i ) {
			Entries[i].StoreTo( bw );
		}
	}
}

[System.Serializable]
public class HakensakiDataEntry : MySerializable
{
	public int No;
	public string Id;
	public string Name;
	public int Hindo;
	/// <summary>
	/// Kept as the raw string from the XML element "kakuritsu_str". It is not parsed here.
	/// </summary>
	public string KakuritsuStr;
	public int PosX;
	public int PosY;
	public int ImageW;
	public int ImageH;
	public int RibbonX;
	public int RibbonY;
	/// <summary>
	/// Both flags are plain Int32 values read from "ribbonflg" and "activeflg", not bools, and they
	/// are stored as four bytes each.
	/// </summary>
	public int IsRibbonYama;
	public int IsActive;
	
	/// <summary>
	/// Ten Int32 fields (40 bytes) and three length-prefixed strings (Id, Name, KakuritsuStr), read
	/// in the order StoreTo writes them.
	/// </summary>
	public void LoadFrom( BinaryReader br )
	{
		No = br.ReadInt32();
		Id = br.ReadString();
		Name = br.ReadString();
		Hindo = br.ReadInt32();
		KakuritsuStr = br.ReadString();
		PosX = br.ReadInt32();
		PosY = br.ReadInt32();
		ImageW = br.ReadInt32();
		ImageH = br.ReadInt32();
		RibbonX = br.ReadInt32();
		RibbonY = br.ReadInt32();
		IsRibbonYama = br.ReadInt32();
		IsActive = br.ReadInt32();
	}
	public void StoreTo ( BinaryWriter bw )
	{
		bw.Write(No);
		bw.Write(Id);
		bw.Write(Name);
		bw.Write(Hindo);
		bw.Write(KakuritsuStr);
		bw.Write(PosX);
		bw.Write(PosY);
		bw.Write(ImageW);
		bw.Write(ImageH);
		bw.Write(RibbonX);
		bw.Write(RibbonY);
		bw.Write(IsRibbonYama);
		bw.Write(IsActive);
	}
	public void ReadFromXmlNode (XmlNode ent)
	{
		HakensakiDataEntry tmp = this;
		NodeListReader reader = new NodeListReader( ent );
		
		reader.AddParseCallbackInt( "no", (obj) => {tmp.No = obj;});
		reader.AddParseCallbackString( "id", (obj) => {tmp.Id = obj;});
		reader.AddParseCallbackString( "name", (obj) => {tmp.Name = obj;});
		reader.AddParseCallbackInt( "hindo", (obj) => {tmp.Hindo = obj;});
		reader.AddParseCallbackString( "kakuritsu_str", (obj) => {tmp.KakuritsuStr = obj;});
		reader.AddParseCallbackInt( "posx", (obj) => {tmp.PosX = obj;});
		reader.AddParseCallbackInt( "posy", (obj) => {tmp.PosY = obj;});
		// The element names are abbreviated: "imgw" and "imgh" fill ImageW and ImageH.
		reader.AddParseCallbackInt( "imgw", (obj) => {tmp.ImageW = obj;});
		reader.AddParseCallbackInt( "imgh", (obj) => {tmp.ImageH = obj;});
		reader.AddParseCallbackInt( "ribbonx", (obj) => {tmp.RibbonX = obj;});
		reader.AddParseCallbackInt( "ribbony", (obj) => {tmp.RibbonY = obj;});
		reader.AddParseCallbackInt( "ribbonflg", (obj) => {tmp.IsRibbonYama = obj;});
		reader.AddParseCallbackInt( "activeflg", (obj) => {tmp.IsActive = obj;});
		
		reader.ReadProcess();
	}
}
