/*
 * Loads dialog message records, each an Id and a Msg string, from XML through CreateThis or from a
 * binary stream through LoadFrom, and writes them back with StoreTo. The binary form is an Int32
 * count followed by each entry's two length-prefixed strings, and every entry read or written also
 * logs both strings.
 */
using UnityEngine;

using System;
using System.IO;
using System.Xml;

public class DialogMsgDataXml : XMLPreLoadDataBase {
	public int EntryNum;
	public DialogMsgDataEntry[] Entries;
	
	public override void CreateThis (XmlDocument doc)
	{
		// Treats the second top-level node as the root, as when an XML declaration comes first,
		// and turns every child node of it into one entry.
		XmlNodeList list = doc.ChildNodes[1].ChildNodes;
		int cnt = list.Count;
		
		Entries = new DialogMsgDataEntry[ cnt ];
		for ( int i=0; i<cnt; ++i ) {
			Entries[i] = new DialogMsgDataEntry();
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

		Entries = new DialogMsgDataEntry[ cnt ];
		for ( int i=0; i<cnt; ++i ) {
			Entries[i] = new DialogMsgDataEntry();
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
public class DialogMsgDataEntry : MySerializable
{
	public string Id;
	public string Msg;

	public void LoadFrom( BinaryReader br )
	{
		Id = br.ReadString();
		Msg = br.ReadString();
		Debug.Log("Id:::" + Id);
		Debug.Log("Msg:::" + Msg);
	}
	public void StoreTo ( BinaryWriter bw )
	{
		// Both strings must be non-null here, because BinaryWriter.Write(string) throws on null.
		bw.Write(Id);
		bw.Write(Msg);
		Debug.Log("Id:::" + Id);
		Debug.Log("Msg:::" + Msg);
	}
	public void ReadFromXmlNode (XmlNode ent)
	{
		DialogMsgDataEntry tmp = this;
		NodeListReader reader = new NodeListReader( ent );
		
		reader.AddParseCallbackString( "id", (obj) => {tmp.Id = obj;});
		reader.AddParseCallbackString( "msg", (obj) => {tmp.Msg = obj;});
		
		reader.ReadProcess();
		Debug.Log("tmp.Id:::" + tmp.Id);
		Debug.Log("tmp.Msg:::" + tmp.Msg);
	}
}
