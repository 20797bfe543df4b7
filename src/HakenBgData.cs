/*
 * Holds background records, each a MapId, a BgId string and a RaneType, loaded from XML children
 * of the root or from a binary stream. The binary form is an Int32 count followed by each entry's
 * fields, in the order StoreTo writes them.
 */
using UnityEngine;

using System;
using System.IO;
using System.Xml;

public class HakenBgDataXml : XMLPreLoadDataBase {
	public int EntryNum;
	public HakenBgDataEntry[] Entries;
	
	public override void CreateThis (XmlDocument doc)
	{
		XmlNodeList list = doc.ChildNodes[1].ChildNodes;
		int cnt = list.Count;
		
		Entries = new HakenBgDataEntry[ cnt ];
		for ( int i=0; i<cnt; ++i ) {
			Entries[i] = new HakenBgDataEntry();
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

		Entries = new HakenBgDataEntry[ cnt ];
		for ( int i=0; i<cnt; ++i ) {
			Entries[i] = new HakenBgDataEntry();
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
public class HakenBgDataEntry : MySerializable
{
	public int MapId;
	public string BgId;
	public int RaneType;
	
	/// <summary>
	/// The layout is Int32, length-prefixed string, Int32, and it must match StoreTo field for
	/// field.
	/// </summary>
	public void LoadFrom( BinaryReader br )
	{
		MapId = br.ReadInt32();
		BgId = br.ReadString();
		RaneType = br.ReadInt32();
	}
	public void StoreTo ( BinaryWriter bw )
	{
		bw.Write(MapId);
		bw.Write(BgId);
		bw.Write(RaneType);
	}
	public void ReadFromXmlNode (XmlNode ent)
	{
		HakenBgDataEntry tmp = this;
		NodeListReader reader = new NodeListReader( ent );
		
		// The XML element names are all lowercase: "mapid", "bgid" and "ranetype".
		reader.AddParseCallbackInt( "mapid", (obj) => {tmp.MapId = obj;});
		reader.AddParseCallbackString( "bgid", (obj) => {tmp.BgId = obj;});
		reader.AddParseCallbackInt( "ranetype", (obj) => {tmp.RaneType = obj;});
		
		reader.ReadProcess();
	}
}
