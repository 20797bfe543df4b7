/*
 * Holds Kamishibai entries plus one extra string, Value[0], loaded from XML children of the root
 * or from a binary stream. In the binary form that string comes between the Int32 count and the
 * entries.
 */
using UnityEngine;

using System.IO;
using System.Xml;

public class KamishibaiDataXml : XMLPreLoadDataBase {
	public int EntryNum;
	public KamishibaiDataEntry[] Entries;
	
	public override void CreateThis (XmlDocument doc)
	{
		XmlNodeList list = doc.ChildNodes[1].ChildNodes;
		int cnt = list.Count;
		
		Entries = new KamishibaiDataEntry[ cnt ];
		for ( int i=0; i<cnt; ++i ) {
			Entries[i] = new KamishibaiDataEntry();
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
		// The extra string sits right after the count. StoreTo writes it at the same point, so the
		// two methods stay aligned.
		Value[0] = br.ReadString ();

		Entries = new KamishibaiDataEntry[ cnt ];
		for ( int i=0; i<cnt; ++i ) {
			Entries[i] = new KamishibaiDataEntry();
			Entries[i].LoadFrom( br );
		}
	}
	public override void StoreTo ( BinaryWriter bw )
	{
		bw.Write(Entries.Length);
		bw.Write(Value[0]);
		for ( int i=0; i<Entries.Length; ++i ) {
			Entries[i].StoreTo( bw );
		}
	}
}
