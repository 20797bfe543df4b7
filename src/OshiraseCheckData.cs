/*
 * Keeps a per-key checked flag for notices and persists it to a binary file under
 * persistentDataPath. The file is an Int32 count followed by that many string/bool pairs. Loading
 * merges file entries into the dictionary without overwriting keys already present. Writing
 * serializes the whole dictionary.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public class OshiraseCheckData
{
    public Dictionary<string, bool> OshiraseCheckFlg = new Dictionary<string, bool>();

    public OshiraseCheckData()
    {

    }


    //データロード
    public bool LoadOshiraseCheckData()
    {
        string fp = Application.persistentDataPath + '/' + "OshiraseCheckData";
        if (!System.IO.File.Exists(fp))
        {
            Debug.Log("No OshiraseDataList");
            // Returns false and leaves the dictionary unchanged when no file exists yet.
            return false;
        }
        else
        {
            byte[] data = System.IO.File.ReadAllBytes(fp);

            using (MemoryStream ms = new MemoryStream(data))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {

                    int num = br.ReadInt32();//数を読み込む
                    for (int i = 0; i < num; ++i)
                    {
                        // ReadString expects the length-prefixed form that
                        // BinaryWriter.Write(string) produces in WriteOshiraseCheck.
                        string name = br.ReadString();
                        bool check = br.ReadBoolean();
                        // A key already in memory, or repeated in the file, keeps its first value.
                        if (!OshiraseCheckFlg.ContainsKey(name))
                        {
                            OshiraseCheckFlg.Add(name, check);
                        }
                    }
                }
            }
        }
        return true;
    }
    //お知らせをチェックしたか書き込み
    public void WriteOshiraseCheck()
    {
        byte[] fileData;
        var ms = new MemoryStream();
        try
        {
            using (BinaryWriter br = new BinaryWriter(ms))
            {
                int num = OshiraseCheckFlg.Count;
                br.Write(num);
                foreach (KeyValuePair<string, bool> check in OshiraseCheckFlg)
                {
                    br.Write(check.Key);
                    br.Write(check.Value);
                }
                br.Flush();
                fileData = ms.GetBuffer();
            }
            System.IO.File.WriteAllBytes(Application.persistentDataPath + '/' + "OshiraseCheckData", fileData);
        }
        finally
        {
            if (ms != null)
            {
                ms.Dispose();
            }
        }
    }

    /// <summary>
    /// Empties memory only; the file changes at the next WriteOshiraseCheck.
    /// </summary>
    public void ClearOshiraseCheck()
    {
        OshiraseCheckFlg.Clear();
    }

}
