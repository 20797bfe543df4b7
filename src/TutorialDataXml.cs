/*
 * Holds tutorial steps, each with two id strings, Phase, Type, Val1, the ints Left, Top, W and H,
 * and a line range. A table is built from XML or from a binary stream, and XML goes through
 * NodeListReader, one child element per field. StoreTo writes the entry count, then the inherited
 * Value[0] string, then each entry's fields. LoadFrom reads them back in that order.
 */
using System;
using System.IO;
using System.Xml;
using Object = UnityEngine.Object;


public class TutorialDataXml : XMLPreLoadDataBase
{
	public int EntryNum;
	public TutorialDataEntry[] Entries;

	public TutorialDataXml() { }

	public override void CreateThis(XmlDocument doc)
	{
		// As in StuffDataXml, each child of the second top-level node becomes one entry.
		XmlNodeList root = doc.ChildNodes[1].ChildNodes;
		int num = root.Count;

		this.Entries = new TutorialDataEntry[num];

		for (int i = 0; i < num; i++)
		{
			Entries[i] = new TutorialDataEntry();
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
		this.EntryNum = br.ReadInt32();
		int num = this.EntryNum;

		//150618 Value[0] から入るので
		this.Value[0] = br.ReadString();

		this.Entries = new TutorialDataEntry[num];

		for (int i = 0; i < num; i++)
		{
			Entries[i] = new TutorialDataEntry();
			this.Entries[i].LoadFrom(br);
		}
	}

	public override void StoreTo(System.IO.BinaryWriter bw)
	{
		bw.Write(this.Entries.Length);
		bw.Write(this.Value[0]);
		for (int i = 0; i < Entries.Length; i++)
		{
			this.Entries[i].StoreTo(bw);
		}
	}
}

[Serializable]
public class TutorialDataEntry : MySerializable
{
	public string Id;
	public int Phase;
	public int Type;
	public string Val1;
	public int Left;
	public int Top;
	public int W;
	public int H;
	public int StartLine;
	public int LineNum;
	public string TutorialId;

	public TutorialDataEntry() { }

	/// <summary>
	/// Reads the fields in the order StoreTo writes them: three strings mixed with eight ints,
	/// ending with TutorialId.
	/// </summary>
	public void LoadFrom(BinaryReader br)
	{
		this.Id = br.ReadString();
		this.Phase = br.ReadInt32();
		this.Type = br.ReadInt32();
		this.Val1 = br.ReadString();
		this.Left = br.ReadInt32();
		this.Top = br.ReadInt32();
		this.W = br.ReadInt32();
		this.H = br.ReadInt32();
		this.StartLine = br.ReadInt32();
		this.LineNum = br.ReadInt32();
		this.TutorialId = br.ReadString();
	}

	public void StoreTo(BinaryWriter bw)
	{

		bw.Write(this.Id);
		bw.Write(this.Phase);
		bw.Write(this.Type);
		bw.Write(this.Val1);

		bw.Write(this.Left);
		bw.Write(this.Top);
		bw.Write(this.W);
		bw.Write(this.H);

		bw.Write(this.StartLine);
		bw.Write(this.LineNum);
		bw.Write(this.TutorialId);
	}
	public void ReadFromXmlNode(XmlNode ent)
	{
		TutorialDataEntry target = this;
		var r = new NodeListReader(ent);
		// The element tutoId fills TutorialId. Names are matched with case, so startLine and
		// lineNum must keep their capitals. A field whose element is absent keeps its default of
		// null or 0.
		r.AddParseCallbackString("tutoId", delegate(string obj)
		{
			target.TutorialId = obj;
		});
		r.AddParseCallbackString("id", delegate(string obj)
		{
			target.Id = obj;
		});
		r.AddParseCallbackInt("phase", delegate(int obj)
		{
			target.Phase = obj;
		});
		r.AddParseCallbackInt("type", delegate(int obj)
		{
			target.Type = obj;
		});
		r.AddParseCallbackString("val1", delegate(string obj)
		{
			target.Val1 = obj;
		});
		r.AddParseCallbackInt("left", delegate(int obj)
		{
			target.Left = obj;
		});
		r.AddParseCallbackInt("top", delegate(int obj)
		{
			target.Top = obj;
		});
		r.AddParseCallbackInt("w", delegate(int obj)
		{
			target.W = obj;
		});
		r.AddParseCallbackInt("h", delegate(int obj)
		{
			target.H = obj;
		});
		r.AddParseCallbackInt("startLine", delegate(int obj)
		{
			target.StartLine = obj;
		});
		r.AddParseCallbackInt("lineNum", delegate(int obj)
		{
			target.LineNum = obj;
		});
		r.ReadProcess();
	}
}
