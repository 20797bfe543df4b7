/*
 * During onAwake, when a TargetAsset is assigned, parses its text as XML and loops over the
 * children of the document's second top-level node. It then prints how many milliseconds the whole
 * awake took, base.onAwake included.
 */
using System;
using System.Xml;
using UnityEngine;
using LocalExt;

public class TextAssetAccesor : LocalMono {

    public TextAsset TargetAsset;

    protected override void onAwake()
    {
        DateTime start = System.DateTime.Now;
        base.onAwake();

        if(TargetAsset != null)
        {
            // XMLデータ取得
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(TargetAsset.text);
            // Index 1 is the second top-level node, which is the root element when the text begins
            // with an XML declaration.
            XmlNode xmlnode =  xmldoc.ChildNodes[1];

            XmlNodeList n = xmlnode.ChildNodes;
            
            for(int i = 0; i < n.Count; i++)
            {
            }
        }
        DateTime end = System.DateTime.Now;
        MonoBehaviour.print((end - start).TotalMilliseconds);
    }
}
