/*
 * Passes the child elements of one XML node to handlers chosen by element name. Handlers for int
 * or string values are registered first. ReadProcess then walks the children once, in document
 * order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class NodeListReader {
	private List<CallbackEntryInt> cbi;
	private List<CallbackEntryString> cbs;
	private XmlNodeList list;

	public NodeListReader(XmlNode n) {
		// Keeps the node's child list. The handlers only run later, in ReadProcess.
		list = n.ChildNodes;
			cbi = new List<CallbackEntryInt>();
			cbs = new List<CallbackEntryString>();
	}
	public void AddParseCallbackInt(string key, Action<int> cb) {
		cbi.Add(new CallbackEntryInt(key,cb));
	}
	public void AddParseCallbackString(string key, Action<string> cb) {
		cbs.Add(new CallbackEntryString(key,cb));
	}
	public void ReadProcess() {
		for (int i = 0; i < list.Count; i++) {
			XmlNode n = list[i];
			Debug.Log(n.LocalName + " : " + n.InnerText);
			foreach (CallbackEntryInt e in cbi) {
				// Names must match exactly, including case. Every matching handler runs, so two
				// handlers on one key both fire, and a child with no handler is skipped. int.Parse
				// throws on text that is not an integer.
				if (n.Name.Equals(e.key)) {
					e.cb(int.Parse(n.InnerText));
				}
			}
			foreach (CallbackEntryString e in cbs) {
				if (n.Name.Equals(e.key)) {
					e.cb(n.InnerText);
				}
			}
		}
	}
	private class CallbackEntryInt
	{
		public string key;
		public Action<int> cb;
		public CallbackEntryInt(string k,Action<int> c){
			key = k;
			cb = c;
		}
	}
	private class CallbackEntryString
	{
		public string key;
		public Action<string> cb;
		public CallbackEntryString(string k,Action<string> c){
			key = k;
			cb = c;
		}
	}
}
