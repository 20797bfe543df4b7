/*
 * Holds a table of entries, each a map id and five strings, built from an XML document or from a
 * binary stream. XML is read through NodeListReader, one child element per field. StoreTo writes
 * an entry count and then each entry's fields, and LoadFrom reads them back in that same order.
 */
using System;
using System.IO;
using System.Xml;
using Object = UnityEngine.Object;

public class StuffDataXml : XMLPreLoadDataBase
{
	public int EntryNum;
	public StuffDataEntry[] Entries;

	public StuffDataXml() { }

	public override void CreateThis(XmlDocument doc)
	{
		// Uses the document's second child node as the list; this is the root element when an XML
		// declaration comes first. Each of its children becomes one entry.
		XmlNodeList root = doc.ChildNodes[1].ChildNodes;
		int num = root.Count;

		this.Entries = new StuffDataEntry[num];

		for (int i = 0; i < num; i++)
		{
			Entries[i] = new StuffDataEntry();
			Entries[i].ReadFromXmlNode(root[i]);
		}
	}
	public override int LayoutVersion
	{
		get
		{
			return 1;
		}
	}
	public override void LoadFrom(System.IO.BinaryReader br, int dataVersion)
	{
		// The count comes before the entries, as StoreTo writes it. dataVersion is not consulted.
		this.EntryNum = br.ReadInt32();
		int num = this.EntryNum;
		this.Entries = new StuffDataEntry[num];

		for (int i = 0; i < num; i++)
		{
			Entries[i] = new StuffDataEntry();
			this.Entries[i].LoadFrom(br);
		}
	}

	public override void StoreTo(System.IO.BinaryWriter bw)
	{
		bw.Write(this.Entries.Length);
		for (int i = 0; i < Entries.Length; i++)
		{
			this.Entries[i].StoreTo(bw);
		}
	}
}

[Serializable]
public class StuffDataEntry : MySerializable
{
	public int MapId;
	public string Get1;
	public string Get2;
	public string Get3;
	public string Get4;
	public string Get5;

	public StuffDataEntry() { }

	/// <summary>
	/// Field order must match StoreTo exactly, since the stream carries no names.
	/// </summary>
	public void LoadFrom(BinaryReader br)
	{
		this.MapId = br.ReadInt32();
		this.Get1 = br.ReadString();
		this.Get2 = br.ReadString();
		this.Get3 = br.ReadString();
		this.Get4 = br.ReadString();
		this.Get5 = br.ReadString();
	}

	public void StoreTo(BinaryWriter bw)
	{
		bw.Write(this.MapId);
		bw.Write(this.Get1);
		bw.Write(this.Get2);
		bw.Write(this.Get3);
		bw.Write(this.Get4);
		bw.Write(this.Get5);
	}
	public void ReadFromXmlNode(XmlNode ent)
	{
		StuffDataEntry target = this;
		var r = new NodeListReader(ent);
		r.AddParseCallbackInt("mapid", delegate(int obj)
		{
			target.MapId = obj;
		});
		r.AddParseCallbackString("get1", delegate(string obj)
		{
			target.Get1 = obj;
		});
		r.AddParseCallbackString("get2", delegate(string obj)
		{
			target.Get2 = obj;
		});
		r.AddParseCallbackString("get3", delegate(string obj)
		{
			target.Get3 = obj;
		});
		r.AddParseCallbackString("get4", delegate(string obj)
		{
			target.Get4 = obj;
		});
		r.AddParseCallbackString("get5", delegate(string obj)
		{
			target.Get5 = obj;
		});
		r.ReadProcess();
	}
}
