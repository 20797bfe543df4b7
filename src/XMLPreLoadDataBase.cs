/*
 * Base for tables built from XML and saved as binary. WriteLayout writes the subclass's
 * LayoutVersion ahead of its StoreTo output, and LoadLayout reads that int back and passes it to
 * LoadFrom.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using Object = UnityEngine.Object;

///ここに、Xmlから型化するもやその逆を記述していく。
public abstract class XMLPreLoadDataBase
{
	public abstract void CreateThis(XmlDocument doc);

	public const int AttMax = 4;
	/// <summary>
	/// Four string slots shared by subclasses; TutorialDataXml saves slot 0.
	/// </summary>
	public string[] Value = new string[AttMax];

	protected XMLPreLoadDataBase() { }

	public abstract int LayoutVersion { get; }

	public void WriteLayout(BinaryWriter bw)
	{
		bw.Write(this.LayoutVersion);
		this.StoreTo(bw);
	}

	public void LoadLayout(BinaryReader br)
	{
		int ver = br.ReadInt32();

		this.LoadFrom(br, ver);
	}

	public abstract void StoreTo(BinaryWriter bw);
	public abstract void LoadFrom(BinaryReader br, int prevVersion);
}
