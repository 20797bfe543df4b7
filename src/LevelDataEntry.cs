/*
 * Holds one record: an Id string plus twenty integers, four for each numbered level from Lv1 to
 * Lv5, each level giving Kotai, Ekitai, Kona and All. The record is filled either from an XML
 * node, where each value comes from a child tag named like lv3_kona, or from a binary stream, and
 * it can be written back to that same binary form. LoadFrom and StoreTo must visit the fields in
 * the same order, because the binary layout carries no names or tags, only values one after
 * another.
 */
using UnityEngine;
using System.Xml;
using System.IO;

[System.Serializable]
public class LevelDataEntry : MySerializable {
	public string		Id;
	public int			Lv1Kotai;
	public int			Lv1Ekitai;
	public int			Lv1Kona;
	public int			Lv1All;
	public int			Lv2Kotai;
	public int			Lv2Ekitai;
	public int			Lv2Kona;
	public int			Lv2All;
	public int			Lv3Kotai;
	public int			Lv3Ekitai;
	public int			Lv3Kona;
	public int			Lv3All;
	public int			Lv4Kotai;
	public int			Lv4Ekitai;
	public int			Lv4Kona;
	public int			Lv4All;
	public int			Lv5Kotai;
	public int			Lv5Ekitai;
	public int			Lv5Kona;
	public int			Lv5All;

	public LevelDataEntry() {
	}

	/// <summary>
	/// Reads the Id as a length-prefixed string, then twenty 4-byte Int32 values in level-major
	/// order, 80 bytes in all after the Id. For example, Lv3Kona is the eleventh integer, 40 bytes
	/// past the end of the Id. Moving any line here without the same move in StoreTo shifts every
	/// later field.
	/// </summary>
	public void LoadFrom(BinaryReader br) {
		Id				= br.ReadString();
		Lv1Kotai		= br.ReadInt32();
		Lv1Ekitai		= br.ReadInt32();
		Lv1Kona			= br.ReadInt32();
		Lv1All			= br.ReadInt32();
		Lv2Kotai		= br.ReadInt32();
		Lv2Ekitai		= br.ReadInt32();
		Lv2Kona			= br.ReadInt32();
		Lv2All			= br.ReadInt32();
		Lv3Kotai		= br.ReadInt32();
		Lv3Ekitai		= br.ReadInt32();
		Lv3Kona			= br.ReadInt32();
		Lv3All			= br.ReadInt32();
		Lv4Kotai		= br.ReadInt32();
		Lv4Ekitai		= br.ReadInt32();
		Lv4Kona			= br.ReadInt32();
		Lv4All			= br.ReadInt32();
		Lv5Kotai		= br.ReadInt32();
		Lv5Ekitai		= br.ReadInt32();
		Lv5Kona			= br.ReadInt32();
		Lv5All			= br.ReadInt32();
	}

	/// <summary>
	/// Writes the exact mirror of LoadFrom. Id must not be null at this point, since
	/// BinaryWriter.Write(string) throws on a null string.
	/// </summary>
	public void StoreTo(BinaryWriter bw) {
		bw.Write(Id);
		bw.Write(Lv1Kotai);
		bw.Write(Lv1Ekitai);
		bw.Write(Lv1Kona);
		bw.Write(Lv1All);
		bw.Write(Lv2Kotai);
		bw.Write(Lv2Ekitai);
		bw.Write(Lv2Kona);
		bw.Write(Lv2All);
		bw.Write(Lv3Kotai);
		bw.Write(Lv3Ekitai);
		bw.Write(Lv3Kona);
		bw.Write(Lv3All);
		bw.Write(Lv4Kotai);
		bw.Write(Lv4Ekitai);
		bw.Write(Lv4Kona);
		bw.Write(Lv4All);
		bw.Write(Lv5Kotai);
		bw.Write(Lv5Ekitai);
		bw.Write(Lv5Kona);
		bw.Write(Lv5All);
	}

	/// <summary>
	/// Registers one callback per tag name on a NodeListReader over this node, and only then calls
	/// ReadProcess. Each field is assigned only inside its own callback, so if the reader never
	/// invokes a callback, that field keeps its default of 0 or null.
	/// </summary>
	public void ReadFromXmlNode(XmlNode ent) {
		var self = this;
		NodeListReader ent_reader = new NodeListReader(ent);
		ent_reader.AddParseCallbackString("id", (obj) => {
				self.Id = obj;
			});
		ent_reader.AddParseCallbackInt("lv1_kotai", (obj) => {
				self.Lv1Kotai = obj;
			});
		ent_reader.AddParseCallbackInt("lv1_ekitai", (obj) => {
				self.Lv1Ekitai = obj;
			});
		ent_reader.AddParseCallbackInt("lv1_kona", (obj) => {
				self.Lv1Kona = obj;
			});
		ent_reader.AddParseCallbackInt("lv1_all", (obj) => {
				self.Lv1All = obj;
			});
		ent_reader.AddParseCallbackInt("lv2_kotai", (obj) => {
				self.Lv2Kotai = obj;
			});
		ent_reader.AddParseCallbackInt("lv2_ekitai", (obj) => {
				self.Lv2Ekitai = obj;
			});
		ent_reader.AddParseCallbackInt("lv2_kona", (obj) => {
				self.Lv2Kona = obj;
			});
		ent_reader.AddParseCallbackInt("lv2_all", (obj) => {
				self.Lv2All = obj;
			});
		ent_reader.AddParseCallbackInt("lv3_kotai", (obj) => {
				self.Lv3Kotai = obj;
			});
		ent_reader.AddParseCallbackInt("lv3_ekitai", (obj) => {
				self.Lv3Ekitai = obj;
			});
		ent_reader.AddParseCallbackInt("lv3_kona", (obj) => {
				self.Lv3Kona = obj;
			});
		ent_reader.AddParseCallbackInt("lv3_all", (obj) => {
				self.Lv3All = obj;
			});
		ent_reader.AddParseCallbackInt("lv4_kotai", (obj) => {
				self.Lv4Kotai = obj;
			});
		ent_reader.AddParseCallbackInt("lv4_ekitai", (obj) => {
				self.Lv4Ekitai = obj;
			});
		ent_reader.AddParseCallbackInt("lv4_kona", (obj) => {
				self.Lv4Kona = obj;
			});
		ent_reader.AddParseCallbackInt("lv4_all", (obj) => {
				self.Lv4All = obj;
			});
		ent_reader.AddParseCallbackInt("lv5_kotai", (obj) => {
				self.Lv5Kotai = obj;
			});
		ent_reader.AddParseCallbackInt("lv5_ekitai", (obj) => {
				self.Lv5Ekitai = obj;
			});
		ent_reader.AddParseCallbackInt("lv5_kona", (obj) => {
				self.Lv5Kona = obj;
			});
		ent_reader.AddParseCallbackInt("lv5_all", (obj) => {
				self.Lv5All = obj;
			});
		ent_reader.ReadProcess();
	}
}
