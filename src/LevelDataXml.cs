/*
 * Builds an array of LevelDataEntry records, either one per child of the document's second
 * top-level node or from a binary count followed by that many entries.
 */
using System.IO;
using System.Xml;

public class LevelDataXml : XMLPreLoadDataBase
{
    public int EntryNum;
    public LevelDataEntry[] Entries;

    public LevelDataXml()
    {
    }

    public override void CreateThis(XmlDocument doc)
    {
        // Index 1 assumes exactly one node, such as an XML declaration, precedes the root element.
        XmlNodeList childNodes = doc.ChildNodes[1].ChildNodes;
        int count = childNodes.Count;
        // EntryNum is left unchanged on this path; only LoadFrom sets it.
        this.Entries = new LevelDataEntry[count];
        for (int index = 0; index < count; ++index)
        {
            this.Entries[index] = new LevelDataEntry();
            this.Entries[index].ReadFromXmlNode(childNodes[index]);
        }
    }

    public override int LayoutVersion
    {
        get
        {
            return 1;
        }
    }

    /// <summary>
    /// dataVersion is not consulted; the layout is always an Int32 count, then entries.
    /// </summary>
    public override void LoadFrom(BinaryReader br, int dataVersion)
    {
        this.EntryNum = br.ReadInt32();
        int entryNum = this.EntryNum;
        this.Entries = new LevelDataEntry[entryNum];
        for (int index = 0; index < entryNum; ++index)
        {
            this.Entries[index] = new LevelDataEntry();
            this.Entries[index].LoadFrom(br);
        }
    }

    public override void StoreTo(BinaryWriter bw)
    {
        // Writes the array length rather than EntryNum, so the count always matches the entries
        // written.
        bw.Write(this.Entries.Length);
        for (int index = 0; index < this.Entries.Length; ++index)
        {
            this.Entries[index].StoreTo(bw);
        }
    }
}
